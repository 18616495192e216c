/*
 * Saves and loads a cutting program as a binary stream, held as a list of Data events whose first
 * entry is the program header and whose last entry ends the program and carries a skip list.
 * BuildICP writes a tag, four version bytes, the header strings and counters, and then hands each
 * event to Build_General. Build_General writes the fields every event shares and then calls a
 * shape-specific writer chosen by Type, recursing for over-cut events and for the sub-events of
 * container shapes. LoadICP reverses this through Populate_General and the matching Populate_
 * methods, which read fields in exactly the writers' order and use the file's version to skip,
 * convert or default fields that older files lack. The static MainWindow.outdatedFileNeedsHelp
 * flag links the readers to LoadICP: readers set it for files without start and end UIDs, and
 * LoadICP then rebuilds those UIDs once every event is loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// Records carry no field tags and no per-record length, so each Build_ method and its
    /// Populate_ counterpart must agree byte for byte. A new field has to be written in the writer,
    /// read in the reader behind a version test newer than the last released version, and matched
    /// by raising the version bytes that BuildICP writes.
    /// </summary>
    static class LoadSave
    {
        // SAVE ICP
        public static void BuildICP(BinaryWriter writer, List<Data> data)
        {
            // Expects data to hold at least a header entry first and an end-of-program entry last,
            // the shape LoadICP produces. The four tag characters, newline included, are written
            // with no length prefix; LoadICP reads exactly four characters back and rejects the
            // stream unless they match.
            writer.Write("ICP\n".ToCharArray());
            // LoadICP reads these four bytes in order as major, minor, build and revision. Every
            // reader test of the form newer than 0.0.0.N with N below the last byte is therefore
            // true for files saved here, so all the newer fields are read back.
            writer.Write(new byte[] { 0x00, 0x00, 0x00, 0x12 }); // Assemble version number v0.0.0.18

            // The header fields come from the list as passed in, before group expansion below
            // replaces the local reference.
            Data firstEvent = data.First(); // header
            // Each string is stored as a UInt16 character count followed by its characters;
            // ReadChars on the load side reads that many characters, so the count has to be in
            // characters rather than bytes. FileName is written without a null check and must be
            // set, while the optional strings below write a zero count when null or empty.
            writer.Write((UInt16)firstEvent.FileName.Length);
            writer.Write(firstEvent.FileName.ToCharArray());
            // A null or empty job name becomes a zero count with no characters after it; LoadICP
            // then leaves JobName unassigned instead of setting an empty string.
            if (!String.IsNullOrEmpty(firstEvent.JobName))
            {
                writer.Write((UInt16)firstEvent.JobName.Length);
                writer.Write(firstEvent.JobName.ToCharArray());
            }
            else
            {
                writer.Write((UInt16)0);
            }
            if (!String.IsNullOrEmpty(firstEvent.ProgrammerName))
            {
                writer.Write((UInt16)firstEvent.ProgrammerName.Length);
                writer.Write(firstEvent.ProgrammerName.ToCharArray());
            }
            else
            {
                writer.Write((UInt16)0);
            }
            if (!String.IsNullOrEmpty(firstEvent.ProgramDescription))
            {
                writer.Write((UInt16)firstEvent.ProgramDescription.Length);
                writer.Write(firstEvent.ProgramDescription.ToCharArray());
            }
            else
            {
                writer.Write((UInt16)0);
            }
            if (!String.IsNullOrEmpty(firstEvent.DateCreated))
            {
                writer.Write((UInt16)firstEvent.DateCreated.Length);
                writer.Write(firstEvent.DateCreated.ToCharArray());
            }
            else
            {
                writer.Write((UInt16)0);
            }
            // The three Int32 counters follow the strings in this order, and LoadICP assigns them
            // to the header in the same order.
            writer.Write(firstEvent.MaxGroupNumber);
            writer.Write(firstEvent.MaxUID);
            writer.Write(firstEvent.UID);
 
            // Groups are expanded before the count is taken, so the count and the records written
            // describe the list that ExpandAllGroups returns rather than the one passed in.
            data = HelperFunctions.ExpandAllGroups(data);

            // Header and end entries are left out of the count: for a list of five entries this
            // writes 3, and the loop below writes the entries at indexes 1 to 3.
            writer.Write((UInt32)(data.Count - 2));
            // A single byte of value 1 follows the count; LoadICP reads it and discards it.
            writer.Write((byte)1);

            for (int i = 1; i < data.Count - 1; i++)
            {
                Build_General(data[i], writer);
            }

            Data lastEvent = data.Last(); // end of program
            writer.Write((UInt32)lastEvent.SkipEventList.Count); // this allows the List<int> variable to expand
            for (int i = 0; i < lastEvent.SkipEventList.Count; i++)
            {
                writer.Write(lastEvent.SkipEventList[i]);
            }

            // Pushes buffered bytes to the underlying stream; the writer is left open for the
            // caller to close.
            writer.Flush();
        }
        /// <summary>
        /// Writes one event record: the fields common to every shape, then an optional nested
        /// over-cut record, then the block chosen by Type. Type comes first because
        /// Populate_General needs it to know which block follows. This method is called recursively
        /// for over-cut events and for the sub-events of repeat, rotate, mirror, nest and
        /// unmodifiable events, so nesting depth is limited only by the data.
        /// </summary>
        public static void Build_General(Data currData, BinaryWriter writer)
        {
            // Type, event number and parent type are each stored as a UInt32 and cast back to the
            // enum and int types on load.
            writer.Write((uint)currData.Type);
            writer.Write((uint)currData.EventNumber);
            writer.Write((uint)currData.ParentType);
            // Eight doubles follow: start point, end point, then shadow end and shadow start, in
            // that order; the reader assigns them in the same order.
            writer.Write((Double)currData.StartX);
            writer.Write((Double)currData.StartY);
            writer.Write((Double)currData.EndX);
            writer.Write((Double)currData.EndY);
            writer.Write((Double)currData.ShadowEndX);
            writer.Write((Double)currData.ShadowEndY);
            writer.Write((Double)currData.ShadowStartX);
            writer.Write((Double)currData.ShadowStartY);
            writer.Write(currData.GroupNumber);
            writer.Write(currData.UID);
            // SkipEvent is stored as a one-byte boolean.
            writer.Write((Boolean)currData.SkipEvent);
            // Post comments use the same UInt16 character count convention as the header strings,
            // with zero meaning no comment.
            if (!String.IsNullOrEmpty(currData.PostComment))
            {
                writer.Write((UInt16)currData.PostComment.Length);
                writer.Write(currData.PostComment.ToCharArray());
            }
            else
            {
                writer.Write((UInt16)0);
            }
            // The point count is stored in one byte, so the list must hold at most 255 points for
            // the reader to consume the same number of coordinate pairs that follow.
            writer.Write((byte)currData.ConnRadBezierPoints.Count);
            foreach (Point p in currData.ConnRadBezierPoints)
            {
                writer.Write((Double)p.X);
                writer.Write((Double)p.Y);
            }
            // Distance and UID are always written here; the reader only expects them in files
            // newer than 0.0.0.17.
            writer.Write((Double)currData.OverCutDistance);
            writer.Write(currData.OverCutEventUID);
            // A positive distance signals that a complete nested event record follows at once,
            // before this event's own shape block, so OverCutEvent must be non-null then. The
            // reader makes the same test, so a zero or negative distance writes and expects
            // nothing more.
            if (currData.OverCutDistance > 0) Build_General(currData.OverCutEvent, writer);

            // Build specific primitive data
            switch (currData.Type)
            {
                // Drawable shapes add the lead-in and lead-out block after their own data, while
                // the container shapes have none. Types outside this switch, such as the header
                // and end-of-program shapes, write nothing after the common fields.
                case Data.Shape.Rapid:
                    Build_Rapid_Data(currData, writer);
                    break;
                case Data.Shape.Line:
                    Build_Line_Data(currData, writer);
                    Build_Lead_In_Out_Fields(currData, writer);
                    break;
                case Data.Shape.Arc:
                    Build_Arc_Data(currData, writer);
                    Build_Lead_In_Out_Fields(currData, writer);
                    break;
                case Data.Shape.Circ:
                    Build_Circ_Data(currData, writer);
                    Build_Lead_In_Out_Fields(currData, writer);
                    break;
                case Data.Shape.Rect:
                    Build_Rect_Data(currData, writer);
                    Build_Lead_In_Out_Fields(currData, writer);
                    break;
                // Group and group-end markers share one layout: name, application value, then the
                // lead block.
                case Data.Shape.Group:
                case Data.Shape.GroupEnd:
                    Build_Group_Data(currData, writer);
                    Build_Lead_In_Out_Fields(currData, writer);
                    break;
                case Data.Shape.Repeat:
                    Build_Repeat_Data(currData, writer);
                    break;
                case Data.Shape.Rotate:
                    Build_Rotate_Data(currData, writer);
                    break;
                case Data.Shape.Mirror:
                    Build_Mirror_Data(currData, writer);
                    break;
                case Data.Shape.Nest:
                    Build_Nest_Data(currData, writer);
                    break;
                case Data.Shape.Bezier:
                    Build_Bezier_Data(currData, writer);
                    Build_Lead_In_Out_Fields(currData, writer);
                    break;
                case Data.Shape.Unmodifiable:
                    Build_Unmodifiable_Data(currData, writer);
                    Build_Lead_In_Out_Fields(currData, writer);
                    break;
            }
        }
        /// <summary>
        /// Writes lead-in, lead-out, kerf side and feedrate override. Lead-in type and direction
        /// are stored as UInt32 enum values, whereas the lead-out type becomes a byte code (None 0,
        /// Arc 1, TangentLine 2, PerpLine 3) and its direction an sbyte (CCW -1, CW 1), the same
        /// codes Populate_Lead_In_Out_Fields decodes.
        /// </summary>
        public static void Build_Lead_In_Out_Fields(Data currData, BinaryWriter writer)
        {
            writer.Write((uint)currData.LeadInType);
            writer.Write(currData.LeadInStart.X);
            writer.Write(currData.LeadInStart.Y);
            writer.Write(currData.LeadInDistance);
            writer.Write(currData.LeadInAngle);
            writer.Write((uint)currData.LeadInDir);
            // Arc lead-ins add a center point and a byte-counted list of control points; other
            // lead-in types write nothing here, and the reader makes the same choice from the type
            // it has just read.
            if (currData.LeadInType == Constants.LeadType.Arc)
            {
                writer.Write(currData.LeadInCent.X);
                writer.Write(currData.LeadInCent.Y);
                writer.Write((byte)currData.LeadInArcBezierPoints.Count);
                foreach (Point p in currData.LeadInArcBezierPoints)
                {
                    writer.Write((Double)p.X);
                    writer.Write((Double)p.Y);
                }
            }

            if(currData.LeadOutType == Constants.LeadType.None)
            {
                writer.Write((byte)0);
            }
            else if(currData.LeadOutType == Constants.LeadType.Arc)
            {
                writer.Write((byte)1);
            }
            else if (currData.LeadOutType == Constants.LeadType.TangentLine)
            {
                writer.Write((byte)2);
            }
            else if(currData.LeadOutType == Constants.LeadType.PerpLine)
            {
                writer.Write((byte)3);
            }

            // End point, distance and angle are written for every lead-out type, None included, so
            // the reader always consumes them.
            writer.Write(currData.LeadOutEnd.X);
            writer.Write(currData.LeadOutEnd.Y);
            writer.Write(currData.LeadOutDistance);
            writer.Write(currData.LeadOutAngle);
            if (currData.LeadOutDir == Constants.Direction.CCW)
            {
                writer.Write((SByte)(-1));
            }
            else if (currData.LeadOutDir == Constants.Direction.CW)
            {
                writer.Write((SByte)(1));
            }
            if (currData.LeadOutType == Constants.LeadType.Arc)
            {
                writer.Write(currData.LeadOutCent.X);
                writer.Write(currData.LeadOutCent.Y);
                writer.Write((byte)currData.LeadOutArcBezierPoints.Count);
                foreach (Point p in currData.LeadOutArcBezierPoints)
                {
                    writer.Write((Double)p.X);
                    writer.Write((Double)p.Y);
                }
            }

            // KerfOff is a string; Left, Center and Right are stored as -1, 0 and 1, and the
            // reader maps them back to the same three strings.
            if (currData.KerfOff=="Left")
            {
                writer.Write((SByte)(-1));
            }
            else if (currData.KerfOff == "Center")
            {
                writer.Write((SByte)(0));
            }
            else if (currData.KerfOff == "Right")
            {
                writer.Write((SByte)(1));
            }
            writer.Write(currData.FeedrateOverridePercentage);
        }
        public static void Build_Rapid_Data(Data currData, BinaryWriter writer)
        {
            writer.Write((Double)currData.Angle);
            writer.Write((Double)currData.Length);
            writer.Write((Double)currData.RotDegrees);
            writer.Write((Double)currData.RotMinutes);
            writer.Write((Double)currData.RotSeconds);
            writer.Write((Double)currData.RotDecDegrees);
            writer.Write((Double)currData.IncrementX);
            writer.Write((Double)currData.IncrementY);
            writer.Write((Double)currData.IncrementA);
        }
        /// <summary>
        /// Straight cuts store angle and length, the connecting-radius size, angle and center, its
        /// direction, rotation values, increments and the ConnRadTo fields. The direction string
        /// CCW becomes -1 and CW becomes 1, the same sbyte codes used for cut directions.
        /// </summary>
        public static void Build_Line_Data(Data currData, BinaryWriter writer)
        {
            writer.Write((Double)currData.Angle);
            writer.Write((Double)currData.Length);
            writer.Write((Double)currData.ConnRad);
            writer.Write((Double)currData.ConnRadAng);
            writer.Write((Double)currData.ConnRadCenter.X);
            writer.Write((Double)currData.ConnRadCenter.Y);
            if (currData.ConnRadDir == "CCW")
            {
                writer.Write((SByte)(-1));
            }
            else if (currData.ConnRadDir == "CW")
            {
                writer.Write((SByte)(1));
            }
            writer.Write((Double)currData.RotDegrees);
            writer.Write((Double)currData.RotMinutes);
            writer.Write((Double)currData.RotSeconds);
            writer.Write((Double)currData.RotDecDegrees);
            writer.Write((Double)currData.IncrementX);
            writer.Write((Double)currData.IncrementY);
            writer.Write((Double)currData.IncrementA);
            // Added version 0.0.0.13
            writer.Write((Int32)currData.ConnRadTo);
            // ConnRadTo precedes this end point as an Int32; the reader takes all three values
            // only from files newer than 0.0.0.13.
            writer.Write((Double)currData.ConnRadEnd.X);
            writer.Write((Double)currData.ConnRadEnd.Y);

        }
        /// <summary>
        /// Arc layout: arc type, midpoint, center, angle and radius, cut direction, the
        /// connecting-radius block, the ArcAngleLess flag, the arc's byte-counted control points,
        /// six increment values and finally the ConnRadTo fields, read back in this order by
        /// Populate_Arc_Data.
        /// </summary>
        public static void Build_Arc_Data(Data currData, BinaryWriter writer)
        {
            writer.Write((uint)currData.ArcType);
            writer.Write((Double)currData.ArcMidX);
            writer.Write((Double)currData.ArcMidY);
            writer.Write((Double)currData.ArcCentX);
            writer.Write((Double)currData.ArcCentY);
            writer.Write((Double)currData.ArcAngle);
            writer.Write((Double)currData.ArcRad);
            if (currData.CutDir == Constants.Direction.CCW)
            {
                writer.Write((SByte)(-1));
            }
            else if (currData.CutDir == Constants.Direction.CW)
            {
                writer.Write((SByte)(1));
            }
            writer.Write((Double)currData.ConnRad);
            writer.Write((Double)currData.ConnRadAng);
            writer.Write((Double)currData.ConnRadCenter.X);
            writer.Write((Double)currData.ConnRadCenter.Y);
            if (currData.ConnRadDir == "CCW")
            {
                writer.Write((SByte)(-1));
            }
            else if (currData.ConnRadDir == "CW")
            {
                writer.Write((SByte)(1));
            }
            // ArcAngleLess holds the strings YES or NO and is stored as a boolean; on load true
            // gives YES and false gives NO.
            if (currData.ArcAngleLess == "YES")
            {
                writer.Write((Boolean)true);
            }
            else if (currData.ArcAngleLess == "NO")
            {
                writer.Write((Boolean)false);
            }
            // The same one-byte count limit applies: at most 255 control points can be
            // round-tripped.
            writer.Write((byte)currData.EventBezierPoints.Count);
            foreach (Point p in currData.EventBezierPoints)
            {
                writer.Write((Double)p.X);
                writer.Write((Double)p.Y);
            }
            writer.Write((Double)currData.IncrementX);
            writer.Write((Double)currData.IncrementY);
            writer.Write((Double)currData.IncrementCentX);
            writer.Write((Double)currData.IncrementCentY);
            writer.Write((Double)currData.IncrementMidX);
            writer.Write((Double)currData.IncrementMidY);
            // Added version 0.0.0.13
            writer.Write((Int32)currData.ConnRadTo);
            writer.Write((Double)currData.ConnRadEnd.X);
            writer.Write((Double)currData.ConnRadEnd.Y);
        }
        public static void Build_Circ_Data(Data currData, BinaryWriter writer)
        {
            writer.Write((uint)currData.FrameType);
            writer.Write((Double)currData.CircFrameCentX);
            writer.Write((Double)currData.CircFrameCentY);
            writer.Write((Double)currData.CircFrameDia);
            if (currData.CutDir == Constants.Direction.CCW)
            {
                writer.Write((SByte)(-1));
            }
            else if (currData.CutDir == Constants.Direction.CW)
            {
                writer.Write((SByte)(1));
            }
            writer.Write((byte)currData.EventBezierPoints.Count);
            foreach (Point p in currData.EventBezierPoints)
            {
                writer.Write((Double)p.X);
                writer.Write((Double)p.Y);
            }
            writer.Write((Double)currData.IncrementCentX);
            writer.Write((Double)currData.IncrementCentY);
        }
        /// <summary>
        /// Rectangle frames store the frame geometry and cut direction, four fixed point arrays,
        /// four counted control-point lists, then position type and center increments.
        /// </summary>
        public static void Build_Rect_Data(Data currData, BinaryWriter writer)
        {
            writer.Write((uint)currData.FrameType);
            writer.Write((Double)currData.RectFrameCentX);
            writer.Write((Double)currData.RectFrameCentY);
            writer.Write((Double)currData.RectFrameLength);
            writer.Write((Double)currData.RectFrameWidth);
            writer.Write((Double)currData.RectFrameCornRad);
            if (currData.CutDir == Constants.Direction.CCW)
            {
                writer.Write((SByte)(-1));
            }
            else if (currData.CutDir == Constants.Direction.CW)
            {
                writer.Write((SByte)(1));
            }
            // Point array of rounded corner points (rotated)
            foreach (Point p in currData.RecCorners)
            {
                // These four arrays are written without a count, and the reader loops exactly four
                // times for each, so each array must hold four points for the following fields to
                // line up.
                writer.Write((Double)p.X);
                writer.Write((Double)p.Y);
            }
            // Point array of rounded corner start points
            foreach (Point p in currData.ShadowRecCornersStart)
            {
                writer.Write((Double)p.X);
                writer.Write((Double)p.Y);
            }
            // Point array of rounded corner end points
            foreach (Point p in currData.ShadowRecCornersEnd)
            {
                writer.Write((Double)p.X);
                writer.Write((Double)p.Y);
            }
            // Point array of rounded corner center points
            foreach (Point p in currData.ShadowRecCornersCent)
            {
                writer.Write((Double)p.X);
                writer.Write((Double)p.Y);
            }
            // Bezier control points (LR->UR->UL->LL, rotated)
            for (int i = 0; i < currData.RecCornersBezierPoints.Length; i++)
            {
                // Each corner's control points get their own byte count, written in the corner
                // order given above and read back into the matching list.
                writer.Write((byte)currData.RecCornersBezierPoints[i].Count);
                foreach (Point p in currData.RecCornersBezierPoints[i])
                {
                    writer.Write((Double)p.X);
                    writer.Write((Double)p.Y);
                }
            }
            writer.Write((uint)currData.RectFramePosType);
            writer.Write((Double)currData.IncrementCentX);
            writer.Write((Double)currData.IncrementCentY);
        }
        /// <summary>
        /// GroupName is written without a null check, so it must be non-null when a group is saved;
        /// an empty name writes a zero count, and the reader then leaves GroupName unassigned. The
        /// application value follows as a UInt32 and is read back only from files newer than
        /// 0.0.0.15.
        /// </summary>
        public static void Build_Group_Data(Data currData, BinaryWriter writer)
        {
            writer.Write((UInt16)currData.GroupName.Length);
            writer.Write(currData.GroupName.ToCharArray());
            writer.Write((uint)currData.GroupApplication);
        }
        /// <summary>
        /// Repeat layout: group start, start and end event numbers, copy count, the fixed-size skip
        /// list, X and Y increments, the remove-original flag, nested sub-event records, angle
        /// increment and finally the start and end UIDs.
        /// </summary>
        public static void Build_Repeat_Data(Data currData, BinaryWriter writer)
        {
            writer.Write((Int32)currData.GroupStartEvent);
            writer.Write((Int32)currData.StartEvent);
            writer.Write((Int32)currData.EndEvent);
            writer.Write((Int32)currData.NumCopies);
            // Exactly Data.SkipListArraySize integers are written with no count prefix, the same
            // fixed count the reader loops over.
            for (int i = 0; i < Data.SkipListArraySize; i++)
            {
                writer.Write((Int32)currData.SkipList[i]);
            }
            writer.Write((Double)currData.IncrementX);
            writer.Write((Double)currData.IncrementY);
            writer.Write((Boolean)currData.RemoveOriginal);
            // Sub-events are complete records written by Build_General, so a sub-event that is
            // itself a container writes its own nested list inside this one.
            writer.Write((UInt32)currData.SubEvents.Count);
            for (int i = 0; i < currData.SubEvents.Count; i++)
            {
                Build_General(currData.SubEvents[i], writer);
            }
            writer.Write((Double)currData.IncrementA);
            writer.Write((Int32)currData.StartUID);
            writer.Write((Int32)currData.EndUID);
        }
        /// <summary>
        /// Rotate records share the first fields of a repeat, then store rotation center, start and
        /// end angles, angle step, remove-original flag, sub-events, center increments and UIDs;
        /// the order differs from the repeat record, so each reader keeps its own sequence.
        /// </summary>
        public static void Build_Rotate_Data(Data currData, BinaryWriter writer)
        {
            writer.Write((Int32)currData.GroupStartEvent);
            writer.Write((Int32)currData.StartEvent);
            writer.Write((Int32)currData.EndEvent);
            writer.Write((Int32)currData.NumCopies);
            for (int i = 0; i < Data.SkipListArraySize; i++)
            {
                writer.Write((Int32)currData.SkipList[i]);
            }
            writer.Write((Double)currData.RotateCenter.X);
            writer.Write((Double)currData.RotateCenter.Y);
            writer.Write((Double)currData.StartAng);
            writer.Write((Double)currData.EndAng);
            writer.Write((Double)currData.AngInc);
            writer.Write((Boolean)currData.RemoveOriginal);
            writer.Write((UInt32)currData.SubEvents.Count);
            for (int i = 0; i < currData.SubEvents.Count; i++)
            {
                Build_General(currData.SubEvents[i], writer);
            }
            writer.Write((Double)currData.IncrementCentX);
            writer.Write((Double)currData.IncrementCentY);
            writer.Write((Int32)currData.StartUID);
            writer.Write((Int32)currData.EndUID);
        }
        /// <summary>
        /// Mirror records carry no copy count or skip list: event range, mirror line as a UInt32,
        /// offsets and angle, the remove-original and same-cut-direction flags, sub-events and
        /// UIDs.
        /// </summary>
        public static void Build_Mirror_Data(Data currData, BinaryWriter writer)
        {
            writer.Write((Int32)currData.GroupStartEvent);
            writer.Write((Int32)currData.StartEvent);
            writer.Write((Int32)currData.EndEvent);
            writer.Write((uint)currData.MirrorLine);
            writer.Write((Double)currData.XOffset);
            writer.Write((Double)currData.YOffset);
            writer.Write((Double)currData.MirrorAngle);
            writer.Write((Boolean)currData.RemoveOriginal);
            writer.Write((Boolean)currData.SameCutDir);
            writer.Write((UInt32)currData.SubEvents.Count);
            for (int i = 0; i < currData.SubEvents.Count; i++)
            {
                Build_General(currData.SubEvents[i], writer);
            }
            writer.Write((Int32)currData.StartUID);
            writer.Write((Int32)currData.EndUID);
        }
        public static void Build_Nest_Data(Data currData, BinaryWriter writer)
        {
            writer.Write((UInt32)currData.GroupEventStartList.Count);
            for (int i = 0; i < currData.GroupEventStartList.Count; i++)
            {
                writer.Write((Int32)currData.GroupEventStartList[i]);
            }
            writer.Write((UInt32)currData.NumCopiesList.Count);
            for (int i = 0; i < currData.NumCopiesList.Count; i++)
            {
                writer.Write((Int32)currData.NumCopiesList[i]);
            }
            writer.Write((Double)currData.SheetLength);
            writer.Write((Double)currData.SheetWidth);
            writer.Write((UInt32)currData.SubEvents.Count);
            for (int i = 0; i < currData.SubEvents.Count; i++)
            {
                Build_General(currData.SubEvents[i], writer);
            }
            writer.Write((Double)currData.NestSpacing);
        }
        /// <summary>
        /// Bezier events store kerf side, counted control points and the curve degree;
        /// Build_General then adds the shared lead block, which carries a kerf value of its own.
        /// </summary>
        public static void Build_Bezier_Data(Data currData, BinaryWriter writer)
        {
            if (currData.KerfOff == "Left")
            {
                writer.Write((SByte)(-1));
            }
            else if (currData.KerfOff == "Center")
            {
                writer.Write((SByte)(0));
            }
            else if (currData.KerfOff == "Right")
            {
                writer.Write((SByte)(1));
            }
            writer.Write((byte)currData.EventBezierPoints.Count);
            foreach (Point p in currData.EventBezierPoints)
            {
                writer.Write((Double)p.X);
                writer.Write((Double)p.Y);
            }
            writer.Write((Int32)currData.Degree);
        }
        /// <summary>
        /// Stores kerf side, group name, nested sub-events, cut direction and stack level, in the
        /// order Populate_Unmodifiable_Data reads them, followed by the lead block from
        /// Build_General.
        /// </summary>
        public static void Build_Unmodifiable_Data(Data currData, BinaryWriter writer)
        {
            if (currData.KerfOff == "Left")
            {
                writer.Write((SByte)(-1));
            }
            else if (currData.KerfOff == "Center")
            {
                writer.Write((SByte)(0));
            }
            else if (currData.KerfOff == "Right")
            {
                writer.Write((SByte)(1));
            }
            // Group name of unmodifiable event (if the user added one)
            writer.Write((UInt16)currData.GroupName.Length);
            // As with groups, GroupName must be non-null here because its length is taken without
            // a check.
            writer.Write(currData.GroupName.ToCharArray());
            writer.Write((UInt32)currData.SubEvents.Count);
            for (int i = 0; i < currData.SubEvents.Count; i++)
            {
                Build_General(currData.SubEvents[i], writer);
            }
            if (currData.CutDir == Constants.Direction.CCW)
            {
                writer.Write((SByte)(-1));
            }
            else if (currData.CutDir == Constants.Direction.CW)
            {
                writer.Write((SByte)(1));
            }
            // StackLevel is read back only from files newer than 0.0.0.17.
            writer.Write(currData.StackLevel);
        }

        /// <summary>
        /// Reads a program from an open stream and returns the header, one entry per stored event
        /// and a generated end-of-program entry, reporting the file name and the end entry's event
        /// number through the out parameters. A stream without the tag yields an empty list with an
        /// empty name and a count of zero. Disposing the BinaryReader at the end of the using block
        /// also closes the FileStream passed in.
        /// </summary>
        public static List<Data> LoadICP(FileStream file, out string fileName, out int instructionCount)
        {
            string fileType;
            int eventIndex;
            Version version;
            uint numEvents;
            Data newData;

            List<Data> output = new List<Data>();
            fileName = "";
            instructionCount = 0;
            using (BinaryReader binaryReader = new BinaryReader(file))
            {
                output.Clear();
                // The editor is cleared before the tag is checked, so a rejected stream still
                // leaves it empty.
                MainWindow.editor.Clear();
                fileType = new string(binaryReader.ReadChars(4));
                // The four bytes are read left to right as major, minor, build and revision; every
                // later version test compares against this value.
                version = new Version((int)binaryReader.ReadByte(), (int)binaryReader.ReadByte(), (int)binaryReader.ReadByte(), (int)binaryReader.ReadByte());
                if (!(fileType == "ICP\n"))
                {
                    return output;
                }
                Data header = new Data();
                header.Type = Data.Shape.Header;
                // The header is numbered 1; loaded events keep the numbers stored in the file, and
                // the end entry gets one past the list size.
                header.EventNumber = 1;
                header.FileName = new string(binaryReader.ReadChars((int)binaryReader.ReadUInt16()));
                ushort jobNameLength = binaryReader.ReadUInt16();
                if (jobNameLength > 0)
                {
                    header.JobName = new string(binaryReader.ReadChars((int)jobNameLength));
                }
                ushort programmerNameLength = binaryReader.ReadUInt16();
                if (programmerNameLength > 0)
                {
                    header.ProgrammerName = new string(binaryReader.ReadChars((int)programmerNameLength));
                }
                ushort programDescriptionLength = binaryReader.ReadUInt16();
                if (programDescriptionLength > 0)
                {
                    header.ProgramDescription = new string(binaryReader.ReadChars((int)programDescriptionLength));
                }
                if (version > new Version(0, 0, 0, 6))
                {
                    ushort dateCreatedLength = binaryReader.ReadUInt16();
                    if (dateCreatedLength > 0)
                    {
                        header.DateCreated = new string(binaryReader.ReadChars((int)dateCreatedLength));
                    }
                }
                else
                {
                    header.DateCreated = string.Format("{1}/{2}/{0}", binaryReader.ReadUInt16(), binaryReader.ReadByte(), binaryReader.ReadByte());
                }
                // The header is added before its three counters are read; the list holds the same
                // reference, so the later assignments still reach it.
                output.Add(header);
                header.MaxGroupNumber = binaryReader.ReadInt32();
                header.MaxUID = binaryReader.ReadInt32();
                header.UID = binaryReader.ReadInt32();
                fileName = header.FileName;
                // Holds 1 for now and is replaced by the end entry's number once every event has
                // been read.
                instructionCount = header.EventNumber;
                numEvents = binaryReader.ReadUInt32();
                // Discards the single byte BuildICP writes after the count.
                binaryReader.ReadByte();
                // The count comes straight from the file, and each record's length follows only
                // from its type and the version, so one mismatched field shifts every record after
                // it.
                for (eventIndex = 0; eventIndex < numEvents; eventIndex++)
                {
                    newData = new Data();
                    Populate_General(newData, binaryReader, version);
                    output.Add(newData);
                }
                Data endEvent = new Data();
                if (version >= new Version(0, 0, 0, 1))
                {
                    uint skipEventCount = binaryReader.ReadUInt32();
                    for (int i = 0; i < skipEventCount; i++)
                    {
                        endEvent.SkipEventList.Add(binaryReader.ReadInt32());
                    }
                }
                endEvent.Type = Data.Shape.EndProg;
                // With a header and three events the list holds four entries, so the end entry
                // becomes event 5 and instructionCount returns 5.
                endEvent.EventNumber = output.Count + 1;
                endEvent.PostComment = "--- End of Program ---";
                output.Add(endEvent);
                instructionCount = endEvent.EventNumber;
                if (MainWindow.outdatedFileNeedsHelp)
                {
                    MainWindow.outdatedFileNeedsHelp = false;
                    HelpOutdatedFiles(output);
                }
            }
            return output;
        }

        public static void Populate_General(Data currData, BinaryReader reader, Version fileVersion)
        {
            currData.Type = (Data.Shape)reader.ReadUInt32();
            currData.EventNumber = (int)reader.ReadUInt32();
            // Version 0.0.0.8 parent type of rapids, lines, arcs added
            if (fileVersion >= new Version(0, 0, 0, 8)) currData.ParentType = (Data.Shape)reader.ReadUInt32();
            currData.StartX = reader.ReadDouble();
            currData.StartY = reader.ReadDouble();
            currData.EndX = reader.ReadDouble();
            currData.EndY = reader.ReadDouble();
            currData.ShadowEndX = reader.ReadDouble();
            currData.ShadowEndY = reader.ReadDouble();
            currData.ShadowStartX = reader.ReadDouble();
            currData.ShadowStartY = reader.ReadDouble();
            currData.GroupNumber = reader.ReadInt32();
            currData.UID = reader.ReadInt32();
            currData.SkipEvent = reader.ReadBoolean();
            ushort postCommentLength = reader.ReadUInt16();
            if (postCommentLength > 0)
            {
                // A zero length leaves PostComment untouched rather than assigning an empty
                // string.
                currData.PostComment = new string(reader.ReadChars(postCommentLength));
            }
            byte bezierControlPtsCount = reader.ReadByte();
            for (int i = 0; i < bezierControlPtsCount; i++)
            {
                currData.ConnRadBezierPoints.Add(new Point(reader.ReadDouble(), reader.ReadDouble()));
            }
            // A positive over-cut distance means a complete nested record comes next; it is read
            // recursively into a new Data before this event's own shape block, mirroring the
            // writer.
            if (fileVersion > new Version(0,0,0,17))
            {
                currData.OverCutDistance = reader.ReadDouble();
                currData.OverCutEventUID = reader.ReadInt32();
                if (currData.OverCutDistance > 0)
                {
                    currData.OverCutEvent = new Data();
                    Populate_General(currData.OverCutEvent, reader, fileVersion);
                }
            }
            // Shape types outside this switch, such as Header and EndProg, read nothing more,
            // matching Build_General.
            switch (currData.Type)
            {
                case Data.Shape.Rapid:
                    Populate_Rapid_Data(currData, reader, fileVersion);
                    break;
                case Data.Shape.Line:
                    Populate_Line_Data(currData, reader, fileVersion);
                    Populate_Lead_In_Out_Fields(currData, reader, fileVersion);
                    break;
                case Data.Shape.Arc:
                    Populate_Arc_Data(currData, reader, fileVersion);
                    Populate_Lead_In_Out_Fields(currData, reader, fileVersion);
                    break;
                case Data.Shape.Circ:
                    Populate_Circ_Data(currData, reader, fileVersion);
                    Populate_Lead_In_Out_Fields(currData, reader, fileVersion);
                    break;
                case Data.Shape.Rect:
                    Populate_Rect_Data(currData, reader, fileVersion);
                    Populate_Lead_In_Out_Fields(currData, reader, fileVersion);
                    break;
                case Data.Shape.Group:
                case Data.Shape.GroupEnd:
                    Populate_Group_Data(currData, reader, fileVersion);
                    Populate_Lead_In_Out_Fields(currData, reader, fileVersion);
                    break;
                case Data.Shape.Repeat:
                    Populate_Repeat_Data(currData, reader, fileVersion);
                    break;
                case Data.Shape.Rotate:
                    Populate_Rotate_Data(currData, reader, fileVersion);
                    break;
                case Data.Shape.Mirror:
                    Populate_Mirror_Data(currData, reader, fileVersion);
                    break;
                case Data.Shape.Nest:
                    Populate_Nest_Data(currData, reader, fileVersion);
                    break;
                case Data.Shape.Bezier:
                    Populate_Bezier_Data(currData, reader, fileVersion);
                    if(fileVersion > new Version(0, 0, 0, 8)) Populate_Lead_In_Out_Fields(currData, reader, fileVersion);
                    break;
                case Data.Shape.Unmodifiable:
                    Populate_Unmodifiable_Data(currData, reader, fileVersion);
                    if (fileVersion > new Version(0, 0, 0, 8)) Populate_Lead_In_Out_Fields(currData, reader, fileVersion);
                    break;
            }
        }
        public static void Populate_Lead_In_Out_Fields(Data currData, BinaryReader reader, Version fileVersion)
        {
            byte leadOutType;
            sbyte kerfOff, leadOutDir;

            if (fileVersion > new Version(0, 0, 0, 14)) currData.LeadInType = (Constants.LeadType)reader.ReadUInt32();
            else
            {
                byte leadInType = reader.ReadByte();
                // Older byte codes: 0 None, 1 Arc, 2 TangentLine, 3 PerpLine, the same mapping
                // BuildICP still uses for lead-outs.
                if (leadInType == 0) currData.LeadInType = Constants.LeadType.None;
                else if (leadInType == 1) currData.LeadInType = Constants.LeadType.Arc;
                else if (leadInType == 2) currData.LeadInType = Constants.LeadType.TangentLine;
                else if (leadInType == 3) currData.LeadInType = Constants.LeadType.PerpLine;
            }
            currData.LeadInStart = new Point(reader.ReadDouble(), reader.ReadDouble());
            currData.LeadInDistance = reader.ReadDouble();
            currData.LeadInAngle = reader.ReadDouble();
            if (fileVersion > new Version(0, 0, 0, 14)) currData.LeadInDir = (Constants.Direction)reader.ReadUInt32();
            else
            {
                // Older files stored the lead-in direction as -1 for CCW and 1 for CW; any other
                // value leaves LeadInDir unchanged.
                sbyte leadInStComboBoxIndex = reader.ReadSByte();
                if (leadInStComboBoxIndex == -1) currData.LeadInDir = Constants.Direction.CCW;
                else if (leadInStComboBoxIndex == 1) currData.LeadInDir = Constants.Direction.CW;
            }
            // The center and control points follow only for arc lead-ins, decided from the type
            // decoded just above.
            if (currData.LeadInType == Constants.LeadType.Arc)
            {
                currData.LeadInCent = new Point(reader.ReadDouble(), reader.ReadDouble());
                byte numCtrlPoints = reader.ReadByte();
                for (int i = 0; i < numCtrlPoints; i++)
                {
                    currData.LeadInArcBezierPoints.Add(new Point(reader.ReadDouble(), reader.ReadDouble()));
                }
            }

            leadOutType = reader.ReadByte();
            if (leadOutType == 0) currData.LeadOutType = Constants.LeadType.None;
            else if (leadOutType == 1) currData.LeadOutType = Constants.LeadType.Arc;
            else if (leadOutType == 2) currData.LeadOutType = Constants.LeadType.TangentLine;
            else if (leadOutType == 3) currData.LeadOutType = Constants.LeadType.PerpLine;

            currData.LeadOutEnd = new Point(reader.ReadDouble(), reader.ReadDouble());
            currData.LeadOutDistance = reader.ReadDouble();
            currData.LeadOutAngle = reader.ReadDouble();

            leadOutDir = reader.ReadSByte();
            if (leadOutDir == -1) currData.LeadOutDir = Constants.Direction.CCW;
            else if (leadOutDir == 1) currData.LeadOutDir = Constants.Direction.CW;

            if (fileVersion > new Version(0, 0, 0, 16))
            {
                if (currData.LeadOutType == Constants.LeadType.Arc)
                {
                    currData.LeadOutCent = new Point(reader.ReadDouble(), reader.ReadDouble());
                    byte numCtrlPoints = reader.ReadByte();
                    for (int i = 0; i < numCtrlPoints; i++)
                    {
                        currData.LeadOutArcBezierPoints.Add(new Point(reader.ReadDouble(), reader.ReadDouble()));
                    }
                }
            }
            // previous versions only allowed the lead out to match the lead in
            else
            {
                // In older files the lead-out arc data is present whenever the lead-in is an arc,
                // whatever lead-out byte was stored.
                if (currData.LeadInType == Constants.LeadType.Arc)
                {
                    currData.LeadOutCent = new Point(reader.ReadDouble(), reader.ReadDouble());
                    byte numCtrlPoints = reader.ReadByte();
                    for (int i = 0; i < numCtrlPoints; i++)
                    {
                        currData.LeadOutArcBezierPoints.Add(new Point(reader.ReadDouble(), reader.ReadDouble()));
                    }
                }
                // This overwrites the lead-out type and direction decoded from the file a few
                // steps earlier.
                currData.LeadOutType = currData.LeadInType;
                currData.LeadOutDir = currData.LeadInDir;
            }

            // -1, 0 and 1 map to Left, Center and Right; any other value leaves KerfOff unchanged.
            kerfOff = reader.ReadSByte();
            if (kerfOff == -1)
            {
                currData.KerfOff = "Left";
            }
            else if (kerfOff == 0)
            {
                currData.KerfOff = "Center";
            }
            else if (kerfOff == 1)
            {
                currData.KerfOff = "Right";
            }
            if (fileVersion > new Version(0, 0, 0, 12)) currData.FeedrateOverridePercentage = reader.ReadInt32();
            else currData.FeedrateOverridePercentage = 100;
        }
        public static void Populate_Rapid_Data(Data currData, BinaryReader reader, Version fileVersion)
        {
            currData.Angle = reader.ReadDouble();
            currData.Length = reader.ReadDouble();
            if (fileVersion > new Version(0, 0, 0, 4))
            {
                currData.RotDegrees = reader.ReadDouble();
                currData.RotMinutes = reader.ReadDouble();
                currData.RotSeconds = reader.ReadDouble();
                currData.RotDecDegrees = reader.ReadDouble();
            }
            if (fileVersion > new Version(0, 0, 0, 5))
            {
                currData.IncrementX = reader.ReadDouble();
                currData.IncrementY = reader.ReadDouble();
                currData.IncrementA = reader.ReadDouble();
            }
            else
            {
                currData.IncrementX = currData.IncrementY = currData.IncrementA = 100000.0;
            }
        }
        public static void Populate_Line_Data(Data currData, BinaryReader reader, Version fileVersion)
        {
            currData.Angle = reader.ReadDouble();
            currData.Length = reader.ReadDouble();
            currData.ConnRad = reader.ReadDouble();
            currData.ConnRadAng = reader.ReadDouble();
            currData.ConnRadCenter = new Point(reader.ReadDouble(), reader.ReadDouble());
            // -1 maps to CCW and 1 to CW; any other value leaves ConnRadDir unchanged.
            sbyte connRadStComboBoxIndex = reader.ReadSByte();
            if (connRadStComboBoxIndex == -1)
            {
                currData.ConnRadDir = "CCW";
            }
            else if (connRadStComboBoxIndex == 1)
            {
                currData.ConnRadDir = "CW";
            }
            if (fileVersion > new Version(0, 0, 0, 4))
            {
                currData.RotDegrees = reader.ReadDouble();
                currData.RotMinutes = reader.ReadDouble();
                currData.RotSeconds = reader.ReadDouble();
                currData.RotDecDegrees = reader.ReadDouble();
            }
            if (fileVersion > new Version(0, 0, 0, 5))
            {
                currData.IncrementX = reader.ReadDouble();
                currData.IncrementY = reader.ReadDouble();
                currData.IncrementA = reader.ReadDouble();
            }
            else
            {
                currData.IncrementX = currData.IncrementY = currData.IncrementA = 100000.0;
            }
            // Added version 0.0.0.13
            if(fileVersion > new Version(0, 0, 0, 13))
            {
                currData.ConnRadTo = reader.ReadInt32();
                currData.ConnRadEnd = new Point(reader.ReadDouble(), reader.ReadDouble());
            }
        }
        public static void Populate_Arc_Data(Data currData, BinaryReader reader, Version fileVersion)
        {
            currData.ArcType = (Constants.ArcTypes)reader.ReadUInt32();
            currData.ArcMidX = reader.ReadDouble();
            currData.ArcMidY = reader.ReadDouble();
            currData.ArcCentX = reader.ReadDouble();
            currData.ArcCentY = reader.ReadDouble();
            currData.ArcAngle = reader.ReadDouble();
            currData.ArcRad = reader.ReadDouble();
            sbyte arcStComboBoxIndex = reader.ReadSByte();
            if (arcStComboBoxIndex == -1)
            {
                currData.CutDir = Constants.Direction.CCW;
            }
            else if (arcStComboBoxIndex == 1)
            {
                currData.CutDir = Constants.Direction.CW;
            }
            currData.ConnRad = reader.ReadDouble();
            currData.ConnRadAng = reader.ReadDouble();
            currData.ConnRadCenter = new Point(reader.ReadDouble(), reader.ReadDouble());
            sbyte connRadStComboBoxIndex = reader.ReadSByte();
            if (connRadStComboBoxIndex == -1)
            {
                currData.ConnRadDir = "CCW";
            }
            else if (connRadStComboBoxIndex == 1)
            {
                currData.ConnRadDir = "CW";
            }
            // True gives YES and false gives NO, the two strings the writer tests.
            if (reader.ReadBoolean()) currData.ArcAngleLess = "YES";
            else currData.ArcAngleLess = "NO";
            byte bezierControlPtsCount = reader.ReadByte();
            for (int i = 0; i < bezierControlPtsCount; i++)
            {
                currData.EventBezierPoints.Add(new Point(reader.ReadDouble(), reader.ReadDouble()));
            }
            if (fileVersion > new Version(0, 0, 0, 5))
            {
                currData.IncrementX = reader.ReadDouble();
                currData.IncrementY = reader.ReadDouble();
                currData.IncrementCentX = reader.ReadDouble();
                currData.IncrementCentY = reader.ReadDouble();
                currData.IncrementMidX = reader.ReadDouble();
                currData.IncrementMidY = reader.ReadDouble();
            }
            else
            {
                // All six increments get 100000.0 when the file predates them.
                currData.IncrementX = currData.IncrementY = currData.IncrementCentX = currData.IncrementCentY = currData.IncrementMidX = currData.IncrementMidY = 100000.0;
            }
            // Added version 0.0.0.13
            if (fileVersion > new Version(0, 0, 0, 13))
            {
                currData.ConnRadTo = reader.ReadInt32();
                currData.ConnRadEnd = new Point(reader.ReadDouble(), reader.ReadDouble());
            }
        }
        public static void Populate_Circ_Data(Data currData, BinaryReader reader, Version fileVersion)
        {
            currData.FrameType = (Constants.FrameTypes)reader.ReadUInt32();
            if (fileVersion <= new Version(0, 0, 0, 2))
            {
                reader.ReadBoolean();
            }
            currData.CircFrameCentX = reader.ReadDouble();
            currData.CircFrameCentY = reader.ReadDouble();
            currData.CircFrameDia = reader.ReadDouble();
            sbyte cutDir = reader.ReadSByte();
            if (cutDir == -1)
            {
                currData.CutDir = Constants.Direction.CCW;
            }
            else if (cutDir == 1)
            {
                currData.CutDir = Constants.Direction.CW;
            }
            byte bezierControlPtsCount = reader.ReadByte();
            for (int i = 0; i < bezierControlPtsCount; i++)
            {
                currData.EventBezierPoints.Add(new Point(reader.ReadDouble(), reader.ReadDouble()));
            }
            if (fileVersion > new Version(0, 0, 0, 5))
            {
                currData.IncrementCentX = reader.ReadDouble();
                currData.IncrementCentY = reader.ReadDouble();
            }
            else
            {
                currData.IncrementCentX = currData.IncrementCentY = 100000.0;
            }
        }
        public static void Populate_Rect_Data(Data currData, BinaryReader reader, Version fileVersion)
        {
            currData.FrameType = (Constants.FrameTypes)reader.ReadUInt32();
            if (fileVersion <= new Version(0, 0, 0, 3))
            {
                // The old byte codes are 0 for Center and 1 for LowerLeft; other values leave the
                // position type unchanged.
                byte posType = reader.ReadByte();
                if (posType == 0) currData.RectFramePosType = Constants.PositionTypes.Center;
                else if (posType == 1) currData.RectFramePosType = Constants.PositionTypes.LowerLeft;
            }
            currData.RectFrameCentX = reader.ReadDouble();
            currData.RectFrameCentY = reader.ReadDouble();
            currData.RectFrameLength = reader.ReadDouble();
            currData.RectFrameWidth = reader.ReadDouble();
            currData.RectFrameCornRad = reader.ReadDouble();
            sbyte cutDir = reader.ReadSByte();
            if (cutDir == -1)
            {
                currData.CutDir = Constants.Direction.CCW;
            }
            else if (cutDir == 1)
            {
                currData.CutDir = Constants.Direction.CW;
            }
            // Point array of rounded corner points (rotated)
            for (int i = 0; i < 4; i++)
            {
                // Elements are assigned in place, so the four arrays must already exist with at
                // least four entries each when a new Data is built.
                currData.RecCorners[i].X = reader.ReadDouble();
                currData.RecCorners[i].Y = reader.ReadDouble();
            }
            // Point array of rounded corner start points
            for (int i = 0; i < 4; i++)
            {
                currData.ShadowRecCornersStart[i].X = reader.ReadDouble();
                currData.ShadowRecCornersStart[i].Y = reader.ReadDouble();
            }
            // Point array of rounded corner end points
            for (int i = 0; i < 4; i++)
            {
                currData.ShadowRecCornersEnd[i].X = reader.ReadDouble();
                currData.ShadowRecCornersEnd[i].Y = reader.ReadDouble();
            }
            // Point array of rounded corner center points
            for (int i = 0; i < 4; i++)
            {
                currData.ShadowRecCornersCent[i].X = reader.ReadDouble();
                currData.ShadowRecCornersCent[i].Y = reader.ReadDouble();
            }
            // Bezier control points (LR->UR->UL->LL), (rotated)
            for (int i = 0; i < 4; i++)
            {
                // Each corner has its own byte count, and points are appended to that corner's
                // existing list.
                byte bezierControlPtsCount = reader.ReadByte();
                for (int j = 0; j < bezierControlPtsCount; j++)
                {
                    currData.RecCornersBezierPoints[i].Add(new Point(reader.ReadDouble(), reader.ReadDouble()));
                }
            }
            if (fileVersion > new Version(0, 0, 0, 3))
            {
                currData.RectFramePosType = (Constants.PositionTypes)reader.ReadUInt32();
            }
            if (fileVersion > new Version(0, 0, 0, 5))
            {
                currData.IncrementCentX = reader.ReadDouble();
                currData.IncrementCentY = reader.ReadDouble();
            }
            else
            {
                currData.IncrementCentX = currData.IncrementCentY = 100000.0;
            }
        }
        private static void Populate_Group_Data(Data currData, BinaryReader reader, Version fileVersion)
        {
            UInt16 groupNameLength = reader.ReadUInt16();
            if (groupNameLength > 0)
            {
                currData.GroupName = new string(reader.ReadChars(groupNameLength));
            }
            if (fileVersion > new Version(0, 0, 0, 15))
            {
                currData.GroupApplication = (Constants.GroupApplications)reader.ReadUInt32();
            }
        }
        private static void Populate_Repeat_Data(Data currData, BinaryReader reader, Version fileVersion)
        {
            currData.GroupStartEvent = reader.ReadInt32();
            currData.StartEvent = reader.ReadInt32();
            currData.EndEvent = reader.ReadInt32();
            currData.NumCopies = reader.ReadInt32();
            for (int i = 0; i < Data.SkipListArraySize; i++)
            {
                currData.SkipList[i] = reader.ReadInt32();
            }
            currData.IncrementX = reader.ReadDouble();
            currData.IncrementY = reader.ReadDouble();
            // Version 0.0.0.1 replaced the skiplist array contents with boolean value
            // Need a conversion if the older version skiplist contains 0
            // The conversion cannot translate -1 into any skipping events, but should never have -1 in a skiplist
            if (fileVersion >= new Version(0, 0, 0, 1)) currData.RemoveOriginal = reader.ReadBoolean();
            else if (fileVersion == new Version(0, 0, 0, 0))
            {
                if (currData.SkipList.Contains(0)) currData.RemoveOriginal = true;
                for (int i = 0; i < Data.SkipListArraySize; i++)
                {
                    if (currData.SkipList[i] == -1) currData.SkipList[i] = 0;
                }
            }
            // Each sub-event is read as a complete record by Populate_General, so nested
            // containers recurse.
            uint numSubEvents = reader.ReadUInt32();
            for (int i = 0; i < numSubEvents; i++)
            {
                Data newData = new Data();
                Populate_General(newData, reader, fileVersion);
                currData.SubEvents.Add(newData);
            }
            if (fileVersion > new Version(0, 0, 0, 4))
            {
                currData.IncrementA = reader.ReadDouble();
            }
            if (fileVersion > new Version(0, 0, 0, 10))
            {
                currData.StartUID = reader.ReadInt32();
                currData.EndUID = reader.ReadInt32();
            }
            else
            {
                // Leaves StartUID and EndUID as they are and marks the load for HelpOutdatedFiles,
                // which rebuilds them from StartEvent and EndEvent.
                MainWindow.outdatedFileNeedsHelp = true;
            }
        }
        private static void Populate_Rotate_Data(Data currData, BinaryReader reader, Version fileVersion)
        {
            currData.GroupStartEvent = reader.ReadInt32();
            currData.StartEvent = reader.ReadInt32();
            currData.EndEvent = reader.ReadInt32();
            currData.NumCopies = reader.ReadInt32();
            for (int i = 0; i < Data.SkipListArraySize; i++)
            {
                currData.SkipList[i] = reader.ReadInt32();
            }
            // Object initializer members run in order, so X is read before Y.
            currData.RotateCenter = new Point()
            {
                X = reader.ReadDouble(),
                Y = reader.ReadDouble()
            };
            currData.StartAng = reader.ReadDouble();
            currData.EndAng = reader.ReadDouble();
            currData.AngInc = reader.ReadDouble();
            // Version 0.0.0.1 replaced the skiplist array contents with boolean value
            // Need a conversion if the older version skiplist contains 0
            // The conversion cannot translate -1 into any skipping events, but should never have -1 in a skiplist
            if (fileVersion >= new Version(0, 0, 0, 1)) currData.RemoveOriginal = reader.ReadBoolean();
            else if (fileVersion == new Version(0, 0, 0, 0))
            {
                if (currData.SkipList.Contains(0)) currData.RemoveOriginal = true;
                for (int i = 0; i < Data.SkipListArraySize; i++)
                {
                    if (currData.SkipList[i] == -1) currData.SkipList[i] = 0;
                }
            }
            uint numSubEvents = reader.ReadUInt32();
            for (int i = 0; i < numSubEvents; i++)
            {
                Data newData = new Data();
                Populate_General(newData, reader, fileVersion);
                currData.SubEvents.Add(newData);
            }
            if (fileVersion > new Version(0, 0, 0, 5))
            {
                currData.IncrementCentX = reader.ReadDouble();
                currData.IncrementCentY = reader.ReadDouble();
            }
            else
            {
                currData.IncrementCentX = currData.IncrementCentY = 100000.0;
            }
            if (fileVersion > new Version(0, 0, 0, 10))
            {
                currData.StartUID = reader.ReadInt32();
                currData.EndUID = reader.ReadInt32();
            }
            else
            {
                MainWindow.outdatedFileNeedsHelp = true;
            }
        }
        private static void Populate_Mirror_Data(Data currData, BinaryReader reader, Version fileVersion)
        {
            currData.GroupStartEvent = reader.ReadInt32();
            currData.StartEvent = reader.ReadInt32();
            currData.EndEvent = reader.ReadInt32();
            currData.MirrorLine = (Data.MirrorLines)reader.ReadUInt32();
            currData.XOffset = reader.ReadDouble();
            currData.YOffset = reader.ReadDouble();
            currData.MirrorAngle = reader.ReadDouble();
            // For version 0.0.0.0 files
            // Version 0.0.0.1 replaced the skiplist array contents with boolean value
            // Need a conversion if the older version skiplist contains 0
            // The conversion cannot translate -1 into any skipping events, but should never have -1 in a skiplist
            if (fileVersion >= new Version(0, 0, 0, 1))
            {
                currData.RemoveOriginal = reader.ReadBoolean();
                currData.SameCutDir = reader.ReadBoolean();
            }
            else if (fileVersion == new Version(0, 0, 0, 0))
            {
                if (currData.SkipList.Contains(0)) currData.RemoveOriginal = true;
                for (int i = 0; i < Data.SkipListArraySize; i++)
                {
                    if (currData.SkipList[i] == -1) currData.SkipList[i] = 0;
                }
            }
            uint numSubEvents = reader.ReadUInt32();
            for (int i = 0; i < numSubEvents; i++)
            {
                Data newData = new Data();
                Populate_General(newData, reader, fileVersion);
                currData.SubEvents.Add(newData);
            }
            if (fileVersion > new Version(0, 0, 0, 10))
            {
                currData.StartUID = reader.ReadInt32();
                currData.EndUID = reader.ReadInt32();
            }
            else
            {
                MainWindow.outdatedFileNeedsHelp = true;
            }
        }
        /// <summary>
        /// Reads a nest record; both lists are appended to whatever the Data already holds.
        /// </summary>
        private static void Populate_Nest_Data(Data currData, BinaryReader reader, Version fileVersion)
        {
            // Added to allow multiple selections to be nested
            if (fileVersion <= new Version(0, 0, 0, 2))
            {
                currData.NumCopiesList.Add(reader.ReadInt32());
                currData.GroupEventStartList.Add(reader.ReadInt32());
            }
            else
            {
                uint count = reader.ReadUInt32();
                for (int i = 0; i < count; i++)
                {
                    currData.GroupEventStartList.Add(reader.ReadInt32());
                }

                count = reader.ReadUInt32();
                for (int i = 0; i < count; i++)
                {
                    currData.NumCopiesList.Add(reader.ReadInt32());
                }
            }
            currData.SheetLength = reader.ReadDouble();
            currData.SheetWidth = reader.ReadDouble();
            uint numSubEvents = reader.ReadUInt32();
            for (int i = 0; i < numSubEvents; i++)
            {
                Data newData = new Data();
                Populate_General(newData, reader, fileVersion);
                currData.SubEvents.Add(newData);
            }
            // Nest Spacing version added 0.0.0.9
            if (fileVersion > new Version(0, 0, 0, 9)) currData.NestSpacing = reader.ReadDouble();
            else currData.NestSpacing = 0.2;
        }
        private static void Populate_Bezier_Data(Data currData, BinaryReader reader, Version fileVersion)
        {
            sbyte kerfOff = reader.ReadSByte();
            if (kerfOff == -1)
            {
                currData.KerfOff = "Left";
            }
            else if (kerfOff == 0)
            {
                currData.KerfOff = "Center";
            }
            else if (kerfOff == 1)
            {
                currData.KerfOff = "Right";
            }
            byte bezierControlPtsCount = reader.ReadByte();
            for (int i = 0; i < bezierControlPtsCount; i++)
            {
                currData.EventBezierPoints.Add(new Point(reader.ReadDouble(), reader.ReadDouble()));
            }
            currData.Degree = reader.ReadInt32();
        }

        /// <summary>
        /// Reads an unmodifiable event; cut direction and stack level depend on the version.
        /// </summary>
        private static void Populate_Unmodifiable_Data(Data currData, BinaryReader reader, Version fileVersion)
        {
            sbyte kerfOff = reader.ReadSByte();
            if (kerfOff == -1)
            {
                currData.KerfOff = "Left";
            }
            else if (kerfOff == 0)
            {
                currData.KerfOff = "Center";
            }
            else if (kerfOff == 1)
            {
                currData.KerfOff = "Right";
            }

            UInt16 groupNameLength = reader.ReadUInt16();
            if (groupNameLength > 0)
            {
                currData.GroupName = new string(reader.ReadChars(groupNameLength));
            }
            uint numSubEvents = reader.ReadUInt32();
            for (int i = 0; i < numSubEvents; i++)
            {
                Data newData = new Data();
                Populate_General(newData, reader, fileVersion);
                currData.SubEvents.Add(newData);
            }
            if (fileVersion > new Version(0, 0, 0, 11))
            {
                sbyte cutDir = reader.ReadSByte();
                if (cutDir == -1)
                {
                    currData.CutDir = Constants.Direction.CCW;
                }
                else if (cutDir == 1)
                {
                    currData.CutDir = Constants.Direction.CW;
                }
            }
            else
            {
                // Older files lacked a cut direction, so it is derived from the sub-events, which
                // must already be loaded above.
                currData.CutDir = Geometry.DetermineCutDirectionOfSubEvents(currData);
            }
            if (fileVersion > new Version(0, 0, 0, 17))
            {
                currData.StackLevel = reader.ReadInt32();
            }
        }

        /// <summary>
        /// For each repeat, rotate and mirror entry, looks up the UIDs of the events numbered by
        /// StartEvent and EndEvent, passing the whole loaded list, so files saved before UIDs
        /// existed point at the same events by UID.
        /// </summary>
        private static void HelpOutdatedFiles(List<Data> data)
        {
            for (int i = 0; i < data.Count; i++)
            {
                // If any repeat/rotate/mirror events are using event numbers instead of UIDs
                if (data[i].Type == Data.Shape.Repeat || data[i].Type == Data.Shape.Rotate || data[i].Type == Data.Shape.Mirror)
                {
                    data[i].StartUID = HelperFunctions.GetUIDFromEventNumber(data, data[i].StartEvent);
                    data[i].EndUID = HelperFunctions.GetUIDFromEventNumber(data, data[i].EndEvent);
                }
            }
        }
    }
}
