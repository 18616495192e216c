using PlasmaInterconStandalone.ViewModel;
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Reflection.Emit;

namespace PlasmaInterconStandalone {
    /// <summary>
    /// This class gets and saves the setup.xml file
    /// </summary>
    class StartupInfo {
        /// <summary>
        /// This array gets and saves the last 20 files used
        /// </summary>
        public string[] Last20Files { get; set; } = new string[20];

        /// <summary>
        /// This string gets and saves the last file used
        /// </summary>
        public string LastFile { get; set; }

        /// <summary>
        /// This string gets and saves the comments gen enabled/disabled
        /// </summary>
        public string Comments { get; set; }

        /// <summary>
        /// This string gets and saves the detailed printout enabled/disabled
        /// </summary>
        public string DetailedPrintout { get; set; }

        /// <summary>
        /// This string gets and saves the kerf preference
        /// </summary>
        public string KerfWidth { get; set; }

        /// <summary>
        /// This string gets and saves the modal linear state
        /// </summary>
        public string ModalLinear { get; set; }

        /// <summary>
        /// This string gets and saves the modal arc state
        /// </summary>
        public string ModalArc { get; set; }

        /// <summary>
        /// This string gets and saves the rotary axis state
        /// </summary>
        public string RotaryAxis { get; set; }

        /// <summary>
        /// This string gets and saves the rotary axis letter
        /// </summary>
        public string RotaryAxisLetter { get; set; }

        /// <summary>
        /// This string gets and saves the decimal accuracy
        /// </summary>
        public string DecimalAccuracy { get; set; }

        /// <summary>
        /// This string gets and saves the DRO units
        /// </summary>
        public string UnitsDRO { get; set; }

        /// <summary>
        /// This string gets and saves the Machine units
        /// </summary>
        public string UnitsMachine {  get; set; }

        /// <summary>
        /// This string gets and saves the lead-in/out from center diameter
        /// </summary>
        public string LeadInOutFromCenterDia { get; set; }

        /// <summary>
        /// This string gets and saves the DXF Gap Tolerance (user defined)
        /// </summary>
        public string DXFGapTolerance { get; set; }

        /// <summary>
        /// This string gets and saves the DXF Gap Tolerance lowerbound to calc proper lookahead
        /// </summary>
        public string DXFGapToleranceLowerBound { get; set; }

        /// <summary>
        /// This string gets and saves the SVGBezier Tolerance
        /// </summary>
        public string SVGBezierCurveTolerance { get; set; }

        /// <summary>
        /// This string gets and saves the nest rotation angle
        /// </summary>
        public string NestRotation { get; set; }

        /// <summary>
        /// This string gets and saves the nest iterations
        /// </summary>
        public string NestIterations { get; set; }

        /// <summary>
        /// This string gets and saves the cutter comp look ahead
        /// </summary>
        public string CutterCompLookAhead { get; set; }

        /// <summary>
        /// This string gets and saves the cutter comp gap tolerance
        /// </summary>
        public string CutterCompGapTolerance { get; set; }

        /// <summary>
        /// This string gets and saves the invert Y axis
        /// </summary>
        public string InvertYAxis {  get; set; }

        /// <summary>
        /// This string gets and saves the invert X axis
        /// </summary>
        public string InvertXAxis {  get; set; }

        /// <summary>
        /// This string gets and saves the Background Colour
        /// </summary>
        public string BackgroundCol { get; set; }

        /// <summary>
        /// This string gets and saves the headline Colour
        /// </summary>
        public string HeadlineCol { get; set; }

        /// <summary>
        /// This string gets and saves the body text Colour
        /// </summary>
        public string BodyTextCol { get; set; }

        /// <summary>
        /// This string gets and saves the graph background Colour
        /// </summary>
        public string GraphBackgroundCol { get; set; }

        /// <summary>
        /// This string gets and saves the graph scales Colour
        /// </summary>
        public string GraphScalesCol {  get; set; }

        /// <summary>
        /// This string gets and saves the graph THC ON Colour
        /// </summary>
        public string GraphTHCOnCol { get; set; }

        /// <summary>
        /// This string gets and saves the graph THC OFF Colour
        /// </summary>
        public string GraphTHCOffCol { get; set; }

        /// <summary>
        /// This string gets and saves the graph cross hair Colour
        /// </summary>
        public string GraphCrossHairCol { get; set; }

        /// <summary>
        /// This string gets and saves the graph rapid Colour
        /// </summary>
        public string GraphRapidCol { get; set; }

        /// <summary>
        /// This string gets and saves the function key background Colour
        /// </summary>
        public string FunctionKeyBackground { get; set; }

        /// <summary>
        /// This string gets and saves the function key outline Colour
        /// </summary>
        public string FunctionKeyOutline { get; set; }

        /// <summary>
        /// This string gets and saves the division lines Colour
        /// </summary>
        public string DivLinesCol {  get; set; }

        /// <summary>
        /// This string gets and saves the highlight Colour
        /// </summary>
        public string HighlightCol {  get; set; }

        /// <summary>
        /// This string gets and saves the graph highlight Colour
        /// </summary>
        public string GraphHighlightCol {  get; set; }

        /// <summary>
        /// This string gets and saves the graph hover Colour
        /// </summary>
        public string GraphHoverCol {  get; set; }

        /// <summary>
        /// This string gets and saves the info warning font Colour
        /// </summary>
        public string InfoWarningFontCol {  get; set; }

        /// <summary>
        /// This string gets and saves the DXF Lead-in type
        /// </summary>
        public string DXFLeadInType { get; set; }

        /// <summary>
        /// This string gets and saves the DXF Lead-in preferred direction
        /// </summary>
        public string DXFLeadInDir { get; set; }

        /// <summary>
        /// This string gets and saves the DXF Lead-in preferred length
        /// </summary>
        public string DXFLeadInLength { get; set; }

        /// <summary>
        /// This string gets and saves the DXF Lead-out type
        /// </summary>
        public string DXFLeadOutType { get; set; }

        /// <summary>
        /// This string gets and saves the DXF Lead-out preferred direction
        /// </summary>
        public string DXFLeadOutDir { get; set; }

        /// <summary>
        /// This string gets and saves the DXF Lead-out preferred length
        /// </summary>
        public string DXFLeadOutLength { get; set; }

        /// <summary>
        /// This string gets and saves the setting to automatically assign the kerf width after DXF import
        /// </summary>
        public string DXFAutoAssignKerf {  get; set; }

        /// <summary>
        /// This string gets and saves the setting to treat the entire plate as a sheet when importing
        /// </summary>
        public string DXFSheetIncluded { get; set; }

        /// <summary>
        /// This string gets and saves the setting to automatically apply defaults to all DXF entities
        /// </summary>
        public string DXFApplyOnImport { get; set; }

        /// <summary>
        /// This method loads the setup.xml file
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool Load(string path) {
            // Returns false only when the file cannot be loaded, has no "Setup" node, or lacks any
            // of Last0 through Last19. Every other key falls back to its own default. After a
            // false return, Last20Files may already hold the entries read before the failure.
            XmlDocument xmlDoc = new XmlDocument();
            XmlNodeList elemList;

            try {
                xmlDoc.Load(path); // load XML file at path
                // Only the first "Setup" node is used. With none, elemList[0] is null and the next
                // call throws, which the catch below turns into false.
                elemList = xmlDoc.DocumentElement.SelectNodes("Setup"); // copy all "Setup" nodes into list
                // All twenty keys, Last0 to Last19, are required here. A file with fewer entries
                // makes the whole load fail.
                for (int i = 0; i < 20; i++) { // for each of the 20 "Last" nodes
                    Last20Files[i] = elemList[0].SelectSingleNode("Last" + i.ToString()).InnerText; // copy value into last20 filenames array
                }
            }
            catch { return false; } // if not loaded, return false early

            // elemList is always assigned here, because the only way past the first try is a
            // successful read. A missing LastFile falls back to Last0, the first entry of the
            // list.
            try { LastFile = elemList[0].SelectSingleNode("LastFile").InnerText; }
            catch (Exception) { LastFile = Last20Files[0]; }

            // Each setting below follows the same rule. A missing element makes SelectSingleNode
            // return null, the InnerText access throws, and the catch supplies the default. An
            // element that is present but empty loads as "" and gets no default.
            try { Comments = elemList[0].SelectSingleNode("Comments").InnerText; }
            catch (Exception) { Comments = "Enabled"; }

            try { DetailedPrintout = elemList[0].SelectSingleNode("DetailedPrintout").InnerText; }
            catch (Exception) { DetailedPrintout = "Disabled"; }

            try { KerfWidth = elemList[0].SelectSingleNode("KerfWidth").InnerText; }
            catch (Exception) { KerfWidth = "0.060"; }

            try { ModalLinear = elemList[0].SelectSingleNode("ModalLinear").InnerText; }
            catch (Exception) { ModalLinear = "No"; }

            try { ModalArc = elemList[0].SelectSingleNode("ModalArc").InnerText; }
            catch (Exception) { ModalArc = "No"; }

            try { RotaryAxis = elemList[0].SelectSingleNode("RotaryAxis").InnerText; }
            catch (Exception) { RotaryAxis = "No"; }

            try { RotaryAxisLetter = elemList[0].SelectSingleNode("RotaryAxisLetter").InnerText; }
            catch (Exception) { RotaryAxisLetter = "A"; }

            try { DecimalAccuracy = elemList[0].SelectSingleNode("DecimalAccuracy").InnerText; }
            catch (Exception) { DecimalAccuracy = "4"; }

            // The element is named "DROUnits" while the property is UnitsDRO. The key names here
            // must match the ones Save writes, not the property names.
            try { UnitsDRO = elemList[0].SelectSingleNode("DROUnits").InnerText; }
            catch (Exception) { UnitsDRO = "Inches"; }

            try { UnitsMachine = elemList[0].SelectSingleNode("MachineUnits").InnerText; }
            catch (Exception) { UnitsMachine = "Inches"; }

            // The element is named "LeadInOutCenterDia", which differs from the property name.
            try { LeadInOutFromCenterDia = elemList[0].SelectSingleNode("LeadInOutCenterDia").InnerText; }
            catch (Exception) { LeadInOutFromCenterDia = "0.250"; }
            
            try { DXFGapTolerance = elemList[0].SelectSingleNode("DXFGapTolerance").InnerText; }
            catch (Exception) { DXFGapTolerance = "0.01"; }

            try { DXFGapToleranceLowerBound = elemList[0].SelectSingleNode("DXFGapToleranceLowerBound").InnerText; }
            catch (Exception) { DXFGapToleranceLowerBound = "0.001"; }

            try { SVGBezierCurveTolerance = elemList[0].SelectSingleNode("SVGBezierCurveTolerance").InnerText; }
            catch (Exception) { SVGBezierCurveTolerance = "0.01"; }

            try { NestRotation = elemList[0].SelectSingleNode("NestRotation").InnerText; }
            catch (Exception) { NestRotation = "90"; }
            
            try { NestIterations = elemList[0].SelectSingleNode("NestIterations").InnerText; }
            catch (Exception) { NestIterations = "2"; }

            try { CutterCompLookAhead = elemList[0].SelectSingleNode("CutterCompLookAhead").InnerText; }
            catch (Exception) { CutterCompLookAhead = "99"; }

            try { CutterCompGapTolerance = elemList[0].SelectSingleNode("CutterCompGapTolerance").InnerText; }
            catch (Exception) { CutterCompGapTolerance = "0.0001"; }

            try { InvertYAxis = elemList[0].SelectSingleNode("InvertYAxis").InnerText; }
            catch (Exception) { InvertYAxis = "No"; }

            try { InvertXAxis = elemList[0].SelectSingleNode("InvertXAxis").InnerText; }
            catch (Exception) { InvertXAxis = "No"; }

            // Colour defaults are "#AARRGGBB" hex strings with full alpha "ff". Saved colours come
            // from ToString on the view model values.
            try { BackgroundCol = elemList[0].SelectSingleNode("BackgroundColor").InnerText; }
            catch (Exception) { BackgroundCol = "#ff071f31"; }

            // This catch has no exception type, so it catches everything, the same as the others.
            try { BodyTextCol = elemList[0].SelectSingleNode("BodyColor").InnerText; }
            catch { BodyTextCol = "#ffffffff"; }

            try { HeadlineCol = elemList[0].SelectSingleNode("HeadlineColor").InnerText; }
            catch (Exception) { HeadlineCol = "#fffff200"; }

            try { FunctionKeyBackground = elemList[0].SelectSingleNode("FunctionKeyBackgroundColor").InnerText; }
            catch (Exception) { FunctionKeyBackground = "#ff071f31"; }

            try { FunctionKeyOutline = elemList[0].SelectSingleNode("FunctionKeyOutlineColor").InnerText; }
            catch (Exception) { FunctionKeyOutline = "#fff9f07b"; }

            try { GraphBackgroundCol = elemList[0].SelectSingleNode("GraphBackgroundColor").InnerText; }
            catch (Exception) { GraphBackgroundCol = "#ff000000"; }

            try { GraphScalesCol = elemList[0].SelectSingleNode("GraphScalesColor").InnerText; }
            catch (Exception) { GraphScalesCol = "#ffffffff"; }

            try { GraphTHCOnCol = elemList[0].SelectSingleNode("GraphTHCOnColor").InnerText; }
            catch (Exception) { GraphTHCOnCol = "#fffff200"; }

            try { GraphTHCOffCol = elemList[0].SelectSingleNode("GraphTHCOffColor").InnerText; }
            catch (Exception) { GraphTHCOffCol = "#ff00aeef"; }

            try { GraphCrossHairCol = elemList[0].SelectSingleNode("GraphCrossHairColor").InnerText; }
            catch (Exception) { GraphCrossHairCol = "#ffff0000"; }

            try { GraphRapidCol = elemList[0].SelectSingleNode("GraphRapidColor").InnerText; }
            catch (Exception) { GraphRapidCol = "#ffd2232a"; }

            try { GraphHighlightCol = elemList[0].SelectSingleNode("GraphHighlightColor").InnerText; }
            catch (Exception) { GraphHighlightCol = "#ff0099ff"; }

            try { GraphHoverCol = elemList[0].SelectSingleNode("GraphHoverColor").InnerText; }
            catch (Exception) { GraphHoverCol = "#ffffffff"; }

            try { DivLinesCol = elemList[0].SelectSingleNode("DivisionLineColor").InnerText; }
            catch (Exception) { DivLinesCol = "#ffb1c0c9"; }

            // HighlightCol is read from the "HighlightText" element, which Save also writes.
            try { HighlightCol = elemList[0].SelectSingleNode("HighlightText").InnerText; }
            catch (Exception) { HighlightCol = "#ffb1c0c9"; }

            // InfoWarningFontCol is read from the "InfoWarningFont" element.
            try { InfoWarningFontCol = elemList[0].SelectSingleNode("InfoWarningFont").InnerText; }
            catch (Exception) { InfoWarningFontCol = "#ffd2232a"; }

            try { DXFLeadInType = elemList[0].SelectSingleNode("DXFLeadInType").InnerText; }
            catch (Exception) { DXFLeadInType = "None"; }

            try { DXFLeadInDir = elemList[0].SelectSingleNode("DXFLeadInDir").InnerText; }
            catch (Exception) { DXFLeadInDir = "CCW"; }

            try { DXFLeadInLength = elemList[0].SelectSingleNode("DXFLeadInLength").InnerText; }
            catch (Exception) { DXFLeadInLength = "0"; }

            try { DXFLeadOutType = elemList[0].SelectSingleNode("DXFLeadOutType").InnerText; }
            catch (Exception) { DXFLeadOutType = "None"; }

            try { DXFLeadOutDir = elemList[0].SelectSingleNode("DXFLeadOutDir").InnerText; }
            catch (Exception) { DXFLeadOutDir = "CCW"; }

            try { DXFLeadOutLength = elemList[0].SelectSingleNode("DXFLeadOutLength").InnerText; }
            catch (Exception) { DXFLeadOutLength = "0"; }

            // The default is "false", while Save writes "Yes" or "No" for these three flags.
            // Readers of these properties can see any of the three strings.
            try { DXFAutoAssignKerf = elemList[0].SelectSingleNode("DXFAutoAssignKerf").InnerText; }
            catch (Exception) {  DXFAutoAssignKerf = "false"; }

            try { DXFSheetIncluded = elemList[0].SelectSingleNode("DXFSheetIncluded").InnerText; }
            catch (Exception) { DXFSheetIncluded = "false"; }

            try { DXFApplyOnImport = elemList[0].SelectSingleNode("DXFApplyOnImport").InnerText; }
            catch (Exception) { DXFApplyOnImport = "false"; }

            return true; // loaded succesfully
        }

        /// <summary>
        /// This method saves the setup.xml file
        /// </summary>
        public void Save(string fileName, MainViewModel main) {
            // Save first copies the current values from the view model into the properties, then
            // writes every property as one element under Table/Setup. This is the shape Load
            // expects.
            XmlDocument doc = new XmlDocument();
            StringBuilder innerXml = new StringBuilder();

            // Text settings are copied as they are. Numeric settings go through ToString, so they
            // are written in the current culture's number format and read back as the same text.
            Comments = main.CommentGen;
            DetailedPrintout = main.DetailedPrintout;
            KerfWidth = main.KerfWidth.ToString();
            ModalLinear = main.ModalLinear;
            ModalArc = main.ModalArc;
            RotaryAxis = main.RotaryAxis;
            RotaryAxisLetter = main.RotaryAxisLetter;
            DecimalAccuracy = main.DecimalAccuracy.ToString();
            UnitsDRO = main.DroUnits;
            UnitsMachine = main.MachineUnits;
            LeadInOutFromCenterDia = main.LeadInOutFromCenterDia.ToString();
            DXFGapTolerance = main.DXFGapTolerance.ToString();
            DXFGapToleranceLowerBound = main.DXFGapToleranceLowerBound.ToString();
            SVGBezierCurveTolerance = main.SVGBezierCurveTolerance.ToString();
            NestRotation = main.NestRotation.ToString();
            NestIterations = main.NestIterations.ToString();
            CutterCompLookAhead = main.CutterCompLookAhead.ToString();
            CutterCompGapTolerance = main.CutterCompGapTolerance.ToString();
            InvertYAxis = main.InvertYAxis;
            InvertXAxis = main.InvertXAxis;
            // The colour properties take their values from view model members whose names differ,
            // such as centroidBlueColor for BackgroundCol.
            BackgroundCol = main.centroidBlueColor.ToString();
            HeadlineCol = main.centroidYellowColor.ToString();
            BodyTextCol = main.centroidWhiteColor.ToString();
            FunctionKeyBackground = main.FunctionBlueColor.ToString();
            FunctionKeyOutline = main.FunctionBorderColor.ToString();
            GraphBackgroundCol = main.GraphBack.ToString();
            GraphScalesCol = main.GraphScales.ToString();
            GraphTHCOnCol = main.GraphTHCOn.ToString();
            GraphTHCOffCol = main.GraphTHCOff.ToString();
            GraphCrossHairCol = main.GraphCrossHair.ToString();
            GraphRapidCol = main.GraphRapid.ToString();
            GraphHighlightCol = main.GraphHighlight.ToString();
            GraphHoverCol = main.GraphHover.ToString();
            DivLinesCol = main.DivLines.ToString();
            HighlightCol = main.Highlight.ToString();
            InfoWarningFontCol = main.InfoWarningFont.ToString();
            // The lead types are stored through Constants.ToFriendlyString rather than ToString.
            // Whatever reads DXFLeadInType must accept that form.
            DXFLeadInType = Constants.ToFriendlyString(main.DXFLeadInType);
            DXFLeadInDir = main.DXFLeadInDir.ToString();
            DXFLeadInLength = main.DXFLeadInLength.ToString();
            DXFLeadOutType = Constants.ToFriendlyString(main.DXFLeadOutType);
            DXFLeadOutDir = main.DXFLeadOutDir.ToString();
            DXFLeadOutLength = main.DXFLeadOutLength.ToString();
            DXFAutoAssignKerf = main.DXFAutoAssignKerf ? "Yes" : "No";
            DXFSheetIncluded = main.DXFSheetIncluded ? "Yes" : "No";
            DXFApplyOnImport = main.DXFApplyOnImport ? "Yes" : "No";

            // LastFile is not taken from the view model. It keeps whatever Load or the caller last
            // put in it.
            innerXml.Append("<LastFile>" + System.Security.SecurityElement.Escape(LastFile) + "</LastFile>");
            // The list written comes from main.Last20, not from Last20Files. Load needs at least
            // twenty entries, Last0 to Last19, to succeed.
            for (int i = 0; i < main.Last20.Length; i++) {
                // File paths are escaped because they can contain characters such as & or < that
                // would break the markup.
                innerXml.Append("<Last" + i.ToString() + ">" + System.Security.SecurityElement.Escape(main.Last20[i]) + "</Last" + i.ToString() + ">");
            }
            // The values from here on are appended without escaping. A value containing <, > or &
            // makes the LoadXml call below throw.
            innerXml.Append("<Comments>" + Comments + "</Comments>");
            innerXml.Append("<DetailedPrintout>" + DetailedPrintout + "</DetailedPrintout>");
            innerXml.Append("<KerfWidth>" + KerfWidth + "</KerfWidth>");
            innerXml.Append("<ModalLinear>" + ModalLinear + "</ModalLinear>");
            innerXml.Append("<ModalArc>" + ModalArc  + "</ModalArc>");
            innerXml.Append("<RotaryAxis>" + RotaryAxis + "</RotaryAxis>");
            innerXml.Append("<RotaryAxisLetter>" + RotaryAxisLetter + "</RotaryAxisLetter>");
            innerXml.Append("<DecimalAccuracy>" + DecimalAccuracy + "</DecimalAccuracy>");
            innerXml.Append("<DROUnits>" + UnitsDRO + "</DROUnits>");
            innerXml.Append("<MachineUnits>" + UnitsMachine + "</MachineUnits>");
            innerXml.Append("<LeadInOutCenterDia>" + LeadInOutFromCenterDia + "</LeadInOutCenterDia>");
            innerXml.Append("<DXFGapTolerance>" + DXFGapTolerance + "</DXFGapTolerance>");
            innerXml.Append("<DXFGapToleranceLowerBound>" + DXFGapToleranceLowerBound + "</DXFGapToleranceLowerBound>");
            innerXml.Append("<SVGBezierCurveTolerance>" + SVGBezierCurveTolerance + "</SVGBezierCurveTolerance>");
            innerXml.Append("<NestRotation>" + NestRotation + "</NestRotation>");
            innerXml.Append("<NestIterations>" + NestIterations + "</NestIterations>");
            innerXml.Append("<CutterCompLookAhead>" + CutterCompLookAhead + "</CutterCompLookAhead>");
            innerXml.Append("<CutterCompGapTolerance>" + CutterCompGapTolerance + "</CutterCompGapTolerance>");
            innerXml.Append("<InvertYAxis>" + InvertYAxis + "</InvertYAxis>");
            innerXml.Append("<InvertXAxis>" + InvertXAxis + "</InvertXAxis>");
            innerXml.Append("<BackgroundColor>" + BackgroundCol + "</BackgroundColor>");
            innerXml.Append("<HeadlineColor>" + HeadlineCol + "</HeadlineColor>");
            innerXml.Append("<BodyColor>" + BodyTextCol + "</BodyColor>");
            innerXml.Append("<FunctionKeyBackgroundColor>" + FunctionKeyBackground + "</FunctionKeyBackgroundColor>");
            innerXml.Append("<FunctionKeyOutlineColor>" + FunctionKeyOutline + "</FunctionKeyOutlineColor>");
            innerXml.Append("<GraphBackgroundColor>" + GraphBackgroundCol + "</GraphBackgroundColor>");
            innerXml.Append("<GraphScalesColor>" + GraphScalesCol + "</GraphScalesColor>");
            innerXml.Append("<GraphTHCOnColor>" + GraphTHCOnCol + "</GraphTHCOnColor>");
            innerXml.Append("<GraphTHCOffColor>" + GraphTHCOffCol + "</GraphTHCOffColor>");
            innerXml.Append("<GraphCrossHairColor>" + GraphCrossHairCol + "</GraphCrossHairColor>");
            innerXml.Append("<GraphRapidColor>" + GraphRapidCol + "</GraphRapidColor>");
            innerXml.Append("<GraphHighlightColor>" + GraphHighlightCol + "</GraphHighlightColor>");
            innerXml.Append("<GraphHoverColor>" + GraphHoverCol + "</GraphHoverColor>");
            innerXml.Append("<DivisionLineColor>" + DivLinesCol + "</DivisionLineColor>");
            innerXml.Append("<HighlightText>" + HighlightCol + "</HighlightText>");
            innerXml.Append("<InfoWarningFont>" + InfoWarningFontCol + "</InfoWarningFont>");
            innerXml.Append("<DXFLeadInType>" + DXFLeadInType + "</DXFLeadInType>");
            innerXml.Append("<DXFLeadInDir>" + DXFLeadInDir + "</DXFLeadInDir>");
            innerXml.Append("<DXFLeadInLength>" + DXFLeadInLength + "</DXFLeadInLength>");
            innerXml.Append("<DXFLeadOutType>" + DXFLeadOutType + "</DXFLeadOutType>");
            innerXml.Append("<DXFLeadOutDir>" + DXFLeadOutDir + "</DXFLeadOutDir>");
            innerXml.Append("<DXFLeadOutLength>" + DXFLeadOutLength + "</DXFLeadOutLength>");
            innerXml.Append("<DXFAutoAssignKerf>" + DXFAutoAssignKerf + "</DXFAutoAssignKerf>");
            innerXml.Append("<DXFSheetIncluded>" + DXFSheetIncluded + "</DXFSheetIncluded>");
            innerXml.Append("<DXFApplyOnImport>" + DXFApplyOnImport + "</DXFApplyOnImport>");

            // The Table root with a Setup child matches Load's
            // DocumentElement.SelectNodes("Setup"). Parsing the built string also rejects
            // malformed content before the file is touched.
            doc.LoadXml("<Table><Setup>" + (innerXml == null ? null : innerXml.ToString()) + "</Setup></Table>"); // our document is fully made of custom strings -- easier to spill into XML

            // The path is the current directory joined directly to fileName with no separator, so
            // fileName must start with one. The existing file is overwritten. With a null encoding
            // the writer uses UTF-8.
            using (XmlTextWriter writer = new XmlTextWriter(Environment.CurrentDirectory + fileName, null)) {
                // Indented output puts one setting per line. Load reads elements by name, so the
                // layout does not matter to it.
                writer.Formatting = System.Xml.Formatting.Indented;
                doc.Save(writer);
            }
        }
    }
}
