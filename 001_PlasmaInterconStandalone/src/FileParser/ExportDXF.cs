/*
 * Converts a list of cut-path records into a netDxf drawing and writes it to a DXF file the user
 * picks. The constructor runs the whole export: it inlines sub-events, asks for a file path,
 * builds the document with ParseData and saves it. ParseData sends each record to an Add method by
 * shape type, and each method appends entities in cutting order, adding a lead-in, a lead-out or a
 * connecting radius where the record calls for one. Cut direction sets both the order of segments
 * and the order of arc angles, because DXF arcs always sweep counterclockwise from start angle to
 * end angle. The only state shared between methods is the DxfDocument passed down to them.
 */
using netDxf;
using netDxf.Entities;
using PlasmaInterconStandalone.MessageBox;
using System;
using System.Collections.Generic;
using static PlasmaInterconStandalone.ArcCalc;
using static PlasmaInterconStandalone.Geometry;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// Has no fields; every method works only on the record and document it is given, so the Add
    /// methods can be called in any order, and entity order in the file is the order of the calls.
    /// </summary>
    class ExportDXF
    {
        /// <summary>
        /// The export runs entirely inside the constructor, so creating an instance shows the
        /// dialog, writes the file and shows the result message; the instance holds nothing
        /// afterwards.
        /// </summary>
        public ExportDXF(List<Data> data, string currentFileName)
        {
            // The list returned by HelperFunctions.InlineSubEvents, not the caller's list, is what
            // gets parsed.
            List<Data> inlinedData = HelperFunctions.InlineSubEvents(data);

            string filePath;
            var success = OpenSaveDialog(currentFileName, out filePath);

            // If the dialog is cancelled, no document is built and no message is shown.
            if (!success) return;

            // Parsing happens outside the try block, so only a failure in Save or in the success
            // box is caught, and that shows a generic message with the exception discarded.
            DxfDocument doc = ParseData(inlinedData);
            try
            {
                doc.Save(filePath);
                new RYOMessageBox("File Exported to " + filePath).ShowDialog();
            }
            catch
            {
                new RYOMessageBox("An error has occured").ShowDialog();
            }
        }

        #region Saving And File Operations

        /// <summary>
        /// Returns true with the chosen path, or false with a null path when the user cancels; the
        /// dialog opens preset to currentFileName with a .dxf filter.
        /// </summary>
        public bool OpenSaveDialog(string currentFileName, out string filePath)
        {
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();

            // Set filter for file extension and default file extension
            saveFileDialog.Filter = "Drawing Exchange Format (.dxf)|*.dxf";
            saveFileDialog.DefaultExt = ".dxf";
            saveFileDialog.FileName = currentFileName;

            // Display SaveFileDialog by calling ShowDialog method
            var result = saveFileDialog.ShowDialog();

            // ShowDialog returns a nullable bool, and false means the user closed the dialog
            // without saving.
            if (result.Value == false)
            {
                filePath = null;
                return false;
            }
            filePath = saveFileDialog.FileName;
            return true;
        }
        #endregion

        #region Parsing
        /// <summary>
        /// Entities are added in list order, so the DXF keeps the cutting sequence. Entries flagged
        /// SkipEvent are dropped, shape types with no case produce nothing, and an empty list
        /// yields an empty document.
        /// </summary>
        public DxfDocument ParseData(List<Data> data)
        {
            // Parses the External Data to a methodical form
            DxfDocument doc = new DxfDocument();

            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].SkipEvent) continue;

                Data.Shape type = data[i].Type;
                switch (type)
                {
                    case Data.Shape.Line:
                        AddLine(data[i], doc);
                        break;

                    case Data.Shape.Arc:
                        AddArc(data[i], doc);
                        break;

                    case Data.Shape.Circ:
                        AddCircle(data[i], doc);
                        break;

                    case Data.Shape.Rect:
                        AddRectangle(data[i], doc);
                        break;

                    case Data.Shape.Bezier:
                        AddBezier(data[i], doc);
                        break;
                }
            }
            return doc;
        }
        #endregion

        #region Add Entity
        /// <summary>
        /// Draws one straight segment between the shadow start and end points, with any leads
        /// wrapped around it.
        /// </summary>
        public void AddLine(Data currData, DxfDocument doc)
        {
            // A lead is drawn only when its type is nonzero and its distance is positive. The
            // lead-in is added before the segment so it comes first in the file.
            if (currData.LeadInType != 0 && currData.LeadInDistance > 0) AddLeadIn(currData, doc);

            Line line = new Line(
                new Vector2(currData.ShadowStartX, currData.ShadowStartY),
                new Vector2(currData.ShadowEndX, currData.ShadowEndY)
                );
            doc.Entities.Add(line);

            // A lead-out takes precedence, so a connecting radius is drawn only when no lead-out
            // applies.
            if (currData.LeadOutType != 0 && currData.LeadOutDistance > 0) AddLeadOut(currData, doc);
            else if (currData.ConnRad > 0) AddConnRad(currData, doc);
        }

        public void AddArc(Data currData, DxfDocument doc)
        {
            if (currData.LeadInType != 0 && currData.LeadInDistance > 0) AddLeadIn(currData, doc);

            // Both angles are measured from the arc centre to the shadow endpoints; every call to
            // Geometry.Angle in this file passes 1 as its first argument.
            double startAng = Geometry.Angle(1, new System.Windows.Point(currData.ArcCentX, currData.ArcCentY), new System.Windows.Point(currData.ShadowStartX, currData.ShadowStartY));
            double endAng = Geometry.Angle(1, new System.Windows.Point(currData.ArcCentX, currData.ArcCentY), new System.Windows.Point(currData.ShadowEndX, currData.ShadowEndY));

            // Because DXF arcs run counterclockwise, CutDir 0 swaps the angles. For a start point
            // at 90 and an end point at 0, Arc(…, 0, 90) covers the quarter turn between them,
            // while (90, 0) would cover the other three quarters.
            if (currData.CutDir == 0)
            {
                Arc arc = new Arc(
                    new Vector2(currData.ArcCentX, currData.ArcCentY),
                    currData.ArcRad, endAng, startAng);
                    doc.Entities.Add(arc);
            }
            else
            {
                Arc arc = new Arc(
                    new Vector2(currData.ArcCentX, currData.ArcCentY),
                    currData.ArcRad, startAng, endAng);
                doc.Entities.Add(arc);
            }

            if (currData.LeadOutType != 0 && currData.LeadOutDistance > 0) AddLeadOut(currData, doc);
            else if (currData.ConnRad > 0) AddConnRad(currData, doc);
        }

        /// <summary>
        /// A circle is written as a full circle entity, with the radius taken as half of
        /// CircFrameDia (a diameter of 50 gives 25). A connecting radius is never drawn after it.
        /// </summary>
        public void AddCircle(Data currData, DxfDocument doc)
        {
            if (currData.LeadInType != 0 && currData.LeadInDistance > 0) AddLeadIn(currData, doc);
            

            Circle circle = new Circle(
                new Vector2(currData.CircFrameCentX, currData.CircFrameCentY),
                currData.CircFrameDia/2.0);
            doc.Entities.Add(circle);

            if (currData.LeadOutType != 0 && currData.LeadOutDistance > 0) AddLeadOut(currData, doc);
        }

        /// <summary>
        /// Builds the rectangle as five segments. For CutDir 0 the path runs from the shadow start
        /// to corner 2, then on through corners 3, 0 and 1, and ends at the shadow end.
        /// </summary>
        public void AddRectangle(Data currData, DxfDocument doc)
        {
            if (currData.LeadInType != 0 && currData.LeadInDistance > 0) AddLeadIn(currData, doc);

            // Declared without values so each cut-direction branch can assign all five lines.
            Line lineFrontLeft; Line lineTopLeft; Line lineTopRight; Line lineRightFront; Line lineRightBot;
            
            if (currData.CutDir == 0)
            {
                lineFrontLeft = new Line(new Vector2(currData.ShadowStartX, currData.ShadowStartY), new Vector2(currData.RecCorners[2].X, currData.RecCorners[2].Y)); // Front to Left
                lineTopLeft = new Line(new Vector2(currData.RecCorners[2].X, currData.RecCorners[2].Y), new Vector2(currData.RecCorners[3].X, currData.RecCorners[3].Y)); // Left to Top
                lineTopRight = new Line(new Vector2(currData.RecCorners[3].X, currData.RecCorners[3].Y), new Vector2(currData.RecCorners[0].X, currData.RecCorners[0].Y)); // Top to Right
                lineRightFront = new Line(new Vector2(currData.RecCorners[0].X, currData.RecCorners[0].Y), new Vector2(currData.RecCorners[1].X, currData.RecCorners[1].Y)); // Right to Bottom
                lineRightBot = new Line(new Vector2(currData.RecCorners[1].X, currData.RecCorners[1].Y), new Vector2(currData.ShadowEndX, currData.ShadowEndY)); // Bottom to End
            }
            else
            {
                // For the other direction, the same five segments are defined from the shadow end
                // back toward the shadow start, visiting corners 1, 0, 3 and then 2.
                lineRightBot = new Line(new Vector2(currData.ShadowEndX, currData.ShadowEndY), new Vector2(currData.RecCorners[1].X, currData.RecCorners[1].Y)); 
                lineRightFront = new Line(new Vector2(currData.RecCorners[1].X, currData.RecCorners[1].Y), new Vector2(currData.RecCorners[0].X, currData.RecCorners[0].Y)); 
                lineTopRight = new Line(new Vector2(currData.RecCorners[0].X, currData.RecCorners[0].Y), new Vector2(currData.RecCorners[3].X, currData.RecCorners[3].Y));
                lineTopLeft = new Line(new Vector2(currData.RecCorners[3].X, currData.RecCorners[3].Y), new Vector2(currData.RecCorners[2].X, currData.RecCorners[2].Y)); 
                lineFrontLeft = new Line(new Vector2(currData.RecCorners[2].X, currData.RecCorners[2].Y), new Vector2(currData.ShadowStartX, currData.ShadowStartY));
            }

            // With a positive corner radius, each line is trimmed to tangent points and a fillet
            // arc of RectFrameCornRad is placed at each of the four corners.
            if (currData.RectFrameCornRad > 0)
            {
                if (currData.CutDir == 0 )
                {
                    // The first and last lines keep their shadow endpoint and only move their
                    // corner end, so they are edited in place; the inner three lines change at
                    // both ends and are rebuilt.
                    lineFrontLeft.EndPoint = new Vector3(currData.ShadowRecCornersStart[2].X, currData.ShadowRecCornersStart[2].Y, 0); // Front to Left
                    lineRightBot.StartPoint = new Vector3(currData.ShadowRecCornersEnd[1].X, currData.ShadowRecCornersEnd[1].Y, 0);
                    lineTopLeft = new Line(new Vector2(currData.ShadowRecCornersEnd[2].X, currData.ShadowRecCornersEnd[2].Y), new Vector2(currData.ShadowRecCornersStart[3].X, currData.ShadowRecCornersStart[3].Y)); // Left to Top
                    lineTopRight = new Line(new Vector2(currData.ShadowRecCornersEnd[3].X, currData.ShadowRecCornersEnd[3].Y), new Vector2(currData.ShadowRecCornersStart[0].X, currData.ShadowRecCornersStart[0].Y)); // Top to Right
                    lineRightFront = new Line(new Vector2(currData.ShadowRecCornersEnd[0].X, currData.ShadowRecCornersEnd[0].Y), new Vector2(currData.ShadowRecCornersStart[1].X, currData.ShadowRecCornersStart[1].Y)); // Right to Bottom
                    // Each fillet is centred on ShadowRecCornersCent[k]. In this direction the
                    // start angle is taken at End[k] and the end angle at Start[k], the same swap
                    // as in AddArc, so the counterclockwise sweep joins the incoming line at
                    // Start[k] to the outgoing line at End[k].
                    Arc arc0 = new Arc(new Vector2(currData.ShadowRecCornersCent[2].X, currData.ShadowRecCornersCent[2].Y), currData.RectFrameCornRad, Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[2].X, currData.ShadowRecCornersCent[2].Y), new System.Windows.Point(currData.ShadowRecCornersEnd[2].X, currData.ShadowRecCornersEnd[2].Y)), Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[2].X, currData.ShadowRecCornersCent[2].Y), new System.Windows.Point(currData.ShadowRecCornersStart[2].X, currData.ShadowRecCornersStart[2].Y)));
                    Arc arc1 = new Arc(new Vector2(currData.ShadowRecCornersCent[3].X, currData.ShadowRecCornersCent[3].Y), currData.RectFrameCornRad, Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[3].X, currData.ShadowRecCornersCent[3].Y), new System.Windows.Point(currData.ShadowRecCornersEnd[3].X, currData.ShadowRecCornersEnd[3].Y)), Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[3].X, currData.ShadowRecCornersCent[3].Y), new System.Windows.Point(currData.ShadowRecCornersStart[3].X, currData.ShadowRecCornersStart[3].Y)));
                    Arc arc2 = new Arc(new Vector2(currData.ShadowRecCornersCent[0].X, currData.ShadowRecCornersCent[0].Y), currData.RectFrameCornRad, Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[0].X, currData.ShadowRecCornersCent[0].Y), new System.Windows.Point(currData.ShadowRecCornersEnd[0].X, currData.ShadowRecCornersEnd[0].Y)), Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[0].X, currData.ShadowRecCornersCent[0].Y), new System.Windows.Point(currData.ShadowRecCornersStart[0].X, currData.ShadowRecCornersStart[0].Y)));
                    Arc arc3 = new Arc(new Vector2(currData.ShadowRecCornersCent[1].X, currData.ShadowRecCornersCent[1].Y), currData.RectFrameCornRad, Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[1].X, currData.ShadowRecCornersCent[1].Y), new System.Windows.Point(currData.ShadowRecCornersEnd[1].X, currData.ShadowRecCornersEnd[1].Y)), Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[1].X, currData.ShadowRecCornersCent[1].Y), new System.Windows.Point(currData.ShadowRecCornersStart[1].X, currData.ShadowRecCornersStart[1].Y)));
                    // Lines and arcs alternate in travel order: corner 2, 3, 0, then 1.
                    doc.Entities.Add(lineFrontLeft); doc.Entities.Add(arc0); doc.Entities.Add(lineTopLeft); doc.Entities.Add(arc1); doc.Entities.Add(lineTopRight); doc.Entities.Add(arc2); doc.Entities.Add(lineRightFront); doc.Entities.Add(arc3); doc.Entities.Add(lineRightBot); 
                }
                else
                {
                    // In the reverse direction the line entering a corner still ends at Start[k]
                    // and the line leaving it still starts at End[k]; only the order of corners is
                    // reversed.
                    lineFrontLeft.StartPoint = new Vector3(currData.ShadowRecCornersEnd[2].X, currData.ShadowRecCornersEnd[2].Y, 0);
                    lineRightBot.EndPoint = new Vector3(currData.ShadowRecCornersStart[1].X, currData.ShadowRecCornersStart[1].Y, 0);
                    lineRightFront = new Line(new Vector2(currData.ShadowRecCornersEnd[1].X, currData.ShadowRecCornersEnd[1].Y), new Vector2(currData.ShadowRecCornersStart[0].X, currData.ShadowRecCornersStart[0].Y));
                    lineTopRight = new Line(new Vector2(currData.ShadowRecCornersEnd[0].X, currData.ShadowRecCornersEnd[0].Y), new Vector2(currData.ShadowRecCornersStart[3].X, currData.ShadowRecCornersStart[3].Y));
                    lineTopLeft = new Line(new Vector2(currData.ShadowRecCornersEnd[3].X, currData.ShadowRecCornersEnd[3].Y), new Vector2(currData.ShadowRecCornersStart[2].X, currData.ShadowRecCornersStart[2].Y));
                    // Here the angles are not swapped: each sweep runs from Start[k] to End[k].
                    Arc arc0 = new Arc(new Vector2(currData.ShadowRecCornersCent[2].X, currData.ShadowRecCornersCent[2].Y), currData.RectFrameCornRad, Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[2].X, currData.ShadowRecCornersCent[2].Y), new System.Windows.Point(currData.ShadowRecCornersStart[2].X, currData.ShadowRecCornersStart[2].Y)), Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[2].X, currData.ShadowRecCornersCent[2].Y), new System.Windows.Point(currData.ShadowRecCornersEnd[2].X, currData.ShadowRecCornersEnd[2].Y)));
                    Arc arc1 = new Arc(new Vector2(currData.ShadowRecCornersCent[3].X, currData.ShadowRecCornersCent[3].Y), currData.RectFrameCornRad, Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[3].X, currData.ShadowRecCornersCent[3].Y), new System.Windows.Point(currData.ShadowRecCornersStart[3].X, currData.ShadowRecCornersStart[3].Y)), Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[3].X, currData.ShadowRecCornersCent[3].Y), new System.Windows.Point(currData.ShadowRecCornersEnd[3].X, currData.ShadowRecCornersEnd[3].Y)));
                    Arc arc2 = new Arc(new Vector2(currData.ShadowRecCornersCent[0].X, currData.ShadowRecCornersCent[0].Y), currData.RectFrameCornRad, Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[0].X, currData.ShadowRecCornersCent[0].Y), new System.Windows.Point(currData.ShadowRecCornersStart[0].X, currData.ShadowRecCornersStart[0].Y)), Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[0].X, currData.ShadowRecCornersCent[0].Y), new System.Windows.Point(currData.ShadowRecCornersEnd[0].X, currData.ShadowRecCornersEnd[0].Y)));
                    Arc arc3 = new Arc(new Vector2(currData.ShadowRecCornersCent[1].X, currData.ShadowRecCornersCent[1].Y), currData.RectFrameCornRad, Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[1].X, currData.ShadowRecCornersCent[1].Y), new System.Windows.Point(currData.ShadowRecCornersStart[1].X, currData.ShadowRecCornersStart[1].Y)), Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[1].X, currData.ShadowRecCornersCent[1].Y), new System.Windows.Point(currData.ShadowRecCornersEnd[1].X, currData.ShadowRecCornersEnd[1].Y)));
                    // Added in reverse travel order, from the shadow end through corners 1, 0, 3
                    // and 2.
                    doc.Entities.Add(lineRightBot); doc.Entities.Add(arc3); doc.Entities.Add(lineRightFront); doc.Entities.Add(arc2); doc.Entities.Add(lineTopRight); doc.Entities.Add(arc1); doc.Entities.Add(lineTopLeft); doc.Entities.Add(arc0); doc.Entities.Add(lineFrontLeft); 
                }
            }
            else
            {
                // With no corner radius, the five plain lines are added in the travel order of the
                // chosen direction.
                if (currData.CutDir == 0)
                { doc.Entities.Add(lineFrontLeft); doc.Entities.Add(lineTopLeft); doc.Entities.Add(lineTopRight); doc.Entities.Add(lineRightFront); doc.Entities.Add(lineRightBot); }
                else
                { doc.Entities.Add(lineRightBot); doc.Entities.Add(lineRightFront); doc.Entities.Add(lineTopRight); doc.Entities.Add(lineTopLeft); doc.Entities.Add(lineFrontLeft); }
            }

            // Like the circle, a rectangle can end with a lead-out but never with a connecting
            // radius.
            if (currData.LeadOutType != 0 && currData.LeadOutDistance > 0) AddLeadOut(currData, doc);

        }

        /// <summary>
        /// Writes the curve as a single-segment netDxf spline with Z set to 0. Bezier records never
        /// get lead-ins, lead-outs or a connecting radius.
        /// </summary>
        public void AddBezier(Data currData, DxfDocument doc)
        {
            Spline spline;
            Vector3 startP = new Vector3(currData.ShadowStartX, currData.ShadowStartY, 0);
            Vector3 firstP = new Vector3(currData.EventBezierPoints[0].X, currData.EventBezierPoints[0].Y, 0);
            Vector3 endP = new Vector3(currData.ShadowEndX, currData.ShadowEndY, 0);
            // Degree 2 uses EventBezierPoints[0] as its only control point. Any other degree is
            // treated as cubic and also reads EventBezierPoints[1], so the list must hold at least
            // two points in that case.
            if (currData.Degree == 2)
            {
                BezierCurveQuadratic q = new BezierCurveQuadratic(startP, firstP, endP);
                spline = new Spline(new List<BezierCurveQuadratic>()
                {
                    q
                });
            }
            else
            {
                Vector3 secondP = new Vector3(currData.EventBezierPoints[1].X, currData.EventBezierPoints[1].Y, 0);
                BezierCurveCubic q = new BezierCurveCubic(startP, firstP, secondP, endP);
                spline = new Spline(new List<BezierCurveCubic>()
                {
                    q
                });
            }

            doc.Entities.Add(spline);
        }
        #endregion

        #region Add Leads
        /// <summary>
        /// Draws the lead-in that ends where the cut begins.
        /// </summary>
        public void AddLeadIn(Data currData, DxfDocument doc)
        {
            // Repeats the caller's type check so a direct call with type 0 draws nothing; lead
            // distance is not checked here.
            if (currData.LeadInType == 0) return;

            // Create Line for Lead In
            if (currData.LeadInType == Constants.LeadType.PerpLine || currData.LeadInType == Constants.LeadType.TangentLine)
            {
                // Straight lead types run from LeadInStart to the shadow start point, so the lead
                // meets the first cut segment.
                Line line = new Line(new Vector2(currData.LeadInStart.X, currData.LeadInStart.Y),
                    new Vector2(currData.ShadowStartX, currData.ShadowStartY));
                doc.Entities.Add(line);
            }
            // Create Spline for Lead In
            else
            {
                // Any other nonzero type is drawn as one cubic Bezier from LeadInStart through
                // LeadInArcBezierPoints[0] and [1], ending at [2]. The list needs three entries,
                // and the curve ends at [2], not at ShadowStart.
                Vector3 startPoint = new Vector3(currData.LeadInStart.X, currData.LeadInStart.Y, 0);
                Vector3 firstControlPoint = new Vector3(currData.LeadInArcBezierPoints[0].X, currData.LeadInArcBezierPoints[0].Y, 0);
                Vector3 secondControlPoint = new Vector3(currData.LeadInArcBezierPoints[1].X, currData.LeadInArcBezierPoints[1].Y, 0);
                Vector3 endPoint = new Vector3(currData.LeadInArcBezierPoints[2].X, currData.LeadInArcBezierPoints[2].Y, 0);

                BezierCurveCubic bCC = new BezierCurveCubic(startPoint, firstControlPoint, secondControlPoint, endPoint);

                Spline spline = new Spline(new List<BezierCurveCubic>()
                {
                    bCC
                });

                doc.Entities.Add(spline);
            }
        }

        /// <summary>
        /// Mirrors AddLeadIn at the other end: every lead-out begins at the shadow end point.
        /// </summary>
        public void AddLeadOut(Data currData, DxfDocument doc)
        {
            if (currData.LeadOutType == 0) return;
            // Create Line for Lead Out
            if (currData.LeadOutType == Constants.LeadType.PerpLine || currData.LeadOutType == Constants.LeadType.TangentLine)
            {
                // Straight lead types run from the shadow end to LeadOutEnd.
                Line line = new Line(new Vector2(currData.ShadowEndX, currData.ShadowEndY),
                    new Vector2(currData.LeadOutEnd.X, currData.LeadOutEnd.Y));
                doc.Entities.Add(line);
            }
            // Create Spline for Lead Out
            else
            {
                // Curved lead-outs start at ShadowEnd and use all three LeadOutArcBezierPoints,
                // with [2] as the end point.
                Vector3 startPoint = new Vector3(currData.ShadowEndX, currData.ShadowEndY, 0);
                Vector3 firstControlPoint = new Vector3(currData.LeadOutArcBezierPoints[0].X, currData.LeadOutArcBezierPoints[0].Y, 0);
                Vector3 secondControlPoint = new Vector3(currData.LeadOutArcBezierPoints[1].X, currData.LeadOutArcBezierPoints[1].Y, 0);
                Vector3 endPoint = new Vector3(currData.LeadOutArcBezierPoints[2].X, currData.LeadOutArcBezierPoints[2].Y, 0);

                BezierCurveCubic bCC = new BezierCurveCubic(startPoint, firstControlPoint, secondControlPoint, endPoint);

                Spline spline = new Spline(new List<BezierCurveCubic>()
                {
                    bCC
                });

                doc.Entities.Add(spline);
            }
        }

        /// <summary>
        /// Draws a connecting arc around ConnRadCenter that starts at the shadow end. Callers reach
        /// it only when no lead-out is drawn.
        /// </summary>
        public void AddConnRad(Data currData, DxfDocument doc)
        {
            if (currData.ConnRad == 0) return;

            // The tuple from CPandAngleValues is read as a status code in Item1, a radius in Item2
            // and the arc end point in Item3.
            var result = CPandAngleValues(new System.Windows.Point(currData.ShadowEndX, currData.ShadowEndY), currData.ConnRadCenter, currData.ConnRadAng, currData.ConnRadDir);

            // If CP and Angle value succesfully get returned
            double radius = 0; System.Windows.Point arcEndP1 = new System.Windows.Point();
            // Only status 0 draws anything; any other status returns with no entity added. The
            // radius used comes from this result, not from ConnRad.
            if (result.Item1 == 0)
            {
                radius = result.Item2;
                arcEndP1 = result.Item3;
            }
            else return;

            // Both angles are measured from ConnRadCenter: one to the shadow end point and one to
            // the computed arc end point.
            double startArcAng = Geometry.Angle(1, currData.ConnRadCenter, new System.Windows.Point(currData.ShadowEndX, currData.ShadowEndY));
            double endArcAng = Geometry.Angle(1, currData.ConnRadCenter, arcEndP1);
            // Only an exact, case-sensitive "CW" swaps the angles so the counterclockwise DXF
            // sweep follows a clockwise path; any other value is drawn counterclockwise from the
            // shadow end.
            if (currData.ConnRadDir.Equals("CW"))
            {
                Arc lead_CRad = new Arc(new Vector2(currData.ConnRadCenter.X, currData.ConnRadCenter.Y), radius, endArcAng, startArcAng);
                doc.Entities.Add(lead_CRad);
            }
            else
            {
                Arc lead_CRad = new Arc(new Vector2(currData.ConnRadCenter.X, currData.ConnRadCenter.Y), radius, startArcAng, endArcAng);
                doc.Entities.Add(lead_CRad);
            }
        }
        #endregion
    }
}
