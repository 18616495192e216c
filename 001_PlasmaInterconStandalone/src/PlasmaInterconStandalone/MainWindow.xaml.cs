using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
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
        // open a program from the recent files
        public void LoadICP(string path) => throw new NotImplementedException("LoadICP: issue 11");
        public void AddRecent(string path) => throw new NotImplementedException("AddRecent: issue 11");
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
        // Math Help's function keys, teach mode
        public void SetButtonsForMathHelp() => throw new NotImplementedException("SetButtonsForMathHelp: issue 13");
        public void XFunction() => throw new NotImplementedException("XFunction: issue 13");
        public void YFunction() => throw new NotImplementedException("YFunction: issue 13");
        public void ZFunction() => throw new NotImplementedException("ZFunction: issue 13");
        public void AFunction() => throw new NotImplementedException("AFunction: issue 13");
        public void XYFunction() => throw new NotImplementedException("XYFunction: issue 13");
        public void CloseTeachMode() => throw new NotImplementedException("CloseTeachMode: issue 13");
        #endregion
    }
}
