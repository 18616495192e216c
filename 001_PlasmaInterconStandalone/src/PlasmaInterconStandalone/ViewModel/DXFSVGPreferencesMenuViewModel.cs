/*
 * Changes the DXF/SVG import preferences held on the inherited MainViewModel: each command wraps a
 * click handler that moves one setting to its next value. Lead types cycle through four values,
 * lead directions flip between CW and CCW, and three boolean flags invert. Every command is built
 * on first access, cached, and gated by the inherited CanExecuteCommand.
 */
using System.Windows.Input;

namespace PlasmaInterconStandalone.ViewModel
{
    // The DXFSVGPreferencesMenuViewModel contains all the actions performed within DXFSVGPreferencesMenu
    internal class DXFSVGPreferencesMenuViewModel : MainViewModel
    {
        /// <summary>
        /// Backing fields for the lazily built commands; each stays null until its matching
        /// property is first read.
        /// </summary>
        private ICommand _leadInTypeCommand;
        private ICommand _leadInDirCommand;
        private ICommand _leadOutTypeCommand;
        private ICommand _leadOutDirCommand;
        private ICommand _assignKerfCommand;
        private ICommand _sheetIncludedCommand;
        private ICommand _applyOnImportCommand;

        /// <summary>
        /// Built once on first use and reused on later reads, so bindings share one command
        /// instance.
        /// </summary>
        public ICommand LeadInTypeCommand
        {
            get
            {
                if (this._leadInTypeCommand == null)
                {
                    this._leadInTypeCommand = new Commands.RelayCommand(param => this.LeadInTypeClick(), param => this.CanExecuteCommand());
                }

                return this._leadInTypeCommand;
            }
        }

        public ICommand LeadInDirCommand
        {
            get
            {
                if (this._leadInDirCommand == null)
                {
                    this._leadInDirCommand = new Commands.RelayCommand(param => this.LeadInDirClick(), param => this.CanExecuteCommand());
                }

                return this._leadInDirCommand;
            }
        }

        public ICommand LeadOutTypeCommand
        {
            get
            {
                if (this._leadOutTypeCommand == null)
                {
                    this._leadOutTypeCommand = new Commands.RelayCommand(param => this.LeadOutTypeClick(), param => this.CanExecuteCommand());
                }

                return this._leadOutTypeCommand;
            }
        }

        public ICommand LeadOutDirCommand
        {
            get
            {
                if (this._leadOutDirCommand == null)
                {
                    this._leadOutDirCommand = new Commands.RelayCommand(param => this.LeadOutDirClick(), param => this.CanExecuteCommand());
                }

                return this._leadOutDirCommand;
            }
        }

        public ICommand AssignKerfCommand
        {
            get
            {
                if (this._assignKerfCommand == null)
                {
                    this._assignKerfCommand = new Commands.RelayCommand(param => this.AssignKerfClick(), param => this.CanExecuteCommand());
                }

                return this._assignKerfCommand;
            }
        }

        public ICommand SheetIncludedCommand
        {
            get
            {
                if (this._sheetIncludedCommand == null)
                {
                    this._sheetIncludedCommand = new Commands.RelayCommand(param => this.SheetIncludedClick(), param => this.CanExecuteCommand());
                }

                return this._sheetIncludedCommand;
            }
        }

        public ICommand ApplyOnImportCommand
        {
            get
            {
                if (this._applyOnImportCommand == null)
                {
                    this._applyOnImportCommand = new Commands.RelayCommand(param => this.ApplyOnImportClick(), param => this.CanExecuteCommand());
                }

                return this._applyOnImportCommand;
            }
        }

        /// <summary>
        /// Cycles None → Arc → TangentLine → PerpLine → None. PerpLine and any unlisted value reach
        /// None through the default branch, so a click always lands on one of the four listed
        /// types.
        /// </summary>
        private void LeadInTypeClick()
        {
            switch (this.DXFLeadInType)
            {
                case Constants.LeadType.None:
                    this.DXFLeadInType = Constants.LeadType.Arc;
                    break;
                case Constants.LeadType.Arc:
                    this.DXFLeadInType = Constants.LeadType.TangentLine;
                    break;
                case Constants.LeadType.TangentLine:
                    this.DXFLeadInType = Constants.LeadType.PerpLine;
                    break;
                default:
                    this.DXFLeadInType = Constants.LeadType.None;
                    break;
            }
        }

        /// <summary>
        /// Same four-step cycle as LeadInTypeClick, applied to the lead-out setting on its own, so
        /// lead-in and lead-out types can differ.
        /// </summary>
        private void LeadOutTypeClick()
        {
            switch (this.DXFLeadOutType)
            {
                case Constants.LeadType.None:
                    this.DXFLeadOutType = Constants.LeadType.Arc;
                    break;
                case Constants.LeadType.Arc:
                    this.DXFLeadOutType = Constants.LeadType.TangentLine;
                    break;
                case Constants.LeadType.TangentLine:
                    this.DXFLeadOutType = Constants.LeadType.PerpLine;
                    break;
                default:
                    this.DXFLeadOutType = Constants.LeadType.None;
                    break;
            }
        }

        /// <summary>
        /// Flips CW to CCW; CCW or any other direction becomes CW.
        /// </summary>
        private void LeadInDirClick()
        {
            switch (this.DXFLeadInDir)
            {
                case Constants.Direction.CW:
                    this.DXFLeadInDir = Constants.Direction.CCW;
                    break;
                default:
                    this.DXFLeadInDir = Constants.Direction.CW;
                    break;
            }
        }

        /// <summary>
        /// Same flip for the lead-out direction, so a value that is neither CW nor CCW becomes CW
        /// on the first click.
        /// </summary>
        private void LeadOutDirClick()
        {
            switch (this.DXFLeadOutDir)
            {
                case Constants.Direction.CW:
                    this.DXFLeadOutDir = Constants.Direction.CCW;
                    break;
                default:
                    this.DXFLeadOutDir = Constants.Direction.CW;
                    break;
            }
        }

        /// <summary>
        /// Each of the three flag handlers inverts one boolean preference, so two clicks return it
        /// to its starting value.
        /// </summary>
        private void AssignKerfClick()
        {
            this.DXFAutoAssignKerf = !this.DXFAutoAssignKerf;
        }

        private void SheetIncludedClick()
        {
            this.DXFSheetIncluded = !this.DXFSheetIncluded;
        }

        private void ApplyOnImportClick()
        {
            this.DXFApplyOnImport = !this.DXFApplyOnImport;
        }
    }
}
