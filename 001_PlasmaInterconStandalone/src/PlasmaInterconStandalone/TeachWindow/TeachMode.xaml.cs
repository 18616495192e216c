using PlasmaInterconStandalone.Commands;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Svg2Xaml;

namespace PlasmaInterconStandalone.TeachWindow
{
    /// <summary>
    /// Interaction logic for TeachMode.xaml
    /// This is the teach mode that is accessed through the pendant.
    /// The user can transfer the X location, Y location and A location to the Intercon window
    /// </summary>
    public partial class TeachMode : Window
    {
        public TeachModeViewModel Context;

        private readonly CentroidAPI.CNCPipe m_skin;

        private readonly SimpleMessenger singleton = SimpleMessenger.Instance;

        /// <summary>
        /// Shows live DRO values and polls them every 250 ms until the window goes away. Laser
        /// offsets are read once here, so later parameter changes need a new window.
        /// </summary>
        public TeachMode(CentroidAPI.CNCPipe m_skin, TeachModeViewModel context)
        {
            InitializeComponent();
            Context = context;
            DataContext = Context;
            this.m_skin = m_skin;
            SetIcons();

            // The icons and torch/laser state afterwards follow the messenger. The initial icons
            // come from SetIcons above.
            singleton.MessageValueChanged += Singleton_MessageValueChanged;

            // Get the current values of the laser offset 
            this.m_skin.parameter.GetMachineParameterValue(560, out Context.LaserXOffset);
            this.m_skin.parameter.GetMachineParameterValue(561, out Context.LaserYOffset);

            // A DispatcherTimer ticks on the UI thread, so UpdateWindow can set bound properties
            // directly.
            DispatcherTimer dt = new DispatcherTimer();
            dt.Interval = new TimeSpan(0, 0, 0, 0, 250);
            dt.Tick += UpdateWindow;
            dt.Start();
        }

        /// <summary>
        /// responsible for updating the laser and torch icons on change in other window
        /// </summary>
        private void Singleton_MessageValueChanged(object sender, MessageValueChangedEventArgs e)
        {
            var assembly = Assembly.GetExecutingAssembly();
            const int TorchEnableButtonNum = 1127;

            if (e.PropertyName == "TeachLaserActive")
            {
                var laserOn = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.TeachLaserOn.svg");
                LaserButton.Source = SvgReader.Load(laserOn);

                var TorchOff = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.TeachTorchOff.svg");
                TorchButton.Source = SvgReader.Load(TorchOff);

                // check the state of the torch enable button
                m_skin.plc.GetOutputState(TorchEnableButtonNum, out CentroidAPI.CNCPipe.Plc.IOState currentState);

                // toggle the output unless it is already on
                if (currentState != CentroidAPI.CNCPipe.Plc.IOState.ON)
                {
                    PressLaserOnOffButton();
                }
            }
            else if(e.PropertyName == "TeachTorchActive")
            {
                var laserOff = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.TeachLaserOff.svg");
                LaserButton.Source = SvgReader.Load(laserOff);

                var TorchOn = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.TeachTorchOn.svg");
                TorchButton.Source = SvgReader.Load(TorchOn);

                // check the state of the torch enable button
                m_skin.plc.GetOutputState(TorchEnableButtonNum, out CentroidAPI.CNCPipe.Plc.IOState currentState);

                // toggle the output unless it is already off
                if (currentState != CentroidAPI.CNCPipe.Plc.IOState.OFF)
                {
                    PressLaserOnOffButton();
                }
            }
        }

        /// <summary>
        /// Sets the skin event, then clears it 30 ms later, producing one press. Thread.Sleep
        /// blocks the calling thread for those 30 ms.
        /// </summary>
        private void PressLaserOnOffButton()
        {
            int LaserOn_Skin = 207;

            m_skin.plc.SetSkinEventState(LaserOn_Skin, 1);
            System.Threading.Thread.Sleep(30);
            m_skin.plc.SetSkinEventState(LaserOn_Skin, 0);
        }

        /// <summary>
        /// updates the dro every 250 ms
        /// </summary>
        private void UpdateWindow(object sender, EventArgs e)
        {
            // Get values for all X Y Z A B DRO
            m_skin.dro.GetDro(CentroidAPI.CNCPipe.Dro.DroCoordinates.Work, out Tuple<string, string, string>[] dros);

            // Only X and Y get the laser offsets. Z and A are always shown as the raw DRO text.
            if (!MainWindow.mainWindow.teachLaserActive)
            {
                Context.XValueScreen = dros[0].Item2.Trim();
                Context.YValueScreen = dros[1].Item2.Trim();
                Context.ZValueScreen = dros[2].Item2.Trim();
                // If the DRO has only three entries, dros[3] throws and the catch shows zero.
                try
                {
                    Context.AValueScreen = dros[3].Item2.Trim().Replace("°", "0");
                }
                catch
                {
                    // machines without an A axis show zero instead
                    Context.AValueScreen = "0.0000";
                }
            }
            else
            {
                double AdjustedXLocation = Convert.ToDouble(dros[0].Item2) + Context.LaserXOffset;
                double AdjustedYLocation = Convert.ToDouble(dros[1].Item2) + Context.LaserYOffset;

                // negative values carry their own sign, otherwise keep the leading character of the DRO text
                if (AdjustedXLocation < 0)
                {
                    Context.XValueScreen = AdjustedXLocation.ToString("N4");
                }
                else
                {
                    // ToString never emits "+", so it is re-added when the DRO text had one.
                    // Example: 1.75 becomes "+1.7500". "N4" also inserts group separators, so
                    // 1234.5 becomes "1,234.5000" in en-US.
                    Context.XValueScreen = (dros[0].Item2.Trim().StartsWith("+") ? "+" : "") +
                                            AdjustedXLocation.ToString("N4");
                }

                if (AdjustedYLocation < 0)
                {
                    Context.YValueScreen = AdjustedYLocation.ToString("N4");
                }
                else
                {
                    Context.YValueScreen = (dros[1].Item2.Trim().StartsWith("+") ? "+" : "") +
                                            AdjustedYLocation.ToString("N4");
                }

                Context.ZValueScreen = dros[2].Item2.Trim();

                try
                {
                    Context.AValueScreen = dros[3].Item2.Trim().Replace("°", "0");
                }
                catch
                {
                    // machines without an A axis show zero instead
                    Context.AValueScreen = "0.0000";
                }
            }
        }

        #region MouseEvents
        // When leaving the Teachmode window the cursor focus will remain in the TeachModeWindow
        // is is very confusing to have the cursor focus still in teachmode 
        // so releasing the mouse over this window activates the Intercon window again
        private void Window_MouseUp(object sender, MouseButtonEventArgs e) => WindowUtilities.ActivateWindow(MainWindow.mainWindow);

        /// <summary>
        /// DragMove throws unless the left button is down, so this check must stay in front of it.
        /// </summary>
        private void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }
        #endregion

        #region SidebarButtons

        private void Minimize_Click(object sender, RoutedEventArgs e) => WindowState = WindowState.Minimized;

        /// <summary>
        /// Icons reflect teachLaserActive at construction. Later switches are applied by
        /// Singleton_MessageValueChanged.
        /// </summary>
        private void SetIcons()
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            SetXYTransferButtonIcon(asm);
            SetLaserButtonIcon(asm);
            SetTorchButtonIcon(asm);
        }

        private void SetXYTransferButtonIcon(Assembly asm)
        {
            // The resource names must match the embedded resource paths exactly.
            // GetManifestResourceStream returns null for an unknown name.
            var streamImg = asm.GetManifestResourceStream("PlasmaInterconStandalone.img.TeachXY.svg");
            XYTransferButton.Source = SvgReader.Load(streamImg);
        }

        private void SetLaserButtonIcon(Assembly asm)
        {
            if (MainWindow.mainWindow.teachLaserActive)
            {
                var laserOn = asm.GetManifestResourceStream("PlasmaInterconStandalone.img.TeachLaserOn.svg");
                LaserButton.Source = SvgReader.Load(laserOn);
            }
            else
            {
                var laserOff = asm.GetManifestResourceStream("PlasmaInterconStandalone.img.TeachLaserOff.svg");
                LaserButton.Source = SvgReader.Load(laserOff);
            }
        }

        /// <summary>
        /// The torch icon is the inverse of the laser icon: when the laser is active the torch
        /// shows off.
        /// </summary>
        private void SetTorchButtonIcon(Assembly asm)
        {
            if (MainWindow.mainWindow.teachLaserActive)
            {
                var laserOff = asm.GetManifestResourceStream("PlasmaInterconStandalone.img.TeachTorchOff.svg");
                TorchButton.Source = SvgReader.Load(laserOff);
            }
            else
            {
                var laserOn = asm.GetManifestResourceStream("PlasmaInterconStandalone.img.TeachTorchOn.svg");
                TorchButton.Source = SvgReader.Load(laserOn);
            }
        }

        #endregion
    }
}
