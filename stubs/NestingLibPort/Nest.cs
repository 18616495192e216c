// Stand-in for the nester of the NestingLibPort library, which is not served here. Instead of a genetic
// no-fit-polygon nester it is a simple shelf placer with the members Nest.cs calls: every part is placed
// by its bounding box after turning it, in rows across the sheet, parts and rows kept SPACING apart.
using System;
using System.Collections.Generic;
using System.Linq;
using NestingLibPort.Data;
using NestingLibPort.Util;

namespace NestingLibPort
{
    public class Nest
    {
        private const double Tolerance = 1e-9;

        private class Turn
        {
            public double Angle, MinX, MinY, Width, Height;
        }

        private class Shelf
        {
            public double Y, Height, NextX;
        }

        private readonly List<NestPath> parts;
        private readonly double spacing;
        private readonly int iterations;
        private readonly double binX, binY, binWidth, binHeight;
        private readonly Dictionary<NestPath, List<Turn>> turns = new Dictionary<NestPath, List<Turn>>();
        private readonly Random random = new Random(Guid.NewGuid().GetHashCode());

        public Nest(NestPath bin, List<NestPath> parts, Config config, int iterations)
        {
            this.parts = parts;
            this.iterations = Math.Max(1, iterations);
            spacing = config.SPACING;
            Turn sheet = TurnOf(bin.GetSegments(), 0);
            binX = sheet.MinX; binY = sheet.MinY; binWidth = sheet.Width; binHeight = sheet.Height;
            foreach (NestPath part in parts)
                turns[part] = TurnsOf(part);
        }

        /// <summary>
        /// Places the parts on sheets the size of the bin, one list of placements for each sheet used:
        /// a single list when all fit on one sheet, none when a part fits on no sheet at all.
        /// </summary>
        public List<List<Placement>> StartNest()
        {
            List<NestPath> left = new List<NestPath>(parts);
            List<List<Placement>> sheets = new List<List<Placement>>();
            while (left.Count > 0)
            {
                Dictionary<NestPath, Placement> sheet = FillBestSheet(left);
                if (sheet.Count == 0)
                    return new List<List<Placement>>();
                sheets.Add(sheet.Values.ToList());
                left.RemoveAll(sheet.ContainsKey);
            }
            return sheets;
        }

        /// <summary>
        /// Fills one sheet in several orders of the parts (tallest first, then shuffled, one order for each
        /// iteration) and keeps the fill that places the most parts in the least height.
        /// </summary>
        private Dictionary<NestPath, Placement> FillBestSheet(List<NestPath> left)
        {
            Dictionary<NestPath, Placement> best = null;
            double bestHeight = 0;
            for (int i = 0; i < iterations; i++)
            {
                List<NestPath> order = i == 0
                    ? left.OrderByDescending(part => turns[part].Min(turn => turn.Height)).ToList()
                    : left.OrderBy(part => random.Next()).ToList();
                Dictionary<NestPath, Placement> sheet = FillSheet(order, out double height);
                if (best == null || sheet.Count > best.Count || (sheet.Count == best.Count && height < bestHeight))
                {
                    best = sheet;
                    bestHeight = height;
                }
            }
            return best;
        }

        private Dictionary<NestPath, Placement> FillSheet(List<NestPath> order, out double usedHeight)
        {
            Dictionary<NestPath, Placement> placed = new Dictionary<NestPath, Placement>();
            List<Shelf> shelves = new List<Shelf>();
            foreach (NestPath part in order)
            {
                Turn turn = null;
                Shelf shelf = null;
                foreach (Shelf open in shelves)
                    if ((turn = Narrowest(part, open.Height, binWidth - open.NextX)) != null)
                    {
                        shelf = open;
                        break;
                    }
                if (shelf == null)
                {
                    double y = shelves.Count == 0 ? 0 : shelves[shelves.Count - 1].Y + shelves[shelves.Count - 1].Height + spacing;
                    turn = turns[part].Where(t => t.Width <= binWidth + Tolerance && y + t.Height <= binHeight + Tolerance)
                        .OrderBy(t => t.Height).FirstOrDefault();
                    if (turn == null)
                        continue;
                    shelf = new Shelf { Y = y, Height = turn.Height };
                    shelves.Add(shelf);
                }
                placed[part] = new Placement(part.bid, new Segment(binX + shelf.NextX - turn.MinX, binY + shelf.Y - turn.MinY), turn.Angle);
                shelf.NextX += turn.Width + spacing;
            }
            usedHeight = shelves.Count == 0 ? 0 : shelves[shelves.Count - 1].Y + shelves[shelves.Count - 1].Height;
            return placed;
        }

        private Turn Narrowest(NestPath part, double height, double width)
        {
            return turns[part].Where(t => t.Height <= height + Tolerance && t.Width <= width + Tolerance)
                .OrderBy(t => t.Width).FirstOrDefault();
        }

        /// <summary>
        /// The bounding boxes of the part in each turn it may take: the full turn divided by its rotation.
        /// </summary>
        private static List<Turn> TurnsOf(NestPath part)
        {
            double step = part.rotation > 0 ? 360 / part.rotation : 360;
            List<Turn> result = new List<Turn>();
            for (double angle = 0; angle < 360 - Tolerance; angle += step)
                result.Add(TurnOf(part.GetSegments(), angle));
            return result;
        }

        private static Turn TurnOf(List<Segment> points, double angle)
        {
            double cos = Math.Cos(angle * Math.PI / 180), sin = Math.Sin(angle * Math.PI / 180);
            List<double> xs = points.Select(p => p.x * cos - p.y * sin).DefaultIfEmpty(0).ToList();
            List<double> ys = points.Select(p => p.x * sin + p.y * cos).DefaultIfEmpty(0).ToList();
            return new Turn { Angle = angle, MinX = xs.Min(), MinY = ys.Min(), Width = xs.Max() - xs.Min(), Height = ys.Max() - ys.Min() };
        }
    }
}
