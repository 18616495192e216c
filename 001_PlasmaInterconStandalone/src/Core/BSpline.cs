using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;

namespace PlasmaInterconStandalone
{
   /// <summary>
   /// Represents a B-spline curve. Contains control points and knots.
   /// </summary>
   public class BSpline {

      public List<Point> ControlPoints { get; set; } // list of control points
      public readonly List<double> Knots; // list of knots
      private readonly int degree; // B-spline degree

      /// <summary>
      /// Runs Insert Knot algorithm k-multiplicities times and returns a list
      /// of new control points.
      /// </summary>
      /// <param name="k">knot index (on which interval we insert new knot)</param>
      /// <param name="p">B-spline degree</param>
      /// <param name="u">knot value</param>
      /// <returns>
      /// A tuple containing a list of new points, and multiplicity of new knot.
      /// </returns>
      public (List<List<Point>> points, int multiplicity) DeBoorNet(int k, int p, double u)
      {
         // variable initializations
         int start;
         int multiplicity;

         List<List<Point>> points = new List<List<Point>>();
         // points[0] is the ControlPoints list itself, not a copy.
         points.Add(ControlPoints);

         // if u does not equal existing knot, we can't reuse existing points and
         // need to calculate all new points.
         if (u != Knots[k])
         {
            start = 0;
            multiplicity = p;
         } else
         {
            // For an existing knot, start is its current multiplicity and only p − start copies
            // are inserted, so the knot ends with multiplicity p. A knot already at p or above
            // gives zero or a negative count, and nothing is inserted. Example: a simple interior
            // knot of a cubic gets 2 copies.
            start = Knots.Where(z => z.Equals(u)).Count();
            multiplicity = p - start;
         }

         // insert knot loop
         for (int r = 1; r <= multiplicity; r++)
         {
            points.Add(new List<Point>());
            for (int i = k - p + r; i <= k - start; i++)
            {
               double alpha = (u - Knots[i]) / (Knots[i + p - r + 1] - Knots[i]);
               points[r].Add(new Point((1 - alpha)*points[r - 1][i - 1].X + alpha*points[r - 1][i].X,
                  (1 - alpha) * points[r - 1][i - 1].Y + alpha*points[r - 1][i].Y));
            }
            // using old points create a new column for next insertion
            (points[r], _) = CreateNewColumn(points, start, k);
         }

         return (points, multiplicity);
      }

      /// <summary>
      /// Creates new points column following the previously created points
      /// columns in De Boor diagram.
      /// </summary>
      /// <param name="points">previously calculated points columns</param>
      /// <param name="s">existing knot multiplicity</param>
      /// <param name="k">knot index</param>
      /// <returns>
      /// A tuple containing the column of points and index of the last point
      /// if it belongs to that column.
      /// </returns>
      public (List<Point> column, int index) CreateNewColumn(List<List<Point>> points, int s, int k)
      {
         // The column is assembled in this order: the unchanged head of points[0], the first new
         // point of each middle row, the whole last row, the last new point of each middle row in
         // reverse, then the tail of points[0] from k − s. index ends at the position of the last
         // point taken from the last row.
         List<Point> column = new List<Point>();
         int index = 0;

         // adding points from the first row
         for (int i = 0; i < k - degree + 1; i++)
         {
            column.Add(points[0][i]);
         }

         // adding points from the middle rows
         for (int i = 1; i < points.Count - 1; i++)
         {
            column.Add(points[i][k - degree + i]);
         }

         // adding points from the last row
         for (int i = 0; i < points[points.Count - 1].Count; i++)
         {
            column.Add(points[points.Count - 1][i]);
            index = column.Count - 1;
         }

         // adding points from the middle rows but now going in reverse
         for (int i = points.Count - 2; i > 0; i--)
         {
            column.Add(points[i][k - s]);
         }

         // adding points from the first row
         for (int i = k - s; i < points[0].Count; i++)
         {
            column.Add(points[0][i]);
         }
         return (column, index);
      }

      /// <summary>
      /// Converts non-Bezier-friendly B-spline to a Bezier-friendly B-spline
      /// using discrete B-spline curve knot insertion algorithm.
      /// </summary>
      public void ConvertToBezierFriendlySpline()
      {
         // Runs of equal knots are skipped to their last copy, so u always equals Knots[i] and
         // DeBoorNet takes its existing-knot branch. After an insertion the loop lands on the new
         // copies, which then report multiplicity p and add nothing; end knots repeated more than
         // p times also add nothing.
         for (int i = degree + 1; i < Knots.Count; i++)
         {
            double u = Knots[i];
            while (i + 1 < Knots.Count && Knots[i + 1] == u)
            {
               i++;
            }
            (List<List<Point>> points, int multiplicity) = DeBoorNet(i, degree, u);
            for (int j = 0; j < multiplicity; j++)
            {
               Knots.Insert(i, u);
            }
            ControlPoints = points[points.Count - 1];
         }
      }

      public BSpline(List<Point> points, List<double> knots, int degree)
      {
         ControlPoints = points;
         Knots = knots;
         this.degree = degree;
      }

      /// <summary>
      /// Calculates B-spline curve point located at parameter t [0, 1] using
      /// De Boor's Algorithm.
      /// </summary>
      /// <param name="t">location of a point (has to be in [0, 1])</param>
      /// <returns>
      /// X and Y coordinates that lie on B-spline.
      /// </returns>
      public Point CalcAt(double t)
      {
         // Maps t from [0, 1] onto the parameter range [Knots[degree], Knots[Count-1-degree]].
         // Example: knots 0,0,0,0,1,2,2,2,2 with degree 3 give the range [0, 2], so t = 0.5
         // becomes u = 1.
         double u = t*(Knots[Knots.Count - 1 - degree] - Knots[degree]) + Knots[degree];
         int B = GetInterval(u, Knots);
         return DeBoor(degree, degree, B, u, Knots, ControlPoints);
      }

      /// <summary>
      /// Implementation of De Boor algorithm.
      /// </summary>
      /// <param name="k">B-spline diagram column index</param>
      /// <param name="degree">B-spline degree</param>
      /// <param name="i">knot index</param>
      /// <param name="x">x knot</param>
      /// <param name="knots">B-spline knots</param>
      /// <param name="ctrlPoints">B-spline control points</param>
      /// <returns>
      /// A point in XY coordinates lying on B-spline.
      /// </returns>
      public Point DeBoor(int k, int degree, int i, double x, List<double> knots, List<Point> ctrlPoints)
      {
         if (k == 0)
         {
            return ctrlPoints[i];
         }
         // Each level recurses twice, so degree p makes 2^p control point lookups, 8 for a cubic.
         // Point is a value type, so scaling the returned copies leaves ctrlPoints unchanged.
         double alpha = (x - knots[i]) / (knots[i + degree + 1 - k] - knots[i]);
         Point firstPoint = DeBoor(k - 1, degree, i - 1, x, knots, ctrlPoints);
         firstPoint.X *= (1 - alpha);
         firstPoint.Y *= (1 - alpha);

         Point secondPoint = DeBoor(k - 1, degree, i, x, knots, ctrlPoints);
         secondPoint.X *= alpha;
         secondPoint.Y *= alpha;
         return new Point(firstPoint.X + secondPoint.X, firstPoint.Y + secondPoint.Y);
      }

      /// <summary>
      /// Calculates i so that knots[i] <= x <= knot[i + 1].
      /// </summary>
      /// <param name="x">point x on a curve of a B-spline</param>
      /// <param name="knots">knot sequence</param>
      /// <returns>
      /// Index i of a pair of knots between which point on a curve lies.
      /// </returns>
      public int GetInterval(double x, List<double> knots)
      {
         // The first matching span wins, so a u equal to an interior knot falls in the lower span;
         // with the knots above, u = 1 returns 3.
         for (int i = degree; i < knots.Count - 1 - degree; i++)
         {
            if (x >= knots[i] && x <= knots[i + 1])
            {
               return i;
            }
         }
         return -1;
      }
   }
}
