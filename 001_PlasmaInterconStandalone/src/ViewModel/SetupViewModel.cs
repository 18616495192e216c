/*
 * Keeps a user-editable color scheme as six-digit hex strings and keeps each one in step with a
 * WPF brush inherited from the base view model. Each color property's setter rebuilds its brush
 * and raises a change notification. The Vertex getters parse the same strings again into opaque
 * OpenTK colors on every read. GetColorCommand passes a parameter that names a color slot to
 * GetColor_Click. That method opens a color dialog seeded through GetHexCodeFromParameter, then
 * writes the picked color back through that slot's property, so both switches must use the same
 * parameter strings.
 */
using ColorPicker;
using PlasmaInterconStandalone.Commands;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace PlasmaInterconStandalone.ViewModel
{
    /// <summary>
    /// The brush members set here, OnPropertyChanged and CanExecuteCommand are not declared in this
    /// class, so they come from MainViewModel or its bases.
    /// </summary>
    class SetupViewModel : MainViewModel
    {
        #region Declariations
        /// <summary>
        /// Field initializers bypass the setter, so the base-class brush matching each default
        /// (here centroidBlueColor) is not built from these strings at construction.
        /// </summary>
        private string _backColor = "071f31";
        public string BackColor
        {
            // Reads are lowercased but the field keeps whatever case was assigned, so storing
            // "07AB31" reads back as "07ab31".
            get { return _backColor.ToLower(); }
            // The value is stored before any check. A value without "#" is prefixed and parsed by
            // ColorConverter, so "071f31" becomes an opaque brush and a string that is not valid
            // hex throws after the field has already changed. A value that starts with "#" is
            // stored and announced, but the brush is left as it was.
            set { _backColor = value; if (!value.StartsWith("#")) { centroidBlueColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#" + value)); } OnPropertyChanged("BackColor"); }
        }
        /// <summary>
        /// Kept in step with centroidYellowColor through the same store, parse and notify pattern
        /// as BackColor.
        /// </summary>
        private string _headlineColor = "fff200";
        public string HeadlineColor
        {
            get { return _headlineColor.ToLower(); }
            set { _headlineColor = value; if (!value.StartsWith("#")) { centroidYellowColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#" + value)); } OnPropertyChanged("HeadlineColor"); }
        }
        private string _bodyColor = "ffffff";
        public string BodyColor
        {
            get { return _bodyColor.ToLower(); }
            set { _bodyColor = value; if (!value.StartsWith("#")) { centroidWhiteColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#" + value)); } OnPropertyChanged("BodyColor"); }
        }
        private string _graphBackColor = "000000";
        public string GraphBackColor
        {
            get { return _graphBackColor.ToLower(); }
            set { _graphBackColor = value; if (!value.StartsWith("#")) { GraphBack = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#" + value)); } OnPropertyChanged("GraphBackColor"); }
        }
        /// <summary>
        /// Besides driving the GraphTHCOn brush, this string is parsed again by VertexTHCOnColor
        /// each time that property is read.
        /// </summary>
        private string _graphTHCOnColor = "fff200";
        public string GraphTHCOnColor
        {
            get { return _graphTHCOnColor.ToLower(); }
            set { _graphTHCOnColor = value; if (!value.StartsWith("#")) { GraphTHCOn = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#" + value)); } OnPropertyChanged("GraphTHCOnColor"); }
        }
        private string _graphTHCOffColor = "00aeef";
        public string GraphTHCOffColor
        {
            get { return _graphTHCOffColor.ToLower(); }
            set { _graphTHCOffColor = value; if (!value.StartsWith("#")) { GraphTHCOff = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#" + value)); } OnPropertyChanged("GraphTHCOffColor"); }
        }
        /// <summary>
        /// Also feeds VertexCrossHairColor, so it must stay plain hex digits with no "#" for that
        /// parse to work.
        /// </summary>
        private string _graphCrossHairColor = "ff0000";
        public string GraphCrossHairColor
        {
            get { return _graphCrossHairColor.ToLower(); }
            set { _graphCrossHairColor = value; if (!value.StartsWith("#")) { GraphCrossHair = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#" + value)); } OnPropertyChanged("GraphCrossHairColor"); }
        }
        /// <summary>
        /// Also feeds VertexRapidColor through the same hex parse.
        /// </summary>
        private string _graphRapidColor = "d2232a";
        public string GraphRapidColor
        {
            get { return _graphRapidColor.ToLower(); }
            set { _graphRapidColor = value; if (!value.StartsWith("#")) { GraphRapid = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#" + value)); } OnPropertyChanged("GraphRapidColor"); }
        }
        private string _funcBackColor = "071f31";
        public string FuncBackColor
        {
            get { return _funcBackColor.ToLower(); }
            set { _funcBackColor = value; if (!value.StartsWith("#")) { FunctionBlueColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#" + value)); } OnPropertyChanged("FuncBackColor"); }
        }
        private string _funcBordColor = "f9f07b";
        public string FuncBordColor
        {
            get { return _funcBordColor.ToLower(); }
            set { _funcBordColor = value; if (!value.StartsWith("#")) { FunctionBorderColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#" + value)); } OnPropertyChanged("FuncBordColor"); }
        }
        private string _graphScalesColor = "ffffff";
        public string GraphScalesColor
        {
            get { return _graphScalesColor.ToLower(); }
            set { _graphScalesColor = value; if (!value.StartsWith("#")) { GraphScales = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#" + value)); } OnPropertyChanged("GraphScalesColor"); }
        }
        /// <summary>
        /// The picker reaches this slot with the parameter "DivLine", not "DivLinesColor".
        /// </summary>
        private string _divLinesColor = "b1c0c9";
        public string DivLinesColor
        {
            get { return _divLinesColor.ToLower(); }
            set { _divLinesColor = value; if (!value.StartsWith("#")) { DivLines = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#" + value)); } OnPropertyChanged("DivLinesColor"); }
        }
        private string _highlightColor = "f9f07b";
        public string HighlightColor
        {
            get { return _highlightColor.ToLower(); }
            set { _highlightColor = value; if (!value.StartsWith("#")) { Highlight = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#" + value)); } OnPropertyChanged("HighlightColor"); }
        }
        /// <summary>
        /// Also feeds VertexHighlightColor.
        /// </summary>
        private string _graphHighlightColor = "0099ff";
        public string GraphHighlightColor
        {
            get { return _graphHighlightColor.ToLower(); }
            set { _graphHighlightColor = value; if (!value.StartsWith("#")) { GraphHighlight = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#" + value)); } OnPropertyChanged("GraphHighlightColor"); }
        }
        /// <summary>
        /// Also feeds VertexHoverColor.
        /// </summary>
        private string _graphHoverColor = "ffffff";
        public string GraphHoverColor
        {
            get { return _graphHoverColor.ToLower(); }
            set { _graphHoverColor = value; if (!value.StartsWith("#")) { GraphHover = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#" + value)); } OnPropertyChanged("GraphHoverColor"); }
        }
        /// <summary>
        /// Same pattern for the InfoWarningFont brush. This is the last slot listed in both
        /// switches below.
        /// </summary>
        private string _infoWarningFontColor = "d2232a";
        public string InfoWarningFontColor
        {
            get { return _infoWarningFontColor.ToLower(); }
            set { _infoWarningFontColor = value; if (!value.StartsWith("#")) { InfoWarningFont = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#" + value)); } OnPropertyChanged("InfoWarningFontColor"); }
        }
        #endregion

        #region Color Conversions
        /// <summary>
        /// Converts the stored hex string on every read; nothing is cached, so a change to
        /// GraphTHCOnColor is visible on the next get.
        /// </summary>
        public OpenTK.Graphics.Color4 VertexTHCOnColor
        {
            get
            {
                // Convert.ToInt32 with base 16 reads the six digits as an integer, and
                // FromArgb(int) takes its top byte as alpha. For "fff200" that gives 0x00FFF200,
                // which is alpha 0, R 255, G 242, B 0.
                System.Drawing.Color colorBase = System.Drawing.Color.FromArgb(Convert.ToInt32(GraphTHCOnColor, 16));
                // Forcing alpha to 255 keeps the RGB of colorBase but makes it opaque; without it
                // every vertex color would be fully transparent. The System.Drawing.Color result
                // converts implicitly to Color4, whose channels are floats from 0 to 1, so 242
                // becomes about 0.949.
                return System.Drawing.Color.FromArgb(255, colorBase);
            }
        }
        public OpenTK.Graphics.Color4 VertexRapidColor
        {
            get
            {
                System.Drawing.Color colorBase = System.Drawing.Color.FromArgb(Convert.ToInt32(GraphRapidColor, 16));
                return System.Drawing.Color.FromArgb(255, colorBase);
            }
        }
        public OpenTK.Graphics.Color4 VertexHoverColor
        {
            get
            {
                System.Drawing.Color colorBase = System.Drawing.Color.FromArgb(Convert.ToInt32(GraphHoverColor, 16));
                return System.Drawing.Color.FromArgb(255, colorBase);
            }
        }
        public OpenTK.Graphics.Color4 VertexHighlightColor
        {
            get
            {
                System.Drawing.Color colorBase = System.Drawing.Color.FromArgb(Convert.ToInt32(GraphHighlightColor, 16));
                return System.Drawing.Color.FromArgb(255, colorBase);
            }
        }
        /// <summary>
        /// Built from GraphBackColor, not BackColor, so only the graph background setting affects
        /// it.
        /// </summary>
        public OpenTK.Graphics.Color4 VertexBackColor
        {
            get
            {
                System.Drawing.Color colorBase = System.Drawing.Color.FromArgb(Convert.ToInt32(GraphBackColor, 16));
                return System.Drawing.Color.FromArgb(255, colorBase);
            }
        }
        /// <summary>
        /// Built from GraphScalesColor.
        /// </summary>
        public OpenTK.Graphics.Color4 VertexScalesColor
        {
            get
            {
                System.Drawing.Color colorBase = System.Drawing.Color.FromArgb(Convert.ToInt32(GraphScalesColor, 16));
                return System.Drawing.Color.FromArgb(255, colorBase);
            }
        }
        public OpenTK.Graphics.Color4 VertexCrossHairColor
        {
            get
            {
                System.Drawing.Color colorBase = System.Drawing.Color.FromArgb(Convert.ToInt32(GraphCrossHairColor, 16));
                return System.Drawing.Color.FromArgb(255, colorBase);
            }
        }
        #endregion

        #region GetColorCommand Get Method
        private ICommand _getColorCommand;
        /// <summary>
        /// The RelayCommand is created on the first get and reused after that. Its execute delegate
        /// forwards the command parameter to GetColor_Click, and its can-execute delegate ignores
        /// the parameter.
        /// </summary>
        public ICommand GetColorCommand
        {
            get
            {
                if (_getColorCommand == null)
                {
                    _getColorCommand = new RelayCommand(
                        param => this.GetColor_Click(param),
                        param => this.CanExecuteCommand()
                    );
                }
                return _getColorCommand;
            }
        }
        #endregion

        #region GetColorCommand Action Method
        /// <summary>
        /// The parameter must be non-null, since ToString is called on it before the dialog opens
        /// and again after it closes.
        /// </summary>
        private void GetColor_Click(object parameters)
        {
            ColorDialog colorDialog = new ColorDialog("000000");
            // Seeds the dialog with the slot's current lowercase hex code. An unknown parameter
            // gets "000000" from GetHexCodeFromParameter.
            colorDialog.SetStartingHexcode(GetHexCodeFromParameter(parameters.ToString()));
            colorDialog.SetStartingPosition(700, 72);
            colorDialog.ShowDialog();
            // Nothing is written unless the dialog result is true, so closing the dialog any other
            // way keeps the current colors.
            if (colorDialog.DialogResult.Value)
            {
                // A WPF Color prints as "#AARRGGBB", for example "#FFFFF200". Dropping the first
                // three characters removes the "#" and the alpha pair, leaving "FFF200", the form
                // the setters and the Vertex parsers expect.
                string colorString = colorDialog.colorPicker.SelectedColor.ToString().Substring(3, colorDialog.colorPicker.SelectedColor.ToString().Length - 3);
                // A parameter matching no case still shows the dialog but changes nothing. Each
                // case name must match one in GetHexCodeFromParameter.
                switch (parameters.ToString())
                {
                    #region Colors
                    case "Background":
                        // The brush is first set from the picked color. The BackColor setter then
                        // rebuilds it from the six hex digits, so the brush that remains has full
                        // alpha even if the picked color had less.
                        centroidBlueColor = new SolidColorBrush(colorDialog.colorPicker.SelectedColor);
                        BackColor = colorString;
                        break;
                    case "Headline":
                        centroidYellowColor = new SolidColorBrush(colorDialog.colorPicker.SelectedColor);
                        HeadlineColor = colorString;
                        break;
                    case "BodyText":
                        centroidWhiteColor = new SolidColorBrush(colorDialog.colorPicker.SelectedColor);
                        BodyColor = colorString;
                        break;
                    case "GraphBack":
                        GraphBack = new SolidColorBrush(colorDialog.colorPicker.SelectedColor);
                        GraphBackColor = colorString;
                        break;
                    case "GraphTHCOn":
                        GraphTHCOn = new SolidColorBrush(colorDialog.colorPicker.SelectedColor);
                        GraphTHCOnColor = colorString;
                        break;
                    case "GraphTHCOff":
                        GraphTHCOff = new SolidColorBrush(colorDialog.colorPicker.SelectedColor);
                        GraphTHCOffColor = colorString;
                        break;
                    case "GraphCrossHair":
                        GraphCrossHair = new SolidColorBrush(colorDialog.colorPicker.SelectedColor);
                        GraphCrossHairColor = colorString;
                        break;
                    case "GraphRapid":
                        GraphRapid = new SolidColorBrush(colorDialog.colorPicker.SelectedColor);
                        GraphRapidColor = colorString;
                        break;
                    case "FuncBack":
                        FunctionBlueColor = new SolidColorBrush(colorDialog.colorPicker.SelectedColor);
                        FuncBackColor = colorString;
                        break;
                    case "FuncBord":
                        FunctionBorderColor = new SolidColorBrush(colorDialog.colorPicker.SelectedColor);
                        FuncBordColor = colorString;
                        break;
                    case "GraphScales":
                        GraphScales = new SolidColorBrush(colorDialog.colorPicker.SelectedColor);
                        GraphScalesColor = colorString;
                        break;
                    // The key here is "DivLine", while the property is DivLinesColor; a view that
                    // sends "DivLines" matches no case.
                    case "DivLine":
                        DivLines = new SolidColorBrush(colorDialog.colorPicker.SelectedColor);
                        DivLinesColor = colorString;
                        break;
                    case "Highlight":
                        Highlight = new SolidColorBrush(colorDialog.colorPicker.SelectedColor);
                        HighlightColor = colorString;
                        break;
                    case "GraphHighlight":
                        GraphHighlight = new SolidColorBrush(colorDialog.colorPicker.SelectedColor);
                        GraphHighlightColor = colorString;
                        break;
                    case "GraphHover":
                        GraphHover = new SolidColorBrush(colorDialog.colorPicker.SelectedColor);
                        GraphHoverColor = colorString;
                        break;
                    // Same two steps as the other cases: set the brush, then store the hex string,
                    // which rebuilds the brush and raises the notification.
                    case "InfoWarningFont":
                        InfoWarningFont = new SolidColorBrush(colorDialog.colorPicker.SelectedColor);
                        InfoWarningFontColor = colorString;
                        break;
                        #endregion
                }
            }
        }
        #endregion

        #region Get Hex Color Code From Input Parameter
        /// <summary>
        /// Maps a slot name to that slot's current hex string so the dialog opens on the color in
        /// use. The case list mirrors GetColor_Click, and since each getter lowercases, the result
        /// is always lowercase for known slots.
        /// </summary>
        private string GetHexCodeFromParameter(string parameter)
        {
            string result = "";
            switch (parameter)
            {
                case "Background":
                    result = BackColor;
                    break;
                case "Headline":
                    result = HeadlineColor;
                    break;
                case "BodyText":
                    result = BodyColor;
                    break;
                case "GraphBack":
                    result = GraphBackColor;
                    break;
                case "GraphTHCOn":
                    result = GraphTHCOnColor;
                    break;
                case "GraphTHCOff":
                    result = GraphTHCOffColor;
                    break;
                case "GraphCrossHair":
                    result = GraphCrossHairColor;
                    break;
                case "GraphRapid":
                    result = GraphRapidColor;
                    break;
                case "FuncBack":
                    result = FuncBackColor;
                    break;
                case "FuncBord":
                    result = FuncBordColor;
                    break;
                case "GraphScales":
                    result = GraphScalesColor;
                    break;
                case "DivLine":
                    result = DivLinesColor;
                    break;
                case "Highlight":
                    result = HighlightColor;
                    break;
                case "GraphHighlight":
                    result = GraphHighlightColor;
                    break;
                case "GraphHover":
                    result = GraphHoverColor;
                    break;
                case "InfoWarningFont":
                    result = InfoWarningFontColor;
                    break;
                // An unrecognised name opens the dialog at black rather than failing.
                default:
                    result = "000000";
                    break;
            }
            return result;
        }
        #endregion
    }
}
