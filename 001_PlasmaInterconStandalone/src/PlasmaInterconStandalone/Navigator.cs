/*
 * Switches the main view model's three display slots (the central SelectedViewModel, the right
 * panel and the left math-help column) to the menu view model that is asked for. Most edit-menu
 * loaders build a new view model from the data list and an index, and assign it only when
 * MainWindow.checking is false; either way they return it to the caller. The setup-type loaders
 * reuse the instances passed in at construction, and the math-help submenus are obtained from
 * MainWindow.mainWindow rather than built here. The Close methods empty the slots again.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using PlasmaInterconStandalone.ViewModel;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// Holds no state of its own beyond the main view model and the three setup view models fixed
    /// at construction.
    /// </summary>
    class Navigator 
    {
        private readonly MainViewModel mainWindowContext;
        private readonly SetupViewModel setupMenu;
        private readonly PrefSetupViewModel prefSetupView;
        private readonly DXFSVGPreferencesMenuViewModel dxfSvgSetupMenu;

        /// <summary>
        /// The ref parameters are read once and copied into readonly fields. Reassigning the
        /// caller's variables later does not change what this navigator shows.
        /// </summary>
        public Navigator(ref MainViewModel context, ref SetupViewModel setupViewModel,
            ref PrefSetupViewModel prefSetupViewModel, ref DXFSVGPreferencesMenuViewModel dXFSVGPreferencesMenuViewModel) 
        {
            mainWindowContext = context;
            setupMenu = setupViewModel;
            prefSetupView = prefSetupViewModel;
            dxfSvgSetupMenu = dXFSVGPreferencesMenuViewModel;
        }

        /// <summary>
        /// Builds the view model even when MainWindow.checking is set, so callers still get a
        /// usable instance back. Only the right panel is left untouched in that case.
        /// </summary>
        public GroupMenuViewModel LoadGroupMenuViewModel(List<Data> data, int i)
        {
            GroupMenuViewModel gMenu = new GroupMenuViewModel(mainWindowContext, data, i);
            if (!MainWindow.checking)
            {
                mainWindowContext.RightSelectedViewModel = gMenu;
            }
            return gMenu;
        }


        public UnmodifiableMenuViewModel LoadUnmodifiableMenuViewModel(List<Data> data, int i)
        {
            UnmodifiableMenuViewModel umenu = new UnmodifiableMenuViewModel(mainWindowContext, data, i);
            if (!MainWindow.checking)
            {
                mainWindowContext.RightSelectedViewModel = umenu;
            }
            return umenu;
        }

        /// <summary>
        /// When MainWindow.insertingFromHeader is set and the call is not sentByMod, the index is
        /// shifted one forward before use. For example, i = 3 reaches the view model as 4. Calls
        /// with sentByMod keep the index as given.
        /// </summary>
        public LineMenuViewModel LoadLineMenuViewModel(List<Data> data, int i, bool sentByMod = false)
        {
            if (MainWindow.insertingFromHeader && !sentByMod)
            {
                i++;
            }
            LineMenuViewModel lMenu;
            // Both branches pass the same arguments, because sentByMod is true in the first and
            // false in the second. The result does not depend on which one runs.
            if (sentByMod)
            {
                lMenu = new LineMenuViewModel(mainWindowContext, data, i, sentByMod);
            }
            else
            {
                lMenu = new LineMenuViewModel(mainWindowContext, data, i, false);
            }
            if (!MainWindow.checking)
            {
                mainWindowContext.RightSelectedViewModel = lMenu;
            }
            return lMenu;
        }

        /// <summary>
        /// Uses the same index shift as LoadLineMenuViewModel. When inserting from the header
        /// without sentByMod, i becomes i + 1 before the arc view model is built.
        /// </summary>
        public ArcMenuViewModel LoadArcMenuViewModel(List<Data> data, int i, bool sentByMod = false)
        {
            if (MainWindow.insertingFromHeader && !sentByMod)
            {
                i++;
            }
            ArcMenuViewModel aMenu;
            if (sentByMod)
            {
                aMenu = new ArcMenuViewModel(mainWindowContext, data, i, sentByMod);
            }
            else
            {
                aMenu = new ArcMenuViewModel(mainWindowContext, data, i, false);
            }
            if (!MainWindow.checking)
            {
                mainWindowContext.RightSelectedViewModel = aMenu;
            }
            return aMenu;
        }

        /// <summary>
        /// Unlike the line and arc loaders, this one does not apply the insertingFromHeader shift,
        /// so i is passed through unchanged. The same holds for the rectangle frame, rapid, repeat,
        /// rotate and mirror loaders below.
        /// </summary>
        public CircFrameViewModel LoadCircFrameViewModel(List<Data> data, int i, bool sentByMod = false)
        {
            CircFrameViewModel cfMenu;
            if (sentByMod)
            {
                cfMenu = new CircFrameViewModel(mainWindowContext, data, i, sentByMod);
            }
            else
            {
                cfMenu = new CircFrameViewModel(mainWindowContext, data, i, false);
            }
            if (!MainWindow.checking)
            {
                mainWindowContext.RightSelectedViewModel = cfMenu;
            }
            return cfMenu;
        }

        public RecFrameViewModel LoadRecFrameViewModel(List<Data> data, int i, bool sentByMod = false)
        {
            RecFrameViewModel rfMenu;
            if (sentByMod)
            {
                rfMenu = new RecFrameViewModel(mainWindowContext, data, i, sentByMod);
            }
            else
            {
                rfMenu = new RecFrameViewModel(mainWindowContext, data, i, false);
            }
            if (!MainWindow.checking)
            {
                mainWindowContext.RightSelectedViewModel = rfMenu;
            }
            return rfMenu;
        }
        
        /// <summary>
        /// Assigns the right panel unconditionally, without the MainWindow.checking test used by
        /// the other right-panel loaders. The data list defaults to null when none is given.
        /// </summary>
        public HeaderMenuViewModel LoadHeaderMenuViewModel(List<Data> data = null)
        {
            HeaderMenuViewModel hMenu = new HeaderMenuViewModel(mainWindowContext, data);
            mainWindowContext.RightSelectedViewModel = hMenu;
            return hMenu;
        }
        
        public RapidMenuViewModel LoadRapidMenuViewModel(List<Data> data, int i, bool sentByMod = false)
        {
            RapidMenuViewModel rapidMenu;
            if (sentByMod)
            {
                rapidMenu = new RapidMenuViewModel(mainWindowContext, data, i, sentByMod);
            }
            else
            {
                rapidMenu = new RapidMenuViewModel(mainWindowContext, data, i, false);
            }
            if (!MainWindow.checking)
            {
                mainWindowContext.RightSelectedViewModel = rapidMenu;
            }
            return rapidMenu;
        }

        public RepeatMenuViewModel LoadRepeatMenu(List<Data> data, int i, bool sentByMod = false)
        {
            RepeatMenuViewModel repeatMenu;
            if (sentByMod)
            {
                repeatMenu = new RepeatMenuViewModel(mainWindowContext, data, i, sentByMod);
            }
            else
            {
                repeatMenu = new RepeatMenuViewModel(mainWindowContext, data, i, false);
            }
            if (!MainWindow.checking)
            {
                mainWindowContext.RightSelectedViewModel = repeatMenu;
            }
            return repeatMenu;
        }

        public RotateMenuViewModel LoadRotateMenu(List<Data> data, int i, bool sentByMod = false)
        {
            RotateMenuViewModel rotateMenu;
            if (sentByMod)
            {
                rotateMenu = new RotateMenuViewModel(mainWindowContext, data, i, sentByMod);
            }
            else
            {
                rotateMenu = new RotateMenuViewModel(mainWindowContext, data, i, false);
            }
            if (!MainWindow.checking)
            {
                mainWindowContext.RightSelectedViewModel = rotateMenu;
            }
            return rotateMenu;
        }

        public MirrorMenuViewModel LoadMirrorMenu(List<Data> data, int i, bool sentByMod = false)
        {
            MirrorMenuViewModel mirrorMenu;
            if (sentByMod)
            {
                mirrorMenu = new MirrorMenuViewModel(mainWindowContext, data, i, sentByMod);
            }
            else
            {
                mirrorMenu = new MirrorMenuViewModel(mainWindowContext, data, i, false);
            }
            if (!MainWindow.checking)
            {
                mainWindowContext.RightSelectedViewModel = mirrorMenu;
            }
            return mirrorMenu;
        }

        /// <summary>
        /// The end-program and group-end loaders return nothing. When MainWindow.checking is set,
        /// no view model is created at all.
        /// </summary>
        public void LoadEndProgViewModel(List<Data> data, int i)
        {
            if (!MainWindow.checking)
            {
                mainWindowContext.RightSelectedViewModel = new EndProgViewModel(mainWindowContext, data, i);
            }
        }


        public void LoadGroupEndViewModel(List<Data> data, int i)
        {
            if (!MainWindow.checking)
            {
                mainWindowContext.RightSelectedViewModel = new GroupEndViewModel(mainWindowContext, data, i);
            }
        }
        

        /// <summary>
        /// Takes only the main view model, so the insert menu is built without any data list or
        /// index.
        /// </summary>
        public void LoadInsertMenu()
        {
            if (!MainWindow.checking)
            {
                mainWindowContext.RightSelectedViewModel = new InsertMenuViewModel(mainWindowContext);
            }
        }


        /// <summary>
        /// Targets the central SelectedViewModel slot rather than the right panel. The returned
        /// menu exists whether or not it was displayed.
        /// </summary>
        public NewMenuViewModel LoadNewMenuViewModel()
        {
            NewMenuViewModel menu = new NewMenuViewModel(mainWindowContext);
            if (!MainWindow.checking)
            {
                mainWindowContext.SelectedViewModel = menu;
            }
            return menu; 
        }

        /// <summary>
        /// Shows the same SetupViewModel instance on every call, so any state it holds persists
        /// between visits. The DXF/SVG preferences and pref-setup loaders work the same way.
        /// </summary>
        public void LoadSetupViewModel()
        {
            if (!MainWindow.checking)
            {
                mainWindowContext.SelectedViewModel = setupMenu;
            }
        }

        public void LoadDXFSVGPreferencesViewModel()
        {
            if (!MainWindow.checking)
            {
                mainWindowContext.SelectedViewModel = dxfSvgSetupMenu;
            }
        }

        public void LoadPrefSetupViewModel()
        {
            if (!MainWindow.checking)
            {
                mainWindowContext.SelectedViewModel = prefSetupView;
            }
        }

        /// <summary>
        /// Opens the math-help left column by making it visible, installing a new menu and hiding
        /// the event list. CloseLeftView undoes each of these steps.
        /// </summary>
        public MathHelpMenuViewModel LoadMathHelpMenuViewModel()
        {
            mainWindowContext.LeftColVis = Visibility.Visible;
            MathHelpMenuViewModel mhMenu = new MathHelpMenuViewModel(mainWindowContext);
            mainWindowContext.LeftSelectedViewModel = mhMenu;
            EventList.SetVisibility(Visibility.Hidden);
            return mhMenu;
        }

        /// <summary>
        /// Gets the submenu from MainWindow.mainWindow instead of constructing it here, and leaves
        /// LeftColVis unchanged. It relies on the column having been made visible earlier, for
        /// example by LoadMathHelpMenuViewModel. The tangent and intersection loaders below follow
        /// the same pattern.
        /// </summary>
        public TriangleRightMenuViewModel LoadTriangleRightMenuViewModel()
        {
            TriangleRightMenuViewModel trMenu = MainWindow.mainWindow.GetMHTriangleRightMenu();
            mainWindowContext.LeftSelectedViewModel = trMenu;
            return trMenu;
        }

        public TriangleOtherMenuViewModel LoadTriangleOtherMenuViewModel()
        {
            TriangleOtherMenuViewModel toMenu = MainWindow.mainWindow.GetMHTriangleOtherMenu();
            mainWindowContext.LeftSelectedViewModel = toMenu;
            return toMenu;
        }

        public TangentLineArcMenuViewModel LoadTangentLineArcMenuViewModel()
        {
            TangentLineArcMenuViewModel tlaMenu = MainWindow.mainWindow.GetMHTanLineArcMenu();
            mainWindowContext.LeftSelectedViewModel = tlaMenu;
            return tlaMenu;
        }

        public TangentArcArcMenuViewModel LoadTangentArcArcMenuViewModel()
        {
            TangentArcArcMenuViewModel taaMenu = MainWindow.mainWindow.GetMHTanArcArcMenu();
            mainWindowContext.LeftSelectedViewModel = taaMenu;
            return taaMenu;
        }

        public TangentLineArcArcMenuViewModel LoadTangentLineArcArcMenuViewModel()
        {
            TangentLineArcArcMenuViewModel tlaaMenu = MainWindow.mainWindow.GetMHTanLineArcArcMenu();
            mainWindowContext.LeftSelectedViewModel = tlaaMenu;
            return tlaaMenu;
        }

        public TangentArcArcArcMenuViewModel LoadTangentArcArcArcMenuViewModel()
        {
            TangentArcArcArcMenuViewModel taaaMenu = MainWindow.mainWindow.GetMHTanArcArcArcMenu();
            mainWindowContext.LeftSelectedViewModel = taaaMenu;
            return taaaMenu;
        }

        public IntersectionLineLineMenuViewModel LoadIntersectionLineLineMenuViewModel()
        {
            IntersectionLineLineMenuViewModel illMenu = MainWindow.mainWindow.GetMHIntLineLineMenu();
            mainWindowContext.LeftSelectedViewModel = illMenu;
            return illMenu;
        }

        public IntersectionLineArcMenuViewModel LoadIntersectionLineArcMenuViewModel()
        {
            IntersectionLineArcMenuViewModel ilaMenu = MainWindow.mainWindow.GetMHIntLineArcMenu();
            mainWindowContext.LeftSelectedViewModel = ilaMenu;
            return ilaMenu;
        }

        public IntersectionArcArcMenuViewModel LoadIntersectionArcArcMenuViewModel()
        {
            IntersectionArcArcMenuViewModel iaaMenu = MainWindow.mainWindow.GetMHIntArcArcMenu();
            mainWindowContext.LeftSelectedViewModel = iaaMenu;
            return iaaMenu;
        }

        /// <summary>
        /// Unless sentByMod is set, the nesting menu always gets index 0, whatever i is. A call
        /// with i = 5 and sentByMod false still builds with 0. Like the header loader, it ignores
        /// MainWindow.checking.
        /// </summary>
        public NestingMenuViewModel LoadNestingMenuViewModel(List<Data> data, int i =0, bool sentByMod=false)
        {
            NestingMenuViewModel nestingMenuViewModel;
            if (sentByMod)
            {
                nestingMenuViewModel = new NestingMenuViewModel(mainWindowContext, data, i, sentByMod);
            }
            else
            {
                nestingMenuViewModel = new NestingMenuViewModel(mainWindowContext, data, 0, false);
            }
            mainWindowContext.RightSelectedViewModel = nestingMenuViewModel;
            return nestingMenuViewModel;

        }

        /// <summary>
        /// Clears only the central slot. The right panel and the left column keep their view
        /// models.
        /// </summary>
        public void CloseSelectedViewModel()
        {
            mainWindowContext.SelectedViewModel = null;
        }

        public void CloseRightView()
        {
            mainWindowContext.RightSelectedViewModel = null;
        }

        /// <summary>
        /// Resets MainWindow.mainWindow.subMenu to Menu.Main and shows the event list again before
        /// clearing the left slot, so the state set by LoadMathHelpMenuViewModel is fully reversed.
        /// </summary>
        public void CloseLeftView()
        {
            mainWindowContext.LeftColVis = Visibility.Hidden;
            MainWindow.mainWindow.subMenu = MainWindow.Menu.Main;
            EventList.SetVisibility(Visibility.Visible);
            mainWindowContext.LeftSelectedViewModel = null;
        }

    }
}
