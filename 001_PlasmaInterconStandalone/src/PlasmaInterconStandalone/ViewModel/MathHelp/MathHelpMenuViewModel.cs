using System;
using System.Windows.Controls;
using System.Windows.Shapes;
using PlasmaInterconStandalone.Commands;
using OpenTK;
using System.Windows.Input;

namespace PlasmaInterconStandalone.ViewModel
{
    internal class MathHelpMenuViewModel : MainViewModel
    {

        private ICommand _triangleRightCommand; //<! Right Traingle
        private ICommand _triangleOtherCommand; // <! Triangle other
        private ICommand _tangentLineArcCommand; // <! Tangent Line - Arc
        private ICommand _tangentArcArcCommand; // <! Tangent Arc - Arc
        private ICommand _tangentLineArcArcCommand; // <! Tangent Line - Arc - Arc
        private ICommand _tangentArcArcArcCommand; // <! Tangent Arc - Arc - Arc
        private ICommand _intersectionLineLineCommand; // <! Intersection Line - Line
        private ICommand _intersectionLineArcCommand; // <! Intersection Line - Arc
        private ICommand _intersectionArcArcCommand; // <! Intersection Arc - Arc


        /// <summary>
        /// Constructor for Math Help Menu model
        /// </summary>
        /// <param name="context">Instance of main view model to pass context to the child view modesl</param>
        public MathHelpMenuViewModel(MainViewModel context)
        {
            centroidBlueColor = context.centroidBlueColor;
            centroidWhiteColor = context.centroidWhiteColor;
            centroidYellowColor = context.centroidYellowColor;
            DivLines = context.DivLines;
        }

        /// <summary>
        /// The command for the navigation buttons - Triangle Right
        /// </summary>
        public ICommand TriangleRightCommand
        {
            get
            {
                if (_triangleRightCommand == null)
                {
                    _triangleRightCommand = new RelayCommand
                        (param => TriangleRightClick(),
                        param => CanExecuteCommand());
                }
                return _triangleRightCommand;
            }
        }

        /// <summary>
        /// The command for the navigation buttons - Triangle Other
        /// </summary>
        public ICommand TriangleOtherCommand
        {
            get
            {
                if (_triangleOtherCommand == null)
                {
                    _triangleOtherCommand = new RelayCommand
                        (param => TriangleOtherClick(),
                        param => CanExecuteCommand());
                }
                return _triangleOtherCommand;
            }
        }

        /// <summary>
        /// The command for the navigation button - Tangent Line - Arc
        /// </summary>
        public ICommand TangentLineArcCommand
        {
            get
            {
                if (_tangentLineArcCommand == null)
                {
                    _tangentLineArcCommand = new RelayCommand
                        (param => TangentLineArcClick(),
                        param => CanExecuteCommand());
                }
                return _tangentLineArcCommand;
            }
        }

        /// <summary>
        /// The command for the navigation button - Tangent Arc - Arc
        /// </summary>
        public ICommand TangentArcArcCommand
        {
            get
            {
                if (_tangentArcArcCommand == null)
                {
                    _tangentArcArcCommand = new RelayCommand
                        (param => TangentArcArcClick(),
                        param => CanExecuteCommand());
                }
                return _tangentArcArcCommand;
            }
        }

        /// <summary>
        /// The command for the navigation button - Tangent Line - Arc - Arc
        /// </summary>
        public ICommand TangentLineArcArcCommand
        {
            get
            {
                if (_tangentLineArcArcCommand == null)
                {
                    _tangentLineArcArcCommand = new RelayCommand
                        (param => TangentLineArcArcClick(),
                        param => CanExecuteCommand());
                }
                return _tangentLineArcArcCommand;
            }
        }

        /// <summary>
        /// The command for the navigation button - Tangent Arc - Arc - Arc
        /// </summary>
        public ICommand TangentArcArcArcCommand
        {
            get
            {
                if (_tangentArcArcArcCommand == null)
                {
                    _tangentArcArcArcCommand = new RelayCommand
                        (param => TangentArcArcArcClick(),
                        param => CanExecuteCommand());
                }
                return _tangentArcArcArcCommand;
            }
        }

        /// <summary>
        /// The command for the navigation button - Intersection Line - Line
        /// </summary>
        public ICommand IntersectionLineLineCommand
        {
            get
            {
                if (_intersectionLineLineCommand == null)
                {
                    _intersectionLineLineCommand = new RelayCommand
                        (param => IntersectionLineLineClick(),
                        param => CanExecuteCommand());
                }
                return _intersectionLineLineCommand;
            }
        }

        /// <summary>
        /// The command for the navigation button - Intersection Line - Arc
        /// </summary>
        public ICommand IntersectionLineArcCommand
        {
            get
            {
                if (_intersectionLineArcCommand == null)
                {
                    _intersectionLineArcCommand = new RelayCommand
                        (param => IntersectionLineArcClick(),
                        param => CanExecuteCommand());
                }
                return _intersectionLineArcCommand;
            }
        }

        /// <summary>
        /// The command for the navigation button - Intersection Arc - Arc
        /// </summary>
        public ICommand IntersectionArcArcCommand
        {
            get
            {
                if (_intersectionArcArcCommand == null)
                {
                    _intersectionArcArcCommand = new RelayCommand
                        (param => IntersectionArcArcClick(),
                        param => CanExecuteCommand());
                }
                return _intersectionArcArcCommand;
            }
        }

        /// <summary>
        /// Method which is executed whenever a navigation button is pressed to navigate to the Math Help - Triangle Right Page
        /// </summary>
        private void TriangleRightClick()
        {
            MainWindow.mainWindow.subMenu = MainWindow.Menu.TriangleRight;
            MainWindow.mainWindow.triRightMenu = MainWindow.navigator.LoadTriangleRightMenuViewModel();
            MainWindow.mainWindow.SetButtonsForMathHelp();
            if (MainWindow.mainWindow.mathHelpGraphicsOn)
            {
                MathHelp.MathHelpGraphics();
            }

        }

        /// <summary>
        /// Method which is executed whenever a navigation button is pressed to navigate to the Math Help - Triangle Other Page
        /// </summary>
        private void TriangleOtherClick()
        {
            MainWindow.mainWindow.subMenu = MainWindow.Menu.TriangleOther;
            MainWindow.mainWindow.triOtherMenu = MainWindow.navigator.LoadTriangleOtherMenuViewModel();
            MainWindow.mainWindow.SetButtonsForMathHelp();
            if (MainWindow.mainWindow.mathHelpGraphicsOn)
            {
                MathHelp.MathHelpGraphics();
            }
        }

        /// <summary>
        /// Method which is executed whenever a navigation button is pressed to navigate to the Math Help - Tangent Line Arc Page
        /// </summary>
        private void TangentLineArcClick()
        {
            MainWindow.mainWindow.subMenu = MainWindow.Menu.TangentLineArc;
            MainWindow.mainWindow.tanLineArcMenu = MainWindow.navigator.LoadTangentLineArcMenuViewModel();
            MainWindow.mainWindow.SetButtonsForMathHelp();
            if (MainWindow.mainWindow.mathHelpGraphicsOn)
            {
                MathHelp.MathHelpGraphics();
            }
        }

        /// <summary>
        /// Method which is executed whenever a navigation button is pressed to navigate to the Math Help - Tangent Arc Arc Page
        /// </summary>
        private void TangentArcArcClick()
        {
            MainWindow.mainWindow.subMenu = MainWindow.Menu.TangentArcArc;
            MainWindow.mainWindow.tanArcArcMenu = MainWindow.navigator.LoadTangentArcArcMenuViewModel();
            MainWindow.mainWindow.SetButtonsForMathHelp();
            if (MainWindow.mainWindow.mathHelpGraphicsOn)
            {
                MathHelp.MathHelpGraphics();
            }
        }

        /// <summary>
        /// Method which is executed whenever a navigation button is pressed to navigate to the Math Help - Tangent Line Arc Arc Page
        /// </summary>
        private void TangentLineArcArcClick()
        {
            MainWindow.mainWindow.subMenu = MainWindow.Menu.TangentLineArcArc;
            MainWindow.mainWindow.tanLineArcArcMenu = MainWindow.navigator.LoadTangentLineArcArcMenuViewModel();
            MainWindow.mainWindow.SetButtonsForMathHelp();
            if (MainWindow.mainWindow.mathHelpGraphicsOn)
            {
                MathHelp.MathHelpGraphics();
            }
        }
       
        /// <summary>
        /// Method which is executed whenever a navigation button is pressed to navigate to the Math Help - Tangent Arc Arc Arc Page
        /// </summary>
        private void TangentArcArcArcClick()
        {
            MainWindow.mainWindow.subMenu = MainWindow.Menu.TangentArcArcArc;
            MainWindow.mainWindow.tanArcArcArcMenu = MainWindow.navigator.LoadTangentArcArcArcMenuViewModel();
            MainWindow.mainWindow.SetButtonsForMathHelp();
            if (MainWindow.mainWindow.mathHelpGraphicsOn)
            {
                MathHelp.MathHelpGraphics();
            }
        }

        /// <summary>
        /// Method which is executed whenever a navigation button is pressed to navigate to the Math Help - Intersection Line Line Page
        /// </summary>
        private void IntersectionLineLineClick()
        {
            MainWindow.mainWindow.subMenu = MainWindow.Menu.IntersectionLineLine;
            MainWindow.mainWindow.intersectionLineLineMenu = MainWindow.navigator.LoadIntersectionLineLineMenuViewModel();
            MainWindow.mainWindow.SetButtonsForMathHelp();
            if (MainWindow.mainWindow.mathHelpGraphicsOn)
            {
                MathHelp.MathHelpGraphics();
            }
        }

        /// <summary>
        /// Method which is executed whenever a navigation button is pressed to navigate to the Math Help - Intersection Line Arc Page
        /// </summary>
        private void IntersectionLineArcClick()
        {
            MainWindow.mainWindow.subMenu = MainWindow.Menu.IntersectionLineArc;
            MainWindow.mainWindow.intersectionLineArcMenu = MainWindow.navigator.LoadIntersectionLineArcMenuViewModel();
            MainWindow.mainWindow.SetButtonsForMathHelp();
            if (MainWindow.mainWindow.mathHelpGraphicsOn)
            {
                MathHelp.MathHelpGraphics();
            }
        }

        /// <summary>
        /// Method which is executed whenever a navigation button is pressed to navigate to the Math Help - Intersection Arc Arc Page
        /// </summary>
        private void IntersectionArcArcClick()
        {
            MainWindow.mainWindow.subMenu = MainWindow.Menu.IntersectionArcArc;
            MainWindow.mainWindow.intersectionArcArcMenu = MainWindow.navigator.LoadIntersectionArcArcMenuViewModel();
            MainWindow.mainWindow.SetButtonsForMathHelp();
            if (MainWindow.mainWindow.mathHelpGraphicsOn)
            {
                MathHelp.MathHelpGraphics();
            }
        }

        /// <summary>
        /// Button to go to Next Solution on tangent solver
        /// </summary>
        public void NextSolution()
        {
            switch (MainWindow.mainWindow.subMenu)
            {
                case MainWindow.Menu.TangentLineArc:
                    MainWindow.mainWindow.tanLineArcMenu.NextSolution();
                    break;
                case MainWindow.Menu.TangentLineArcArc:
                    MainWindow.mainWindow.tanLineArcArcMenu.NextSolution();
                    break;
                case MainWindow.Menu.TangentArcArcArc:
                    MainWindow.mainWindow.tanArcArcArcMenu.NextSolution();
                    break;
            }
        }

        /// <summary>
        /// Button to go to Previous solution on tangent solver
        /// </summary>
        public void PrevSolution()
        {
            switch (MainWindow.mainWindow.subMenu)
            {
                case MainWindow.Menu.TangentLineArc:
                    MainWindow.mainWindow.tanLineArcMenu.PreviousSolution();
                    break;
                case MainWindow.Menu.TangentLineArcArc:
                    MainWindow.mainWindow.tanLineArcArcMenu.PreviousSolution();
                    break;
                case MainWindow.Menu.TangentArcArcArc:
                    MainWindow.mainWindow.tanArcArcArcMenu.PreviousSolution();
                    break;
            }
        }

        /// <summary>
        /// Button to clear all per page on math help
        /// </summary>
        public void MathHelpClearAll()
        {
            switch (MainWindow.mainWindow.subMenu)
            {
                case MainWindow.Menu.TriangleRight:
                    MainWindow.mainWindow.triRightMenu.ClearAll();
                    break;
                case MainWindow.Menu.TriangleOther:
                    MainWindow.mainWindow.triOtherMenu.ClearAll();
                    break;
                case MainWindow.Menu.TangentLineArc:
                    MainWindow.mainWindow.tanLineArcMenu.ClearAll();
                    break;
                case MainWindow.Menu.TangentArcArc:
                    MainWindow.mainWindow.tanArcArcMenu.ClearAll();
                    break;
                case MainWindow.Menu.TangentLineArcArc:
                    MainWindow.mainWindow.tanLineArcArcMenu.ClearAll();
                    break;
                case MainWindow.Menu.TangentArcArcArc:
                    MainWindow.mainWindow.tanArcArcArcMenu.ClearAll();
                    break;
                case MainWindow.Menu.IntersectionLineLine:
                    MainWindow.mainWindow.intersectionLineLineMenu.ClearAll();
                    break;
                case MainWindow.Menu.IntersectionLineArc:
                    MainWindow.mainWindow.intersectionLineArcMenu.ClearAll();
                    break;
                case MainWindow.Menu.IntersectionArcArc:
                    MainWindow.mainWindow.intersectionArcArcMenu.ClearAll();
                    break;

            }
            App.LastFocusedElement.Focus();

        }

        /// <summary>
        ///  Button to go to next solver page on math help.
        /// </summary>
        public void NextSolver()
        {
            switch (MainWindow.mainWindow.subMenu)
            {
                case MainWindow.Menu.TriangleRight:
                    TriangleOtherClick();
                    break;
                case MainWindow.Menu.TriangleOther:
                    TangentLineArcClick();
                    break;
                case MainWindow.Menu.TangentLineArc:
                    TangentArcArcClick();
                    break;
                case MainWindow.Menu.TangentArcArc:
                    TangentLineArcArcClick();
                    break;
                case MainWindow.Menu.TangentLineArcArc:
                    TangentArcArcArcClick();
                    break;
                case MainWindow.Menu.TangentArcArcArc:
                    IntersectionLineLineClick();
                    break;
                case MainWindow.Menu.IntersectionLineLine:
                    IntersectionLineArcClick();
                    break;
                case MainWindow.Menu.IntersectionLineArc:
                    IntersectionArcArcClick();
                    break;
                case MainWindow.Menu.IntersectionArcArc:
                    TriangleRightClick();
                    break;
            }
        }

        /// <summary>
        ///  Button to go to previous solver page on math help.
        /// </summary>
        public void PreviousSolver()
        {
            switch (MainWindow.mainWindow.subMenu)
            {
                case MainWindow.Menu.TriangleRight:
                    IntersectionArcArcClick();
                    break;
                case MainWindow.Menu.TriangleOther:
                    TriangleRightClick();
                    break;
                case MainWindow.Menu.TangentLineArc:
                    TriangleOtherClick();
                    break;
                case MainWindow.Menu.TangentArcArc:
                    TangentLineArcClick();
                    break;
                case MainWindow.Menu.TangentLineArcArc:
                    TangentArcArcClick();
                    break;
                case MainWindow.Menu.TangentArcArcArc:
                    TangentLineArcArcClick();
                    break;
                case MainWindow.Menu.IntersectionLineLine:
                    TangentArcArcArcClick();
                    break;
                case MainWindow.Menu.IntersectionLineArc:
                    IntersectionLineLineClick();
                    break;
                case MainWindow.Menu.IntersectionArcArc:
                    IntersectionLineArcClick();
                    break;

            }
        }
    }
}
