using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using PlasmaInterconStandalone.Commands;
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
            JoinEditingJobs();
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

        #region File jobs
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
                PreviewGraph();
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
            NumberEvents(data, 1);
            ShowProgram(data);
            Context.FileName = data[0].FileName;
            navigator.CloseSelectedViewModel();
            CloseEventMenu();
            SelectEvent(data.Count - 1, true);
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
                editor.Clear();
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
                UID = UndoRedo.ValidateUID(data, 0)
            };
            foreach (Data imports in imported)
            {
                imports.GroupNumber = group.GroupNumber;
                imports.UID = UndoRedo.ValidateUID(data, 0);
            }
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

        #region Editing jobs
        // the event menus this window opens and accepts, with the Menu that help reads and the message that puts the
        // focus in their first field
        private static readonly Dictionary<Type, (Menu menu, string focus)> eventMenus = new Dictionary<Type, (Menu menu, string focus)>
        {
            { typeof(HeaderMenuViewModel), (Menu.Main, null) },
            { typeof(RapidMenuViewModel), (Menu.Main, "RapidFocus") },
            { typeof(LineMenuViewModel), (Menu.Line, "LineFocus") },
            { typeof(ArcMenuViewModel), (Menu.Arc, "ArcFocus") },
            { typeof(CircFrameViewModel), (Menu.CircFrame, "CircFocus") },
            { typeof(RecFrameViewModel), (Menu.RecFrame, "RectFocus") },
            { typeof(RepeatMenuViewModel), (Menu.Repeat, "RepeatFocus") },
            { typeof(RotateMenuViewModel), (Menu.Rotate, "RotateFocus") },
            { typeof(MirrorMenuViewModel), (Menu.Mirror, "MirrorFocus") },
            { typeof(GroupMenuViewModel), (Menu.Main, "GroupFocus") },
            { typeof(UnmodifiableMenuViewModel), (Menu.Main, "UnmodifiableFocus") },
            { typeof(NestingMenuViewModel), (Menu.Nest, "NestFocus") }
        };

        // the events copied or cut from the event list, and where the selection started (a shift-click extends it)
        private List<Data> clipboard = new List<Data>();
        private int selectionStart;
        // the box of the drawing and its scale on the graph, kept for the clicks on the graph
        private Rect graphBox = new Rect(0, 0, 1, 1);
        private double graphScale = 1;

        // the window's keys, the graph's clicks and the first drawing
        private void JoinEditingJobs()
        {
            PreviewKeyDown += Window_PreviewKeyDown;
            Graph.MouseLeftButtonDown += Graph_MouseLeftButtonDown;
            Loaded += (sender, e) => PreviewGraph();
        }

        private static bool IsEventMenu(BaseViewModel menu) => menu != null && eventMenus.ContainsKey(menu.GetType());

        /// <summary>
        /// The window's keys: Tab on the field marked LastTab goes back to the open menu's first field; while Math Help
        /// is open its own keys apply; else the editing keys
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Key key = e.RealKey();
            if (key == Key.Tab && Keyboard.Modifiers == ModifierKeys.None && (Keyboard.FocusedElement as UIElement)?.Uid == "LastTab")
            {
                e.Handled = FocusMenu();
            }
            else if (subMenu == Menu.Main && !(key == Key.F1 && IsEventMenu(Context.RightSelectedViewModel)))
            {
                e.Handled = EditingKey(key);
            }
            else
            {
                e.Handled = ToolKey(key);
            }
        }

        // the buttons under the event list stand for the key in their Tag
        private void EditingKey_Click(object sender, RoutedEventArgs e)
        {
            string tag = (string)((FrameworkElement)e.OriginalSource).Tag;
            if (tag == "Undo" || tag == "Redo")
            {
                UndoChange(tag == "Undo");
            }
            else
            {
                EditingKey((Key)Enum.Parse(typeof(Key), tag));
            }
        }

        /// <summary>
        /// The editing keys. With no event menu open, F1-F8 open the rapid, line, arc, circle frame, rectangle frame,
        /// repeat, rotate and mirror menus at the selected event. In an event menu: F9 absolute/incremental for the
        /// focused field, F10 accepts, Esc closes, F11 previews the event on the graph, F12 applies the DXF/SVG presets
        /// to a group, Page Up/Page Down move an imported shape's start back/forward. Ctrl+Z and Ctrl+Y undo and redo.
        /// </summary>
        internal bool EditingKey(Key key)
        {
            if (Keyboard.Modifiers == ModifierKeys.Control && (key == Key.Z || key == Key.Y))
            {
                return UndoChange(key == Key.Z);
            }
            BaseViewModel menu = Context.RightSelectedViewModel;
            if (Context.DataSet.Count == 0 || Keyboard.Modifiers != ModifierKeys.None)
            {
                return false;
            }
            if (!IsEventMenu(menu))
            {
                Data.Shape[] shapes = { Data.Shape.Rapid, Data.Shape.Line, Data.Shape.Arc, Data.Shape.Circ, Data.Shape.Rect, Data.Shape.Repeat, Data.Shape.Rotate, Data.Shape.Mirror };
                int f = key - Key.F1;
                if (f < 0 || f >= shapes.Length)
                {
                    return false;
                }
                OpenEventMenu(shapes[f]);
                return true;
            }
            switch (key)
            {
                case Key.F9:
                    if (App.LastFocusedElement is FrameworkElement)
                    {
                        (menu as LineMenuViewModel)?.AbsInc();
                        (menu as RapidMenuViewModel)?.AbsInc();
                        (menu as ArcMenuViewModel)?.AbsInc();
                        (menu as CircFrameViewModel)?.AbsInc();
                        (menu as RecFrameViewModel)?.AbsInc();
                        (menu as RotateMenuViewModel)?.AbsInc();
                    }
                    return true;
                case Key.F10:
                    AcceptMenu();
                    return true;
                case Key.Escape:
                    CloseEventMenu();
                    SelectEvent(currEvent, false);
                    return true;
                case Key.F11:
                    PreviewGraph();
                    return true;
                case Key.F12 when menu is GroupMenuViewModel group:
                    group.ApplyPresets();
                    return true;
                case Key.PageUp when menu is UnmodifiableMenuViewModel shape:
                    shape.MoveStartBackward();
                    return true;
                case Key.PageDown when menu is UnmodifiableMenuViewModel shape:
                    shape.MoveStartForward();
                    return true;
            }
            return false;
        }

        // a new event's menu at the selected event
        private void OpenEventMenu(Data.Shape shape)
        {
            SelectEvent(Math.Min(currEvent, Context.DataSet.Count - 1), false);
            isNumberIssue = false;
            List<Data> data = Context.DataSet.ToList();
            MainViewModel menu = (MainViewModel)LoadEventMenu(shape, data, currEvent, false);
            // the event it adds takes this UID, which its fields' journal entries name
            menu.UID = UndoRedo.ValidateUID(data, -1);
            ShowMenu(menu);
        }

        // the menu of an event of this shape, through the Navigator (not shown while checking)
        private BaseViewModel LoadEventMenu(Data.Shape shape, List<Data> data, int i, bool sentByMod)
        {
            switch (shape)
            {
                case Data.Shape.Header: return navigator.LoadHeaderMenuViewModel(data);
                case Data.Shape.Rapid: return navigator.LoadRapidMenuViewModel(data, i, sentByMod);
                case Data.Shape.Line: return navigator.LoadLineMenuViewModel(data, i, sentByMod);
                case Data.Shape.Arc: return navigator.LoadArcMenuViewModel(data, i, sentByMod);
                case Data.Shape.Circ: return navigator.LoadCircFrameViewModel(data, i, sentByMod);
                case Data.Shape.Rect: return navigator.LoadRecFrameViewModel(data, i, sentByMod);
                case Data.Shape.Repeat: return navigator.LoadRepeatMenu(data, i, sentByMod);
                case Data.Shape.Rotate: return navigator.LoadRotateMenu(data, i, sentByMod);
                case Data.Shape.Mirror: return navigator.LoadMirrorMenu(data, i, sentByMod);
                case Data.Shape.Group: return navigator.LoadGroupMenuViewModel(data, i);
                case Data.Shape.Unmodifiable: return navigator.LoadUnmodifiableMenuViewModel(data, i);
                case Data.Shape.Nest: return navigator.LoadNestingMenuViewModel(data, i, sentByMod);
                default: return null;
            }
        }

        // the open menu is the one AddData and help read; its view gets the focus once it is shown
        private void ShowMenu(BaseViewModel menu)
        {
            SetMenus(menu);
            currMenu = IsEventMenu(menu) ? eventMenus[menu.GetType()].menu : Menu.Main;
            Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() => FocusMenu()));
        }

        private void SetMenus(BaseViewModel menu)
        {
            headerMenu = menu as HeaderMenuViewModel;
            rapidMenu = menu as RapidMenuViewModel;
            lineMenu = menu as LineMenuViewModel;
            arcMenu = menu as ArcMenuViewModel;
            circMenu = menu as CircFrameViewModel;
            recMenu = menu as RecFrameViewModel;
            repeatMenu = menu as RepeatMenuViewModel;
            rotateMenu = menu as RotateMenuViewModel;
            mirrorMenu = menu as MirrorMenuViewModel;
            unmodifiableMenu = menu as UnmodifiableMenuViewModel;
        }

        // raises the message that puts the focus in the open menu's first field
        private bool FocusMenu()
        {
            BaseViewModel menu = Context.RightSelectedViewModel;
            if (!IsEventMenu(menu) || eventMenus[menu.GetType()].focus == null)
            {
                return false;
            }
            SimpleMessenger.Instance.RaiseMessageValueChanged(eventMenus[menu.GetType()].focus);
            return true;
        }

        private void CloseEventMenu()
        {
            navigator.CloseRightView();
            SetMenus(null);
            currMenu = Menu.Main;
            modifyClicked = false;
        }

        /// <summary>
        /// F10: the field being typed in is taken, the menu checks its values and builds its event (AddToGraph), which
        /// goes in at the selected event (after the header, or in place of the event it modifies)
        /// </summary>
        private void AcceptMenu()
        {
            List<Data> data = Context.DataSet.ToList();
            List<Data> result = AcceptField() ? AddToGraph(Context.RightSelectedViewModel, data, currEvent, true) : null;
            isNumberIssue = false;
            int at = insertingFromHeader && !modifyClicked ? currEvent + 1 : currEvent;
            bool inserted = !modifyClicked;
            if (result == null || result == data || !SetProgram(result, at + 1))
            {
                FocusMenu();
                return;
            }
            CloseEventMenu();
            SelectEvent(inserted ? at + 1 : at, true);
        }

        // the menu's event built into a copy of the program by the menu's own AddToGraph; check runs the menu's checks
        // first (CheckValues, AllValuesAcceptable); null when its values are refused
        private List<Data> AddToGraph(BaseViewModel menu, List<Data> data, int i, bool check)
        {
            switch (menu)
            {
                case HeaderMenuViewModel _:
                    data = data.ToList();
                    data[0] = AddData.AddHeaderData(data);
                    return data;
                case RapidMenuViewModel rapid:
                    if (check) rapid.CheckValues();
                    return rapid.AddToGraph(data, i);
                case LineMenuViewModel line:
                    if (check) line.CheckValues();
                    return line.AddToGraph(data, i);
                case ArcMenuViewModel arc:
                    UndoRedo.undoing = true;
                    bool acceptable = !check || arc.AllValuesAcceptable(arc.ArcType);
                    UndoRedo.undoing = false;
                    return acceptable ? arc.AddToGraph(data, i) : null;
                case CircFrameViewModel circ: return circ.AddToGraph(data, i);
                case RecFrameViewModel rec: return rec.AddToGraph(data, i);
                case RepeatMenuViewModel repeat: return repeat.AddToGraph(data, i);
                case RotateMenuViewModel rotate: return rotate.AddToGraph(data, i);
                case MirrorMenuViewModel mirror: return mirror.AddToGraph(data, i);
                case GroupMenuViewModel group: return group.AddToGraph(data, i);
                case UnmodifiableMenuViewModel shape: return shape.AddToGraph(data, i);
                case NestingMenuViewModel nest: return check ? RunNest(nest, data, i) : null;
                default: return null;
            }
        }

        /// <summary>
        /// An edited program takes the place of the old one: numbered, the events from 'from' on built again after the
        /// change, shown in the list. False, and the program as it was, when that check fails.
        /// </summary>
        private bool SetProgram(List<Data> data, int from)
        {
            List<Data> before = Context.DataSet.ToList();
            NumberEvents(data, 1);
            ShowProgram(data);
            data = CheckProgram(data, from);
            if (checkFailed)
            {
                data = before;
                NumberEvents(data, 1);
            }
            ShowProgram(data);
            Context.FileName = data[0].FileName;
            return !checkFailed;
        }

        private void ShowProgram(List<Data> data)
        {
            Context.DataSet.Clear();
            foreach (Data d in data)
            {
                Context.DataSet.Add(d);
            }
        }

        // event numbers follow the list with its collapsed groups opened; the events of a repeat, rotate, mirror or
        // imported shape carry its number
        private static int NumberEvents(List<Data> data, int number)
        {
            foreach (Data d in data)
            {
                d.EventNumber = number++;
                if (d.Type == Data.Shape.Group && d.Collapsed)
                {
                    number = NumberEvents(d.SubEvents, number);
                }
                else
                {
                    HelperFunctions.UpdateSubEventEventNumber(d);
                }
            }
            return number;
        }

        /// <summary>
        /// The events from 'from' on are built again from their own values through their menus, as the program's
        /// check does (checking: no menu shows, no undo is recorded, a failed connecting radius sets checkFailed), so
        /// that they start where the events before them now end. A repeat, rotate or mirror finds its events by UID.
        /// </summary>
        private List<Data> CheckProgram(List<Data> data, int from)
        {
            BaseViewModel open = Context.RightSelectedViewModel;
            (int selected, bool fromHeader, bool modifying) = (currEvent, insertingFromHeader, modifyClicked);
            checking = true;
            checkFailed = false;
            insertingFromHeader = false;
            modifyClicked = true;
            for (int i = Math.Max(from, 1); i < data.Count && !checkFailed; i++)
            {
                Data d = data[i];
                if (d.StartUID > 0 && (d.Type == Data.Shape.Repeat || d.Type == Data.Shape.Rotate || d.Type == Data.Shape.Mirror))
                {
                    List<Data> expanded = HelperFunctions.ExpandAllGroups(data);
                    int start = HelperFunctions.GetEventNumberFromUID(expanded, d.StartUID);
                    int end = HelperFunctions.GetEventNumberFromUID(expanded, d.EndUID);
                    if (start > 0 && end >= start)
                    {
                        d.GroupStartEvent += d.GroupStartEvent > 0 ? start - d.StartEvent : 0;
                        d.StartEvent = start;
                        d.EndEvent = end;
                    }
                }
                currEvent = i;
                // a group only sets its events' leads, an imported shape and a nest keep their own place: none follows a change
                bool follows = d.Type != Data.Shape.Header && d.Type != Data.Shape.Group && d.Type != Data.Shape.Unmodifiable && d.Type != Data.Shape.Nest;
                BaseViewModel menu = follows ? LoadEventMenu(d.Type, data, i, true) : null;
                if (menu == null)
                {
                    continue;
                }
                SetMenus(menu);
                List<Data> rebuilt = AddToGraph(menu, data, i, true);
                checkFailed |= rebuilt == null;
                if (rebuilt != null)
                {
                    rebuilt[i].EventNumber = d.EventNumber;
                    if (d.SkipEvent) HelperFunctions.SetSkipEventTrueAllEvents(new List<Data> { rebuilt[i] });
                    HelperFunctions.UpdateSubEventEventNumber(rebuilt[i]);
                    data = rebuilt;
                }
            }
            checking = false;
            (currEvent, insertingFromHeader, modifyClicked) = (selected, fromHeader, modifying);
            SetMenus(open);
            return data;
        }

        // the row of the event list a handler was raised on: its DataContext is the event
        private int RowIndex(object sender) => Context.DataSet.IndexOf((sender as FrameworkElement)?.DataContext as Data);

        /// <summary>
        /// Selects an event: the next menu inserts its event here (a header inserts after itself); the end of the
        /// program and a group's end show their own view, the others the insert menu
        /// </summary>
        private void SelectEvent(int i, bool scroll)
        {
            if (i < 0 || i >= Context.DataSet.Count)
            {
                return;
            }
            if (IsEventMenu(Context.RightSelectedViewModel))
            {
                CloseEventMenu();
            }
            currEvent = i;
            insertingFromHeader = Context.DataSet[i].Type == Data.Shape.Header;
            modifyClicked = false;
            if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
            {
                selectionStart = i;
            }
            List<Data> data = Context.DataSet.ToList();
            switch (data[i].Type)
            {
                case Data.Shape.EndProg:
                    navigator.LoadEndProgViewModel(data, i);
                    break;
                case Data.Shape.GroupEnd:
                    navigator.LoadGroupEndViewModel(data, i);
                    break;
                default:
                    navigator.LoadInsertMenu();
                    break;
            }
            currMenu = Menu.Main;
            (int first, int last) = (Math.Min(selectionStart, i), Math.Max(selectionStart, i));
            for (int k = 0; k < data.Count; k++)
            {
                bool selected = k >= first && k <= last;
                data[k].BackgroundColor = selected ? Context.Highlight : Context.centroidBlueColor;
                data[k].FontColor = selected ? Context.centroidBlueColor : Context.centroidWhiteColor;
            }
            if (scroll && i == data.Count - 1)
            {
                EventList.ScrollToBottom();
            }
            else if (scroll && i == 0)
            {
                EventList.ScrollToTop();
            }
            else if (scroll)
            {
                // the rows are 30 high: the selected one shows with a few before it
                EventList.ScrollToVerticalOffset(Math.Max(0, i - 5) * 30);
            }
            PreviewGraph();
        }

        public void Event_Click(object sender, RoutedEventArgs e) => SelectEvent(RowIndex(sender), false);

        // a double click modifies the event in its own menu
        public void Event_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            int i = RowIndex(sender);
            if (i < 0)
            {
                return;
            }
            SelectEvent(i, false);
            insertingFromHeader = false;
            isNumberIssue = false;
            BaseViewModel menu = LoadEventMenu(Context.DataSet[i].Type, Context.DataSet.ToList(), i, true);
            if (menu != null)
            {
                modifyClicked = true;
                ShowMenu(menu);
                e.Handled = true;
            }
        }

        // a group's events go into it (SubEvents, its end last) or come back out into the list
        public void Collapse_Group_Click(object sender, RoutedEventArgs e) => CollapseGroup(RowIndex(sender), true);
        public void Expand_Group_Click(object sender, RoutedEventArgs e) => CollapseGroup(RowIndex(sender), false);

        private void CollapseGroup(int i, bool collapse)
        {
            if (i < 0 || Context.DataSet[i].Type != Data.Shape.Group || Context.DataSet[i].Collapsed == collapse)
            {
                return;
            }
            List<Data> data = Context.DataSet.ToList();
            Data group = data[i];
            if (collapse)
            {
                int end = GroupEndIndex(data, i);
                group.SubEvents = data.GetRange(i + 1, end - i);
                data.RemoveRange(i + 1, end - i);
            }
            else
            {
                data.InsertRange(i + 1, group.SubEvents);
                group.SubEvents = new List<Data>();
            }
            group.Collapsed = collapse;
            ShowProgram(data);
            SelectEvent(i, false);
        }

        // the end of the open group that starts at index i, and the start of the one that ends there
        private static int GroupEndIndex(List<Data> data, int i)
        {
            for (int depth = 0; i < data.Count; i++)
            {
                depth += data[i].Type == Data.Shape.Group && !data[i].Collapsed ? 1 : data[i].Type == Data.Shape.GroupEnd ? -1 : 0;
                if (depth == 0)
                {
                    return i;
                }
            }
            return data.Count - 2;
        }

        private static int GroupStartIndex(List<Data> data, int i)
        {
            for (int depth = 0; i > 0; i--)
            {
                depth += data[i].Type == Data.Shape.GroupEnd ? 1 : data[i].Type == Data.Shape.Group && !data[i].Collapsed ? -1 : 0;
                if (depth == 0)
                {
                    return i;
                }
            }
            return 1;
        }

        /// <summary>
        /// The events a list command works on: the selection when the row clicked is in it, else that row; whole
        /// groups; never the header or the end of the program
        /// </summary>
        private (int first, int last) Selection(List<Data> data, int i)
        {
            (int first, int last) = (Math.Min(selectionStart, currEvent), Math.Max(selectionStart, currEvent));
            if (i < first || i > last)
            {
                first = last = i;
            }
            for (int k = first; k <= last && k < data.Count; k++)
            {
                if (data[k].Type == Data.Shape.Group && !data[k].Collapsed)
                {
                    last = Math.Max(last, GroupEndIndex(data, k));
                }
                else if (data[k].Type == Data.Shape.GroupEnd)
                {
                    first = Math.Min(first, GroupStartIndex(data, k));
                }
            }
            return (Math.Max(first, 1), Math.Min(last, data.Count - 2));
        }

        public void Copy_Click(object sender, RoutedEventArgs e)
        {
            List<Data> data = Context.DataSet.ToList();
            (int first, int last) = Selection(data, RowIndex(sender));
            if (first <= last)
            {
                clipboard = data.GetRange(first, last - first + 1).Select(d => d.Clone()).ToList();
            }
        }

        public void Cut_Click(object sender, RoutedEventArgs e)
        {
            List<Data> data = Context.DataSet.ToList();
            (int first, int last) = Selection(data, RowIndex(sender));
            if (first > last)
            {
                return;
            }
            clipboard = data.GetRange(first, last - first + 1).Select(d => d.Clone()).ToList();
            data.RemoveRange(first, last - first + 1);
            cuttingItems = true;
            SetProgram(data, first);
            cuttingItems = false;
            SelectEvent(first, true);
        }

        // the copied events go in before the row clicked (after the header) as new events (new UIDs, new group
        // numbers); the row clicked stays selected
        public void Paste_Click(object sender, RoutedEventArgs e)
        {
            int i = RowIndex(sender);
            if (i < 0 || clipboard.Count == 0)
            {
                return;
            }
            List<Data> data = Context.DataSet.ToList();
            int at = data[i].Type == Data.Shape.Header ? i + 1 : i;
            Dictionary<int, int> groupNumbers = new Dictionary<int, int>();
            List<Data> copies = clipboard.Select(d => NewCopy(d.Clone(), data, groupNumbers)).ToList();
            data.InsertRange(at, copies);
            SetProgram(data, at);
            SelectEvent(at == i ? i + copies.Count : i, true);
        }

        private static Data NewCopy(Data d, List<Data> data, Dictionary<int, int> groupNumbers)
        {
            d.UID = UndoRedo.ValidateUID(data, -1);
            if (d.GroupNumber > 0 && !groupNumbers.ContainsKey(d.GroupNumber))
            {
                groupNumbers[d.GroupNumber] = ++data[0].MaxGroupNumber;
            }
            d.GroupNumber = d.GroupNumber > 0 ? groupNumbers[d.GroupNumber] : 0;
            d.SubEvents.ForEach(sub => NewCopy(sub, data, groupNumbers));
            return d;
        }

        // the selected events become a group: a group event before them, its end after them, the next group number
        public void Group_Click(object sender, RoutedEventArgs e)
        {
            List<Data> data = Context.DataSet.ToList();
            (int first, int last) = Selection(data, RowIndex(sender));
            if (first > last)
            {
                return;
            }
            int number = ++data[0].MaxGroupNumber;
            for (int k = first, depth = 0; k <= last; k++)
            {
                depth += data[k].Type == Data.Shape.Group && !data[k].Collapsed ? 1 : data[k].Type == Data.Shape.GroupEnd ? -1 : 0;
                data[k].GroupNumber = depth == 0 && data[k].Type != Data.Shape.GroupEnd ? number : data[k].GroupNumber;
            }
            data.Insert(last + 1, new Data { Type = Data.Shape.GroupEnd, GroupName = number.ToString(), GroupNumber = number, KerfOff = "Center", UID = UndoRedo.ValidateUID(data, -1) });
            data.Insert(first, new Data { Type = Data.Shape.Group, GroupName = number.ToString(), GroupNumber = number, KerfOff = "Center", UID = UndoRedo.ValidateUID(data, -1) });
            SetProgram(data, first);
            SelectEvent(first, true);
        }

        /// <summary>
        /// Undo (Ctrl+Z) and redo (Ctrl+Y) through the journal that the menus' fields feed (MainWindow.editor)
        /// </summary>
        private bool UndoChange(bool undo)
        {
            return undo ? editor.Undo(PutValueBack) : editor.Redo(PutValueBack);
        }

        // puts a journal value back: into the open menu when the change was made there, else into the program's event
        // with that UID, built again through its menu; gives the value it replaced, or null when that event is gone
        private double? PutValueBack((Editor.StateType type, string propertyName, double oldValue, int uid) state)
        {
            BaseViewModel open = Context.RightSelectedViewModel;
            if (IsEventMenu(open) && ((MainViewModel)open).UID == state.uid)
            {
                return SetMenuValue((MainViewModel)open, state.propertyName, state.oldValue);
            }
            List<Data> data = Context.DataSet.ToList();
            int i = state.uid > 0 ? data.FindIndex(d => d.UID == state.uid) : -1;
            if (i < 1)
            {
                return null;
            }
            if (IsEventMenu(open))
            {
                CloseEventMenu();
            }
            (currEvent, insertingFromHeader, modifyClicked, checking) = (i, false, true, true);
            MainViewModel menu = LoadEventMenu(data[i].Type, data, i, true) as MainViewModel;
            double? replaced = menu == null ? null : SetMenuValue(menu, state.propertyName, state.oldValue);
            SetMenus(menu);
            List<Data> rebuilt = replaced == null ? null : AddToGraph(menu, data, i, true);
            (checking, modifyClicked) = (false, false);
            SetMenus(null);
            bool putBack = rebuilt != null && SetProgram(rebuilt, i + 1);
            SelectEvent(i, true);
            return putBack ? replaced : null;
        }

        // a menu's field set as if typed (undoing: not recorded again); gives the value it had, or null when the menu
        // has no such field
        private static double? SetMenuValue(MainViewModel menu, string propertyName, double value)
        {
            var screen = menu.GetType().GetProperty(propertyName);
            if (screen == null)
            {
                return null;
            }
            var number = menu.GetType().GetProperty(propertyName.Substring(0, propertyName.Length - "Screen".Length));
            double replaced = Convert.ToDouble(number?.GetValue(menu) ?? screen.GetValue(menu));
            UndoRedo.undoing = true;
            screen.SetValue(menu, value.ToString());
            UndoRedo.undoing = false;
            return replaced;
        }

        /// <summary>
        /// Draws the program on the graph, with the open menu's event as it would go in; the menus call it when they
        /// change the event on their own (a group's presets, an imported shape's start and direction)
        /// </summary>
        public void PreviewGraph()
        {
            List<Data> data = Context.DataSet.ToList();
            BaseViewModel menu = Context.RightSelectedViewModel;
            if (IsEventMenu(menu) && !(menu is HeaderMenuViewModel) && data.Count > 1)
            {
                data = AddToGraph(menu, data.Select(d => d.Clone()).ToList(), currEvent, false) ?? data;
            }
            DrawGraph(data);
        }

        /// <summary>
        /// The program on the LineCanvas, in the colours of the settings: scales, rapids, cuts with the torch height
        /// control on (off where the feedrate is overridden, and on leads), the selected event highlighted, the
        /// cross-hair where the next event starts
        /// </summary>
        private void DrawGraph(List<Data> data)
        {
            Graph.lines.Clear();
            Graph.texts.Clear();
            List<Data> events = HelperFunctions.InlineSubEvents(data);
            graphBox = GetBoundingBoxOfDrawing(data);
            graphBox.Union(new Point());
            foreach (Data d in events.Where(d => d.Type == Data.Shape.Rapid))
            {
                graphBox.Union(new Point(d.ShadowStartX, d.ShadowStartY));
                graphBox.Union(new Point(d.ShadowEndX, d.ShadowEndY));
            }
            graphScale = Math.Min((Context.XAxisX2 - Context.XAxisX1) / Math.Max(graphBox.Width, 1), (Context.YAxisY2 - Context.YAxisY1) / Math.Max(graphBox.Height, 1));

            Pen scales = new Pen(Context.GraphScales, 1);
            AddLine(new Point(Context.XAxisX1, Context.XAxisYVal), new Point(Context.XAxisX2, Context.XAxisYVal), scales);
            AddLine(new Point(Context.YAxisXVal, Context.YAxisY1), new Point(Context.YAxisXVal, Context.YAxisY2), scales);
            AddLabel(graphBox.X, new Point(Context.XAxisX1, Context.XAxisYVal + 4));
            AddLabel(graphBox.X + (Context.XAxisX2 - Context.XAxisX1) / graphScale, new Point(Context.XAxisX2 - 40, Context.XAxisYVal + 4));
            AddLabel(graphBox.Y, new Point(4, Context.YAxisY2 - 16));
            AddLabel(graphBox.Y + (Context.YAxisY2 - Context.YAxisY1) / graphScale, new Point(4, Context.YAxisY1));

            Pen rapid = new Pen(Context.GraphRapid, 1) { DashStyle = DashStyles.Dash };
            Pen thcOn = new Pen(Context.GraphTHCOn, 2);
            Pen thcOff = new Pen(Context.GraphTHCOff, 2);
            Pen highlight = new Pen(Context.GraphHighlight, 3);
            int selected = currEvent < Context.DataSet.Count ? Context.DataSet[currEvent].EventNumber : -1;
            List<int> skipped = data.Count > 0 ? data[data.Count - 1].SkipEventList : new List<int>();
            foreach (Data d in events.Where(d => !d.SkipEvent && !skipped.Contains(d.UID)))
            {
                bool isSelected = d.EventNumber == selected && d.Type != Data.Shape.Header;
                if (d.Type == Data.Shape.Rapid)
                {
                    AddPath(new List<Point> { new Point(d.ShadowStartX, d.ShadowStartY), new Point(d.ShadowEndX, d.ShadowEndY) }, isSelected ? highlight : rapid);
                }
                else
                {
                    DrawCut(d, isSelected ? highlight : d.FeedrateOverridePercentage < 100 ? thcOff : thcOn, isSelected ? highlight : thcOff);
                }
            }

            if (data.Count > 0 && currEvent < data.Count)
            {
                Pen crossHair = new Pen(Context.GraphCrossHair, 1);
                Point at = ToGraph(HelperFunctions.GetCurrentPosition(data, insertingFromHeader ? currEvent + 1 : currEvent));
                AddLine(at + new Vector(-8, 0), at + new Vector(8, 0), crossHair);
                AddLine(at + new Vector(0, -8), at + new Vector(0, 8), crossHair);
            }
            Graph.InvalidateVisual();
        }

        // one cut: its lead-in, its path (lines, arcs and circles by their Bézier points, rectangle frames by their
        // corners), its connecting radius, and its over-cut or lead-out
        private void DrawCut(Data d, Pen cut, Pen lead)
        {
            Point start = new Point(d.ShadowStartX, d.ShadowStartY);
            Point end = new Point(d.ShadowEndX, d.ShadowEndY);
            if (d.LeadInType != Constants.LeadType.None && d.LeadInDistance > 0)
            {
                AddPath(d.LeadInType == Constants.LeadType.Arc ? AlongBeziers(d.LeadInStart, d.LeadInArcBezierPoints) : new List<Point> { d.LeadInStart, start }, lead);
            }
            switch (d.Type)
            {
                case Data.Shape.Line:
                    AddPath(new List<Point> { start, end }, cut);
                    break;
                case Data.Shape.Arc:
                case Data.Shape.Circ:
                    AddPath(AlongBeziers(start, d.EventBezierPoints), cut);
                    break;
                case Data.Shape.Bezier:
                    AddPath(Geometry.CalculatePointsAlongEvent(d), cut);
                    break;
                case Data.Shape.Rect:
                    List<Point> frame = new List<Point> { start };
                    foreach (int c in d.CutDir == Constants.Direction.CW ? new[] { 2, 3, 0, 1 } : new[] { 1, 0, 3, 2 })
                    {
                        frame.AddRange(d.RectFrameCornRad > 0 ? AlongBeziers(d.ShadowRecCornersStart[c], d.RecCornersBezierPoints[c]) : new List<Point> { d.RecCorners[c] });
                    }
                    frame.Add(end);
                    AddPath(frame, cut);
                    break;
                default:
                    return;
            }
            if (d.ConnRad > 0)
            {
                AddPath(AlongBeziers(end, d.ConnRadBezierPoints), cut);
            }
            if (d.OverCutDistance > 0 && d.OverCutEvent != null && d.OverCutEvent != d)
            {
                DrawCut(d.OverCutEvent, cut, lead);
            }
            else if (d.LeadOutType != Constants.LeadType.None && d.LeadOutDistance > 0)
            {
                AddPath(d.LeadOutType == Constants.LeadType.Arc ? AlongBeziers(end, d.LeadOutArcBezierPoints) : new List<Point> { end, d.LeadOutEnd }, lead);
            }
        }

        // the points along a chain of cubic Béziers (two control points and an end each) from a start point
        private static List<Point> AlongBeziers(Point from, List<Point> beziers)
        {
            List<Point> points = new List<Point> { from };
            for (int k = 0; k + 2 < beziers.Count; k += 3)
            {
                points.AddRange(Geometry.CalculatePointsAlongEvent(HelperFunctions.CreateBezierEvent(new List<Point> { from, beziers[k], beziers[k + 1], beziers[k + 2] })));
                from = beziers[k + 2];
            }
            return points;
        }

        private Point ToGraph(Point p) => new Point(Context.XAxisX1 + (p.X - graphBox.X) * graphScale, Context.XAxisYVal - (p.Y - graphBox.Y) * graphScale);

        private void AddPath(List<Point> points, Pen pen)
        {
            for (int k = 1; k < points.Count; k++)
            {
                AddLine(ToGraph(points[k - 1]), ToGraph(points[k]), pen);
            }
        }

        private void AddLine(Point start, Point end, Pen pen) => Graph.lines.Add(new LineCanvas.Lline { start = start, end = end, brush = pen });

        private void AddLabel(double value, Point at)
        {
            Graph.texts.Add(new LineCanvas.Text
            {
                start = at,
                text = new FormattedText(value.ToString("F" + Context.DecimalAccuracy), CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                    new Typeface(Context.fontFam, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal), 12, Context.GraphScales,
                    VisualTreeHelper.GetDpi(Graph).PixelsPerDip)
            });
        }

        // a click on the graph selects the event nearest to it (with Alt: the first found at that distance)
        private void Graph_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Context.DataSet.Count == 0 || IsEventMenu(Context.RightSelectedViewModel))
            {
                return;
            }
            Point p = e.GetPosition(Graph);
            Point clicked = new Point(graphBox.X + (p.X - Context.XAxisX1) / graphScale, graphBox.Y + (Context.XAxisYVal - p.Y) / graphScale);
            List<Data> data = Context.DataSet.ToList();
            var closest = Geometry.FindClosestPointToPart(data, clicked, Keyboard.Modifiers.HasFlag(ModifierKeys.Alt));
            // the top-level event that holds it: the events in a collapsed group are numbered after the group's own number
            SelectEvent(data.FindLastIndex(d => d.EventNumber <= closest.closestEventNumber), true);
        }
        #endregion

        #region Tool jobs
        // Math Help's menu of solvers while it is open; the teach-mode window and its view model while it is open
        internal MathHelpMenuViewModel mathHelpMenu;
        private TeachWindow.TeachMode teachMode;
        private TeachWindow.TeachModeViewModel teachModeViewModel;

        /// <summary>
        /// The tool keys, called from the window's key handler: with Math Help open F1 shows or hides its
        /// pictures, F2/F3 the previous/next solver, F4/F5 the previous/next solution, F6 clears the solver
        /// and F10 closes Math Help; else F1 turns help mode on or off. True when the key was one of them.
        /// </summary>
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
            if (key != Key.F10 && (key < Key.F1 || key > Key.F6))
            {
                return false;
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
                FocusMenu();
            }
            else if (Context.DataSet.Count > 0)
            {
                OpenEventMenu(Data.Shape.Nest);
            }
        }

        private void RunNest_Click(object sender, RoutedEventArgs e)
        {
            if (Context.RightSelectedViewModel is NestingMenuViewModel)
            {
                AcceptMenu();
            }
        }

        /// <summary>
        /// The nesting menu's AddToGraph: nests the groups it lists, each with its copies, on its sheet; a nest
        /// event holding the nested parts goes in at i (or replaces the nest event modified), and the groups
        /// themselves are no longer cut. Null when the groups or the sheet don't do.
        /// </summary>
        private List<Data> RunNest(NestingMenuViewModel nestMenu, List<Data> data, int i)
        {
            List<List<Data>> groups = new List<List<Data>>();
            List<int> groupStarts = new List<int>();
            List<int> copies = new List<int>();
            foreach (NestingItem item in nestMenu.NestingItems)
            {
                int index = HelperFunctions.GetIndexFromEventNumber(data, item.GroupStartEvent);
                if (index < 0 || data[index].Type != Data.Shape.Group)
                {
                    NestFailed("Must Enter a Valid Event Number");
                    return null;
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
                return null;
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
            data = data.ToList();
            if (modifyClicked)
            {
                data[i] = nestData;
            }
            else
            {
                data.Insert(insertingFromHeader ? i + 1 : i, nestData);
            }
            return data;
        }

        // the events of a group, its end left out: a collapsed group holds them, else they follow it up to its end
        private static List<Data> GroupEvents(Data group, List<Data> data, int index)
        {
            List<Data> events = group.Collapsed ? group.SubEvents : data.GetRange(index + 1, GroupEndIndex(data, index) - index);
            return events.Take(events.Count - 1).ToList();
        }

        // the nesting menu stays open, drawn again after the message (AcceptMenu focuses it)
        private static void NestFailed(string message)
        {
            new MessageBox.RYOMessageBox(message).ShowDialog();
            Commands.SimpleMessenger.Instance.RaiseMessageValueChanged("NestRefresh");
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
