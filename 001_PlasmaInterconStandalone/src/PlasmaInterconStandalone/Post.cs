/*
 * Turns an ordered list of Data events into G-code text lines and saves them to a .cnc file. The
 * constructor reads output settings from the view model and then calls ParseData straight away.
 * ParseData walks the events in order: for each one it may add a comment and a block number, then
 * picks a generator by the event's shape type, and that generator appends lines to the shared
 * toWrite buffer. The generators look at neighbouring position events to decide when to emit
 * lift-on (M61) and cutter-off (M62). They also share lastFeedrateOverridePercentage, so an F word
 * is written only when the override changes. WriteToFile must be called afterwards to save the
 * buffer and report the result.
 */
using PlasmaInterconStandalone.MessageBox;
using PlasmaInterconStandalone.ViewModel;
using System.Collections.Generic;
using System.IO;

namespace PlasmaInterconStandalone {
    /// <summary>
    /// The whole G-code program is built during construction, so a Post made with the
    /// three-argument constructor is ready for WriteToFile as soon as it exists.
    /// </summary>
    class Post
    {
        /// <summary>
        /// Output buffer, filled in event order by every generator and written one entry per line
        /// by WriteToFile.
        /// </summary>
        private readonly List<string> toWrite = new List<string>();
        /// <summary>
        /// Events in program order; index positions here are what the generators and
        /// HelperFunctions lookups work with.
        /// </summary>
        private readonly List<Data> data;
        /// <summary>
        /// Output switches: rotAxis adds a rotary word to rapids and lines, commentsEnabled adds
        /// trailing ';' comments and post comments, and imperial picks G20 over G21.
        /// </summary>
        private readonly bool rotAxis,
                              commentsEnabled = true,
                              imperial = true;
        /// <summary>
        /// Both are always overwritten in the main constructor; rotaryLetter is the axis word put
        /// before RotDecDegrees, such as "A45".
        /// </summary>
        private readonly string rotaryLetter = "A",
                                lastFile;
        /// <summary>
        /// Last override percentage written as an F word. Every cutting move compares against it,
        /// so F appears only on a change: with values 100, 50, 50 the first move gets no F, the
        /// second gets F[&lt;FEEDRATE&gt;*0.5] and the third gets none.
        /// </summary>
        private int lastFeedrateOverridePercentage = 100;

        /// <summary>
        /// Settings are exact string compares, so any text other than "Enabled", "Inches" or "Yes"
        /// (including a different case) gives no comments, millimetres or no rotary axis.
        /// </summary>
        public Post(List<Data> passedData, MainViewModel context, string passedLastFile)
        {
            data = passedData;
            lastFile = passedLastFile;
            rotaryLetter = context.RotaryAxisLetter;

            if (!context.CommentGen.Equals("Enabled"))
                commentsEnabled = false;
            if (!context.MachineUnits.Equals("Inches"))
                imperial = false;
            if (context.RotaryAxis.Equals("Yes"))
                rotAxis = true;

            // Generation runs last, after every setting field has been set, because the generators
            // read those fields.
            ParseData();
        }

        /// <summary>
        /// Leaves data unset and the buffer empty; nothing is generated, and WriteToFile reads
        /// data[0].
        /// </summary>
        public Post() { }

        /// <summary>
        /// Walks the events once, in order. For each one it writes the post comment (when enabled
        /// and non-empty) and then the block number, both before the event's own code. Shape types
        /// with no case produce only the comment and block number.
        /// </summary>
        private void ParseData()
        {
            for (int i = 0; i < data.Count; i++)
            {
                if (commentsEnabled && !string.IsNullOrEmpty(data[i].PostComment))
                    InsertPostComment(i);
                InsertEventNum(i);
                switch (data[i].Type) //instead of straight parsing, reads event type for cleaner separation among different code types
                {
                    case Data.Shape.Header:
                        HeaderCode(i);
                    break;
                    case Data.Shape.Rapid:
                        RapidCode(i);
                    break;
                    case Data.Shape.Line:
                        LineCode(i);
                    break;
                    case Data.Shape.Arc:
                        ArcCode(i);
                    break;
                    case Data.Shape.Circ:
                        CircCode(i);
                    break;
                    case Data.Shape.Rect:
                        RectCode(i);
                    break;
                    case Data.Shape.EndProg:
                        EndCode(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Writes the modal setup block: plane, units, absolute positioning and M65. With comments
        /// on and metric units it gives "G17 ; Setup for XY plane", "G21 ; millimeter
        /// measurements", "G90 ; absolute positioning", "M65".
        /// </summary>
        private void HeaderCode(int index)
        {
            if (commentsEnabled)
                toWrite.Add("G17 ; Setup for XY plane");
            else
                toWrite.Add("G17");

            // The four branches cover every mix of the two flags, so exactly one units line is
            // always written.
            if (imperial && commentsEnabled)
                toWrite.Add("G20 ; inch measurements");
            else if (imperial && !commentsEnabled)
                toWrite.Add("G20");
            else if (!imperial && commentsEnabled)
                toWrite.Add("G21 ; millimeter measurements");
            else if (!imperial && !commentsEnabled)
                toWrite.Add("G21");

            if (commentsEnabled)
                toWrite.Add("G90 ; absolute positioning");
            else
                toWrite.Add("G90");

            toWrite.Add("M65");
        }

        /// <summary>
        /// Rapid to the event's shadow end point. The "0.#########" format prints up to nine
        /// decimals and drops trailing zeros, so 2.0 becomes "2" and 1.25 stays "1.25".
        /// </summary>
        private void RapidCode(int index)
        {
            if (rotAxis)
                toWrite.Add("G0 X" + data[index].ShadowEndX.ToString("0.#########") + " Y" + data[index].ShadowEndY.ToString("0.#########") + " " + rotaryLetter + data[index].RotDecDegrees.ToString("0.#########"));
            else
                toWrite.Add("G0 X" + data[index].ShadowEndX.ToString("0.#########") + " Y" + data[index].ShadowEndY.ToString("0.#########"));

            // Resetting to 100 after a rapid means the next cutting move writes F only if its
            // override is not 100.
            lastFeedrateOverridePercentage = 100;
        }

        /// <summary>
        /// Emits a straight cut. In order it writes the lift-on (moving to the lead-in start first
        /// when needed), then the lead-in, the G1, the lead-out and the connecting radius, and
        /// finally the cutter-off when the following position event is a rapid or the program end.
        /// </summary>
        private void LineCode(int index)
        {
            // Neighbouring position events decide whether the torch must be lifted on before the
            // cut and switched off after it.
            Data lastWasPosition = HelperFunctions.GetLastPositionEvent(data, index);
            Data nextWasPosition = HelperFunctions.GetNextPositionEvent(data, index);

            // When the previous position event's Type is the enum's zero value and a lead-in
            // exists, a G0 goes to the lead-in start before M61. When the previous event is a
            // rapid, only M61 is written.
            if (lastWasPosition.Type == 0 && data[index].LeadInType != 0 && data[index].LeadInDistance > 0) //lead in lift on
            {
                toWrite.Add("G0 X" + data[index].LeadInStart.X.ToString("0.#########") + " Y" + data[index].LeadInStart.Y.ToString("0.#########"));
                toWrite.Add("M61");
            }
            else if (lastWasPosition.Type == 0) //else, lift on if start
                toWrite.Add("M61");
            else if (lastWasPosition.Type == Data.Shape.Rapid) //else, lift on for next shape because of rapid
                toWrite.Add("M61");

            // LeadInCode runs after M61 and before the main G1, so the lead-in move ends at the
            // shadow start where the line begins.
            if (data[index].LeadInType != 0 && data[index].LeadInDistance > 0) //if still no lead in, check it and call it
                LeadInCode(index);

                string toAdd = "G1 X" + data[index].ShadowEndX.ToString("0.#########") + " Y" + data[index].ShadowEndY.ToString("0.#########");
                if (rotAxis)
                    toAdd += " " + rotaryLetter + data[index].RotDecDegrees.ToString("0.#########");

                // The override multiplier is percentage / 100, so 75 writes " F[<FEEDRATE>*0.75]"
                // and a return to 100 writes the bare " F[<FEEDRATE>]".
                if (lastFeedrateOverridePercentage != data[index].FeedrateOverridePercentage)
                {
                    lastFeedrateOverridePercentage = data[index].FeedrateOverridePercentage;
                    toAdd += (data[index].FeedrateOverridePercentage == 100) ? " F[<FEEDRATE>]" : " F[<FEEDRATE>*" + ((double)data[index].FeedrateOverridePercentage / 100.0).ToString() +"]";
                }
                toWrite.Add(toAdd);

            // The lead-out is written before the connecting radius here, so its move comes
            // directly after the G1.
            if (data[index].LeadOutType != 0 && data[index].LeadOutDistance > 0) //if lead out enabled, call it
                LeadOutCode(index);

            // ConnRadTo holds an event number, which is turned into a list index. No connecting
            // arc is written when that target event is the program end.
            if (data[index].ConnRad > 0 && data[HelperFunctions.GetIndexFromEventNumber(data,data[index].ConnRadTo)].Type != Data.Shape.EndProg)
                ConnRadCode(index);

            // A later cutting event gets no M62 here, so the torch stays on through connected
            // shapes.
            if (nextWasPosition.Type == Data.Shape.EndProg || nextWasPosition.Type == Data.Shape.Rapid) //if next event is rapid, cutter should be off
                toWrite.Add("M62");
        }
        
        /// <summary>
        /// Emits an arc cut. Marking arcs produce only M64 and no motion. Other arcs follow the
        /// same lift-on, lead-in, cut and cutter-off order as LineCode, except that the connecting
        /// radius comes before the lead-out.
        /// </summary>
        private void ArcCode(int index)
        {
            double xDif, yDif;
            Data lastWasPosition = HelperFunctions.GetLastPositionEvent(data, index);
            Data nextWasPosition = HelperFunctions.GetNextPositionEvent(data, index);

            // This branch writes nothing else, so a marking arc adds no G2/G3, no lead moves and
            // no M61/M62.
            if (data[index].FrameType == Constants.FrameTypes.Marking) //check if event is a marking line
            {
                toWrite.Add("M64");
            }
            else
            {
                // Same lift-on choice as LineCode: a G0 to the lead-in start is written only when
                // the previous position event's Type is the zero value.
                if (lastWasPosition.Type == 0 && data[index].LeadInType != 0 && data[index].LeadInDistance > 0) //lead in active
                {
                    toWrite.Add("G0 X" + data[index].LeadInStart.X.ToString("0.#########") + " Y" + data[index].LeadInStart.Y.ToString("0.#########"));
                    toWrite.Add("M61");
                }
                else if (lastWasPosition.Type == 0) //else, lift on if list index
                    toWrite.Add("M61");
                else if (lastWasPosition.Type == Data.Shape.Rapid) //else, lift on if previous event is rapid
                    toWrite.Add("M61");

                // I/J are the arc centre minus the start point, which is the incremental centre
                // offset that G2/G3 take. For example, a start of (3,1) and a centre of (1,1)
                // gives I-2 J0.
                xDif = (data[index].ShadowStartX - data[index].ArcCentX) * -1.0;
                yDif = (data[index].ShadowStartY - data[index].ArcCentY) * -1.0;

                if (data[index].LeadInType != 0 && data[index].LeadInDistance > 0)//if lead in lift on, call it
                    LeadInCode(index);

                string toAdd;
                // CutDir 0 is written as G2 (clockwise) and any other value as G3.
                if (data[index].CutDir == 0) //arc gcode
                    toAdd = "G2 X" + data[index].ShadowEndX.ToString("0.#########") + " Y" + data[index].ShadowEndY.ToString("0.#########") + " I" + xDif.ToString("0.#########") + " J" + yDif.ToString("0.#########");
                else
                    toAdd = "G3 X" + data[index].ShadowEndX.ToString("0.#########") + " Y" + data[index].ShadowEndY.ToString("0.#########") + " I" + xDif.ToString("0.#########") + " J" + yDif.ToString("0.#########");

                if (lastFeedrateOverridePercentage != data[index].FeedrateOverridePercentage)
                {
                    lastFeedrateOverridePercentage = data[index].FeedrateOverridePercentage;
                    toAdd += (data[index].FeedrateOverridePercentage == 100) ? " F[<FEEDRATE>]" : " F[<FEEDRATE>*" + ((double)data[index].FeedrateOverridePercentage / 100.0).ToString() + "]";
                }
                toWrite.Add(toAdd);

                // The connecting arc starts at this arc's shadow end and ends at the next position
                // event's shadow start; see ConnRadCode.
                if (data[index].ConnRad > 0 && data[HelperFunctions.GetIndexFromEventNumber(data, data[index].ConnRadTo)].Type != Data.Shape.EndProg)
                    ConnRadCode(index);

                if (data[index].LeadOutType != 0 && data[index].LeadOutDistance > 0) //lead out on, call it
                    LeadOutCode(index);

                // The torch is switched off only before a rapid or the program end.
                if (nextWasPosition.Type == Data.Shape.EndProg || nextWasPosition.Type == Data.Shape.Rapid) //if next event rapid, turn the cutter off
                    toWrite.Add("M62");
            }
        }

        /// <summary>
        /// Emits a full circle. Unlike lines and arcs, it moves to its own start point with a G0
        /// whenever the previous position event is not a rapid. It also turns the torch off when
        /// the next event does not begin where the circle ends.
        /// </summary>
        private void CircCode(int index)
        {
            double xDif, yDif;
            Data lastWasPosition = HelperFunctions.GetLastPositionEvent(data, index);
            Data nextWasPosition = HelperFunctions.GetNextPositionEvent(data, index);

            // When the previous event is a rapid, only M61 is written. Otherwise a G0 goes to the
            // lead-in start if a lead-in exists, or else to the circle's shadow start, and then
            // M61.
            if (lastWasPosition.Type != Data.Shape.Rapid) //if last event wasnt a rapid
            {
                if (data[index].LeadInType != 0 && data[index].LeadInDistance > 0) //if leadin lift on
                {
                    toWrite.Add("G0 X" + data[index].LeadInStart.X.ToString("0.#########") + " Y" + data[index].LeadInStart.Y.ToString("0.#########"));
                    toWrite.Add("M61");
                }
                else //else go to start and lift on
                {
                    toWrite.Add("G0 X" + data[index].ShadowStartX.ToString("0.#########") + " Y" + data[index].ShadowStartY.ToString("0.#########"));
                    toWrite.Add("M61");
                }
            }
            else
                toWrite.Add("M61");   //lift on because last event was a rapid
            
            // The offset to the frame centre uses the same centre-minus-start rule as ArcCode.
            // Since G2/G3 end at ShadowEnd, a circle whose end equals its start cuts a full turn.
            xDif = (data[index].ShadowStartX - data[index].CircFrameCentX) * -1.0;
            yDif = (data[index].ShadowStartY - data[index].CircFrameCentY) * -1.0;

            if (data[index].LeadInType != 0 && data[index].LeadInDistance > 0) //if leadin lift on, call it
                LeadInCode(index);

            string toAdd;
            if (data[index].CutDir == 0)
                toAdd = "G2 X" + data[index].ShadowEndX.ToString("0.#########") + " Y" + data[index].ShadowEndY.ToString("0.#########") + " I" + xDif.ToString("0.#########") + " J" + yDif.ToString("0.#########");
            else
                toAdd = "G3 X" + data[index].ShadowEndX.ToString("0.#########") + " Y" + data[index].ShadowEndY.ToString("0.#########") + " I" + xDif.ToString("0.#########") + " J" + yDif.ToString("0.#########");

            if (lastFeedrateOverridePercentage != data[index].FeedrateOverridePercentage)
            {
                lastFeedrateOverridePercentage = data[index].FeedrateOverridePercentage;
                toAdd += (data[index].FeedrateOverridePercentage == 100) ? " F[<FEEDRATE>]" : " F[<FEEDRATE>*" + ((double)data[index].FeedrateOverridePercentage / 100.0).ToString() + "]";
            }
            toWrite.Add(toAdd);

            if (data[index].LeadOutType != 0 && data[index].LeadOutDistance > 0) //if lead out on, call it
                LeadOutCode(index);

            // True when the next position event's StartX/StartY differ from this event's
            // EndX/EndY; these are the unshadowed coordinates, not the Shadow ones.
            bool wasPos = nextWasPosition.StartX != data[index].EndX || nextWasPosition.StartY != data[index].EndY;

            if (nextWasPosition.Type == Data.Shape.EndProg || nextWasPosition.Type == Data.Shape.Rapid || wasPos) //if next event rapid or tie in, lift off
                toWrite.Add("M62");
        }

        /// <summary>
        /// Emits a rectangle as four corner moves from RecCorners, or as four lines with corner
        /// arcs from the Shadow corner arrays when RectFrameCornRad is non-zero. It ends with a G1
        /// to the shadow end. Lift-on and cutter-off follow the same rules as CircCode.
        /// </summary>
        private void RectCode(int index)
        {
            Data lastWasPosition = HelperFunctions.GetLastPositionEvent(data, index);
            Data nextWasPosition = HelperFunctions.GetNextPositionEvent(data, index);
            
            // Same positioning and lift-on rule as CircCode.
            if (lastWasPosition.Type != Data.Shape.Rapid) //if last event wasnt a rapid
            {
                if (data[index].LeadInType != 0 && data[index].LeadInDistance > 0) //if leadin lift on
                {
                    toWrite.Add("G0 X" + data[index].LeadInStart.X.ToString("0.#########") + " Y" + data[index].LeadInStart.Y.ToString("0.#########"));
                    toWrite.Add("M61");
                }
                else                                                               //else go to start and lift on
                {
                    toWrite.Add("G0 X" + data[index].ShadowStartX.ToString("0.#########") + " Y" + data[index].ShadowStartY.ToString("0.#########"));
                    toWrite.Add("M61");
                }
            }
            else
                toWrite.Add("M61");   //lift on because last event was a rapid

            if (data[index].LeadInType != 0 && data[index].LeadInDistance > 0) //if leadin lift on, call it
                LeadInCode(index);

            // The F word is built here once and appended only to the first corner move. If
            // LeadInCode has just written F for this override, toAdd stays empty.
            string toAdd = "";
            
            if (lastFeedrateOverridePercentage != data[index].FeedrateOverridePercentage)
            {
                lastFeedrateOverridePercentage = data[index].FeedrateOverridePercentage;
                toAdd += (data[index].FeedrateOverridePercentage == 100) ? " F[<FEEDRATE>]" : " F[<FEEDRATE>*" + ((double)data[index].FeedrateOverridePercentage / 100.0).ToString() + "]";
            }

            // CutDir 0 visits corners in the order 2, 3, 0, 1. The reverse direction uses 1, 0, 3,
            // 2 and turns the corner arcs with G3 instead of G2.
            if (data[index].CutDir == 0) //normal rect GCode
            {
                if (data[index].RectFrameCornRad == 0) //draw normal rect corners
                {
                    toWrite.Add("G1 X" + data[index].RecCorners[2].X.ToString("0.#########") + " Y" + data[index].RecCorners[2].Y.ToString("0.#########") + toAdd);
                    toWrite.Add("G1 X" + data[index].RecCorners[3].X.ToString("0.#########") + " Y" + data[index].RecCorners[3].Y.ToString("0.#########"));
                    toWrite.Add("G1 X" + data[index].RecCorners[0].X.ToString("0.#########") + " Y" + data[index].RecCorners[0].Y.ToString("0.#########"));
                    toWrite.Add("G1 X" + data[index].RecCorners[1].X.ToString("0.#########") + " Y" + data[index].RecCorners[1].Y.ToString("0.#########"));
                }
                else //draw rounder corners
                {
                    double[] circIJ = new double[ 4];
                    double[] circIJ2 = new double[4];
                    for (int i = 0; i < 4; i++)
                    {
                        circIJ[i] = data[index].ShadowRecCornersCent[i].X - data[index].ShadowRecCornersStart[i].X;
                        circIJ2[i] = data[index].ShadowRecCornersCent[i].Y - data[index].ShadowRecCornersStart[i].Y;
                    }

                    // Each corner is a G1 to where the rounding starts, followed by an arc to
                    // where it ends, so the straight sides join through the corner arcs.
                    toWrite.Add("G1 X" + data[index].ShadowRecCornersStart[2].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersStart[2].Y.ToString("0.#########") + toAdd);
                    toWrite.Add("G2 X" + data[index].ShadowRecCornersEnd[2].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersEnd[2].Y.ToString("0.#########") + " I" + circIJ[2].ToString("0.#########") + " J" + circIJ2[2].ToString("0.#########"));
                    toWrite.Add("G1 X" + data[index].ShadowRecCornersStart[3].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersStart[3].Y.ToString("0.#########"));
                    toWrite.Add("G2 X" + data[index].ShadowRecCornersEnd[3].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersEnd[3].Y.ToString("0.#########") + " I" + circIJ[3].ToString("0.#########") + " J" + circIJ2[3].ToString("0.#########"));
                    toWrite.Add("G1 X" + data[index].ShadowRecCornersStart[0].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersStart[0].Y.ToString("0.#########"));
                    toWrite.Add("G2 X" + data[index].ShadowRecCornersEnd[0].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersEnd[0].Y.ToString("0.#########") + " I" + circIJ[0].ToString("0.#########") + " J" + circIJ2[0].ToString("0.#########"));
                    toWrite.Add("G1 X" + data[index].ShadowRecCornersStart[1].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersStart[1].Y.ToString("0.#########"));
                    toWrite.Add("G2 X" + data[index].ShadowRecCornersEnd[1].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersEnd[1].Y.ToString("0.#########") + " I" + circIJ[1].ToString("0.#########") + " J" + circIJ2[1].ToString("0.#########"));
                }
            }
            else //reverse direction
            {
                // Mirror of the forward path: the same corner data is used in reverse order, so
                // the outline is cut the other way round.
                if (data[index].RectFrameCornRad == 0) //draw normal rect corners
                {
                    toWrite.Add("G1 X" + data[index].RecCorners[1].X.ToString("0.#########") + " Y" + data[index].RecCorners[1].Y.ToString("0.#########") + toAdd);
                    toWrite.Add("G1 X" + data[index].RecCorners[0].X.ToString("0.#########") + " Y" + data[index].RecCorners[0].Y.ToString("0.#########"));
                    toWrite.Add("G1 X" + data[index].RecCorners[3].X.ToString("0.#########") + " Y" + data[index].RecCorners[3].Y.ToString("0.#########"));
                    toWrite.Add("G1 X" + data[index].RecCorners[2].X.ToString("0.#########") + " Y" + data[index].RecCorners[2].Y.ToString("0.#########"));
                }
                else //draw rounder corners
                {
                    double[] circIJ = new double[4];
                    double[] circIJ2 = new double[4];
                    for (int i = 0; i < 4; i++)
                    {
                        circIJ[i] = data[index].ShadowRecCornersCent[i].X - data[index].ShadowRecCornersStart[i].X;
                        circIJ2[i] = data[index].ShadowRecCornersCent[i].Y - data[index].ShadowRecCornersStart[i].Y;
                    }

                    toWrite.Add("G1 X" + data[index].ShadowRecCornersStart[1].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersStart[1].Y.ToString("0.#########") + toAdd);
                    toWrite.Add("G3 X" + data[index].ShadowRecCornersEnd[1].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersEnd[1].Y.ToString("0.#########") + " I" + circIJ[1].ToString("0.#########") + " J" + circIJ2[1].ToString("0.#########"));
                    toWrite.Add("G1 X" + data[index].ShadowRecCornersStart[0].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersStart[0].Y.ToString("0.#########"));
                    toWrite.Add("G3 X" + data[index].ShadowRecCornersEnd[0].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersEnd[0].Y.ToString("0.#########") + " I" + circIJ[0].ToString("0.#########") + " J" + circIJ2[0].ToString("0.#########"));
                    toWrite.Add("G1 X" + data[index].ShadowRecCornersStart[3].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersStart[3].Y.ToString("0.#########"));
                    toWrite.Add("G3 X" + data[index].ShadowRecCornersEnd[3].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersEnd[3].Y.ToString("0.#########") + " I" + circIJ[3].ToString("0.#########") + " J" + circIJ2[3].ToString("0.#########"));
                    toWrite.Add("G1 X" + data[index].ShadowRecCornersStart[2].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersStart[2].Y.ToString("0.#########"));
                    toWrite.Add("G3 X" + data[index].ShadowRecCornersEnd[2].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersEnd[2].Y.ToString("0.#########") + " I" + circIJ[2].ToString("0.#########") + " J" + circIJ2[2].ToString("0.#########"));
                }
            }

            // Closing move from the last corner to the rectangle's shadow end point, written after
            // both corner styles.
            toWrite.Add("G1 X" + data[index].ShadowEndX.ToString("0.#########") + " Y" + data[index].ShadowEndY.ToString("0.#########"));

            if (data[index].LeadOutType != 0 && data[index].LeadOutDistance > 0) //if lead out on, call it
                LeadOutCode(index);

            // Same test as wasPos in CircCode: the torch is turned off when the next position
            // event does not start at this rectangle's end.
            bool tieIn = nextWasPosition.StartX != data[index].EndX || nextWasPosition.StartY != data[index].EndY;

            if (nextWasPosition.Type == Data.Shape.EndProg || nextWasPosition.Type == Data.Shape.Rapid || tieIn) //if next event rapid or tie in, lift off
                toWrite.Add("M62");
        }

        /// <summary>
        /// The program end writes only M30; any cutter-off before it comes from the preceding
        /// cutting event.
        /// </summary>
        private void EndCode(int index)
        {
            toWrite.Add("M30");
        }

        /// <summary>
        /// Writes the lead-in move that ends at the event's shadow start, either as an arc (G2 when
        /// LeadInDir is 0, G3 otherwise) or as a straight G1 for tangent and perpendicular leads.
        /// Other lead types write nothing, but they can still update the feed-rate tracker.
        /// </summary>
        private void LeadInCode(int index)
        {
            string toAdd = "";

            // Because this runs before the main cut, an override change puts F on the lead-in, and
            // the following cut sees no change.
            if (lastFeedrateOverridePercentage != data[index].FeedrateOverridePercentage)
            {
                lastFeedrateOverridePercentage = data[index].FeedrateOverridePercentage;
                toAdd += (data[index].FeedrateOverridePercentage == 100) ? " F[<FEEDRATE>]" : " F[<FEEDRATE>*" + ((double)data[index].FeedrateOverridePercentage / 100.0).ToString() + "]";
            }

            if (data[index].LeadInType == Constants.LeadType.Arc) //arc lead in code generated
            {
                // The centre offset is measured from LeadInStart, where the tool sits after the G0
                // written by the caller.
                double xDif = (data[index].LeadInStart.X - data[index].LeadInCent.X) * -1.0;
                double yDif = (data[index].LeadInStart.Y - data[index].LeadInCent.Y) * -1.0;

                if (data[index].LeadInDir == 0) //cw
                    toWrite.Add("G2 X" + data[index].ShadowStartX.ToString("0.#########") + " Y" + data[index].ShadowStartY.ToString("0.#########") + " I" + xDif.ToString("0.#########") + " J" + yDif.ToString("0.#########")+toAdd);
                else //ccw
                    toWrite.Add("G3 X" + data[index].ShadowStartX.ToString("0.#########") + " Y" + data[index].ShadowStartY.ToString("0.#########") + " I" + xDif.ToString("0.#########") + " J" + yDif.ToString("0.#########")+toAdd);
            }
            else if (data[index].LeadInType == Constants.LeadType.TangentLine || data[index].LeadInType == Constants.LeadType.PerpLine)//intertangent and normal type straight leads
            {
                // Tangent and perpendicular leads differ only in where LeadInStart was placed, so
                // both become a single G1 to the shadow start.
                toWrite.Add("G1 X" + data[index].ShadowStartX.ToString("0.#########") + " Y" + data[index].ShadowStartY.ToString("0.#########")+toAdd);
            }
        }

        /// <summary>
        /// Writes the lead-out that leaves the event's shadow end for LeadOutEnd, as an arc or a
        /// straight line, using the same direction and feed-rate rules as LeadInCode.
        /// </summary>
        private void LeadOutCode(int index)
        {
            string toAdd = "";

            if (lastFeedrateOverridePercentage != data[index].FeedrateOverridePercentage)
            {
                lastFeedrateOverridePercentage = data[index].FeedrateOverridePercentage;
                toAdd += (data[index].FeedrateOverridePercentage == 100) ? " F[<FEEDRATE>]" : " F[<FEEDRATE>*" + ((double)data[index].FeedrateOverridePercentage / 100.0).ToString() + "]";
            }

            if (data[index].LeadOutType == Constants.LeadType.Arc)//arc code for lead out
            {
                // Offsets are taken from the shadow end, the tool position after the main cut, to
                // the lead-out centre.
                double xDif = (data[index].ShadowEndX - data[index].LeadOutCent.X) * -1.0;
                double yDif = (data[index].ShadowEndY - data[index].LeadOutCent.Y) * -1.0;

                if (data[index].LeadOutDir == 0)
                    toWrite.Add("G2 X" + data[index].LeadOutEnd.X.ToString("0.#########") + " Y" + data[index].LeadOutEnd.Y.ToString("0.#########") + " I" + xDif.ToString("0.#########") + " J" + yDif.ToString("0.#########") + toAdd);
                else
                    toWrite.Add("G3 X" + data[index].LeadOutEnd.X.ToString("0.#########") + " Y" + data[index].LeadOutEnd.Y.ToString("0.#########") + " I" + xDif.ToString("0.#########") + " J" + yDif.ToString("0.#########") + toAdd);
            }
            else if (data[index].LeadOutType == Constants.LeadType.TangentLine || data[index].LeadOutType == Constants.LeadType.PerpLine) //normal type and intertangent type for straight code
            {
                // Straight lead-outs of either kind become a single G1 to LeadOutEnd.
                toWrite.Add("G1 X" + data[index].LeadOutEnd.X.ToString("0.#########") + " Y" + data[index].LeadOutEnd.Y.ToString("0.#########") + toAdd);
            }
        }

        /// <summary>
        /// Writes the arc that joins this event's shadow end to the next position event's shadow
        /// start around ConnRadCenter. Callers call it only when ConnRad is positive and the
        /// ConnRadTo target is not the program end.
        /// </summary>
        private void ConnRadCode(int index)
        {
            double xDif = (data[index].ShadowEndX - data[index].ConnRadCenter.X) * -1.0;
            double yDif = (data[index].ShadowEndY - data[index].ConnRadCenter.Y) * -1.0;

            // The end point comes from the next position event in the list, not from the ConnRadTo
            // event looked up by the caller.
            Data nextData = HelperFunctions.GetNextPositionEvent(data,index);
            string toAdd = "";

            if (lastFeedrateOverridePercentage != data[index].FeedrateOverridePercentage)
            {
                lastFeedrateOverridePercentage = data[index].FeedrateOverridePercentage;
                toAdd += (data[index].FeedrateOverridePercentage == 100) ? " F[<FEEDRATE>]" : " F[<FEEDRATE>*" + ((double)data[index].FeedrateOverridePercentage / 100.0).ToString() + "]";
            }

            // Only the exact text "CW" gives G2; any other ConnRadDir value gives G3.
            if (data[index].ConnRadDir.Equals("CW"))
                toWrite.Add("G2 X" + nextData.ShadowStartX.ToString("0.#########") + " Y" + nextData.ShadowStartY.ToString("0.#########") + " I" + xDif.ToString("0.#########") + " J" + yDif.ToString("0.#########")+toAdd);
            else
                toWrite.Add("G3 X" + nextData.ShadowStartX.ToString("0.#########") + " Y" + nextData.ShadowStartY.ToString("0.#########") + " I" + xDif.ToString("0.#########") + " J" + yDif.ToString("0.#########")+toAdd);
        }

        /// <summary>
        /// Saves the buffer to ncfiles\&lt;name&gt;.cnc under the working directory. The name is
        /// the first event's FileName with its last four characters removed, so "bracket.dxf"
        /// becomes "ncfiles\bracket.cnc". It then shows the full path and a success message.
        /// </summary>
        public void WriteToFile()
        {
            DirectoryInfo di = new DirectoryInfo("ncfiles");
            // Create does nothing if the folder already exists, so repeated saves do not fail
            // here.
            di.Create();
            // Substring needs FileName to be at least four characters long, and this runs before
            // the try, so a shorter name throws out of the method.
            string path = "ncfiles\\" + data[0].FileName.Substring(0, data[0].FileName.Length - 4) + ".cnc";

            try
            {
                // WriteAllLines creates the file or replaces an existing one, writing one buffer
                // entry per line.
                File.WriteAllLines(path, toWrite);
                RYOMessageBox infoBox = new RYOMessageBox("File saved to " + di.FullName + "\\" + data[0].FileName.Substring(0, data[0].FileName.Length - 4) + ".cnc", RYOMessageBox.MessageType.Ok);
                infoBox.ShowDialog();
                RYOMessageBox boxDone = new RYOMessageBox("G-Code Generated Successfully", RYOMessageBox.MessageType.Ok);
                boxDone.ShowDialog();
            }
            catch
            {
                // Any exception from the write or from the dialogs ends here and shows only a
                // generic message.
                RYOMessageBox infoBox = new RYOMessageBox("An Error Occured", RYOMessageBox.MessageType.Ok);
                infoBox.ShowDialog();
            }
        }

        /// <summary>
        /// Writes a block number only where the event number changes. Index 0 always gets "N0001",
        /// whatever its EventNumber. Later numbers are zero-padded to four digits, so 7 becomes
        /// "N0007" and 12345 stays "N12345".
        /// </summary>
        private void InsertEventNum(int index)
        {
            if (index == 0) //no need for n0000, so do here
            {
                toWrite.Add("N0001");
                return;
            }

            // Consecutive entries sharing an EventNumber belong to the same block, so only the
            // first of them gets the N line.
            if (data[index - 1].EventNumber != data[index].EventNumber)
            {
                string toAdd = "N" + data[index].EventNumber.ToString().PadLeft(4, '0');
                toWrite.Add(toAdd);
            }
        }

        /// <summary>
        /// ParseData calls this only when comments are enabled and the entry's PostComment is
        /// non-empty, so the job header appears only if the first event has a post comment.
        /// </summary>
        private void InsertPostComment(int index)
        {
            // At index 0 the header block replaces the first event's own PostComment text, which
            // is not written.
            if (index == 0) //if first event, add header comment
            {
                toWrite.Add("; ICP_PATH = " + lastFile);
                toWrite.Add("; --- Header --- ");
                toWrite.Add("; CNC code generated by Plasma Intercon");
                toWrite.Add("; Description: " + data[index].JobName);
                toWrite.Add("; Programmer: " + data[index].ProgrammerName);
                toWrite.Add("; Date: " + data[index].DateCreated);
            }
            else //else, just add the post comment
                toWrite.Add("; " + data[index].PostComment);
        }

    }
}
