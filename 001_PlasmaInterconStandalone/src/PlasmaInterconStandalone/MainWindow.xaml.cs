using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PlasmaInterconStandalone.ViewModel;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// The main window: it owns the program (Context.DataSet), the menus and the graph
    /// </summary>
    public partial class MainWindow : Window
    {
        // the menu the function keys are in, and the Math Help solver shown
        public enum Menu
        {
            Main,
            Line,
            Arc,
            CircFrame,
            RecFrame,
            Repeat,
            Rotate,
            Mirror,
            Nest,
            MathHelp,
            TriangleRight,
            TriangleOther,
            TangentLineArc,
            TangentArcArc,
            TangentLineArcArc,
            TangentArcArcArc,
            IntersectionLineLine,
            IntersectionLineArc,
            IntersectionArcArc
        }

        public static MainWindow mainWindow;
        internal static Navigator navigator;
        public static Editor editor = new Editor();

        // the event a menu inserts at or modifies
        public static int currEvent;
        // set while the whole program is checked again: the menus show no message boxes, a failed check sets checkFailed
        public static bool checking;
        public static bool isNumberIssue;
        public static bool insertingFromHeader;
        public static bool modifyClicked;
        public static bool outdatedFileNeedsHelp;
        // the kind of machine; the event list takes the messages with its prefix
        public static bool IsPlasma = true;
        public static bool IsMill;
        public static bool IsRouter;
        public static bool IsLathe;

        public MainViewModel Context { get; }
        public MainViewModel context => Context;

        public Menu currMenu = Menu.Main;
        public Menu subMenu = Menu.Main;
        public bool helpMode;
        public bool mathHelpGraphicsOn;
        public bool teachLaserActive;
        public bool checkFailed;
        public bool cuttingItems;

        // the settings screens
        internal SetupViewModel setupMenu = new SetupViewModel();
        internal PrefSetupViewModel prefSetupMenu = new PrefSetupViewModel();
        internal DXFSVGPreferencesMenuViewModel dxfSvgSetupMenu = new DXFSVGPreferencesMenuViewModel();

        // the event menu open on the right, that AddData and Help read
        internal HeaderMenuViewModel headerMenu;
        internal RapidMenuViewModel rapidMenu;
        internal LineMenuViewModel lineMenu;
        internal ArcMenuViewModel arcMenu;
        internal CircFrameViewModel circMenu;
        internal RecFrameViewModel recMenu;
        internal RepeatMenuViewModel repeatMenu;
        internal RotateMenuViewModel rotateMenu;
        internal MirrorMenuViewModel mirrorMenu;
        internal UnmodifiableMenuViewModel unmodifiableMenu;

        // the Math Help solvers keep their values between visits
        public TriangleRightMenuViewModel triRightMenu;
        public TriangleOtherMenuViewModel triOtherMenu;
        public TangentLineArcMenuViewModel tanLineArcMenu;
        public TangentArcArcMenuViewModel tanArcArcMenu;
        public TangentLineArcArcMenuViewModel tanLineArcArcMenu;
        public TangentArcArcArcMenuViewModel tanArcArcArcMenu;
        public IntersectionLineLineMenuViewModel intersectionLineLineMenu;
        public IntersectionLineArcMenuViewModel intersectionLineArcMenu;
        public IntersectionArcArcMenuViewModel intersectionArcArcMenu;

        public MainWindow()
        {
            mainWindow = this;
            InitializeComponent();

            ObservableCollection<Data> dataSet = new ObservableCollection<Data>();
            MainViewModel main = new MainViewModel(ref dataSet);
            Context = main;
            navigator = new Navigator(ref main, ref setupMenu, ref prefSetupMenu, ref dxfSvgSetupMenu);
            DataContext = Context;
            LoadSetup();
        }

        #region Menus
        internal HeaderMenuViewModel GetHeaderMenu() => headerMenu;
        internal RapidMenuViewModel GetRapidMenu() => rapidMenu;
        internal LineMenuViewModel GetLineMenu() => lineMenu;
        internal ArcMenuViewModel GetArcMenu() => arcMenu;
        internal CircFrameViewModel GetCircMenu() => circMenu;
        internal RecFrameViewModel GetRecMenu() => recMenu;
        internal RepeatMenuViewModel GetRepeatMenu() => repeatMenu;
        internal RotateMenuViewModel GetRotateMenu() => rotateMenu;
        internal MirrorMenuViewModel GetMirrorMenu() => mirrorMenu;
        internal UnmodifiableMenuViewModel GetUnmodifiableMenu() => unmodifiableMenu;

        public TriangleRightMenuViewModel GetMHTriangleRightMenu() => triRightMenu ?? (triRightMenu = new TriangleRightMenuViewModel(Context));
        public TriangleOtherMenuViewModel GetMHTriangleOtherMenu() => triOtherMenu ?? (triOtherMenu = new TriangleOtherMenuViewModel(Context));
        public TangentLineArcMenuViewModel GetMHTanLineArcMenu() => tanLineArcMenu ?? (tanLineArcMenu = new TangentLineArcMenuViewModel(Context));
        public TangentArcArcMenuViewModel GetMHTanArcArcMenu() => tanArcArcMenu ?? (tanArcArcMenu = new TangentArcArcMenuViewModel(Context));
        public TangentLineArcArcMenuViewModel GetMHTanLineArcArcMenu() => tanLineArcArcMenu ?? (tanLineArcArcMenu = new TangentLineArcArcMenuViewModel(Context));
        public TangentArcArcArcMenuViewModel GetMHTanArcArcArcMenu() => tanArcArcArcMenu ?? (tanArcArcArcMenu = new TangentArcArcArcMenuViewModel(Context));
        public IntersectionLineLineMenuViewModel GetMHIntLineLineMenu() => intersectionLineLineMenu ?? (intersectionLineLineMenu = new IntersectionLineLineMenuViewModel(Context));
        public IntersectionLineArcMenuViewModel GetMHIntLineArcMenu() => intersectionLineArcMenu ?? (intersectionLineArcMenu = new IntersectionLineArcMenuViewModel(Context));
        public IntersectionArcArcMenuViewModel GetMHIntArcArcMenu() => intersectionArcArcMenu ?? (intersectionArcArcMenu = new IntersectionArcArcMenuViewModel(Context));
        #endregion

        /// <summary>
        /// The rectangle around the shapes of a drawing (arcs by their extreme points, circles, rectangle frames, Béziers)
        /// </summary>
        public static Rect GetBoundingBoxOfDrawing(List<Data> data)
        {
            Rect box = Rect.Empty;
            foreach (Data e in HelperFunctions.InlineSubEvents(data))
            {
                switch (e.Type)
                {
                    case Data.Shape.Line:
                    case Data.Shape.Arc:
                        box.Union(new Point(e.ShadowStartX, e.ShadowStartY));
                        box.Union(new Point(e.ShadowEndX, e.ShadowEndY));
                        if (e.Type == Data.Shape.Arc)
                        {
                            Point center = new Point(e.ArcCentX, e.ArcCentY);
                            Geometry.Arc2D arc = new Geometry.Arc2D
                            {
                                cp = center,
                                radius = e.ArcRad,
                                startAngle = Geometry.Angle((int)Geometry.ArcMeasType.adegrees, center, new Point(e.ShadowStartX, e.ShadowStartY)),
                                endAngle = Geometry.Angle((int)Geometry.ArcMeasType.adegrees, center, new Point(e.ShadowEndX, e.ShadowEndY))
                            };
                            foreach (Vector v in new[] { new Vector(1, 0), new Vector(0, 1), new Vector(-1, 0), new Vector(0, -1) })
                            {
                                Point extreme = center + v * e.ArcRad;
                                if (Geometry.TG_PointOnArc(arc, extreme, e.CutDir))
                                {
                                    box.Union(extreme);
                                }
                            }
                        }
                        break;
                    case Data.Shape.Circ:
                        box.Union(new Rect(e.CircFrameCentX - e.CircFrameDia / 2, e.CircFrameCentY - e.CircFrameDia / 2, e.CircFrameDia, e.CircFrameDia));
                        break;
                    case Data.Shape.Rect:
                        foreach (Point[] corners in new[] { e.ShadowRecCornersStart, e.ShadowRecCornersEnd })
                        {
                            foreach (Point p in corners ?? new Point[0])
                            {
                                box.Union(p);
                            }
                        }
                        break;
                    case Data.Shape.Bezier:
                        foreach (Point p in Geometry.CalculatePointsAlongEvent(e))
                        {
                            box.Union(p);
                        }
                        break;
                }
            }
            return box;
        }

        #region File jobs (issue 11)
        // the menu's own commands; New, Open, Save, Save As, Print and Close are WPF's ApplicationCommands
        public static readonly RoutedUICommand CreateProgramCommand = new RoutedUICommand("Create", "CreateProgram", typeof(MainWindow));
        public static readonly RoutedUICommand ImportDXFCommand = new RoutedUICommand("Import DXF...", "ImportDXF", typeof(MainWindow));
        public static readonly RoutedUICommand ImportSVGCommand = new RoutedUICommand("Import SVG...", "ImportSVG", typeof(MainWindow));
        public static readonly RoutedUICommand ExportDXFCommand = new RoutedUICommand("Export DXF...", "ExportDXF", typeof(MainWindow));
        public static readonly RoutedUICommand PostCommand = new RoutedUICommand("Post G-code", "Post", typeof(MainWindow));

        // setup.xml beside the program (StartupInfo.Save adds the name to the current directory)
        private const string setupFile = "\\setup.xml";
        // the folder the DXF import copies the file to, and runs reader_dxf.exe in
        private const string dxfFolder = @"C:\Plasma Intercon\";
        // the settings; LastFile is the .ICP file of the program shown, null until a new program is saved
        private readonly StartupInfo startupInfo = new StartupInfo();
        // the program as last saved or opened, to tell whether it has unsaved changes
        private byte[] savedProgram = new byte[0];

        // at start: the settings screens hand each change on to Context, then setup.xml is read into them
        private void LoadSetup()
        {
            foreach (MainViewModel settings in new MainViewModel[] { setupMenu, prefSetupMenu, dxfSvgSetupMenu })
            {
                settings.PropertyChanged += Settings_PropertyChanged;
            }
            if (!startupInfo.Load(Environment.CurrentDirectory + setupFile))
            {
                return;
            }
            Context.Last20 = startupInfo.Last20Files;
            prefSetupMenu.CommentGen = startupInfo.Comments;
            prefSetupMenu.DetailedPrintout = startupInfo.DetailedPrintout;
            prefSetupMenu.KerfWidthScreen = startupInfo.KerfWidth;
            prefSetupMenu.ModalLinear = startupInfo.ModalLinear;
            prefSetupMenu.ModalArc = startupInfo.ModalArc;
            prefSetupMenu.RotaryAxis = startupInfo.RotaryAxis;
            prefSetupMenu.RotaryAxisLetter = startupInfo.RotaryAxisLetter;
            prefSetupMenu.DecimalAccuracy = int.Parse(startupInfo.DecimalAccuracy);
            prefSetupMenu.DecPlaceAcc = "." + new string('0', prefSetupMenu.DecimalAccuracy);
            prefSetupMenu.DroUnits = startupInfo.UnitsDRO;
            prefSetupMenu.MachineUnits = startupInfo.UnitsMachine;
            prefSetupMenu.LeadInOutFromCenterDiaScreen = startupInfo.LeadInOutFromCenterDia;
            prefSetupMenu.DXFGapToleranceScreen = startupInfo.DXFGapTolerance;
            prefSetupMenu.DXFGapToleranceLowerBoundScreen = startupInfo.DXFGapToleranceLowerBound;
            prefSetupMenu.SVGBezierCurveToleranceScreen = startupInfo.SVGBezierCurveTolerance;
            prefSetupMenu.NestRotationScreen = startupInfo.NestRotation;
            prefSetupMenu.NestIterationsScreen = startupInfo.NestIterations;
            prefSetupMenu.CutterCompLookAheadScreen = startupInfo.CutterCompLookAhead;
            prefSetupMenu.CutterCompGapToleranceScreen = startupInfo.CutterCompGapTolerance;
            prefSetupMenu.InvertYAxis = startupInfo.InvertYAxis;
            prefSetupMenu.InvertXAxis = startupInfo.InvertXAxis;
            // the colours are kept as #aarrggbb; the setup screen takes rrggbb
            setupMenu.BackColor = startupInfo.BackgroundCol.Substring(3);
            setupMenu.HeadlineColor = startupInfo.HeadlineCol.Substring(3);
            setupMenu.BodyColor = startupInfo.BodyTextCol.Substring(3);
            setupMenu.FuncBackColor = startupInfo.FunctionKeyBackground.Substring(3);
            setupMenu.FuncBordColor = startupInfo.FunctionKeyOutline.Substring(3);
            setupMenu.GraphBackColor = startupInfo.GraphBackgroundCol.Substring(3);
            setupMenu.GraphScalesColor = startupInfo.GraphScalesCol.Substring(3);
            setupMenu.GraphTHCOnColor = startupInfo.GraphTHCOnCol.Substring(3);
            setupMenu.GraphTHCOffColor = startupInfo.GraphTHCOffCol.Substring(3);
            setupMenu.GraphCrossHairColor = startupInfo.GraphCrossHairCol.Substring(3);
            setupMenu.GraphRapidColor = startupInfo.GraphRapidCol.Substring(3);
            setupMenu.GraphHighlightColor = startupInfo.GraphHighlightCol.Substring(3);
            setupMenu.GraphHoverColor = startupInfo.GraphHoverCol.Substring(3);
            setupMenu.DivLinesColor = startupInfo.DivLinesCol.Substring(3);
            setupMenu.HighlightColor = startupInfo.HighlightCol.Substring(3);
            setupMenu.InfoWarningFontColor = startupInfo.InfoWarningFontCol.Substring(3);
            dxfSvgSetupMenu.DXFLeadInType = LeadTypeFromString(startupInfo.DXFLeadInType);
            dxfSvgSetupMenu.DXFLeadInDir = Constants.StringToDirection(startupInfo.DXFLeadInDir);
            dxfSvgSetupMenu.DXFLeadInLengthScreen = startupInfo.DXFLeadInLength;
            dxfSvgSetupMenu.DXFLeadOutType = LeadTypeFromString(startupInfo.DXFLeadOutType);
            dxfSvgSetupMenu.DXFLeadOutDir = Constants.StringToDirection(startupInfo.DXFLeadOutDir);
            dxfSvgSetupMenu.DXFLeadOutLengthScreen = startupInfo.DXFLeadOutLength;
            // StartupInfo.Save writes Yes/No
            dxfSvgSetupMenu.DXFAutoAssignKerf = startupInfo.DXFAutoAssignKerf == "Yes";
            dxfSvgSetupMenu.DXFSheetIncluded = startupInfo.DXFSheetIncluded == "Yes";
            dxfSvgSetupMenu.DXFApplyOnImport = startupInfo.DXFApplyOnImport == "Yes";
        }

        // the reverse of Constants.ToFriendlyString, as setup.xml keeps the DXF lead types
        private static Constants.LeadType LeadTypeFromString(string text) =>
            Enum.GetValues(typeof(Constants.LeadType)).Cast<Constants.LeadType>().FirstOrDefault(type => type.ToFriendlyString() == text);

        // a setting changed on a settings screen: the same value on Context, which the rest of the program reads;
        // the screens' "...Screen" texts are left out, their number is handed on under its own name
        private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var setting = typeof(MainViewModel).GetProperty(e.PropertyName);
            if (setting == null || !setting.CanWrite || e.PropertyName.EndsWith("Screen"))
            {
                return;
            }
            setting.SetValue(Context, setting.GetValue(sender));
            if (IsLoaded)
            {
                SaveSetup();
            }
        }

        private void SaveSetup() => startupInfo.Save(setupFile, Context);

        // the program as BuildICP writes it
        private byte[] ProgramBytes()
        {
            MemoryStream stream = new MemoryStream();
            if (Context.DataSet.Count > 0)
            {
                LoadSave.BuildICP(new BinaryWriter(stream), Context.DataSet.ToList());
            }
            return stream.ToArray();
        }

        // false when the user cancels; mode is the save dialog's: 0 closing, 1 loading, 2 creating
        private bool ConfirmDiscard(int mode)
        {
            if (ProgramBytes().SequenceEqual(savedProgram))
            {
                return true;
            }
            MainViewModel main = Context;
            SaveDialog.SaveDialogWindow dialog = new SaveDialog.SaveDialogWindow(ref main, mode) { Owner = this };
            dialog.ShowDialog();
            return dialog.Selection == Constants.SaveDiaButtonSelection.DontSave
                || dialog.Selection == Constants.SaveDiaButtonSelection.Save && SaveICP(startupInfo.LastFile);
        }

        // the program shown is replaced (opened, new, or with an import added)
        private void SetProgram(List<Data> data)
        {
            Context.DataSet.Clear();
            data.ForEach(Context.DataSet.Add);
            Context.FileName = data[0].FileName;
            currEvent = data.Count - 1;
            navigator.CloseSelectedViewModel();
            navigator.CloseRightView();
        }

        // open a program from the recent files
        public void LoadICP(string path)
        {
            if (!ConfirmDiscard(1))
            {
                return;
            }
            List<Data> data;
            try
            {
                using (FileStream file = File.OpenRead(path))
                {
                    data = LoadSave.LoadICP(file, out _, out _);
                }
            }
            catch (Exception ex)
            {
                new MessageBox.RYOMessageBox(ex.Message).ShowDialog();
                return;
            }
            if (data.Count > 0)
            {
                SetProgram(data);
                savedProgram = ProgramBytes();
                startupInfo.LastFile = path;
            }
        }

        public void AddRecent(string path)
        {
            List<string> recent = Context.Last20.Where(file => !string.IsNullOrEmpty(file) && file != path).ToList();
            recent.Insert(0, path);
            // StartupInfo reads back all twenty
            Context.Last20 = recent.Concat(Enumerable.Repeat("", 20)).Take(20).ToArray();
            SaveSetup();
        }

        // path null: ask where (Save As)
        private bool SaveICP(string path)
        {
            if (path == null)
            {
                Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog { Filter = "ICP files (.icp)|*.icp", DefaultExt = ".icp", FileName = Context.FileName };
                if (dialog.ShowDialog() != true)
                {
                    return false;
                }
                path = dialog.FileName;
                Context.DataSet[0].FileName = Context.FileName = Path.GetFileName(path);
            }
            File.WriteAllBytes(path, savedProgram = ProgramBytes());
            startupInfo.LastFile = path;
            AddRecent(path);
            return true;
        }

        private void HasProgram(object sender, CanExecuteRoutedEventArgs e) => e.CanExecute = Context.DataSet.Count > 0;

        private void New_Executed(object sender, ExecutedRoutedEventArgs e) => navigator.LoadNewMenuViewModel();

        // the new menu's Create: a program of its header, made from the name, and the end of program
        private void CreateProgram_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!(Context.SelectedViewModel is NewMenuViewModel newMenu) || string.IsNullOrEmpty(newMenu.JobName) || !ConfirmDiscard(2))
            {
                return;
            }
            headerMenu = new HeaderMenuViewModel(Context) { JobName = newMenu.JobName };
            List<Data> data = new List<Data> { new Data { Type = Data.Shape.EndProg, EventNumber = 2, PostComment = "--- End of Program ---" } };
            data.Insert(0, AddData.AddHeaderData(data));
            editor.Clear();
            SetProgram(data);
            savedProgram = ProgramBytes();
            startupInfo.LastFile = null;
        }

        private void Open_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog { Filter = "ICP files (.icp)|*.icp", DefaultExt = ".icp" };
            if (dialog.ShowDialog() == true)
            {
                Context.LoadClick(dialog.FileName);
            }
        }

        private void Save_Executed(object sender, ExecutedRoutedEventArgs e) => SaveICP(startupInfo.LastFile);

        private void SaveAs_Executed(object sender, ExecutedRoutedEventArgs e) => SaveICP(null);

        private void Close_Executed(object sender, ExecutedRoutedEventArgs e) => Close();

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = !ConfirmDiscard(0);
            base.OnClosing(e);
        }

        private void Setup_Click(object sender, RoutedEventArgs e) => navigator.LoadSetupViewModel();

        private void Preferences_Click(object sender, RoutedEventArgs e) => navigator.LoadPrefSetupViewModel();

        private void DXFSVGPreferences_Click(object sender, RoutedEventArgs e) => navigator.LoadDXFSVGPreferencesViewModel();

        private void CloseScreen_Click(object sender, RoutedEventArgs e) => navigator.CloseSelectedViewModel();

        // kerf compensation with the settings' kerf and tolerances, then the G-code to ncfiles\<job>.cnc
        private void Post_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CutterComp cutterComp = new CutterComp(Context.DataSet.ToList(), Context.KerfWidth, Context.SVGBezierCurveTolerance, Context.CutterCompLookAhead, Context.CutterCompGapTolerance);
            new Post(cutterComp.OffsetData, Context, startupInfo.LastFile).WriteToFile();
        }

        private void ImportDXF_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // the file dialog; the file is copied into the DXF folder under a temporary name
            string name = new DXF().GetDXFName();
            if (name == null)
            {
                return;
            }
            DXF dxf = new DXF(dxfFolder + name, Context.SVGBezierCurveTolerance, Context.DXFGapTolerance, Context.DXFGapToleranceLowerBound);
            if (dxf.GetError() != Constants.Errors.NoError)
            {
                new MessageBox.RYOMessageBox("The DXF file could not be imported: " + dxf.GetError()).ShowDialog();
                return;
            }
            AddImport(dxf.GetEventList(), "DXF Import");
        }

        private void ImportSVG_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SVG svg = new SVG();
            svg.SelectSVGFile();
            if (svg.IsDocValid())
            {
                AddImport(svg.ParseFile(Context.MachineUnits, Context.DXFGapTolerance), svg.GetDocName());
            }
        }

        // the imported contours (rapids and DXF/SVG groups) go before the end of the program in a collapsed group,
        // which the group menu gives the DXF/SVG presets when the setting says so
        private void AddImport(List<Data> imported, string name)
        {
            if (imported.Count == 0)
            {
                return;
            }
            List<Data> data = Context.DataSet.ToList();
            int end = data.Count - 1;
            // LoadSave writes a group's kerf side and name
            imported.Add(new Data { Type = Data.Shape.GroupEnd, GroupName = name, KerfOff = "Center" });
            Data group = new Data
            {
                Type = Data.Shape.Group,
                GroupName = name,
                KerfOff = "Center",
                PostComment = "--- Group " + name + " ---",
                GroupNumber = ++data[0].MaxGroupNumber,
                GroupApplication = Constants.GroupApplications.DXFSVGImport,
                Collapsed = true,
                SubEvents = imported,
                UID = UndoRedo.ValidateUID(data, 0),
                EventNumber = data[end].EventNumber++
            };
            foreach (Data imports in imported)
            {
                imports.GroupNumber = group.GroupNumber;
                imports.UID = UndoRedo.ValidateUID(data, 0);
            }
            HelperFunctions.UpdateSubEventEventNumber(group);
            data.Insert(end, group);
            if (Context.DXFApplyOnImport)
            {
                data = new GroupMenuViewModel(Context, data, end) { ApplyDXFSVGPresets = true }.AddToGraph(data, end);
            }
            SetProgram(data);
        }

        private void ExportDXF_Executed(object sender, ExecutedRoutedEventArgs e) => new ExportDXF(Context.DataSet.ToList(), Context.FileNameNoICP);

        // the listing, simple or detailed as the preferences say, printed on the printer chosen
        private void Print_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Print print = new Print(Context.DataSet.ToList(), Context.RotaryAxis == "Yes", Context.DecimalAccuracy);
            if (Context.DetailedPrintout == "Enabled")
            {
                print.ParseDataDetailed();
            }
            else
            {
                print.ParseDataSimple();
                print.AddDataToFlowDocument();
            }
            System.Windows.Controls.PrintDialog dialog = new System.Windows.Controls.PrintDialog();
            if (dialog.ShowDialog() == true)
            {
                System.Windows.Documents.FlowDocument document = print.GetFlowDocument();
                document.ColumnWidth = dialog.PrintableAreaWidth;
                dialog.PrintDocument(((System.Windows.Documents.IDocumentPaginatorSource)document).DocumentPaginator, Context.FileName);
            }
        }
        #endregion

        #region Editing jobs (issue 12)
        // draw the program on the graph
        public void PreviewGraph() => throw new NotImplementedException("PreviewGraph: issue 12");

        // the event list
        public void Event_Click(object sender, RoutedEventArgs e) => throw new NotImplementedException("Event_Click: issue 12");
        public void Event_DoubleClick(object sender, MouseButtonEventArgs e) => throw new NotImplementedException("Event_DoubleClick: issue 12");
        public void Collapse_Group_Click(object sender, RoutedEventArgs e) => throw new NotImplementedException("Collapse_Group_Click: issue 12");
        public void Expand_Group_Click(object sender, RoutedEventArgs e) => throw new NotImplementedException("Expand_Group_Click: issue 12");
        public void Copy_Click(object sender, RoutedEventArgs e) => throw new NotImplementedException("Copy_Click: issue 12");
        public void Cut_Click(object sender, RoutedEventArgs e) => throw new NotImplementedException("Cut_Click: issue 12");
        public void Paste_Click(object sender, RoutedEventArgs e) => throw new NotImplementedException("Paste_Click: issue 12");
        public void Group_Click(object sender, RoutedEventArgs e) => throw new NotImplementedException("Group_Click: issue 12");
        #endregion

        #region Tool jobs (issue 13)
        // Math Help's menu of solvers while it is open; the teach-mode window and its view model while it is open
        internal MathHelpMenuViewModel mathHelpMenu;
        private TeachWindow.TeachMode teachMode;
        private TeachWindow.TeachModeViewModel teachModeViewModel;

        /// <summary>
        /// The tool keys, called from the window's key handler: with Math Help open F1 shows or hides its
        /// pictures, F2/F3 the previous/next solver, F4/F5 the previous/next solution, F6 clears the solver
        /// and F10 closes Math Help; else F1 turns help mode on or off. True when the key was one of them.
        /// </summary>
        internal bool ToolKeyDown(KeyEventArgs e) => ToolKey(e.RealKey());

        private bool ToolKey(Key key)
        {
            if (subMenu == Menu.Main)
            {
                if (key != Key.F1)
                {
                    return false;
                }
                ToggleHelpMode();
                return true;
            }
            if (!AcceptField())
            {
                return true;
            }
            switch (key)
            {
                case Key.F1:
                    mathHelpGraphicsOn = !mathHelpGraphicsOn;
                    if (mathHelpGraphicsOn)
                    {
                        MathHelp.MathHelpGraphics();
                    }
                    else
                    {
                        Help.CloseHelp();
                    }
                    break;
                case Key.F2:
                    mathHelpMenu.PreviousSolver();
                    break;
                case Key.F3:
                    mathHelpMenu.NextSolver();
                    break;
                case Key.F4:
                    mathHelpMenu.PrevSolution();
                    break;
                case Key.F5:
                    mathHelpMenu.NextSolution();
                    break;
                case Key.F6:
                    mathHelpMenu.MathHelpClearAll();
                    break;
                case Key.F10:
                    navigator.CloseLeftView();
                    mathHelpMenu = null;
                    if (mathHelpGraphicsOn)
                    {
                        Help.CloseHelp();
                    }
                    break;
                default:
                    return false;
            }
            return true;
        }

        // Math Help's buttons carry their key in their Tag
        private void ToolKey_Click(object sender, RoutedEventArgs e) => ToolKey((Key)Enum.Parse(typeof(Key), (string)((FrameworkElement)sender).Tag));

        // the buttons of the solver shown: solvers step from one to the next, three tangent solvers have several solutions
        public void SetButtonsForMathHelp()
        {
            bool solver = subMenu != Menu.Main && subMenu != Menu.MathHelp;
            bool solutions = subMenu == Menu.TangentLineArc || subMenu == Menu.TangentLineArcArc || subMenu == Menu.TangentArcArcArc;
            PreviousSolverButton.IsEnabled = NextSolverButton.IsEnabled = MathHelpClearAllButton.IsEnabled = solver;
            PreviousSolutionButton.IsEnabled = NextSolutionButton.IsEnabled = solutions;
        }

        private void MathHelp_Click(object sender, RoutedEventArgs e)
        {
            if (subMenu != Menu.Main)
            {
                // open already: its view takes the focus back
                Commands.SimpleMessenger.Instance.RaiseMessageValueChanged(subMenu + "Focus");
                return;
            }
            subMenu = Menu.MathHelp;
            mathHelpMenu = navigator.LoadMathHelpMenuViewModel();
            SetButtonsForMathHelp();
        }

        private void Help_Click(object sender, RoutedEventArgs e) => ToggleHelpMode();

        private void ToggleHelpMode()
        {
            helpMode = !helpMode;
            if (helpMode)
            {
                Help.HelpFunction();
            }
            else
            {
                Help.CloseHelp();
            }
        }

        // the pictures follow the focus: help mode's picture of the menu open with the focused field's label lit,
        // and Math Help's picture of the solver whose button has the focus
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (helpMode)
            {
                Help.HelpFunction();
            }
            else if (mathHelpGraphicsOn && subMenu == Menu.MathHelp)
            {
                MathHelp.MathHelpGraphics();
            }
        }

        private void Nest_Click(object sender, RoutedEventArgs e)
        {
            if (Context.RightSelectedViewModel is NestingMenuViewModel)
            {
                Commands.SimpleMessenger.Instance.RaiseMessageValueChanged("NestFocus");
                return;
            }
            currMenu = Menu.Nest;
            navigator.LoadNestingMenuViewModel(new List<Data>(Context.DataSet), currEvent);
        }

        private void RunNest_Click(object sender, RoutedEventArgs e) => RunNest();

        /// <summary>
        /// Nests the groups the nesting menu lists, each with its copies, on its sheet: a nest event holding
        /// the nested parts joins the program at currEvent (or replaces the nest event modified), and the
        /// groups themselves are no longer cut.
        /// </summary>
        internal void RunNest()
        {
            if (!(Context.RightSelectedViewModel is NestingMenuViewModel nestMenu))
            {
                return;
            }
            if (!AcceptField())
            {
                return;
            }
            List<Data> data = new List<Data>(Context.DataSet);
            List<List<Data>> groups = new List<List<Data>>();
            List<int> groupStarts = new List<int>();
            List<int> copies = new List<int>();
            foreach (NestingItem item in nestMenu.NestingItems)
            {
                int index = HelperFunctions.GetIndexFromEventNumber(data, item.GroupStartEvent);
                if (index < 0 || data[index].Type != Data.Shape.Group)
                {
                    NestFailed("Must Enter a Valid Event Number");
                    return;
                }
                groups.Add(GroupEvents(data[index], data, index));
                groupStarts.Add(item.GroupStartEvent);
                copies.Add(item.NumCopies);
            }

            Nest nest = new Nest(nestMenu.NestSpacing, Context.NestRotation, Context.NestIterations);
            nest.StartNest(groups, copies, nestMenu.SheetLength, nestMenu.SheetWidth);
            if (nest.Error != 0)
            {
                NestFailed("The parts do not fit on the sheet");
                return;
            }
            foreach (List<Data> group in groups)
            {
                HelperFunctions.SetSkipEventTrueAllEvents(group);
            }

            Data nestData = new Data
            {
                Type = Data.Shape.Nest,
                PostComment = "--- Nest ---",
                GroupNumber = nestMenu.GroupNumber,
                UID = UndoRedo.ValidateUID(data, nestMenu.UID),
                SheetLength = nestMenu.SheetLength,
                SheetWidth = nestMenu.SheetWidth,
                NestSpacing = nestMenu.NestSpacing,
                GroupEventStartList = groupStarts,
                NumCopiesList = copies,
                SubEvents = nest.GetEvents()
            };
            AddData.SetSubProgramStartAndEnd(nestData);
            if (modifyClicked)
            {
                Context.DataSet[currEvent] = nestData;
            }
            else
            {
                Context.DataSet.Insert(insertingFromHeader ? currEvent + 1 : currEvent, nestData);
            }
            // number the events again: the events of a collapsed group count as if shown, sub-events take their event's number
            int number = 0;
            foreach (Data currData in Context.DataSet)
            {
                currData.EventNumber = ++number;
                if (currData.Type == Data.Shape.Group && currData.Collapsed)
                {
                    foreach (Data subEvent in currData.SubEvents)
                    {
                        subEvent.EventNumber = ++number;
                        HelperFunctions.UpdateSubEventEventNumber(subEvent);
                    }
                }
                else
                {
                    HelperFunctions.UpdateSubEventEventNumber(currData);
                }
            }

            modifyClicked = insertingFromHeader = false;
            currMenu = Menu.Main;
            navigator.CloseRightView();
            PreviewGraph();
        }

        // the events of a group, its end left out: a collapsed group holds them, else they follow it
        private static List<Data> GroupEvents(Data group, List<Data> data, int index)
        {
            List<Data> events = new List<Data>();
            foreach (Data currData in group.Collapsed ? group.SubEvents : data.GetRange(index + 1, data.Count - index - 1))
            {
                if (currData.Type == Data.Shape.GroupEnd)
                {
                    break;
                }
                events.Add(currData);
            }
            return events;
        }

        // the nesting menu stays open, drawn again and focused after the message
        private static void NestFailed(string message)
        {
            new MessageBox.RYOMessageBox(message).ShowDialog();
            Commands.SimpleMessenger.Instance.RaiseMessageValueChanged("NestRefresh");
            Commands.SimpleMessenger.Instance.RaiseMessageValueChanged("NestFocus");
        }

        private void TeachMode_Click(object sender, RoutedEventArgs e)
        {
            if (teachMode != null)
            {
                WindowUtilities.ActivateWindow(teachMode);
                return;
            }
            teachModeViewModel = new TeachWindow.TeachModeViewModel(Context);
            teachMode = new TeachWindow.TeachMode(new CentroidAPI.CNCPipe(), teachModeViewModel);
            teachMode.Closed += (window, args) => teachMode = null;
            teachMode.Show();
        }

        // the pendant's values into the field focused last: X, Y, Z, A, or X and Y into the pair of fields named ...X... and ...Y...
        public void XFunction() => UpdateField(App.LastFocusedElement, teachModeViewModel.XValueScreen);
        public void YFunction() => UpdateField(App.LastFocusedElement, teachModeViewModel.YValueScreen);
        public void ZFunction() => UpdateField(App.LastFocusedElement, teachModeViewModel.ZValueScreen);
        public void AFunction() => UpdateField(App.LastFocusedElement, teachModeViewModel.AValueScreen);

        public void XYFunction()
        {
            XFunction();
            if (App.LastFocusedElement is FrameworkElement xField && xField.FindName(xField.Name.Replace('X', 'Y')) is IInputElement yField && yField != xField)
            {
                UpdateField(yField, teachModeViewModel.YValueScreen);
            }
        }

        public void CloseTeachMode() => teachMode?.Close();

        // the value typed last into the focused field counts, as when the field is left; false when it is no number
        private static bool AcceptField()
        {
            isNumberIssue = false;
            UpdateField(App.LastFocusedElement);
            bool accepted = !isNumberIssue;
            isNumberIssue = false;
            return accepted;
        }

        // a field's text reaches its view model when the field loses the focus; put it there now, with the text given if any
        private static void UpdateField(IInputElement field, string text = null)
        {
            if (field is System.Windows.Controls.TextBox box)
            {
                if (text != null)
                {
                    box.Text = text;
                }
                box.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty)?.UpdateSource();
            }
        }

        private void About_Click(object sender, RoutedEventArgs e)
        {
            new MessageBox.RYOMessageBox(Context.AboutVersion + "\n" + Context.AboutLicense + "\n" + Context.AboutRevision).ShowDialog();
        }
        #endregion
    }
}
