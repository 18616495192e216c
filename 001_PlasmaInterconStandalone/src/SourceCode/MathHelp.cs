/*
 * Holds small right-triangle and angle helpers, and shows labelled diagrams for the math help
 * screens. The numeric methods are static and keep no state; they work in the angle units that
 * Geometry.Angle, Geometry.Radians and Geometry.Degrees use, and two of them test against 180 and
 * 360. MathHelpGraphics hides the graph, shows the image view, and picks one loader from the
 * current submenu, or, under the general math help menu, from the name of the last focused
 * element. Each loader reads an embedded SVG, makes it the source of
 * MainWindow.mainWindow.GraphImage, and adds letter labels to the shared GraphImageGrid.
 */
using PlasmaInterconStandalone;
using Svg2Xaml;
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// Static-only helper. Everything the graphics methods change lives on the
    /// MainWindow.mainWindow singleton and its Context, so they must run after the main window
    /// exists and on its UI thread.
    /// </summary>
    internal class MathHelp
    {
        /// <summary>
        /// Returns the non-negative angle between the directions from focal to end1 and from focal
        /// to end2, folded so the smaller of the two possible angles comes back.
        /// </summary>
        public static double CalculateInternalAngle(Point focal, Point end1, Point end2)
        {
            //calculate angle between 2 lines or arcs that have a common end point
            double angle1 = Geometry.Angle(1, focal, end1);
            // Both directions come from Geometry.Angle using the same focal point. Only their
            // absolute difference is kept, so the order of end1 and end2 does not change the
            // result.
            double angle2 = Math.Abs(Geometry.Angle(1, focal, end2) - angle1);

            // A difference above 180 is the reflex side. For example, directions of 350 and 10
            // differ by 340, and this branch turns that into 360 - 340 = 20.
            if (angle2 > 180)
            {
                angle2 = 360 - angle2;
            }
            // Math.Abs keeps the result non-negative even if the branch above gives a negative
            // value, which happens when the difference exceeds 360.
            return Math.Abs(angle2);
        }

        /// <summary>
        /// Uses the rule that a triangle's angles sum to 180. For example, 30 and 60 give 90.
        /// Math.Abs keeps the result non-negative when the two inputs already sum past 180; for
        /// example, 100 and 100 give 20.
        /// </summary>
        public static double CalculateThirdAngle(double angle1, double angle2)
        {
            //calculate 3rd angle of a triangle by passing in 2 of the angles.
            return Math.Abs(180 - angle1 - angle2);
        }

        /// <summary>
        /// Moves from start by len along the given angle. The angle is converted by
        /// Geometry.Radians because Math.Cos and Math.Sin take radians. For example, with len 10
        /// and a converted angle whose cosine is 0.6 and sine is 0.8, the result is start plus (6,
        /// 8). A negative len points the other way.
        /// </summary>
        public static Point FindEndPoint(Point start, double len, double angle)
        {
            return new Point
            {
                X = start.X + len * Math.Cos(Geometry.Radians(angle)),
                Y = start.Y + len * Math.Sin(Geometry.Radians(angle))
            };
        }

        /// <summary>
        /// Returns the direction from p1 to p2, as Math.Atan2 of the Y and X differences converted
        /// by Geometry.Degrees.
        /// </summary>
        public static double MHFindAngle(Point p1, Point p2)
        {
            // Points that match in both X and Y under Geometry.RoundoffEqual have no direction, so
            // Atan2 is skipped and the fixed value 100000 is returned instead. Callers receive
            // that value, not an angle.
            if (Geometry.RoundoffEqual(p1.X, p2.X) && Geometry.RoundoffEqual(p1.Y,p2.Y))
            {
                return 100000;
            }
            // Atan2 takes (dy, dx) in that order and gives a signed result in radians from -π to π
            // that respects the quadrant. For example, p1 (0,0) and p2 (1,1) give π/4 before
            // conversion, and p2 (-1,-1) gives -3π/4.
            return Geometry.Degrees(Math.Atan2((p2.Y - p1.Y), (p2.X - p1.X)));
        }

        /// <summary>
        /// Pythagorean helper for a right triangle. The variable hyp holds the result in both
        /// branches, even though the second branch returns a leg, not a hypotenuse.
        /// </summary>
        public static double CalculateThirdLength(double len1, double len2, bool haveHypotenuse)
        {
            double hyp;

            // With two legs, the result is the square root of the sum of their squares. For
            // example, 3 and 4 give 5.
            if (haveHypotenuse == false)
            {
                //we have two legs of a right triagle and want to calculate the thrid side
                hyp = Math.Sqrt(Math.Pow(len1, 2) + Math.Pow(len2, 2));
            }
            else
            {
                //we have one leg and the hypotenuse and want to findout the other leg.
                hyp = Math.Abs(Math.Sqrt(Math.Pow(len1, 2) - Math.Pow(len2, 2)));
            }
            // In the hypotenuse branch, len1 must be the hypotenuse and at least len2. For
            // example, 5 and 3 give 4. If len1 is smaller, Math.Sqrt of the negative difference
            // returns NaN, and Math.Abs leaves NaN unchanged.
            return hyp;
        }

        /// <summary>
        /// Entry point for the math help diagrams. It switches the view, clears the earlier help
        /// content, then loads exactly one diagram chosen from the menu state. If no case matches,
        /// the view is still switched and cleared, but no new image or labels are loaded.
        /// </summary>
        public static void MathHelpGraphics()
        {
            // Both visibility flags are set on Context before any loading, so the image area is
            // shown and the graph hidden even if a loader later fails.
            MainWindow.mainWindow.Context.GraphImageVis = Visibility.Visible;
            MainWindow.mainWindow.Context.GraphVis = Visibility.Hidden;
            // Runs before any loader adds labels. The loaders only add to GraphImageGrid and never
            // remove from it, so labels from an earlier diagram would otherwise stay on screen.
            Help.RemoveChildrenFromHelp();
            // The executing assembly is fetched once and passed to every loader, which read their
            // SVGs from its embedded resources.
            var assembly = Assembly.GetExecutingAssembly();
            // Each specific submenu value maps straight to its own loader. Only the general
            // MathHelp value needs the focused element to decide.
            switch (MainWindow.mainWindow.subMenu)
            {
                case MainWindow.Menu.MathHelp:

                    // App.LastFocusedElement must be a FrameworkElement here. The as cast gives
                    // null for any other type, and reading Name on null throws. Names not listed
                    // below load nothing.
                    switch ((App.LastFocusedElement as FrameworkElement).Name)
                    {
                        // Each string case must match a control's Name exactly, including case,
                        // and leads to the same loader as the submenu case of the same name below.
                        case "TriangleRight":
                            LoadTriangleRightGraphics(assembly);
                            break;

                        case "TriangleOther":
                            LoadTriangleOtherGraphics(assembly);
                            break;

                        case "TangentLineArc":
                            LoadTangentLineArcGraphics(assembly);
                            break;

                        case "TangentArcArc":
                            LoadTangentArcArcGraphics(assembly);
                            break;

                        case "TangentLineArcArc":
                            LoadTangentLineArcArcGraphics(assembly);
                            break;

                        case "TangentArcArcArc":
                            LoadTangentArcArcArcGraphics(assembly);
                            break;

                        case "IntersectionLineLine":
                            LoadIntersectionLineLineGraphics(assembly);
                            break;

                        case "IntersectionLineArc":
                            LoadIntersectionLineArcGraphics(assembly);
                            break;

                        case "IntersectionArcArc":
                            LoadIntersectionArcArcGraphics(assembly);
                            break;
                    }

                    // This break ends the outer MathHelp case. Without it, C# would reject the
                    // fall-through into the next case label.
                    break;

                // From here on, each submenu value calls one loader directly, without looking at
                // focus.
                case MainWindow.Menu.TriangleRight:
                    LoadTriangleRightGraphics(assembly);
                    break;

                case MainWindow.Menu.TriangleOther:
                    LoadTriangleOtherGraphics(assembly);
                    break;

                case MainWindow.Menu.TangentLineArc:
                    LoadTangentLineArcGraphics(assembly);
                    break;

                case MainWindow.Menu.TangentArcArc:
                    LoadTangentArcArcGraphics(assembly);
                    break;

                case MainWindow.Menu.TangentLineArcArc:
                    LoadTangentLineArcArcGraphics(assembly);
                    break;

                case MainWindow.Menu.TangentArcArcArc:
                    LoadTangentArcArcArcGraphics(assembly);
                    break;

                case MainWindow.Menu.IntersectionLineLine:
                    LoadIntersectionLineLineGraphics(assembly);
                    break;

                case MainWindow.Menu.IntersectionLineArc:
                    LoadIntersectionLineArcGraphics(assembly);
                    break;

                case MainWindow.Menu.IntersectionArcArc:
                    LoadIntersectionArcArcGraphics(assembly);
                    break;
            }
        }

        /// <summary>
        /// Shows the right-triangle diagram with corner letters A, B and C. This is the pattern
        /// every loader repeats: load the embedded SVG, set it as the image source, then add
        /// labels.
        /// </summary>
        private static void LoadTriangleRightGraphics(Assembly assembly)
        {
            // The resource name must match the embedded file's namespace-qualified path exactly.
            // GetManifestResourceStream returns null when no resource has that name.
            Stream svgStream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.MHRightTriangle.svg");
            // SvgReader.Load turns the SVG stream into a drawing, and the cast makes it an
            // ImageSource so it can replace GraphImage.Source. This replaces any earlier diagram
            // in one step.
            MainWindow.mainWindow.GraphImage.Source = (ImageSource)SvgReader.Load(svgStream);
            // With top and left alignment, the first two Thickness values act as fixed left and
            // top offsets inside the grid. Font size, weight and family come from Context, so the
            // letters match the rest of the UI. The offsets are literal numbers, not read from the
            // SVG, so they must be moved by hand if the drawing changes.
            Label lblA = new Label { Content = "A", Margin = new Thickness(179, 735, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label lblB = new Label { Content = "B", Margin = new Thickness(772, 735, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label lblC = new Label { Content = "C", Margin = new Thickness(179, 40, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            // Labels are added after the image source is set. The order of the Add calls decides
            // stacking only where labels overlap.
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblA);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblB);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblC);
        }

        /// <summary>
        /// Shows the general-triangle diagram. Label A has the same offset as in the right-triangle
        /// diagram, while B and C are placed differently.
        /// </summary>
        private static void LoadTriangleOtherGraphics(Assembly assembly)
        {
            Stream svgStream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.MHOtherTriangle.svg");
            MainWindow.mainWindow.GraphImage.Source = (ImageSource)SvgReader.Load(svgStream);
            // A sits at the lower left, B near the top middle and C at the lower right, according
            // to these margins.
            Label lblA = new Label { Content = "A", Margin = new Thickness(179, 735, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label lblB = new Label { Content = "B", Margin = new Thickness(552, 55, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label lblC = new Label { Content = "C", Margin = new Thickness(772, 735, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblA);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblB);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblC);
        }

        /// <summary>
        /// Shows the line-to-arc tangent diagram with four labels: C1, r, T1 and LP.
        /// </summary>
        private static void LoadTangentLineArcGraphics(Assembly assembly)
        {
            Stream svgStream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.MHTanLineArc.svg");
            MainWindow.mainWindow.GraphImage.Source = (ImageSource)SvgReader.Load(svgStream);
            // C1 and r are placed close together, r about 100 units above C1. T1 sits to the
            // right, and LP near the top of the image.
            Label lblC1 = new Label { Content = "C1", Margin = new Thickness(442, 620, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label lblR = new Label { Content = "r", Margin = new Thickness(467, 520, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label lblT1 = new Label { Content = "T1", Margin = new Thickness(637, 530, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label lblLP = new Label { Content = "LP", Margin = new Thickness(517, 60, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            // All four labels are added to the same GraphImageGrid that MathHelpGraphics cleared
            // before this call.
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblC1);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblR);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblT1);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblLP);
        }

        /// <summary>
        /// Shows the arc-to-arc tangent diagram: two centres, C1 and C2, each with an r label, plus
        /// the tangent point T1.
        /// </summary>
        private static void LoadTangentArcArcGraphics(Assembly assembly)
        {
            Stream svgStream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.MHTanArcArc.svg");
            MainWindow.mainWindow.GraphImage.Source = (ImageSource)SvgReader.Load(svgStream);
            Label lblC1 = new Label { Content = "C1", Margin = new Thickness(295, 440, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label lblC2 = new Label { Content = "C2", Margin = new Thickness(682, 325, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            // Both radius labels use the same text "r". They differ only by margin, each placed
            // above its own centre label.
            Label lblR1 = new Label { Content = "r", Margin = new Thickness(317, 300, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label lblR2 = new Label { Content = "r", Margin = new Thickness(707, 240, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label lblT1 = new Label { Content = "T1", Margin = new Thickness(507, 345, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };

            // Five labels are added in total; this diagram has no T2.
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblC1);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblC2);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblR1);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblR2);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblT1);
        }

        /// <summary>
        /// Shows the line-arc-arc tangent diagram with two centres, two radius labels, and tangent
        /// points T1 and T2.
        /// </summary>
        private static void LoadTangentLineArcArcGraphics(Assembly assembly)
        {
            Stream svgStream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.MHTanLineArcArc.svg");
            MainWindow.mainWindow.GraphImage.Source = (ImageSource)SvgReader.Load(svgStream);
            // C1 is placed high and to the left and C2 low and to the right, with each r label
            // above its centre.
            Label lblC1 = new Label { Content = "C1", Margin = new Thickness(295, 290, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label lblC2 = new Label { Content = "C2", Margin = new Thickness(697, 685, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label lblR1 = new Label { Content = "r", Margin = new Thickness(317, 150, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label lblR2 = new Label { Content = "r", Margin = new Thickness(722, 600, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label lblT1 = new Label { Content = "T1", Margin = new Thickness(577, 272, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label lblT2 = new Label { Content = "T2", Margin = new Thickness(507, 650, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };

            // Six labels are added to GraphImageGrid. MathHelpGraphics relies on the clearing step
            // to remove them before the next diagram.
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblC1);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblC2);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblR1);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblR2);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblT1);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblT2);
        }

        /// <summary>
        /// Shows the arc-arc-arc tangent diagram, using the same six label texts as the
        /// line-arc-arc diagram but different offsets.
        /// </summary>
        private static void LoadTangentArcArcArcGraphics(Assembly assembly)
        {
            Stream svgStream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.MHTanArcArcArc.svg");
            MainWindow.mainWindow.GraphImage.Source = (ImageSource)SvgReader.Load(svgStream);
            // The two radius labels share the top offset 380. T1 and T2 sit between the centres,
            // at the upper left and upper right.
            Label lblC1 = new Label { Content = "C1", Margin = new Thickness(212, 475, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label lblC2 = new Label { Content = "C2", Margin = new Thickness(727, 445, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label lblR1 = new Label { Content = "r", Margin = new Thickness(234, 380, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label lblR2 = new Label { Content = "r", Margin = new Thickness(752, 380, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label lblT1 = new Label { Content = "T1", Margin = new Thickness(327, 300, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label lblT2 = new Label { Content = "T2", Margin = new Thickness(667, 320, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };

            // The add order follows the same sequence as the other tangent loaders: centres,
            // radii, then tangent points.
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblC1);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblC2);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblR1);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblR2);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblT1);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblT2);
        }

        /// <summary>
        /// Shows the line-line intersection diagram. Each line is marked by two endpoint labels,
        /// and the single intersection is marked I1.
        /// </summary>
        private static void LoadIntersectionLineLineGraphics(Assembly assembly)
        {
            Stream svgStream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.MHIntLineLine.svg");
            MainWindow.mainWindow.GraphImage.Source = (ImageSource)SvgReader.Load(svgStream);

            // Endpoint labels use the text pattern L{line}P{point}. L1 runs from the upper left to
            // the lower right, and L2 from the lower left to the upper right, according to these
            // margins.
            Label LanL1P1 = new Label { Content = "L1P1", Margin = new Thickness(77, 125, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label LanL1P2 = new Label { Content = "L1P2", Margin = new Thickness(777, 720, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label LanL2P1 = new Label { Content = "L2P1", Margin = new Thickness(112, 520, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label LanL2P2 = new Label { Content = "L2P2", Margin = new Thickness(702, 215, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            // I1 is placed near the middle of the image, between the two lines' endpoint labels.
            Label lblI1 = new Label { Content = "I1", Margin = new Thickness(420, 365, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };

            // Five labels are added. The variable names differ from the other loaders, but they do
            // not affect what is shown.
            MainWindow.mainWindow.GraphImageGrid.Children.Add(LanL1P1);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(LanL1P2);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(LanL2P1);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(LanL2P2);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblI1);
        }

        /// <summary>
        /// Shows the line-arc intersection diagram: line endpoints P1 and P2, arc centre C1 with
        /// radius label r, and two intersection labels, I1 and I2.
        /// </summary>
        private static void LoadIntersectionLineArcGraphics(Assembly assembly)
        {
            Stream svgStream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.MHIntLineArc.svg");
            MainWindow.mainWindow.GraphImage.Source = (ImageSource)SvgReader.Load(svgStream);

            // P1 and P2 sit at the far left and far right, across the image. C1 and r sit near the
            // right-hand intersection I2.
            Label LanP1 = new Label { Content = "P1", Margin = new Thickness(52, 485, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label LanP2 = new Label { Content = "P2", Margin = new Thickness(817, 145, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label LanC1 = new Label { Content = "C1", Margin = new Thickness(572, 375, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label LanR1 = new Label { Content = "r", Margin = new Thickness(597, 230, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label LanI1 = new Label { Content = "I1", Margin = new Thickness(417, 345, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label LanI2 = new Label { Content = "I2", Margin = new Thickness(702, 245, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            // Six labels are added, in the order points, centre, radius, intersections.
            MainWindow.mainWindow.GraphImageGrid.Children.Add(LanP1);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(LanP2);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(LanC1);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(LanR1);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(LanI1);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(LanI2);
        }

        /// <summary>
        /// Shows the arc-arc intersection diagram with two centres, two radius labels, and two
        /// intersection points.
        /// </summary>
        private static void LoadIntersectionArcArcGraphics(Assembly assembly)
        {
            Stream svgStream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.MHIntArcArc.svg");
            MainWindow.mainWindow.GraphImage.Source = (ImageSource)SvgReader.Load(svgStream);

            // Unlike the other two-centre loaders, this one declares each centre next to its
            // radius label. Only the add order below affects the grid's child order.
            Label lblC1 = new Label { Content = "C1", Margin = new Thickness(312, 490, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label lblR1 = new Label { Content = "r", Margin = new Thickness(337, 340, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label lblC2 = new Label { Content = "C2", Margin = new Thickness(647, 310, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label lblR2 = new Label { Content = "r", Margin = new Thickness(672, 200, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            // I1 is placed above and I2 below, between C1 and C2, where the two circles would
            // cross.
            Label lblI1 = new Label { Content = "I1", Margin = new Thickness(447, 300, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            Label lblI2 = new Label { Content = "I2", Margin = new Thickness(582, 415, 0, 0), FontSize = MainWindow.mainWindow.Context.FontSizeLarge, FontWeight = MainWindow.mainWindow.Context.fontWeight, FontFamily = MainWindow.mainWindow.Context.fontFam, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            // Six labels are added. Like every loader here, this one adds without removing, so it
            // depends on MathHelpGraphics having cleared the earlier content first.
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblC1);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblR1);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblC2);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblR2);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblI1);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(lblI2);
        }
    }
}
