/*
 * Nests copies of groups of cut events inside a rectangular sheet, then turns the chosen layout
 * back into one list of placed events. StartNest reduces each group to one outline polygon through
 * PolygonInterconData, which uses SplitArc and its corner helpers to box in curves. It then runs
 * the NestingLibPort nester on the calling thread while ten worker threads run the same job, and
 * the workers add each complete layout to objectList under a lock. Of the complete layouts, it
 * keeps the one whose part start points span the smallest box, puts the parts in
 * nearest-start-point order, and rotates and translates every event through RotateMenuViewModel
 * and RepeatMenuViewModel. The result is stored for GetEvents, and Error is set when no run places
 * every part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PlasmaInterconStandalone.ViewModel;
using PlasmaInterconStandalone.Commands;
using PlasmaInterconStandalone.View;
using ClipperLib;
using NestingLibPort;
using NestingLibPort.Data;
using static PlasmaInterconStandalone.Data;
using NestingLibPort.Util;
using System.Threading;

namespace PlasmaInterconStandalone
{
    public class Nest
    {
        /// <summary>
        /// Result of the last successful StartNest, handed out as is by GetEvents. A failed run
        /// returns early and leaves the previous contents in place.
        /// </summary>
        private List<Data> translatedEvents = new List<Data>();
        private readonly double spacing;
        /// <summary>
        /// Passed to every nester run, on the calling thread and on the workers, so every candidate
        /// layout uses the same spacing.
        /// </summary>
        private readonly Config config;
        /// <summary>
        /// 360 divided by the requested rotation step, or 0 when the step is 0. It is passed to
        /// SetRotation on every part copy.
        /// </summary>
        private readonly double rotVal;
        private readonly int iterations;
        /// <summary>
        /// Worker layouts that placed every part in the single bin, each stored as { bin,
        /// placements }. It is rebuilt at the start of each StartNest and written only under a lock
        /// on itself.
        /// </summary>
        private List<object[]> objectList;
        /// <summary>
        /// Ten worker threads are created per StartNest. JoinThreads must finish before objectList
        /// is read.
        /// </summary>
        private Thread[] threads;

        /// <summary>
        /// Set to 1 by StartNest when no run places every part and MainWindow.checking is false.
        /// Nothing in this class sets it back.
        /// </summary>
        public int Error { get; set; }

        /// <summary>
        /// Stores the settings shared by every nester run of this object. rotationDegrees is turned
        /// into rotVal below.
        /// </summary>
        public Nest(double spacing, double rotationDegrees, int iterations)
        {
            this.spacing = spacing;
            this.iterations = iterations;
            config = new Config()
            {
                SPACING = spacing
            };
            // A zero step would divide by zero, so it maps to 0 instead.
            if (rotationDegrees == 0)
            {
                rotVal = 0;
            }
            else
            {
                // Example: a step of 90 gives 4, 45 gives 8 and 120 gives 3.
                rotVal = 360.0 / rotationDegrees;
            }
        }

        /// <summary>
        /// Nests numCopies[g] copies of each groupedEvents[g] into an x by y sheet, so numCopies
        /// needs at least as many entries as groupedEvents. On success, translatedEvents holds
        /// every copy rotated and moved to its place. On failure the method returns early and
        /// translatedEvents is left untouched.
        /// </summary>
        public void StartNest(List<List<Data>> groupedEvents, List<int> numCopies, double x, double y)
        {
            // Reset so that layouts from an earlier call cannot be picked.
            objectList = new List<object[]>();
            NestPath bin = CreateBin(x, y);
            List<NestPath> parts = new List<NestPath>();
            // Kept parallel to parts: entry i is the event list whose outline is parts[i]. This
            // lets a placement's bid find the events to rotate later.
            List<List<Data>> groupedEventsWithCopies = new List<List<Data>>();
            for (int grouped = 0; grouped < groupedEvents.Count; grouped++)
            {
                // One outline is built per group and copied once for each repeat. A count of 0
                // adds nothing for that group.
                NestPath part = PolygonInterconData(groupedEvents[grouped]);
                for (int copies = 0; copies < numCopies[grouped]; copies++)
                {
                    // Each copy is its own NestPath, so bid and rotation can be set per copy.
                    NestPath partCopy = part.Copy();
                    parts.Add(partCopy);
                    groupedEventsWithCopies.Add(groupedEvents[grouped]);
                }
            }
            for (int i = 0; i < parts.Count; i++)
            {
                // bid is the index into parts, so a Placement's bid indexes both parts and
                // groupedEventsWithCopies. Example: groups A and B with counts 2 and 1 give bids 0
                // and 1 for A and 2 for B.
                parts[i].bid = i;
                parts[i].SetRotation(rotVal);
            }
            // The workers are started before the main run, so all eleven nests run at once on the
            // same bin and parts lists.
            threads = new Thread[10];
            CreateThreads(parts, bin);
            // The calling thread's own run; its layout is preferred below when it is complete.
            List<List<Placement>> mainPlacements = new NestingLibPort.Nest(bin, parts, config, iterations).StartNest();
            // Joining must come before objectList is read, or worker results could still be
            // arriving.
            JoinThreads();
            // A layout counts as complete only when it uses one bin and holds a placement for
            // every part. The method fails only when neither the main run nor any worker reached
            // that.
            if ((mainPlacements.Count != 1 || mainPlacements[0].Count != parts.Count) && objectList.Count == 0)
            {
                // When MainWindow.checking is true the failure is silent and Error keeps its old
                // value.
                if (MainWindow.checking == false)
                {
                    Error = 1;
                }
                return;
            }
            List<Placement> placements = new List<Placement>();
            // The main result comes first, otherwise the first complete worker layout. This is
            // only the starting point for the area comparison below.
            if (mainPlacements.Count == 1 && mainPlacements[0].Count == parts.Count)
            {
                placements = mainPlacements[0];
            }
            else if (objectList.Count > 0)
            {
                placements = objectList[0][1] as List<Placement>;
            }
            // Both steps look parts up by bid, so parts must keep the order set above. The list
            // passed to MinimizeTravelTime is emptied down to one entry by OrderByDistance.
            placements = FindSmallestAreaOfThreads(placements, parts);
            placements = MinimizeTravelTime(placements, parts);
            List<Data> fullData = new List<Data>();
            for (int placement = 0; placement < placements.Count; placement++)
            {
                // Events are expanded per placement in the cutting order just chosen. Each copy's
                // events take that placement's angle and offset.
                fullData.AddRange(Rotate(groupedEventsWithCopies[placements[placement].bid], placements[placement]));
            }
            // Rotate only records the offset in each event's Translate and TranslateFull applies
            // it, so each copy is rotated about the origin first and then moved, in the same order
            // GetTrueStartPoints uses.
            translatedEvents = TranslateFull(fullData);
            // The rapid moves are reworked on the combined list, starting from the origin, because
            // each copy's events were built separately.
            HelperFunctions.FixRapids(translatedEvents, new Point(0, 0));
            HelperFunctions.SetSkipEventFalseAllEvents(translatedEvents);
        }

        /// <summary>
        /// Body of each worker thread: runs one full nest and keeps the result only if it is
        /// complete. Incomplete results are dropped, so objectList only ever holds complete
        /// layouts.
        /// </summary>
        private void ThreadNest(NestPath bin, List<NestPath> parts)
        {
            List<List<Placement>> placements = new NestingLibPort.Nest(bin, parts, config, iterations).StartNest();
            if (placements.Count == 1 && placements[0].Count == parts.Count)
            {
                object[] objs = { bin, placements[0] };
                // Several workers may finish at the same moment, and List<T> does not synchronise
                // Add by itself, so each Add happens under a lock on the list.
                lock (objectList)
                {
                    objectList.Add(objs);
                }
            }
        }

        /// <summary>
        /// Starts one worker per slot of threads. Every lambda captures the same bin and parts, so
        /// all workers nest identical input.
        /// </summary>
        private void CreateThreads(List<NestPath> parts, NestPath bin)
        {
            for (int thread = 0; thread < threads.Count(); thread++)
            {
                threads[thread] = new Thread(() => ThreadNest(bin, parts));
                threads[thread].Start();
            }
        }

        /// <summary>
        /// Blocks until every worker has finished. CreateThreads must have filled every slot first,
        /// because joining an empty slot throws.
        /// </summary>
        private void JoinThreads()
        {
            for (int thread = 0; thread < threads.Count(); thread++)
            {
                threads[thread].Join();
            }
        }

        /// <summary>
        /// Picks, among backup and every worker layout, the one whose part start points have the
        /// smallest bounding-box area. Only the first vertex of each placed outline is measured,
        /// not the whole outline. Ties keep the earlier candidate, so backup wins a tie.
        /// </summary>
        private List<Placement> FindSmallestAreaOfThreads(List<Placement> backup, List<NestPath> parts)
        {
            List<Placement> minimized = backup;

            // SortByBid lines the outlines up with the placements by index, so GetTrueStartPoints
            // can pair them.
            List<NestPath> sortedParts = SortByBid(minimized, parts);
            List<Point> truePmts = GetTrueStartPoints(minimized, sortedParts);
            // Seeded with extreme values so that the first point sets all four bounds.
            Point left = new Point(double.MaxValue, double.MaxValue), right = new Point(double.MinValue, double.MinValue);
            for (int start = 0; start < truePmts.Count; start++)
            {
                left.X = Math.Min(left.X, truePmts[start].X);
                left.Y = Math.Min(left.Y, truePmts[start].Y);
                right.X = Math.Max(right.X, truePmts[start].X);
                right.Y = Math.Max(right.Y, truePmts[start].Y);
            }
            // The Rect spans the two opposite corners. A single placement gives width and height
            // 0. Example: start points (0,0), (4,1) and (2,3) give a 4 by 3 box of area 12.
            Rect rectangle = new Rect(left, right);

            for (int thread = 0; thread < objectList.Count; thread++)
            {
                // Each worker layout is measured exactly as backup was.
                sortedParts = SortByBid(objectList[thread][1] as List<Placement>, parts);
                truePmts = GetTrueStartPoints(objectList[thread][1] as List<Placement>, sortedParts);
                left = new Point(double.MaxValue, double.MaxValue); 
                right = new Point(double.MinValue, double.MinValue);
                for (int start = 0; start < truePmts.Count; start++)
                {
                    left.X = Math.Min(left.X, truePmts[start].X);
                    left.Y = Math.Min(left.Y, truePmts[start].Y);
                    right.X = Math.Max(right.X, truePmts[start].X);
                    right.Y = Math.Max(right.Y, truePmts[start].Y);
                }
                Rect rectangleThread = new Rect(left, right);
                // The comparison is strict, so a worker layout must be smaller, not equal, to take
                // over. When backup itself came from objectList it is measured again and cannot
                // replace itself.
                if (rectangleThread.Width * rectangleThread.Height < rectangle.Width * rectangle.Height)
                {
                    rectangle = rectangleThread;
                    minimized = objectList[thread][1] as List<Placement>;
                }
            }
            return minimized;
        }

        /// <summary>
        /// Scores each layout as one point per placement plus each placed part's bounding-box
        /// height divided by the bin area, and returns the lowest-scoring layout, with the main one
        /// first. Example: parts of heights 2, 3 and 5 in a bin of area 100 score 3 + 0.1 = 3.1.
        /// Heights come from the unrotated outline looked up by bid.
        /// </summary>
        private List<Placement> FindBestFitness(NestPath bin, List<Placement> mainPlacement, List<NestPath> parts)
        {
            List<Placement> current = mainPlacement;
            double binArea = GeometryUtil.PolygonArea(bin);
            double fitness = 0;
            for (int i = 0; i < mainPlacement.Count; i++)
            {
                fitness += 1;
                Rect rect = GetBoundingBoxFromNestPart(parts[mainPlacement[i].bid]);
                fitness += rect.Height / binArea;
            }
            for (int thread = 0; thread < objectList.Count; thread++)
            {
                double threadFitness = 0;
                double threadArea = GeometryUtil.PolygonArea(objectList[thread][0] as NestPath);
                for (int i = 0; i < (objectList[thread][1] as List<Placement>).Count; i++)
                {
                    threadFitness += 1;
                    Rect rect = GetBoundingBoxFromNestPart(parts[(objectList[thread][1] as List<Placement>)[i].bid]);
                    threadFitness += rect.Height / threadArea;
                }
                if (threadFitness < fitness)
                {
                    fitness = threadFitness;
                    current = objectList[thread][1] as List<Placement>;
                }
            }
            return current;
        }

        /// <summary>
        /// The sheet as an x by y rectangle with one corner at the origin, with vertices in the
        /// order (0,0), (x,0), (x,y), (0,y).
        /// </summary>
        private NestPath CreateBin(double x, double y)
        {
            NestPath bin = new NestPath();
            bin.Add(0, 0);
            bin.Add(x, 0);
            bin.Add(x, y);
            bin.Add(0, y);
            return bin;
        }

        /// <summary>
        /// Reduces one group's events to a single outline polygon for the nester. A rapid or a
        /// container event starts a new sub-path, and the sub-path with the largest absolute area
        /// becomes the outline. An outline that is concave with an edge off the 90-degree grid is
        /// grown by spacing through Clipper. A container outline that does not hold the group's
        /// other events is swapped for the bounding box of the whole group.
        /// </summary>
        private NestPath PolygonInterconData(List<Data> data)
        {
            NestPath afterArcSplit = new NestPath();
            List<NestPath> subEvents = new List<NestPath>();
            for (int i = 0; i < data.Count; i++)
            {
                switch (data[i].Type)
                {
                    case Shape.Rapid:
                        // The path built so far is closed off. When the first event is a rapid
                        // this pushes an empty path, which has area 0 and cannot win below.
                        subEvents.Add(afterArcSplit);
                        afterArcSplit = new NestPath();
                        // A rapid adds only its end point, where the next cut begins.
                        afterArcSplit.Add(data[i].EndX, data[i].EndY);
                        break;
                    case Shape.Line:
                        // The start point is added only to a fresh path, because otherwise it
                        // would repeat the previous event's end.
                        if (afterArcSplit.GetSegments().Count == 0) { afterArcSplit.Add(data[i].ShadowStartX, data[i].ShadowStartY); }
                        afterArcSplit.Add(data[i].ShadowEndX, data[i].ShadowEndY);
                        break;
                    case Shape.Arc:
                    case Shape.Circ:
                        // Arcs and circles are replaced by straight segments through corners of
                        // their bounding box, so the outline encloses the curve instead of
                        // following it.
                        List<Segment> splitArc = SplitArc(data[i]);
                        afterArcSplit.AddRange(splitArc);
                        break;
                    case Shape.Rect:
                        afterArcSplit.Add(data[i].ShadowStartX, data[i].ShadowStartY);
                        // Corners are read from index 2 onward with wrap-around. With four
                        // corners, j runs from 2 to 5 and visits indices 2, 3, 0, 1.
                        for (int j = 2; j < data[i].RecCorners.Length + 2; j++)
                        {
                            afterArcSplit.Add(data[i].RecCorners[j % data[i].RecCorners.Length].X, data[i].RecCorners[j % data[i].RecCorners.Length].Y);
                        }
                        afterArcSplit.Add(data[i].ShadowEndX, data[i].ShadowEndY);
                        break;
                    case Shape.Repeat:
                    case Shape.Rotate:
                    case Shape.Mirror:
                    case Shape.Unmodifiable:
                        // A container event gets a sub-path of its own: its entry point, then the
                        // four corners of the bounding box of its sub events.
                        subEvents.Add(afterArcSplit);
                        afterArcSplit = new NestPath();
                        afterArcSplit.Add(data[i].ShadowStartX, data[i].ShadowStartY);
                        List<Segment> subSegs = CreateSegmentsFromSubEvents(data[i]);
                        afterArcSplit.AddRange(subSegs);
                        // bid records the event's index in data, so the containment check below
                        // can skip that event.
                        afterArcSplit.bid = i;
                        break;
                }
            }
            // The last path is never closed off by a rapid, so it is added here.
            subEvents.Add(afterArcSplit);
            double maxArea = 0;
            int currIdx = 0;
            for(int i = 0; i < subEvents.Count; i++)
            {
                // Absolute area is used because a path's winding direction decides the sign. The
                // first path with the largest area wins ties, and if every area is 0, index 0 is
                // used.
                if (maxArea < Math.Abs(GeometryUtil.PolygonArea(subEvents[i])))
                {
                    maxArea = Math.Abs(GeometryUtil.PolygonArea(subEvents[i]));
                    currIdx = i;
                }
            }
            // Only outlines that fail IsMostlyConvex and also have an edge whose angle is not a
            // multiple of 90 are offset. Rectangles and nearly convex shapes go to the nester
            // unchanged.
            if (!IsMostlyConvex(GetPointsFromNestPath(subEvents[currIdx])))
            {
                if (!AllRightAngles(subEvents[currIdx]))
                {
                    // The offset outline is returned straight away and skips the containment check
                    // below.
                    return OffsetPartsBySpacing(subEvents[currIdx]);
                }
            }
            // The check runs only when bid is positive, so a container at index 0 of data skips
            // it.
            if (subEvents[currIdx].bid > 0)
            {
                List<int> badList = new List<int>() { subEvents[currIdx].bid };
                // If any other event's start or end lies outside the container's box, that box
                // does not stand for the whole group.
                if (!AreEventsContainedWithinNestPath(data, subEvents[currIdx], badList))
                {
                    afterArcSplit = new NestPath();
                    // A temporary Data wrapping all of data, so CreateSegmentsFromSubEvents
                    // returns the bounding box of the whole group. Unlike the container path
                    // above, this one gets no entry point in front.
                    Data wholeShape = new Data()
                    {
                        SubEvents = data
                    };
                    List<Segment> subSegs = CreateSegmentsFromSubEvents(wholeShape);
                    afterArcSplit.AddRange(subSegs);
                    return afterArcSplit;
                }
            }
            return subEvents[currIdx];
        }

        /// <summary>
        /// True when every edge between consecutive vertices, including the closing edge back to
        /// the first, has a Geometry.Angle value that rounds to a multiple of 90. A path with no
        /// vertices also gives true.
        /// </summary>
        private bool AllRightAngles(NestPath part)
        {
            List<Segment> segs = part.GetSegments();
            for (int j = 0; j < segs.Count; j++)
            {
                if (Geometry.ConvertWithinRoundoff(Geometry.Angle(1, new Point(segs[j].x, segs[j].y), new Point(segs[(j + 1) % segs.Count].x, segs[(j + 1) % segs.Count].y))) % 90 != 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Grows the outline outward by spacing with ClipperOffset, which works on integer points,
        /// so the points are scaled up, offset and scaled back.
        /// </summary>
        private NestPath OffsetPartsBySpacing(NestPath parts)
        {
            List<IntPoint> scaledPoints = new List<IntPoint>();
            // Starts at a factor of 1000 and multiplies by 10 until the scaled spacing parses as
            // an int. Example: spacing 0.125 gives 125 straight away, while 0.0625 gives 62.5 and
            // then 625 with a factor of 10000.
            int multiplyer = 1000;

            double scaledSpacing = Geometry.ConvertWithinRoundoff(spacing) * multiplyer;
            while (!int.TryParse(scaledSpacing.ToString(), out int _))
            {
                multiplyer *= 10;
                scaledSpacing = spacing * multiplyer;
            }
            for (int i = 0; i < parts.GetSegments().Count; i++)
            {
                // Each vertex is scaled by the same factor. IntPoint holds whole numbers, so
                // digits below that precision are lost.
                scaledPoints.Add(new IntPoint(parts.GetSegments()[i].x * multiplyer, parts.GetSegments()[i].y * multiplyer));
            }
            // The two arguments are Clipper's miter limit and arc tolerance.
            ClipperOffset clipperOffset = new ClipperOffset(2, 0.25);
            clipperOffset.AddPath(scaledPoints, ClipperLib.JoinType.jtSquare, ClipperLib.EndType.etClosedPolygon);
            List<List<IntPoint>> ScaledOffsetpaths = new List<List<IntPoint>>();
            // A positive distance grows the closed polygon outward. The distance is in scaled
            // units, to match the points.
            clipperOffset.Execute(ref ScaledOffsetpaths, scaledSpacing); //execute the offsetting
            // Only the first result path is kept.
            List<IntPoint> offsetPath = ScaledOffsetpaths[0];
            NestPath nestPath = new NestPath();
            for (int j = 0; j < offsetPath.Count; j++)
            {
                // Dividing by the same factor brings coordinates back to drawing units.
                nestPath.Add(new Segment(Convert.ToDouble(offsetPath[j].X) / Convert.ToDouble(multiplyer), Convert.ToDouble(offsetPath[j].Y) / Convert.ToDouble(multiplyer)));
            }
            return nestPath;
        }

        /// <summary>
        /// Returns clones of fullData, each moved by its own Translate offset that Rotate stored.
        /// Start and end points move first, then shape-specific geometry, then lead-ins, lead-outs
        /// and connection radii. Container events recurse into their sub events.
        /// </summary>
        private List<Data> TranslateFull(List<Data> fullData)
        {
            List<Data> fullTranslatedEvents = new List<Data>();
            for (int i = 0; i < fullData.Count; i++)
            {
                Data translatedData = fullData[i].Clone();
                translatedData = RepeatMenuViewModel.TranslateStartAndEnd(translatedData, translatedData.Translate.X, translatedData.Translate.Y);
                switch (translatedData.Type)
                {
                    case Shape.Line:
                        // Lines have no move helper here, so their angle and length are recomputed
                        // from the moved shadow points.
                        translatedData.Angle = Geometry.Angle(1, new Point(translatedData.ShadowStartX, translatedData.ShadowStartY), new Point(translatedData.ShadowEndX, translatedData.ShadowEndY));
                        translatedData.Length = Geometry.LineLength(translatedData.ShadowStartX, translatedData.ShadowStartY, translatedData.ShadowEndX, translatedData.ShadowEndY);
                        break;
                    case Shape.Arc:
                        translatedData = RepeatMenuViewModel.TranslateArc(translatedData, translatedData.Translate.X, translatedData.Translate.Y);
                        break;
                    case Shape.Circ:
                        translatedData = RepeatMenuViewModel.TranslateCirc(translatedData, translatedData.Translate.X, translatedData.Translate.Y);
                        break;
                    case Shape.Rect:
                        translatedData = RepeatMenuViewModel.TranslateRect(translatedData, translatedData.Translate.X, translatedData.Translate.Y);
                        break;
                    case Shape.Bezier:
                        translatedData = RepeatMenuViewModel.TranslateBezier(translatedData, translatedData.Translate.X, translatedData.Translate.Y);
                        break;
                    case Shape.Repeat:
                    case Shape.Rotate:
                    case Shape.Mirror:
                    case Shape.Unmodifiable:
                        translatedData.SubEvents = TranslateFull(translatedData.SubEvents);
                        break;
                }
                // A lead is moved only when its type is set and its distance is positive.
                if (fullData[i].LeadInType != Constants.LeadType.None && fullData[i].LeadInDistance > 0)
                {
                    translatedData = RepeatMenuViewModel.TranslateLeadIn(translatedData, translatedData.Translate.X, translatedData.Translate.Y);
                }
                if (fullData[i].LeadOutType != Constants.LeadType.None && fullData[i].LeadOutDistance > 0)
                {
                    translatedData = RepeatMenuViewModel.TranslateLeadOut(translatedData, translatedData.Translate.X, translatedData.Translate.Y);
                }
                if (translatedData.ConnRad > 0)
                {
                    translatedData = RepeatMenuViewModel.TranslateConnRad(translatedData, translatedData.Translate.X, translatedData.Translate.Y);
                }
                // Through the recursion, the first event of each list, nested lists included, gets
                // a rapid from the origin inserted before it. This is skipped when the event
                // already is a rapid or its sub events begin with one. SubEvents must not be null
                // for the Count check.
                if (i == 0)
                {
                    bool containsRapid = false;
                    if (translatedData.SubEvents.Count > 0)
                    {
                        containsRapid = translatedData.SubEvents[0].Type == Shape.Rapid;
                    }
                    if (containsRapid == false)
                    {
                        if (translatedData.Type != Shape.Rapid)
                        {
                            HelperFunctions.InsertRapidBefore(fullTranslatedEvents, translatedData, new Point(0, 0));
                        }
                    }
                }
                fullTranslatedEvents.Add(translatedData);
            }
            return fullTranslatedEvents;
        }

        /// <summary>
        /// Returns clones of groupedData rotated about the origin by placement.rotate, each tagged
        /// with placement.translate in Translate for TranslateFull to apply later. Container events
        /// recurse with the same placement, so nested geometry turns with the rest.
        /// </summary>
        private List<Data> Rotate(List<Data> groupedData, Placement placement)
        {
            // The rotate helpers read their angle and pivot from a Data object, so one is built
            // with the placement angle in StartAng and the origin as pivot.
            Data rotation = new Data()
            {
                StartAng = placement.rotate,
                RotateCenter = new Point(0, 0)
            };
            List<Data> RotatedEventsNew = new List<Data>();
            for (int i = 0; i < groupedData.Count; i++)
            {
                Data rotatedData = groupedData[i].Clone();
                // The offset is only recorded here. TranslateFull applies it after rotation.
                rotatedData.Translate = new Point(placement.translate.x, placement.translate.y);
                rotatedData = RotateMenuViewModel.RotateStartAndEnd(rotatedData, rotation, 0);
                switch (rotatedData.Type)
                {
                    case Shape.Arc:
                        rotatedData = RotateMenuViewModel.RotateArc(rotatedData, rotation, 0);
                        break;
                    case Shape.Circ:
                        rotatedData = RotateMenuViewModel.RotateCirc(rotatedData, rotation, 0);
                        break;
                    case Shape.Rect:
                        rotatedData = RotateMenuViewModel.RotateRect(rotatedData, rotation, 0);
                        break;
                    case Shape.Bezier:
                        rotatedData = RotateMenuViewModel.RotateBezier(rotatedData, rotation, 0);
                        break;
                    case Shape.Repeat:
                    case Shape.Rotate:
                    case Shape.Mirror:
                    case Shape.Unmodifiable:
                        rotatedData.SubEvents = Rotate(rotatedData.SubEvents, placement);
                        break;
                }
                if (rotatedData.LeadInType != Constants.LeadType.None && rotatedData.LeadInDistance > 0)
                {
                    rotatedData = RotateMenuViewModel.RotateLeadIn(rotatedData, rotation, 0);
                }
                if (rotatedData.LeadOutType != Constants.LeadType.None && rotatedData.LeadOutDistance > 0)
                {
                    rotatedData = RotateMenuViewModel.RotateLeadOut(rotatedData, rotation, 0);
                }
                if (rotatedData.ConnRad > 0)
                {
                    // Connection radii also receive the source list and this event's index.
                    rotatedData = RotateMenuViewModel.RotateConnRad(rotatedData, rotation, 0, groupedData, i);
                }
                // The same first-event rapid rule as in TranslateFull, applied to each nested list
                // through the recursion.
                if (i == 0)
                {
                    bool containsRapid = false;
                    if (rotatedData.SubEvents.Count > 0)
                    {
                        containsRapid = rotatedData.SubEvents[0].Type == Shape.Rapid;
                    }
                    if (containsRapid == false)
                    {
                        if (rotatedData.Type != Shape.Rapid)
                        {
                            HelperFunctions.InsertRapidBefore(RotatedEventsNew, rotatedData, new Point(0, 0));
                        }
                    }
                }
                RotatedEventsNew.Add(rotatedData);
            }
            return RotatedEventsNew;
        }

        /// <summary>
        /// Midpoint of the box that MainWindow.GetBoundingBoxOfDrawing returns for data.
        /// </summary>
        private Point GetCenterOfRotation(List<Data> data)
        {
            Rect boundingBox = MainWindow.GetBoundingBoxOfDrawing(data);
            double x = (boundingBox.BottomLeft.X + boundingBox.TopRight.X) / 2;
            double y = (boundingBox.BottomLeft.Y + boundingBox.TopRight.Y) / 2;
            return new Point(x, y);
        }

        /// <summary>
        /// Represents a container's contents by the four corners of their bounding box, in the
        /// order BottomLeft, BottomRight, TopRight, TopLeft of a System.Windows.Rect.
        /// </summary>
        private List<Segment> CreateSegmentsFromSubEvents(Data currData)
        {
            Rect subEventsBoundingBox = MainWindow.GetBoundingBoxOfDrawing(currData.SubEvents);
            List<Segment> subSegs = new List<Segment>();
            subSegs.Add(new Segment(subEventsBoundingBox.BottomLeft.X, subEventsBoundingBox.BottomLeft.Y));
            subSegs.Add(new Segment(subEventsBoundingBox.BottomRight.X, subEventsBoundingBox.BottomRight.Y));
            subSegs.Add(new Segment(subEventsBoundingBox.TopRight.X, subEventsBoundingBox.TopRight.Y));
            subSegs.Add(new Segment(subEventsBoundingBox.TopLeft.X, subEventsBoundingBox.TopLeft.Y));
            return subSegs;
        }

        /// <summary>
        /// Replaces an arc or circle with a polyline that encloses it: the shadow start point,
        /// corners of a box around the curve, then the shadow end point. The box starts at
        /// StartX/StartY and is widened by the end and mid points for small arcs, the full circle
        /// for large arcs, and the frame for circles.
        /// </summary>
        public static List<Segment> SplitArc(Data arcData)
        {
            List<Segment> splitArcSegments = new List<Segment>();

            // Bounding box data     
            Point arcBBLocation = new Point(arcData.StartX, arcData.StartY);
            // arcBBLocation collects the minimum X and Y and arcBBSize the maximum. Both start at
            // the start point.
            Point arcBBSize = new Point(arcData.StartX, arcData.StartY);
            if (arcData.Type == Shape.Arc)
            {
                // "YES" in ArcAngleLess selects the small-arc case, where start, end and midpoint
                // set the box.
                if (arcData.ArcAngleLess.Equals("YES"))
                {
                    arcBBLocation.X = Math.Min(arcBBLocation.X, arcData.EndX);
                    arcBBLocation.X = Math.Min(arcBBLocation.X, arcData.ArcMidX);
                    arcBBSize.X = Math.Max(arcBBSize.X, arcData.EndX);
                    arcBBSize.X = Math.Max(arcBBSize.X, arcData.ArcMidX);
                    arcBBLocation.Y = Math.Min(arcBBLocation.Y, arcData.EndY);
                    arcBBLocation.Y = Math.Min(arcBBLocation.Y, arcData.ArcMidY);
                    arcBBSize.Y = Math.Max(arcBBSize.Y, arcData.EndY);
                    arcBBSize.Y = Math.Max(arcBBSize.Y, arcData.ArcMidY);
                }
                else
                {
                    // In the large-arc case the box covers the whole circle, centre plus or minus
                    // radius, on both axes.
                    arcBBLocation.X = Math.Min(arcBBLocation.X, (arcData.ArcCentX - arcData.ArcRad));
                    arcBBSize.X = Math.Max(arcBBSize.X, (arcData.ArcCentX + arcData.ArcRad));
                    arcBBLocation.Y = Math.Min(arcBBLocation.Y, (arcData.ArcCentY - arcData.ArcRad));
                    arcBBSize.Y = Math.Max(arcBBSize.Y, (arcData.ArcCentY + arcData.ArcRad));
                }
            }
            else
            {
                // Example: frame centre (10,10) with diameter 4 widens the box to 8..12 on both
                // axes.
                arcBBLocation.X = Math.Min(arcBBLocation.X, (arcData.CircFrameCentX - (arcData.CircFrameDia / 2)));
                arcBBSize.X = Math.Max(arcBBSize.X, (arcData.CircFrameCentX + (arcData.CircFrameDia / 2)));
                arcBBLocation.Y = Math.Min(arcBBLocation.Y, (arcData.CircFrameCentY - (arcData.CircFrameDia / 2)));
                arcBBSize.Y = Math.Max(arcBBSize.Y, (arcData.CircFrameCentY + (arcData.CircFrameDia / 2)));
            }
            // Rect(Point, Point) spans the two corners whatever their order.
            Rect boundingBox = new Rect(arcBBLocation, arcBBSize);

            splitArcSegments.Add(new Segment(arcData.ShadowStartX, arcData.ShadowStartY));
            // Circles take all four corners. Arcs take a subset chosen by cut direction and by
            // where the end lies relative to the start.
            if (arcData.Type == Shape.Circ)
            {
                splitArcSegments.AddRange(GetSegmentsForCircle(boundingBox));
            }
            else
            {
                if (arcData.ArcAngleLess.Equals("YES"))
                {
                    splitArcSegments.AddRange(GetSegmentsForSmallArc(arcData, boundingBox));
                }
                else
                {
                    splitArcSegments.AddRange(GetSegmentsForLargeArc(arcData, boundingBox));
                }
            }
            splitArcSegments.Add(new Segment(arcData.ShadowEndX, arcData.ShadowEndY));
            return splitArcSegments;
        }

        /// <summary>
        /// All four corners of the box, starting at BottomRight and going on through TopRight,
        /// TopLeft and BottomLeft.
        /// </summary>
        public static List<Segment> GetSegmentsForCircle(Rect bounding)
        {
            List<Segment> currSegments = new List<Segment>();
            currSegments.Add(new Segment(bounding.BottomRight.X, bounding.BottomRight.Y));
            currSegments.Add(new Segment(bounding.TopRight.X, bounding.TopRight.Y));
            currSegments.Add(new Segment(bounding.TopLeft.X, bounding.TopLeft.Y));
            currSegments.Add(new Segment(bounding.BottomLeft.X, bounding.BottomLeft.Y));
            return currSegments;
        }

        /// <summary>
        /// Chooses the box corners placed between start and end of a small arc from cut direction
        /// and the exact comparison of shadow start and end. It takes one corner when both X and Y
        /// differ and two when they share an X or a Y. When start and end coincide, no branch
        /// matches and the list is empty.
        /// </summary>
        public static List<Segment> GetSegmentsForSmallArc(Data arcData, Rect bounding)
        {
            List<Segment> currSegments = new List<Segment>();
            if (arcData.CutDir == Constants.Direction.CW)
            {
                // Example: CW from (0,5) to (5,0) has the smaller start X and the larger start Y,
                // so only BottomRight is added. In a System.Windows.Rect that is the corner with
                // the largest X and the largest Y.
                if ((arcData.ShadowStartX < arcData.ShadowEndX) && (arcData.ShadowStartY > arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.BottomRight.X, bounding.BottomRight.Y));
                }
                else if ((arcData.ShadowStartX > arcData.ShadowEndX) && (arcData.ShadowStartY < arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.TopLeft.X, bounding.TopLeft.Y));
                }
                else if ((arcData.ShadowStartX < arcData.ShadowEndX) && (arcData.ShadowStartY < arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.BottomLeft.X, bounding.BottomLeft.Y));
                }
                else if ((arcData.ShadowStartX > arcData.ShadowEndX) && (arcData.ShadowStartY > arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.TopRight.X, bounding.TopRight.Y));
                }
                else if ((arcData.ShadowStartX < arcData.ShadowEndX) && (arcData.ShadowStartY == arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.BottomLeft.X, bounding.BottomLeft.Y));
                    currSegments.Add(new Segment(bounding.BottomRight.X, bounding.BottomRight.Y));
                }
                else if ((arcData.ShadowStartX == arcData.ShadowEndX) && (arcData.ShadowStartY < arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.TopLeft.X, bounding.TopLeft.Y));
                    currSegments.Add(new Segment(bounding.BottomLeft.X, bounding.BottomLeft.Y));
                }
                else if ((arcData.ShadowStartX == arcData.ShadowEndX) && (arcData.ShadowStartY > arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.BottomRight.X, bounding.BottomRight.Y));
                    currSegments.Add(new Segment(bounding.TopRight.X, bounding.TopRight.Y));
                }
                else if ((arcData.ShadowStartX > arcData.ShadowEndX) && (arcData.ShadowStartY == arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.TopRight.X, bounding.TopRight.Y));
                    currSegments.Add(new Segment(bounding.TopLeft.X, bounding.TopLeft.Y));
                }
            }
            else
            {
                // Any CutDir other than CW lands here. Each branch takes the corner diagonally
                // opposite the matching CW branch, or the two corners on the opposite side.
                if ((arcData.ShadowStartX < arcData.ShadowEndX) && (arcData.ShadowStartY > arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.TopLeft.X, bounding.TopLeft.Y));
                }
                else if ((arcData.ShadowStartX > arcData.ShadowEndX) && (arcData.ShadowStartY < arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.BottomRight.X, bounding.BottomRight.Y));
                }
                else if ((arcData.ShadowStartX < arcData.ShadowEndX) && (arcData.ShadowStartY < arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.TopRight.X, bounding.TopRight.Y));
                }
                else if ((arcData.ShadowStartX > arcData.ShadowEndX) && (arcData.ShadowStartY > arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.BottomLeft.X, bounding.BottomLeft.Y));
                }
                else if ((arcData.ShadowStartX < arcData.ShadowEndX) && (arcData.ShadowStartY == arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.TopLeft.X, bounding.TopLeft.Y));
                    currSegments.Add(new Segment(bounding.TopRight.X, bounding.TopRight.Y));
                }
                else if ((arcData.ShadowStartX == arcData.ShadowEndX) && (arcData.ShadowStartY < arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.TopRight.X, bounding.TopRight.Y));
                    currSegments.Add(new Segment(bounding.BottomRight.X, bounding.BottomRight.Y));
                }
                else if ((arcData.ShadowStartX == arcData.ShadowEndX) && (arcData.ShadowStartY > arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.BottomLeft.X, bounding.BottomLeft.Y));
                    currSegments.Add(new Segment(bounding.TopLeft.X, bounding.TopLeft.Y));
                }
                else if ((arcData.ShadowStartX > arcData.ShadowEndX) && (arcData.ShadowStartY == arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.BottomRight.X, bounding.BottomRight.Y));
                    currSegments.Add(new Segment(bounding.BottomLeft.X, bounding.BottomLeft.Y));
                }
            }
            return currSegments;
        }

        /// <summary>
        /// Works like the small-arc case but goes further round the box: three corners when both X
        /// and Y differ and four when they share an X or a Y. Equal start and end points match no
        /// branch and give an empty list.
        /// </summary>
        public static List<Segment> GetSegmentsForLargeArc(Data arcData, Rect bounding)
        {
            List<Segment> currSegments = new List<Segment>();
            if (arcData.CutDir == Constants.Direction.CW)
            {
                // Example: CW from (0,5) to (5,0) adds BottomLeft, BottomRight and TopRight, which
                // are all the corners except TopLeft.
                if ((arcData.ShadowStartX < arcData.ShadowEndX) && (arcData.ShadowStartY > arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.BottomLeft.X, bounding.BottomLeft.Y));
                    currSegments.Add(new Segment(bounding.BottomRight.X, bounding.BottomRight.Y));
                    currSegments.Add(new Segment(bounding.TopRight.X, bounding.TopRight.Y));
                }
                else if ((arcData.ShadowStartX > arcData.ShadowEndX) && (arcData.ShadowStartY < arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.TopRight.X, bounding.TopRight.Y));
                    currSegments.Add(new Segment(bounding.TopLeft.X, bounding.TopLeft.Y));
                    currSegments.Add(new Segment(bounding.BottomLeft.X, bounding.BottomLeft.Y));
                }
                else if ((arcData.ShadowStartX < arcData.ShadowEndX) && (arcData.ShadowStartY < arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.TopLeft.X, bounding.TopLeft.Y));
                    currSegments.Add(new Segment(bounding.BottomLeft.X, bounding.BottomLeft.Y));
                    currSegments.Add(new Segment(bounding.BottomRight.X, bounding.BottomRight.Y));
                }
                else if ((arcData.ShadowStartX > arcData.ShadowEndX) && (arcData.ShadowStartY > arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.BottomRight.X, bounding.BottomRight.Y));
                    currSegments.Add(new Segment(bounding.TopRight.X, bounding.TopRight.Y));
                    currSegments.Add(new Segment(bounding.TopLeft.X, bounding.TopLeft.Y));
                }
                else if ((arcData.ShadowStartX < arcData.ShadowEndX) && (arcData.ShadowStartY == arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.TopLeft.X, bounding.TopLeft.Y));
                    currSegments.Add(new Segment(bounding.BottomLeft.X, bounding.BottomLeft.Y));
                    currSegments.Add(new Segment(bounding.BottomRight.X, bounding.BottomRight.Y));
                    currSegments.Add(new Segment(bounding.TopRight.X, bounding.TopRight.Y));
                }
                else if ((arcData.ShadowStartX == arcData.ShadowEndX) && (arcData.ShadowStartY < arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.TopRight.X, bounding.TopRight.Y));
                    currSegments.Add(new Segment(bounding.TopLeft.X, bounding.TopLeft.Y));
                    currSegments.Add(new Segment(bounding.BottomLeft.X, bounding.BottomLeft.Y));
                    currSegments.Add(new Segment(bounding.BottomRight.X, bounding.BottomRight.Y));
                }
                else if ((arcData.ShadowStartX == arcData.ShadowEndX) && (arcData.ShadowStartY > arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.BottomLeft.X, bounding.BottomLeft.Y));
                    currSegments.Add(new Segment(bounding.BottomRight.X, bounding.BottomRight.Y));
                    currSegments.Add(new Segment(bounding.TopRight.X, bounding.TopRight.Y));
                    currSegments.Add(new Segment(bounding.TopLeft.X, bounding.TopLeft.Y));
                }
                else if ((arcData.ShadowStartX > arcData.ShadowEndX) && (arcData.ShadowStartY == arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.BottomRight.X, bounding.BottomRight.Y));
                    currSegments.Add(new Segment(bounding.TopRight.X, bounding.TopRight.Y));
                    currSegments.Add(new Segment(bounding.TopLeft.X, bounding.TopLeft.Y));
                    currSegments.Add(new Segment(bounding.BottomLeft.X, bounding.BottomLeft.Y));
                }
            }
            else
            {
                // The counter-clockwise branches visit the corners in the opposite rotational
                // sense to the matching CW branches. For example, the first branch goes
                // BottomLeft, TopLeft, TopRight instead of BottomLeft, BottomRight, TopRight.
                if ((arcData.ShadowStartX < arcData.ShadowEndX) && (arcData.ShadowStartY > arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.BottomLeft.X, bounding.BottomLeft.Y));
                    currSegments.Add(new Segment(bounding.TopLeft.X, bounding.TopLeft.Y));
                    currSegments.Add(new Segment(bounding.TopRight.X, bounding.TopRight.Y));
                }
                else if ((arcData.ShadowStartX > arcData.ShadowEndX) && (arcData.ShadowStartY < arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.TopRight.X, bounding.TopRight.Y));
                    currSegments.Add(new Segment(bounding.BottomRight.X, bounding.BottomRight.Y));
                    currSegments.Add(new Segment(bounding.BottomLeft.X, bounding.BottomLeft.Y));
                }
                else if ((arcData.ShadowStartX < arcData.ShadowEndX) && (arcData.ShadowStartY < arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.TopLeft.X, bounding.TopLeft.Y));
                    currSegments.Add(new Segment(bounding.TopRight.X, bounding.TopRight.Y));
                    currSegments.Add(new Segment(bounding.BottomRight.X, bounding.BottomRight.Y));
                }
                else if ((arcData.ShadowStartX > arcData.ShadowEndX) && (arcData.ShadowStartY > arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.BottomRight.X, bounding.BottomRight.Y));
                    currSegments.Add(new Segment(bounding.BottomLeft.X, bounding.BottomLeft.Y));
                    currSegments.Add(new Segment(bounding.TopLeft.X, bounding.TopLeft.Y));
                }
                else if ((arcData.ShadowStartX < arcData.ShadowEndX) && (arcData.ShadowStartY == arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.BottomLeft.X, bounding.BottomLeft.Y));
                    currSegments.Add(new Segment(bounding.TopLeft.X, bounding.TopLeft.Y));
                    currSegments.Add(new Segment(bounding.TopRight.X, bounding.TopRight.Y));
                    currSegments.Add(new Segment(bounding.BottomRight.X, bounding.BottomRight.Y));
                }
                else if ((arcData.ShadowStartX == arcData.ShadowEndX) && (arcData.ShadowStartY < arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.TopLeft.X, bounding.TopLeft.Y));
                    currSegments.Add(new Segment(bounding.TopRight.X, bounding.TopRight.Y));
                    currSegments.Add(new Segment(bounding.BottomRight.X, bounding.BottomRight.Y));
                    currSegments.Add(new Segment(bounding.BottomLeft.X, bounding.BottomLeft.Y));
                }
                else if ((arcData.ShadowStartX == arcData.ShadowEndX) && (arcData.ShadowStartY > arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.BottomRight.X, bounding.BottomRight.Y));
                    currSegments.Add(new Segment(bounding.BottomLeft.X, bounding.BottomLeft.Y));
                    currSegments.Add(new Segment(bounding.TopLeft.X, bounding.TopLeft.Y));
                    currSegments.Add(new Segment(bounding.TopRight.X, bounding.TopRight.Y));
                }
                else if ((arcData.ShadowStartX > arcData.ShadowEndX) && (arcData.ShadowStartY == arcData.ShadowEndY))
                {
                    currSegments.Add(new Segment(bounding.TopRight.X, bounding.TopRight.Y));
                    currSegments.Add(new Segment(bounding.BottomRight.X, bounding.BottomRight.Y));
                    currSegments.Add(new Segment(bounding.BottomLeft.X, bounding.BottomLeft.Y));
                    currSegments.Add(new Segment(bounding.TopLeft.X, bounding.TopLeft.Y));
                }
            }
            return currSegments;
        }

        /// <summary>
        /// The path's vertices as Points, in path order.
        /// </summary>
        private List<Point> GetPointsFromNestPath(NestPath path)
        {
            List<Point> pointList = new List<Point>();
            List<Segment> segList = path.GetSegments();
            for (int thread = 0; thread < segList.Count; thread++)
            {
                pointList.Add(new Point(segList[thread].x, segList[thread].y));
            }
            return pointList;
        }

        /// <summary>
        /// Axis-aligned box around the outline's vertices. It is seeded with the first vertex, so
        /// an outline with no vertices throws.
        /// </summary>
        private Rect GetBoundingBoxFromNestPart(NestPath part)
        {
            List<Point> pointList = GetPointsFromNestPath(part);
            Point left, right;
            left = right = pointList[0];
            for (int i = 0; i < pointList.Count; i++)
            {
                left.X = Math.Min(left.X, pointList[i].X);
                left.Y = Math.Min(left.Y, pointList[i].Y);
                right.X = Math.Max(right.X, pointList[i].X);
                right.Y = Math.Max(right.Y, pointList[i].Y);
            }
            return new Rect(left, right);
        }

        /// <summary>
        /// Reorders placements so that each part is followed by the unvisited part whose start
        /// point is nearest.
        /// </summary>
        private List<Placement> MinimizeTravelTime(List<Placement> placements, List<NestPath> oldParts)
        {
            List<NestPath> parts = SortByBid(placements, oldParts);
            List<Point> truePmts = GetTrueStartPoints(placements, parts);
            return OrderByDistance(placements, truePmts);
        }

        /// <summary>
        /// Entry i of the result is the outline placed by placements[i], which lines the two lists
        /// up by index. Example: bids 2, 0, 1 give parts[2], parts[0], parts[1].
        /// </summary>
        private List<NestPath> SortByBid(List<Placement> placements, List<NestPath> parts)
        {
            List<NestPath> partsCopy = new List<NestPath>();
            for (int i = 0; i < placements.Count; i++)
            {
                partsCopy.Add(parts[placements[i].bid]);
            }
            return partsCopy;
        }

        /// <summary>
        /// Where each part's first vertex lands on the sheet: rotated about the origin by the
        /// placement angle, shifted by the placement offset, then rounded. parts must line up with
        /// placements by index, as SortByBid returns them.
        /// </summary>
        private List<Point> GetTrueStartPoints(List<Placement> placements, List<NestPath> parts)
        {
            List<Point> truePoints = new List<Point>();

            for (int i = 0; i < placements.Count; i++)
            {
                Point temp = new Point(parts[i].GetSegments()[0].x, parts[i].GetSegments()[0].y);
                temp = Geometry.TG_RotatePoint(placements[i].rotate, new Point(0, 0), temp);
                temp = new Point(Geometry.ConvertWithinRoundoff(temp.X + placements[i].translate.x), Geometry.ConvertWithinRoundoff(temp.Y + placements[i].translate.y));
                truePoints.Add(temp);
            }
            return truePoints;
        }

        /// <summary>
        /// Greedy nearest-neighbour order that begins with the first placement. It removes entries
        /// from both input lists as it goes and leaves one element in each, so callers cannot reuse
        /// those lists afterwards. An empty list throws at the first index.
        /// </summary>
        private List<Placement> OrderByDistance(List<Placement> placements, List<Point> pointList)
        {
            List<Placement> orderedPlacements = new List<Placement>();
            int currIndex = 0;
            Placement currPlacement = placements[currIndex];
            Point currPoint = pointList[currIndex];
            while (pointList.Count > 1)
            {
                orderedPlacements.Add(currPlacement);
                placements.Remove(placements[currIndex]);
                pointList.Remove(pointList[currIndex]);
                double minDist = double.MaxValue;
                for (int j = 0; j < pointList.Count; j++)
                {
                    // Distance is measured from the part just taken, and the first of several
                    // equally near points wins. Example: start points A(0,0), B(10,0) and C(1,0)
                    // give the order A, C, B.
                    double lineLength = Geometry.LineLength(currPoint, pointList[j]);
                    if (lineLength < minDist)
                    {
                        currIndex = j;
                        minDist = lineLength;
                    }
                }
                currPlacement = placements[currIndex];
                currPoint = pointList[currIndex];
            }
            orderedPlacements.Add(currPlacement);
            return orderedPlacements;
        }

        /// <summary>
        /// True when every non-zero turn among consecutive vertex triples, wrapping round, has the
        /// same sign. Collinear triples are ignored, and each turn is compared with the last
        /// non-zero one.
        /// </summary>
        public static bool IsConvex(List<Point> points)
        {
            double sign = 0;
            for (int i = 0; i < points.Count; i++)
            {
                double crossProduct = CrossProduct(points[i], points[(i + 1) % points.Count], points[(i + 2) % points.Count]);
                if (crossProduct != 0)
                {
                    if (crossProduct * sign < 0)
                    {
                        return false;
                    }
                    sign = crossProduct;
                }
            }
            return true;
        }


        /// <summary>
        /// Like IsConvex, but it forgives a single turn against the running sign. It returns false
        /// only when two such turns occur with no agreeing turn between them, and a flipped turn
        /// does not update the sign. Example: turn signs plus, plus, minus, plus give true, while
        /// plus, minus, minus give false. A zero turn between two flipped ones does not reset the
        /// count.
        /// </summary>
        public static bool IsMostlyConvex(List<Point> points)
        {
            double sign = 0;
            double nextCrossProduct;
            bool consecutiveBadPoint = false;
            for (int i = 0; i < points.Count; i++)
            {
                nextCrossProduct = CrossProduct(points[i], points[(i + 1) % points.Count], points[(i + 2) % points.Count]);
                if (nextCrossProduct != 0)
                {
                    if (nextCrossProduct * sign < 0)
                    {
                        if (!consecutiveBadPoint)
                        {
                            consecutiveBadPoint = true;
                        }
                        else 
                        { 
                            return false; 
                        }
                    }
                    else
                    {
                        consecutiveBadPoint = false;
                        sign = nextCrossProduct;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The z component of (point2 − point1) × (point3 − point1). Its sign gives the turn
        /// direction at point2, and zero means the three points are collinear. Example: (0,0),
        /// (1,0), (1,1) give 1·1 − 0·1 = 1.
        /// </summary>
        public static double CrossProduct(Point point1, Point point2, Point point3)
        {
            double ux = point2.X - point1.X;
            double uy = point2.Y - point1.Y;
            double vx = point3.X - point1.X;
            double vy = point3.Y - point1.Y;
            return (ux * vy) - (uy * vx);
        }


        /// <summary>
        /// The list from the last successful StartNest, or an empty list before any.
        /// </summary>
        public List<Data> GetEvents()
        {
            return translatedEvents;
        }

        /// <summary>
        /// True when the shadow start and end of every event whose index is not in exclude lie
        /// inside part. Only end points are tested, so a curve between them can pass outside and
        /// still be counted as contained.
        /// </summary>
        private bool AreEventsContainedWithinNestPath(List<Data> data, NestPath part, List<int> exclude)
        {
            for (int i = 0; i < data.Count; i++)
            {
                if (!exclude.Contains(i))
                {
                    if (!IsPointInNestPath(part, new Point(data[i].ShadowStartX, data[i].ShadowStartY)))
                    {
                        return false;
                    }
                    if (!IsPointInNestPath(part, new Point(data[i].ShadowEndX, data[i].ShadowEndY)))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Even-odd ray test: walks each edge from vertex j to vertex i and flips result whenever
        /// the edge crosses the test point's Y to the left of it. A point lying exactly on an edge
        /// can come out either way.
        /// </summary>
        private bool IsPointInNestPath(NestPath part, Point testPoint)
        {
            List<Point> points = GetPointsFromNestPath(part);
            bool result = false;
            int j = points.Count - 1;
            for (int i = 0; i < points.Count; i++)
            {
                // The half-open Y test counts a vertex on the ray only once. It also ensures the
                // two Y values differ, so the division below never divides by zero.
                if (points[i].Y < testPoint.Y && points[j].Y >= testPoint.Y || points[j].Y < testPoint.Y && points[i].Y >= testPoint.Y)
                {
                    // The X at which the edge meets the horizontal line through the test point.
                    if (points[i].X + (testPoint.Y - points[i].Y) / (points[j].Y - points[i].Y) * (points[j].X - points[i].X) < testPoint.X)
                    {
                        result = !result;
                    }
                }
                j = i;
            }
            return result;
        }
    }
}
