/*
 * Backs the teach window. The constructor copies colours and brushes from the main view model, and
 * the window's timer keeps the four axis strings current. The transfer commands call the matching
 * function on MainWindow.mainWindow, bring that window forward and give focus back to
 * App.LastFocusedElement. The laser and torch commands set the shared teachLaserActive flag and
 * broadcast the change through SimpleMessenger, which the TeachMode window listens to so it can
 * swap its icons and switch the PLC output. Every command is created on first use and checked with
 * the inherited CanExecuteCommand.
 */
using PlasmaInterconStandalone.Commands;
using PlasmaInterconStandalone.ViewModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace PlasmaInterconStandalone.TeachWindow
{
    public class TeachModeViewModel : MainViewModel
    {
        #region Fields

        /// <summary>
        /// Each axis string reads 0.0000 until the window's timer overwrites it on its first tick.
        /// </summary>
        private string _xValueScreen = "0.0000";
        private string _yValueScreen = "0.0000";
        private string _zValueScreen = "0.0000";
        private string _aValueScreen = "0.0000";
        /// <summary>
        /// The label names the window that the next toggle press will show, and
        /// MinimizeRestoreInterconClick flips it each time.
        /// </summary>
        private string _toggleTextScreen = "Toggle to CNC12";

        private ICommand _transferXCommand;
        private ICommand _transferYCommand;
        private ICommand _transferZCommand;
        private ICommand _transferACommand;
        private ICommand _exitCommand;
        private ICommand _minimizeRestoreInterconCommand;
        private ICommand _transferXYCommand;
        private ICommand _torchCommand;
        private ICommand _laserCommand;

        /// <summary>
        /// These are public fields rather than properties because TeachMode fills them through out
        /// arguments from machine parameters 560 and 561. It then adds them to the X and Y readings
        /// only while the laser is active.
        /// </summary>
        public double LaserXOffset;
        public double LaserYOffset;

        /// <summary>
        /// Both outline brushes start transparent and change only through their properties.
        /// </summary>
        SolidColorBrush _laserOutline = new SolidColorBrush(Colors.Transparent);
        SolidColorBrush _torchOutline = new SolidColorBrush(Colors.Transparent);

        /// <summary>
        /// Messages raised here reach every handler subscribed to the shared instance. This
        /// includes TeachMode, which loads the laser or torch icons and pulses skin event 207 when
        /// the output is not already in the wanted state.
        /// </summary>
        private readonly SimpleMessenger singleton = SimpleMessenger.Instance;

        #endregion

        /// <summary>
        /// Colours and divider brushes come from the main view model so this window looks the same.
        /// If the laser was left active, LaserClick broadcasts TeachLaserActive again to any
        /// listeners already subscribed.
        /// </summary>
        public TeachModeViewModel(MainViewModel context)
        {
            centroidBlueColor = context.centroidBlueColor;
            centroidWhiteColor = context.centroidWhiteColor;
            centroidYellowColor = context.centroidYellowColor;

            FunctionBorderColor = context.FunctionBorderColor;
            DivLines = context.DivLines;

            // default is Torch on, if we have the laser on set setup it on 
            if (MainWindow.mainWindow.teachLaserActive)
                LaserClick();
        }

        #region Properties
        /// <summary>
        /// Each setter raises OnPropertyChanged with its own property name, so bound text refreshes
        /// on every timer write, even when the value has not changed.
        /// </summary>
        public string XValueScreen
        {
            get { return _xValueScreen; }
            set
            {
                _xValueScreen = value;
                OnPropertyChanged("XValueScreen");
            }
        }

        public string YValueScreen
        {
            get { return _yValueScreen; }
            set
            {
                _yValueScreen = value;
                OnPropertyChanged("YValueScreen");
            }
        }

        public string ZValueScreen
        {
            get { return _zValueScreen; }
            set
            {
                _zValueScreen = value;
                OnPropertyChanged("ZValueScreen");
            }
        }

        public string AValueScreen
        {
            get { return _aValueScreen; }
            set
            {
                _aValueScreen = value;
                OnPropertyChanged("AValueScreen");
            }
        }

        public string ToggleTextScreen
        {
            get { return _toggleTextScreen; }
            set
            {
                _toggleTextScreen = value;
                OnPropertyChanged("ToggleTextScreen");
            }
        }

        public SolidColorBrush LaserOutline
        {
            get { return _laserOutline; }
            set
            {
                _laserOutline = value;
                OnPropertyChanged("LaserOutline");
            }
        }

        public SolidColorBrush TorchOutline
        {
            get { return _torchOutline; }
            set
            {
                _torchOutline = value;
                OnPropertyChanged("TorchOutline");
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// The command is built on the first get and then cached, so bindings always receive the
        /// same instance.
        /// </summary>
        public ICommand TransferXCommand
        {
            get
            {
                if (_transferXCommand == null)
                {
                    _transferXCommand = new RelayCommand(param => TransferXClick(), param => CanExecuteCommand());
                }
                return _transferXCommand;
            }
        }

        public ICommand TransferYCommand
        {
            get
            {
                if (_transferYCommand == null)
                {
                    _transferYCommand = new RelayCommand(param => TransferYClick(), param => CanExecuteCommand());
                }
                return _transferYCommand;
            }
        }

        public ICommand TransferZCommand
        {
            get
            {
                if (_transferZCommand == null)
                {
                    _transferZCommand = new RelayCommand(param => TransferZClick(), param => CanExecuteCommand());
                }
                return _transferZCommand;
            }
        }

        public ICommand TransferACommand
        {
            get
            {
                if (_transferACommand == null)
                {
                    _transferACommand = new RelayCommand(param => TransferAClick(), param => CanExecuteCommand());
                }
                return _transferACommand;
            }
        }

        public ICommand ExitCommand
        {
            get
            {
                if (_exitCommand == null)
                {
                    _exitCommand = new RelayCommand(param => ExitClick(), param => CanExecuteCommand());
                }
                return _exitCommand;
            }
        }

        public ICommand MinimizeRestoreInterconCommand
        {
            get
            {
                if (_minimizeRestoreInterconCommand == null)
                {
                    _minimizeRestoreInterconCommand = new RelayCommand(param => MinimizeRestoreInterconClick(), param => CanExecuteCommand());
                }
                return _minimizeRestoreInterconCommand;
            }
        }

        public ICommand TransferXYCommand
        {
            get
            {
                if (_transferXYCommand == null)
                {
                    _transferXYCommand = new RelayCommand(param => TransferXYClick(), param => CanExecuteCommand());
                }
                return _transferXYCommand;
            }
        }

        public ICommand LaserCommand
        {
            get
            {
                if (_laserCommand == null)
                {
                    _laserCommand = new RelayCommand(param => LaserClick(), param => CanExecuteCommand());
                }
                return _laserCommand;
            }
        }

        public ICommand TorchCommand
        {
            get
            {
                if (_torchCommand == null)
                {
                    _torchCommand = new RelayCommand(param => TorchClick(), param => CanExecuteCommand());
                }
                return _torchCommand;
            }
        }
        #endregion

        #region CommandMethods

        /// <summary>
        /// Sets the flag before sending the message, so handlers and TeachMode.UpdateWindow already
        /// see the laser as active. While the flag is set, UpdateWindow adds the laser offsets to
        /// the X and Y values.
        /// </summary>
        public void LaserClick()
        {
            MainWindow.mainWindow.teachLaserActive = true;
            singleton.RaiseMessageValueChanged("TeachLaserActive");
        }

        /// <summary>
        /// Clearing the flag makes TeachMode.UpdateWindow show the raw X and Y readings again, and
        /// the message switches the icons back to the torch.
        /// </summary>
        public void TorchClick()
        {
            MainWindow.mainWindow.teachLaserActive = false;
            singleton.RaiseMessageValueChanged("TeachTorchActive");
        }

        /// <summary>
        /// passes only the Value of the x textbox
        /// </summary>
        private void TransferXClick()
        {
            // The main window copies the X value. The focus step then returns the cursor to the
            // element that App.LastFocusedElement holds, rather than leaving it in the teach
            // window.
            MainWindow.mainWindow.XFunction();
            WindowUtilities.ActivateWindow(MainWindow.mainWindow);
            App.LastFocusedElement.Focus();
        }

        /// <summary>
        /// passes only the Value of the y textbox
        /// </summary>
        private void TransferYClick()
        {
            MainWindow.mainWindow.YFunction();
            WindowUtilities.ActivateWindow(MainWindow.mainWindow);
            App.LastFocusedElement.Focus();
        }

        /// <summary>
        /// Follows the same three steps as the X transfer, using the Z function.
        /// </summary>
        private void TransferZClick()
        {
            MainWindow.mainWindow.ZFunction();
            WindowUtilities.ActivateWindow(MainWindow.mainWindow);
            App.LastFocusedElement.Focus();
        }

        /// <summary>
        /// Follows the same three steps as the X transfer, using the A function.
        /// </summary>
        private void TransferAClick()
        {
            MainWindow.mainWindow.AFunction();
            WindowUtilities.ActivateWindow(MainWindow.mainWindow);
            App.LastFocusedElement.Focus();
        }

        /// <summary>
        /// Transfers X and Y in one call, then restores the window and focus in the same way as the
        /// single-axis transfers.
        /// </summary>
        private void TransferXYClick()
        {
            MainWindow.mainWindow.XYFunction();
            WindowUtilities.ActivateWindow(MainWindow.mainWindow);
            App.LastFocusedElement.Focus();
        }

        /// <summary>
        /// The main window handles closing the teach window.
        /// </summary>
        private void ExitClick()
        {
            MainWindow.mainWindow.CloseTeachMode();
        }
        
        /// <summary>
        /// When the main window is minimized, it is restored and activated, and the label then
        /// offers CNC12. Otherwise it is minimized and the label offers Intercon.
        /// </summary>
        private void MinimizeRestoreInterconClick()
        {
            if (MainWindow.mainWindow.WindowState == WindowState.Minimized)
            {
                ToggleTextScreen = "Toggle to CNC12";
                MainWindow.mainWindow.WindowState = WindowState.Normal;
                WindowUtilities.ActivateWindow(MainWindow.mainWindow);
            }
            else
            {
                ToggleTextScreen = "Toggle to Intercon";
                MainWindow.mainWindow.WindowState = WindowState.Minimized;
            }
        }
        #endregion
    }
}
