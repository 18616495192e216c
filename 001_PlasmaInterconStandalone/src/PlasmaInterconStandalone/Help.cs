/*
 * Shows a help overlay in the main window's graph area. It hides the live graph, shows the image
 * area, loads an embedded SVG diagram chosen from the current menu and its settings, and places
 * text labels over that diagram at fixed pixel offsets; most frame screens also get a red cross.
 * HelpFunction is the entry point: it clears every non-Image child of GraphImageGrid, calls one
 * Load...HelpScreen method, then refocuses the last focused element and calls
 * HighlightCorrectLabel. Each label's Tag string is compared with the Name of
 * App.LastFocusedElement, so the label for the field being edited is drawn yellow on black.
 * CloseHelp reverses the visibility switch and removes the overlays again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Svg2Xaml;
using static PlasmaInterconStandalone.Data;
using static PlasmaInterconStandalone.Constants;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Reflection;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// Static helper with no fields of its own. Every method reads or writes MainWindow.mainWindow
    /// (its Context, GraphImage and GraphImageGrid) and App.LastFocusedElement, so any caller acts
    /// on the single main window. Because these are WPF elements, the calls belong on the UI
    /// thread.
    /// </summary>
    public static class Help
    {
        /// <summary>
        /// This method is used to create the SVG image dependant on the current menu.
        /// </summary>
        public static void HelpFunction()
        {
            // The visible layer is swapped first. The image area is shown and the graph hidden
            // even for menus with no help screen, because the default case below returns only
            // after these two assignments.
            MainWindow.mainWindow.Context.GraphImageVis = Visibility.Visible;
            MainWindow.mainWindow.Context.GraphVis = Visibility.Hidden;
            // Clears the labels and crosses of any help screen shown before, so switching menus
            // while help is open does not stack overlays. Only Image children survive this call.
            RemoveChildrenFromHelp();
            // Each loader reads its SVG from this assembly's embedded resources, so the resource
            // names below must match the embedded file names exactly, including the
            // PlasmaInterconStandalone.img prefix.
            Assembly assembly = Assembly.GetExecutingAssembly();

            // Dispatches on the active menu. Each loader sets GraphImage.Source and appends its
            // own labels, and sometimes a cross, to GraphImageGrid.
            switch (MainWindow.mainWindow.currMenu)
            {
                case (MainWindow.Menu.Line):
                    LoadLineHelpScreen(assembly);
                    break;
                case (MainWindow.Menu.Arc):
                    LoadArcHelpScreen(assembly);
                    break;
                case (MainWindow.Menu.CircFrame):
                    LoadCircleHelpScreen(assembly);
                    break;
                case (MainWindow.Menu.RecFrame):
                    LoadRectHelpScreen(assembly);
                    break;
                case (MainWindow.Menu.Repeat):
                    LoadRepeatHelpScreen(assembly);
                    break;              
                case (MainWindow.Menu.Rotate):
                    LoadRotateHelpScreen(assembly);
                    break;
                case (MainWindow.Menu.Mirror):
                    LoadMirrorHelpScreen(assembly);
                    break;
                case (MainWindow.Menu.Nest):
                    LoadNestHelpScreen(assembly);
                    break;
                // Any other menu gets no diagram and no labels. The method then leaves without
                // refocusing or highlighting, although the visibility switch and the clearing
                // above have already happened.
                default:
                    return;
            }


            // Keyboard focus goes back to the input that was last focused, so typing continues in
            // that field while help is shown. The same element's Name is what
            // HighlightCorrectLabel matches against the label Tags.
            App.LastFocusedElement.Focus();
            // Must run after the loader, because it only restyles labels already in
            // GraphImageGrid. Labels added later would keep the default Label styling.
            HighlightCorrectLabel();
        }

        /// <summary>
        /// This method is used to load the line help screen.
        /// </summary>
        /// <param name="assembly">Defines what assembly to use.</param>
        private static void LoadLineHelpScreen(Assembly assembly)
        {
            // The line screen has a single diagram with no variants, so the resource is loaded
            // once and all four labels use fixed positions.
            Stream stream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.LineHelp.svg");
            MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(stream);

            // Every help label uses Top/Left alignment with a Margin of (left, top, 0, 0). The
            // first two values are therefore the pixel offset of the label's top-left corner
            // within GraphImageGrid; here End X sits 670 right and 160 down. The Tag must equal
            // the Name of the matching input control for highlighting to work.
            Label endX = new Label
            {
                Content = "End X",
                Margin = new Thickness(670, 160, 0, 0),
                Tag = "LineEndXScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // The Y caption is offset 75 right and 35 down from End X (745, 195 against 670, 160),
            // so the pair reads as one coordinate caption.
            Label endY = new Label
            {
                Content = "Y",
                Margin = new Thickness(745, 195, 0, 0),
                Tag = "LineEndYScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // Font size, weight and family are copied from the shared Context each time a screen
            // is built, not bound to it. A change to those settings therefore shows on the next
            // HelpFunction call, not on labels already on screen.
            Label angle = new Label
            {
                Content = "Angle",
                Margin = new Thickness(490, 500, 0, 0),
                Tag = "LineAngleScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            Label length = new Label
            {
                Content = "Length",
                Margin = new Thickness(330, 300, 0, 0),
                Tag = "LineLengthScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };

            // Children later in the grid's collection draw on top of earlier ones. These labels,
            // added after the clearing step, therefore draw over any Image kept in the grid.
            MainWindow.mainWindow.GraphImageGrid.Children.Add(endX);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(endY);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(angle);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(length);
        }

        /// <summary>
        /// This method is used to load the arc help screen.
        /// </summary>
        /// <param name="assembly">Defines what assembly to use.</param>
        private static void LoadArcHelpScreen(Assembly assembly)
        {
            // The clockwise diagram and its label positions are the defaults. The CCW block below
            // swaps both the image and most of the margins.
            Stream stream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.ArcCWHelp.svg");
            MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(stream);

            // Set lables.
            Label midX = new Label
            {
                Content = "Mid X",
                Margin = new Thickness(270, 135, 0, 0),
                Tag = "ArcMidXScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // Mid Y sits at an offset of (75, 35) from Mid X, the same pairing used on the line
            // screen.
            Label midY = new Label
            {
                Content = "Y",
                Margin = new Thickness(345, 170, 0, 0),
                Tag = "ArcMidYScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // Angle is the only label the CCW branch leaves in place, so it stays at (415, 375)
            // for both directions.
            Label angle = new Label
            {
                Content = "Angle",
                Margin = new Thickness(415, 375, 0, 0),
                Tag = "ArcAngleScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // Its Tag is ArcDir, without the Screen suffix the other arc tags use. It highlights
            // only when the focused control's Name is exactly ArcDir.
            Label direction = new Label
            {
                Content = "Direction",
                Margin = new Thickness(545, 125, 0, 0),
                Tag = "ArcDir",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // In the CCW branch, End X moves from x 705 to x 130 while its vertical offset of 260
            // stays the same.
            Label endX = new Label
            {
                Content = "End X",
                Margin = new Thickness(705, 260, 0, 0),
                Tag = "ArcEndXScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            Label endY = new Label
            {
                Content = "Y",
                Margin = new Thickness(785, 295, 0, 0),
                Tag = "ArcEndYScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // Radius moves from (590, 375) to (225, 375) for CCW. Every moved label except the Mid
            // pair keeps its vertical offset, so only the horizontal placement depends on
            // direction.
            Label radius = new Label
            {
                Content = "Radius",
                Margin = new Thickness(590, 375, 0, 0),
                Tag = "ArcRadScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            Label centX = new Label
            {
                Content = "Center X",
                Margin = new Thickness(510, 460, 0, 0),
                Tag = "ArcCentXScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            Label centY = new Label
            {
                Content = "Y",
                Margin = new Thickness(630, 490, 0, 0),
                Tag = "ArcCentYScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // Previous Event has no Tag, so HighlightCorrectLabel never highlights it, since
            // Name.Equals(null) is false for any name. The \n makes the label two lines tall.
            Label prevEvent = new Label
            {
                Content = "Previous\nEvent",
                Margin = new Thickness(90, 525, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };

            // Set chosen dependancies if counter-clockwise.
            if (MainWindow.mainWindow.GetArcMenu().ArcDir == "CCW")
            {
                // For counter-clockwise arcs, the CW image loaded above is replaced by the CCW
                // one. The test is an exact, case-sensitive match on the string "CCW", so any
                // other ArcDir value keeps the clockwise screen.
                stream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.ArcCCWHelp.svg");
                MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(stream);

                // These are the CCW positions, placing labels on the opposite side from the CW
                // screen. For example, Previous Event moves from x 90 to 695 and Direction from
                // 545 to 255.
                midX.Margin = new Thickness(525, 170, 0, 0);
                midY.Margin = new Thickness(600, 205, 0, 0);
                direction.Margin = new Thickness(255, 125, 0, 0);
                endX.Margin = new Thickness(130, 260, 0, 0);
                endY.Margin = new Thickness(210, 295, 0, 0);
                radius.Margin = new Thickness(225, 375, 0, 0);
                centX.Margin = new Thickness(290, 460, 0, 0);
                centY.Margin = new Thickness(410, 490, 0, 0);
                prevEvent.Margin = new Thickness(695, 525, 0, 0);
            }

            // All ten labels are added whatever the direction; only their margins and the image
            // differ between CW and CCW.
            MainWindow.mainWindow.GraphImageGrid.Children.Add(midX);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(midY);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(angle);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(direction);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(endX);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(endY);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(radius);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(centX);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(centY);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(prevEvent);
        }

        /// <summary>
        /// This method is used to load the circle frame help screen.
        /// </summary>
        /// <param name="assembly">Defines what assembly to use.</param>
        private static void LoadCircleHelpScreen(Assembly assembly)
        {
            // Left unassigned here. Each branch of the FrameType chain below assigns it, and the
            // final else covers every remaining value, so it is always set before use.
            Stream stream;

            // Set lables.
            Label centX = new Label
            {
                Content = "Center X",
                Margin = new Thickness(330, 440, 0, 0),
                Tag = "CircFrameCentPosXScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // Center Y is offset (100, 40) from Center X at (330, 440).
            Label centY = new Label
            {
                Content = "Y",
                Margin = new Thickness(430, 480, 0, 0),
                Tag = "CircFrameCentPosYScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // Diameter and Cut Direction appear only for center, outside and inside frames; the
            // marking branch returns before they are added.
            Label diameter = new Label
            {
                Content = "Diameter",
                Margin = new Thickness(530, 380, 0, 0),
                Tag = "CircFrameDiaScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // Cut Direction defaults to (370, 200). Only the outside frame moves it, up to (355,
            // 35).
            Label cutDir = new Label
            {
                Content = "Cut Direction",
                Margin = new Thickness(370, 200, 0, 0),
                Tag = "CutDir",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };

            // Set chosen dependances.
            if (MainWindow.mainWindow.GetCircMenu().FrameType == Constants.FrameTypes.Center)
            {
                // Center frame: only the image is chosen here, and all labels keep their default
                // margins.
                stream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.CenterCircFrameHelp.svg");
            }
            else if (MainWindow.mainWindow.GetCircMenu().FrameType == Constants.FrameTypes.Outside)
            {
                stream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.OutsideCircFrameHelp.svg");
                cutDir.Margin = new Thickness(355, 35, 0, 0);
            }
            else if (MainWindow.mainWindow.GetCircMenu().FrameType == Constants.FrameTypes.Inside)
            {
                stream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.InsideCircFrameHelp.svg");
            }
            else
            {
                // Every FrameType other than center, outside and inside is treated as marking. It
                // gets only the center labels, with no red cross, diameter or cut direction, and
                // returns early because the shared tail below would add those.
                stream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.MarkingCircFrameHelp.svg");
                MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(stream);
                MainWindow.mainWindow.GraphImageGrid.Children.Add(centX);
                MainWindow.mainWindow.GraphImageGrid.Children.Add(centY);
                return;
            }

            // Shared tail for the three cutting frame types; each of them loads its chosen image
            // here.
            MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(stream);

            // The red cross is drawn at (465, 432.5) in grid pixels, the same point for all three
            // images. It is added before the labels, so the labels draw over it.
            AddRedCrossToHelp(new Point(465, 432.5));
            MainWindow.mainWindow.GraphImageGrid.Children.Add(centX);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(centY);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(diameter);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(cutDir);
        }

        /// <summary>
        /// This method is used to load the rectangle frame help screen.
        /// </summary>
        /// <param name="assembly">Defines what assembly to use.</param>
        private static void LoadRectHelpScreen(Assembly assembly)
        {
            // Assigned in every branch of the FrameType chain below; the last else is the
            // catch-all for marking frames.
            Stream stream;

            // Set lables.
            Label xPos = new Label
            {
                Content = "Corner X",
                Tag = "RecFramePosXScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // Corner X and Y get no Margin here because the position switch below sets both. If
            // RecFramePosType matches none of the five cases, they keep a zero margin and sit at
            // the grid's top-left corner.
            Label yPos = new Label
            {
                Content = "Y",
                Tag = "RecFramePosYScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // Length and Width keep these margins for center, inside and marking frames; only the
            // outside frame moves them.
            Label length = new Label
            {
                Content = "Length",
                Margin = new Thickness(400, 560, 0, 0),
                Tag = "RecFrameLengthScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // ClipToBounds false lets the label's content draw outside its own layout box instead
            // of being cut at its edge.
            Label width = new Label
            {
                Content = "Width",
                Margin = new Thickness(820, 300, 0, 0),
                Tag = "RecFrameWidthScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                ClipToBounds = false,
            };

            // Set chosen dependances and add the correct red cross, if center frame.
            if (MainWindow.mainWindow.GetRecMenu().FrameType == Constants.FrameTypes.Center)
            {
                // Each frame type loads its own image, then the reference position picks where the
                // red cross goes and where the X/Y captions sit. In most cases Y is placed 110
                // right and 35 below X; for the upper left corner here that is (148, 135) and
                // (258, 170).
                stream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.CenterRecFrameHelp.svg");
                // Only the stream is chosen before the switch; the image itself is loaded at the
                // end of the method. AddRedCrossToHelp adds the cross to the grid immediately, so
                // it comes before the labels in Children and draws beneath them.
                switch (MainWindow.mainWindow.GetRecMenu().RecFramePosType)
                {
                    // Only the center reference changes the X caption to Center X; every corner
                    // keeps Corner X.
                    case (PositionTypes.Center):
                        AddRedCrossToHelp(new Point(465, 327.5));

                        xPos.Content = "Center X";
                        xPos.Margin = new Thickness(330, 340, 0, 0);
                        yPos.Margin = new Thickness(440, 375, 0, 0);

                        break;
                    // Corner crosses for the center frame sit at x 139 or 777 and y 128 or 528,
                    // the four corners of a 638 by 400 pixel rectangle in grid space.
                    case (PositionTypes.UpperLeft):
                        AddRedCrossToHelp(new Point(139, 128));

                        xPos.Margin = new Thickness(148, 135, 0, 0);
                        yPos.Margin = new Thickness(258, 170, 0, 0);

                        break;
                    case (PositionTypes.UpperRight):
                        AddRedCrossToHelp(new Point(777, 128));

                        xPos.Margin = new Thickness(630, 135, 0, 0);
                        yPos.Margin = new Thickness(740, 170, 0, 0);

                        break;
                    case (PositionTypes.LowerRight):
                        AddRedCrossToHelp(new Point(777, 528));

                        xPos.Margin = new Thickness(630, 451, 0, 0);
                        yPos.Margin = new Thickness(740, 486, 0, 0);

                        break;
                    case (PositionTypes.LowerLeft):
                        AddRedCrossToHelp(new Point(139, 528));

                        xPos.Margin = new Thickness(148, 451, 0, 0);
                        yPos.Margin = new Thickness(258, 486, 0, 0);

                        break;
                }
            }
            else if (MainWindow.mainWindow.GetRecMenu().FrameType == Constants.FrameTypes.Outside)
            {
                // Outside frame crosses use a rectangle from (167, 155) to (751, 501), 584 by 346
                // pixels. The captions for the upper right and both lower corners are placed above
                // or below the cross rather than next to it.
                stream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.OutsideRecFrameHelp.svg");
                switch (MainWindow.mainWindow.GetRecMenu().RecFramePosType)
                {
                    case (PositionTypes.Center):
                        AddRedCrossToHelp(new Point(462, 327.5));
                        xPos.Content = "Center X";

                        xPos.Margin = new Thickness(327, 330, 0, 0);
                        yPos.Margin = new Thickness(437, 365, 0, 0);
                        break;
                    case (PositionTypes.UpperLeft):
                        AddRedCrossToHelp(new Point(167, 155));

                        xPos.Margin = new Thickness(172, 162, 0,0);
                        yPos.Margin = new Thickness(282, 197, 0, 0);
                        break;
                    case (PositionTypes.UpperRight):
                        AddRedCrossToHelp(new Point(751, 155));

                        xPos.Margin = new Thickness(672, 80, 0, 0);
                        yPos.Margin = new Thickness(782, 115, 0, 0);
                        break;
                    case (PositionTypes.LowerRight):
                        AddRedCrossToHelp(new Point(751, 501));

                        xPos.Margin = new Thickness(672, 525, 0, 0);
                        yPos.Margin = new Thickness(782, 560, 0, 0);
                        break;
                    case (PositionTypes.LowerLeft):
                        AddRedCrossToHelp(new Point(167, 501));

                        xPos.Margin = new Thickness(145, 525, 0, 0);
                        yPos.Margin = new Thickness(255, 560, 0, 0);
                        break;
                }
                // Outside frames also move Width from (820, 300) to (620, 275) and Length from
                // (400, 560) to (380, 425). This runs after the position switch, so it applies to
                // every reference position.
                width.Margin = new Thickness(620, 275, 0, 0);
                length.Margin = new Thickness(380, 425, 0, 0);
            }
            else
            {
                // Set chosen dependances.
                if (MainWindow.mainWindow.GetRecMenu().FrameType == Constants.FrameTypes.Inside)
                {
                    // Inside frame crosses nearly match the center frame's corners (140/778
                    // instead of 139/777), but the corner captions sit further out. The lower
                    // right and lower left captions break the usual 110/35 offset from X to Y.
                    stream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.InsideRecFrameHelp.svg");
                    switch (MainWindow.mainWindow.GetRecMenu().RecFramePosType)
                    {
                        case (PositionTypes.Center):
                            AddRedCrossToHelp(new Point(462, 327.5));

                            xPos.Content = "Center X";
                            xPos.Margin = new Thickness(327, 340, 0, 0);
                            yPos.Margin = new Thickness(437, 375, 0, 0);

                            break;
                        case (PositionTypes.UpperLeft):
                            AddRedCrossToHelp(new Point(140, 128));

                            xPos.Margin = new Thickness(87, 50, 0, 0);
                            yPos.Margin = new Thickness(197, 85, 0, 0);

                            break;
                        case (PositionTypes.UpperRight):
                            AddRedCrossToHelp(new Point(778, 128));

                            xPos.Margin = new Thickness(687, 50, 0, 0);
                            yPos.Margin = new Thickness(797, 85, 0, 0);

                            break;
                        case (PositionTypes.LowerRight):
                            AddRedCrossToHelp(new Point(778, 528));

                            xPos.Margin = new Thickness(790, 525, 0, 0);
                            yPos.Margin = new Thickness(785, 565, 0, 0);

                            break;
                        case (PositionTypes.LowerLeft):
                            AddRedCrossToHelp(new Point(140, 528));

                            xPos.Margin = new Thickness(10, 520, 0, 0);
                            yPos.Margin = new Thickness(125, 550, 0, 0);

                            break;
                    }
                }
                else
                {
                    // Any frame type other than center, outside or inside lands here and uses the
                    // marking image. Unlike the circle screen, it still gets Length and Width
                    // labels, and only the center reference draws a red cross.
                    stream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.MarkingRecFrameHelp.svg");
                    switch (MainWindow.mainWindow.GetRecMenu().RecFramePosType)
                    {
                        case (PositionTypes.Center):
                            AddRedCrossToHelp(new Point(462, 327.5));

                            xPos.Content = "Center X";
                            xPos.Margin = new Thickness(327, 340, 0, 0);
                            yPos.Margin = new Thickness(437, 375, 0, 0);

                            break;
                        // Corner references on the marking screen draw no cross; only the caption
                        // margins change.
                        case (PositionTypes.UpperLeft):
                            xPos.Margin = new Thickness(145, 135, 0, 0);
                            yPos.Margin = new Thickness(255, 170, 0, 0);

                            break;
                        case (PositionTypes.UpperRight):
                            xPos.Margin = new Thickness(627, 135, 0, 0);
                            yPos.Margin = new Thickness(737, 170, 0, 0);

                            break;
                        case (PositionTypes.LowerRight):
                            xPos.Margin = new Thickness(607, 441, 0, 0);
                            yPos.Margin = new Thickness(717, 476, 0, 0);

                            break;
                        case (PositionTypes.LowerLeft):
                            xPos.Margin = new Thickness(145, 451, 0, 0);
                            yPos.Margin = new Thickness(255, 486, 0, 0);

                            break;
                    }
                }
            }

            // Loaded once after all branches, from whichever stream they chose. Labels are
            // appended after this; any cross was already added inside the switches.
            MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(stream);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(xPos);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(yPos);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(length);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(width);
        }

        /// <summary>
        /// This method is used to load the repeat help screen.
        /// </summary>
        /// <param name="assembly">Defines what assembly to use.</param>
        private static void LoadRepeatHelpScreen(Assembly assembly)
        {
            // Repeat has one fixed diagram and two labels, both with fixed positions.
            Stream stream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.RepeatHelp.svg");
            MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(stream);

            // Set lables.
            Label xIncrement = new Label 
            {
                Content = "X Increment",
                Margin = new Thickness(202, 730, 0, 0),
                Tag = "IncrementXScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // RotateTransform(-90) turns the Y Increment caption a quarter turn counter-clockwise
            // about its top-left corner (the default RenderTransformOrigin), so it reads bottom to
            // top. A render transform does not change layout, so Margin (82, 660) still places the
            // unrotated box and the drawn text extends upward from that point.
            Label YIncrement = new Label
            {
                Content = "Y Increment",
                Margin = new Thickness(82, 660, 0, 0),
                Tag = "IncrementYScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                RenderTransform = new RotateTransform(-90)
            };

            MainWindow.mainWindow.GraphImageGrid.Children.Add(xIncrement);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(YIncrement);
        }

        /// <summary>
        /// This method is used to load the rotate help screen.
        /// </summary>
        /// <param name="assembly">Defines what assembly to use.</param>
        private static void LoadRotateHelpScreen(Assembly assembly)
        {
            // Rotate has a single fixed diagram; each of its five labels carries a Tag for
            // highlighting.
            Stream stream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.RotateHelp.svg");
            MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(stream);

            // Set lables.
            Label centX = new Label
            {
                Content = "Center X",
                Margin = new Thickness(417, 410, 0, 0),
                Tag = "CenterXScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // Center Y is offset (105, 30) from Center X at (417, 410).
            Label centY = new Label
            {
                Content = "Y",
                Margin = new Thickness(522, 440, 0, 0),
                Tag = "CenterYScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            Label startAngle = new Label
            {
                Content = "Start Angle",
                Margin = new Thickness(582, 300, 0, 0),
                Tag = "StartAngleScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            Label AngleIncrement = new Label
            {
                Content = "Angle Increment",
                Margin = new Thickness(327, 125, 0, 0),
                Tag = "AngleIncrementScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            Label endAngle = new Label
            {
                Content = "End Angle",
                Margin = new Thickness(177, 370, 0, 0),
                Tag = "EndAngleScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };

            MainWindow.mainWindow.GraphImageGrid.Children.Add(centX);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(centY);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(startAngle);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(AngleIncrement);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(endAngle);
        }

        /// <summary>
        /// This method is used to load the mirror help screen.
        /// </summary>
        /// <param name="assembly">Defines what assembly to use.</param>
        private static void LoadMirrorHelpScreen(Assembly assembly)
        {
            // Mirror uses one diagram for both mirror lines. Which caption can be highlighted is
            // controlled by Tags, not by a different image.
            Stream stream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.MirrorHelp.svg");
            MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(stream);

            // Set lables.
            Label offset = new Label
            {
                Content = "Offset",
                Margin = new Thickness(367, 410, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // Offset has no Tag and is never highlighted, while X and Y carry their own Tags. X at
            // (327, 410) sits 40 pixels left of Offset at (367, 410), on the same row.
            Label xOffset = new Label
            {
                Content = "X",
                Margin = new Thickness(327, 410, 0, 0),
                Tag = "XOffsetScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            Label yOffset = new Label
            {
                Content = "Y",
                Margin = new Thickness(417, 490, 0, 0),
                Tag = "YOffsetScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // Both mirror line captions start without a Tag; the check below gives the Tag to at
            // most one of them.
            Label mirLineX = new Label
            {
                Content = "Horizontal Mirror Line",
                Margin = new Thickness(12, 435, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            Label mirLineY = new Label
            {
                Content = "Vertical Mirror Line",
                Margin = new Thickness(527, 690, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };

            // Set the chosen dependances.
            if (MainWindow.mainWindow.GetMirrorMenu().MirrorLine == MirrorLines.Horizontal)
            {
                // Whichever caption is chosen highlights when the control named MirrorLineScreen
                // has focus. The other caption stays untagged and plain.
                mirLineX.Tag = "MirrorLineScreen";
            }
            else if (MainWindow.mainWindow.GetMirrorMenu().MirrorLine == MirrorLines.Vertical)
            {
                mirLineY.Tag = "MirrorLineScreen";
            }

            // Both captions are shown whatever the mirror line. If MirrorLine matched neither
            // branch, neither caption has a Tag, and only X or Y can be highlighted.
            MainWindow.mainWindow.GraphImageGrid.Children.Add(offset);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(xOffset);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(yOffset);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(mirLineX);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(mirLineY);
        }

        /// <summary>
        /// This method is used to load the nest help screen.
        /// </summary>
        /// <param name="assembly">Defines what assembly to use.</param>
        private static void LoadNestHelpScreen(Assembly assembly)
        {
            // Nest has a single fixed diagram and two sheet captions.
            Stream stream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.NestHelp.svg");
            MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(stream);

            // Set lables.
            Label width = new Label
            {
                Content = "Sheet Length",
                Margin = new Thickness(402, 750, 0, 0),
                Tag = "SheetLengthScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // The label in width shows Sheet Length with Tag SheetLengthScreen, and the one in
            // length shows Sheet Width with Tag SheetWidthScreen. Text and Tag agree in each, so
            // highlighting follows the Tag, not the variable name.
            Label length = new Label
            {
                Content = "Sheet Width",
                Margin = new Thickness(92, 380, 0, 0),
                Tag = "SheetWidthScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };

            MainWindow.mainWindow.GraphImageGrid.Children.Add(width);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(length);
        }

        /// <summary>
        /// This method is used to check what lable has the same tag as the last focused element and highlights it.
        /// </summary>
        public static void HighlightCorrectLabel()
        {
            // The as cast yields null when the last focused element is not a FrameworkElement. The
            // Name lookup below needs a non-null value with a Name, so this method expects
            // App.LastFocusedElement to be a named FrameworkElement.
            FrameworkElement lastFocused = App.LastFocusedElement as FrameworkElement;
            // Walks every child of GraphImageGrid; anything that is not a Label, such as a cross
            // or the image, is skipped.
            for (int i = 0; i < MainWindow.mainWindow.GraphImageGrid.Children.Count; i++)
            {
                // Every label is restyled on each call, whether it matches or not. A match gets
                // #FFF200 text on a black background; any other label gets black text on a
                // #00FFFFFF background, whose zero alpha makes it fully transparent. Calling this
                // again after focus moves therefore also clears the previous highlight.
                if (MainWindow.mainWindow.GraphImageGrid.Children[i] is Label)
                {
                    // string.Equals(object) is true only when Tag is a string with exactly the
                    // same characters, so a label with a null Tag never matches. For example,
                    // focusing a control named ArcRadScreen highlights only the Radius label.
                    if (lastFocused.Name.Equals((MainWindow.mainWindow.GraphImageGrid.Children[i] as Label).Tag))
                    {
                        (MainWindow.mainWindow.GraphImageGrid.Children[i] as Label).Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                        (MainWindow.mainWindow.GraphImageGrid.Children[i] as Label).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFF200"));
                    }
                    else
                    {
                        (MainWindow.mainWindow.GraphImageGrid.Children[i] as Label).Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00FFFFFF"));
                        (MainWindow.mainWindow.GraphImageGrid.Children[i] as Label).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                    }
                }
            }
        }

        /// <summary>
        /// This method is used to add a red cross to the help screen.
        /// </summary>
        /// <param name="center">Define where to center the cross.</param>
        private static void AddRedCrossToHelp(Point center)
        {
            // Setup geometry object
            StreamGeometry geom = new StreamGeometry();
            // StreamGeometry content is written through the context returned by Open and is only
            // complete once the context is closed. Close must therefore come before Freeze and
            // before the geometry is drawn.
            StreamGeometryContext context = geom.Open();

            // Two separate open figures make the cross: a vertical stroke from 25 below to 25
            // above the center, then a horizontal one from 25 left to 25 right. BeginFigure is
            // unfilled and unclosed, and each LineTo is stroked. For center (465, 432.5) the
            // strokes run (465, 457.5)-(465, 407.5) and (440, 432.5)-(490, 432.5).
            context.BeginFigure(new Point(center.X, center.Y + 25), false, false);
            context.LineTo(new Point(center.X, center.Y - 25), true, false);

            // The second BeginFigure starts a new figure, so no connecting line is drawn from the
            // end of the vertical stroke to the start of the horizontal one.
            context.BeginFigure(new Point(center.X - 25, center.Y), false, false);
            context.LineTo(new Point(center.X + 25, center.Y), true, false);

            context.Close();

            // Freezing makes the finished geometry read-only, so it can no longer be changed after
            // this point.
            geom.Freeze();

            // The geometry is wrapped in CustomGeometry, given a red (#FF0000) pen 5 pixels wide,
            // and appended to GraphImageGrid at the current end of its children.
            CustomGeometry result = new CustomGeometry(geom);
            result.Pen = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000")), 5);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(result);
        }

        /// <summary>
        /// This method is used to close the help window.
        /// </summary>
        public static void CloseHelp()
        {
            // Reverses HelpFunction's first two assignments: the image area is hidden and the live
            // graph is shown again.
            MainWindow.mainWindow.Context.GraphImageVis = Visibility.Hidden;
            MainWindow.mainWindow.Context.GraphVis = Visibility.Visible;
            // Removes labels and crosses so a stale overlay is not shown the next time the image
            // area appears; Image children stay.
            RemoveChildrenFromHelp();
            // Unlike HelpFunction, focus is restored only when a last focused element exists, so
            // closing help also works before any input has had focus.
            if (App.LastFocusedElement != null)
            {
                App.LastFocusedElement.Focus();
            }
        }

        /// <summary>
        /// This method is used to remove labels and red crosses for the help screen.
        /// </summary>
        public static void RemoveChildrenFromHelp()
        {
            // Removing by index shifts later children down one slot, so i is stepped back after
            // each removal. With [Image, Label, Label], the loop keeps the Image at 0, removes the
            // Label at 1, returns to 1 and removes the next Label, then stops at count 1.
            for (int i = 0; i < MainWindow.mainWindow.GraphImageGrid.Children.Count; i++)
            {
                // Only children of type Image, or a subclass of it, are kept; every other child
                // type is removed.
                if (!(MainWindow.mainWindow.GraphImageGrid.Children[i] is Image))
                {
                    MainWindow.mainWindow.GraphImageGrid.Children.Remove(MainWindow.mainWindow.GraphImageGrid.Children[i]);
                    i--;
                }
            }
        }
    }
}
