namespace PlasmaInterconStandalone
{
    /// <summary>
    /// Enums shared by the events, the menus and the .ICP files.
    /// LoadSave writes these as (uint), so the values below are part of the file format.
    /// </summary>
    public static class Constants
    {
        // LoadSave: old files store CW as 1 and CCW as -1; Post reads LeadInDir == 0 as CW
        public enum Direction : uint
        {
            CW = 0,
            CCW = 1
        }

        // LoadSave: the lead type bytes of old files are 0 none, 1 arc, 2 tangent, 3 perpendicular
        public enum LeadType : uint
        {
            None = 0,
            Arc = 1,
            TangentLine = 2,
            PerpLine = 3
        }

        // the order of the Arc menu's type button
        public enum ArcTypes : uint
        {
            EPandR,
            CPandA,
            CPandEP,
            ThreePoint
        }

        // the order of the frame type button
        public enum FrameTypes : uint
        {
            Center,
            Outside,
            Inside,
            Marking
        }

        // LoadSave: old files store the rectangle position as 0 center, 1 lower left
        public enum PositionTypes : uint
        {
            Center = 0,
            LowerLeft = 1,
            LowerRight,
            UpperLeft,
            UpperRight
        }

        // the order of the Group menu's application button
        public enum GroupApplications : uint
        {
            FirstLast,
            DXFSVGImport,
            Frames,
            All
        }

        public enum SaveDiaButtonSelection
        {
            Save,
            DontSave,
            Cancel
        }

        // only the type is used (UnmodifiableMenuViewModel.WasteDir)
        public enum WasteDir
        {
        }

        public enum Errors
        {
            NoError,
            DXFEmptyFile,
            DXFBadXML
        }

        /// <summary>
        /// "CW" or "CCW", as Data.ConnRadDir and the menus keep a direction, to a Direction
        /// </summary>
        public static Direction StringToDirection(string direction)
        {
            return direction == "CCW" ? Direction.CCW : Direction.CW;
        }

        public static string ToFriendlyString(this LeadType leadType)
        {
            switch (leadType)
            {
                case LeadType.Arc:
                    return "Arc";
                case LeadType.TangentLine:
                    return "Tangent Line";
                case LeadType.PerpLine:
                    return "Perpendicular Line";
                default:
                    return "None";
            }
        }

        public static string ToFriendlyString(this GroupApplications groupApplication)
        {
            switch (groupApplication)
            {
                case GroupApplications.DXFSVGImport:
                    return "DXF/SVG Import";
                case GroupApplications.Frames:
                    return "Frames";
                case GroupApplications.All:
                    return "All";
                default:
                    return "First/Last";
            }
        }
    }
}
