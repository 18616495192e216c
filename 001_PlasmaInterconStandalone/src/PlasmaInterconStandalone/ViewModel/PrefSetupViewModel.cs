/*
 * Drives the preferences screen. Each setting is a string inherited from MainViewModel, and a
 * button command flips it between two fixed texts; the decimal-place command steps through three
 * choices instead. Every command is a RelayCommand created on first read and enabled through the
 * base class's CanExecuteCommand. The decimal step also sets DecimalAccuracy, the digit count that
 * NestingMenuViewModel copies from its context to cut its displayed values.
 */
using PlasmaInterconStandalone.Commands;
using System;
using System.Windows.Input;

namespace PlasmaInterconStandalone.ViewModel
{
    class PrefSetupViewModel : MainViewModel
    {
        /// <summary>
        /// Each command field stays null until its property is first read, then holds the one
        /// command reused from then on.
        /// </summary>
        private ICommand _decPlaceCommand;
        private ICommand _droUnitsCommand;
        private ICommand _machineUnitsCommand;
        private ICommand _commentsCommand;
        private ICommand _printoutCommand;
        private ICommand _modalLinearCommand;
        private ICommand _modalArcCommand;
        private ICommand _rotaryAxisCommand;
        private ICommand _invertYAxisCommand;
        private ICommand _invertXAxisCommand;
        /// <summary>
        /// Label for the decimal setting. DecPlaceClick moves it through ".0000", ".00" and ".000".
        /// </summary>
        private string _decPlaceAcc = ".0000";
        public string DecPlaceAcc
        {
            get
            {
                return _decPlaceAcc;
            }
            set
            {
                _decPlaceAcc = value;
                OnPropertyChanged("DecPlaceAcc");
            }
        }
        public ICommand ModalLinearCommand
        {
            get
            {
                if (_modalLinearCommand == null)
                {
                    // Built once; later reads return the same command, so bindings share one
                    // instance.
                    _modalLinearCommand = new RelayCommand(param => this.ModalLinearClick(), param => this.CanExecuteCommand());
                }

                return _modalLinearCommand;
            }
        }
        /// <summary>
        /// Only the exact text "No" turns into "Yes"; any other value, including an unexpected one,
        /// becomes "No".
        /// </summary>
        private void ModalLinearClick()
        {
            if (ModalLinear.Equals("No"))
            {
                ModalLinear = "Yes";
            }
            else
            {
                ModalLinear = "No";
            }
        }
        public ICommand ModalArcCommand
        {
            get
            {
                if (_modalArcCommand == null)
                {
                    _modalArcCommand = new RelayCommand(param => this.ModalArcClick(), param => this.CanExecuteCommand());
                }

                return _modalArcCommand;
            }
        }
        /// <summary>
        /// Same two-way flip as ModalLinearClick, applied to ModalArc.
        /// </summary>
        private void ModalArcClick()
        {
            if (ModalArc.Equals("No"))
            {
                ModalArc = "Yes";
            }
            else
            {
                ModalArc = "No";
            }
        }
        public ICommand RotaryAxisCommand
        {
            get
            {
                if (_rotaryAxisCommand == null)
                {
                    _rotaryAxisCommand = new RelayCommand(param => this.RotaryAxisClick(), param => this.CanExecuteCommand());
                }

                return _rotaryAxisCommand;
            }
        }
        /// <summary>
        /// Same two-way flip as ModalLinearClick, applied to RotaryAxis.
        /// </summary>
        private void RotaryAxisClick()
        {
            if (RotaryAxis.Equals("No"))
            {
                RotaryAxis = "Yes";
            }
            else
            {
                RotaryAxis = "No";
            }
        }
        public ICommand CommentsCommand
        {
            get
            {
                if (_commentsCommand == null)
                {
                    _commentsCommand = new RelayCommand(param => this.CommentsClick(), param => this.CanExecuteCommand());
                }

                return _commentsCommand;
            }
        }
        /// <summary>
        /// Only the exact text "Enabled" becomes "Disabled"; anything else becomes "Enabled".
        /// </summary>
        private void CommentsClick()
        {
            if (CommentGen.Equals("Enabled"))
            {
                CommentGen = "Disabled";
            }
            else
            {
                CommentGen = "Enabled";
            }
        }
        public ICommand PrintoutCommand
        {
            get
            {
                if (_printoutCommand == null)
                {
                    _printoutCommand = new RelayCommand(param => this.PrintoutClick(), param => this.CanExecuteCommand());
                }

                return _printoutCommand;
            }
        }
        /// <summary>
        /// Same flip as CommentsClick, applied to DetailedPrintout.
        /// </summary>
        private void PrintoutClick()
        {
            if (DetailedPrintout.Equals("Enabled"))
            {
                DetailedPrintout = "Disabled";
            }
            else
            {
                DetailedPrintout = "Enabled";
            }
        }
        public ICommand MachineUnitsCommand
        {
            get
            {
                if (_machineUnitsCommand == null)
                {
                    _machineUnitsCommand = new RelayCommand(param => this.MachineUnitsClick(), param => this.CanExecuteCommand());
                }

                return _machineUnitsCommand;
            }
        }
        /// <summary>
        /// Only "Inches" becomes "Millimeters"; any other value returns to "Inches". This method
        /// changes the label only and converts no stored lengths.
        /// </summary>
        private void MachineUnitsClick()
        {
            if (MachineUnits.Equals("Inches"))
            {
                MachineUnits = "Millimeters";
            }
            else
            {
                MachineUnits = "Inches";
            }

        }
        public ICommand DroUnitsCommand
        {
            get
            {
                if (_droUnitsCommand == null)
                {
                    _droUnitsCommand = new RelayCommand(param => this.DroUnitsClick(), param => this.CanExecuteCommand());
                }

                return _droUnitsCommand;
            }
        }
        /// <summary>
        /// Same flip as MachineUnitsClick, applied to DroUnits, again without converting any
        /// values.
        /// </summary>
        private void DroUnitsClick()
        {
            if (DroUnits.Equals("Inches"))
            {
                DroUnits = "Millimeters";
            }
            else
            {
                DroUnits = "Inches";
            }
        }
        public ICommand DecPlaceCommand
        {
            get
            {
                if (_decPlaceCommand == null)
                {
                    _decPlaceCommand = new RelayCommand(param => this.DecPlaceClick(), param => this.CanExecuteCommand());
                }

                return _decPlaceCommand;
            }
        }
        /// <summary>
        /// Cycles ".0000" then ".00" then ".000" and back to ".0000", setting DecimalAccuracy to 2,
        /// 3 and 4 to match each label. Any unrecognised label falls to the last branch and resets
        /// to four digits.
        /// </summary>
        private void DecPlaceClick()
        {
            if (DecPlaceAcc.Equals(".0000"))
            {
                DecPlaceAcc = ".00";
                DecimalAccuracy = 2;
            }
            else if (DecPlaceAcc.Equals(".00"))
            {
                DecPlaceAcc = ".000";
                DecimalAccuracy = 3;
            }
            else
            {
                DecPlaceAcc = ".0000";
                DecimalAccuracy = 4;
            }
        }
        public ICommand InvertYAxisCommand
        {
            get
            {
                if (_invertYAxisCommand == null)
                {
                    _invertYAxisCommand = new RelayCommand(param => this.InvertYAxisClick(), param => this.CanExecuteCommand());
                }

                return _invertYAxisCommand;
            }
        }
        /// <summary>
        /// The opposite sense from the modal toggles: only "Yes" becomes "No", and any other value
        /// becomes "Yes".
        /// </summary>
        private void InvertYAxisClick()
        {
            if (InvertYAxis.Equals("Yes"))
            {
                InvertYAxis = "No";
            }
            else
            {
                InvertYAxis = "Yes";
            }
        }
        public ICommand InvertXAxisCommand
        {
            get
            {
                if (_invertXAxisCommand == null)
                {
                    _invertXAxisCommand = new RelayCommand(param => this.InvertXAxisClick(), param => this.CanExecuteCommand());
                }

                return _invertXAxisCommand;
            }
        }
        /// <summary>
        /// Same flip as InvertYAxisClick, applied to InvertXAxis.
        /// </summary>
        private void InvertXAxisClick()
        {
            if (InvertXAxis.Equals("Yes"))
            {
                InvertXAxis = "No";
            }
            else
            {
                InvertXAxis = "Yes";
            }
        }
        /// <summary>
        /// Does nothing beyond the base constructor, so DecPlaceAcc starts at ".0000" whatever
        /// DecimalAccuracy holds.
        /// </summary>
        public PrefSetupViewModel()
        {
        }
    }
}
