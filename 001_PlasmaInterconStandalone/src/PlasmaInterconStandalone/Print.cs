/*
 * Turns a list of Data events into a printable text report inside a WPF FlowDocument. The
 * constructor expands groups in the input and builds a number format from the requested decimal
 * accuracy. ParseDataSimple writes one summary line per event into the shared StringBuilder, and
 * that text reaches the document only after a separate AddDataToFlowDocument call.
 * ParseDataDetailed sends each event to a Detail method chosen by its shape type and adds each
 * event to the document as its own paragraph. Callers can also append images, set the document
 * font family and size, and fetch the document with GetFlowDocument.
 */
using Svg2Xaml;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows; 
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows.Ink;

namespace PlasmaInterconStandalone
{
    public class Print
    {

        /// <summary>
        /// When true, Rapid and Line details add the degrees, minutes, seconds and decimal-degrees
        /// lines, and Repeat details add Increment A; no other detail method reads it.
        /// </summary>
        private bool rotaryAxisEnabled = false;

        /// <summary>
        /// Custom .NET numeric format that the constructor extends with one optional '#' digit per
        /// decimal place. For example, an accuracy of 3 gives "0.###", so 1.23456 prints as
        /// "1.235", 2.5 as "2.5" and 4 as "4".
        /// </summary>
        private string decAccFormat = "0.";

        /// <summary>
        /// Shared scratch buffer: the Detail methods append to it, AddDataToFlowDocument copies its
        /// current text, and only ParseDataDetailed clears it.
        /// </summary>
        private StringBuilder builder = new StringBuilder();

        /// <summary>
        /// Output document; blocks are added in call order, and GetFlowDocument returns this same
        /// instance.
        /// </summary>
        private FlowDocument fDoc = new FlowDocument();

        /// <summary>
        /// Expanded event list; the event at index i is shown with the number i + 1.
        /// </summary>
        private List<Data> workingDataSet;

        /// <summary>
        /// decAcc sets how many optional decimal digits decAccFormat allows for the values it
        /// formats.
        /// </summary>
        public Print(List<Data> data, bool rotaryAxisEnabled, int decAcc)
        {
            workingDataSet = data;
            // The list returned by HelperFunctions.ExpandAllGroups replaces the caller's list, so
            // every index and every printed number below refers to the returned list.
            workingDataSet = HelperFunctions.ExpandAllGroups(workingDataSet);
            this.rotaryAxisEnabled = rotaryAxisEnabled;
            // Appends one '#' per requested place; for decAcc 2, "0." becomes "0.##".
            for (int d = 0; d < decAcc; d++)
            {
                decAccFormat += "#";
            }
        }

        /// <summary>
        /// The first entry is always printed as "1. Header:" with its JobName, whatever its type.
        /// The last entry is always printed as "N. End Program", where N is Count, whatever its
        /// content. Only the entries between them go through the loop. The list must not be empty,
        /// because index 0 is read before any check. Example: with Count 4, the output is the
        /// header as 1, entries 2 and 3 from the loop, and "4. End Program". The builder is not
        /// cleared or flushed here.
        /// </summary>
        public void ParseDataSimple()
        {
            builder.Append("1. " + "Header: " + workingDataSet[0].JobName + '\n');
            for (int i = 1; i < workingDataSet.Count - 1; i++)
            {
                // i + 1 keeps the printed number equal to the entry's position, so the first loop
                // line is "2.".
                builder.Append((i + 1) + ". ");
                // Arcs get their cut direction in front of the text, so that direction shows even
                // in the short listing.
                if (workingDataSet[i].Type == Data.Shape.Arc)
                {
                    builder.Append(workingDataSet[i].CutDir + " ");
                }
                // Group markers and the end-program entry print only their text. Every other type
                // adds its end point. The end point is joined from its integer and decimal parts
                // with a literal '.', so it does not pass through decAccFormat.
                if (workingDataSet[i].Type != Data.Shape.Group
                    && workingDataSet[i].Type != Data.Shape.GroupEnd
                    && workingDataSet[i].Type != Data.Shape.EndProg)
                {
                    builder.Append(workingDataSet[i].Text + " (" + workingDataSet[i].XInt + "." + workingDataSet[i].XDec + ", " + workingDataSet[i].YInt + "." + workingDataSet[i].YDec + ")\n");
                }
                else
                {
                    builder.Append(workingDataSet[i].Text + '\n');
                }
            }
            builder.Append(workingDataSet.Count + ". End Program\n");
        }

        /// <summary>
        /// Every entry, including the first and the last, goes through the switch. After each entry
        /// the builder is flushed into its own paragraph and then cleared. A type with no case adds
        /// nothing after its number, so its paragraph holds only text such as "7. ". An empty list
        /// adds no paragraphs. The builder is not cleared before the loop, so text left from
        /// ParseDataSimple becomes part of the first paragraph.
        /// </summary>
        public void ParseDataDetailed()
        {
            for (int i = 0; i < workingDataSet.Count; i++)
            {
                builder.Append((i + 1) + ". ");
                switch (workingDataSet[i].Type)
                {
                    case Data.Shape.Header:
                        DetailHeaderInfo(i);
                        break;

                    case Data.Shape.Rapid:
                        DetailRapidInfo(i);
                        break;

                    case Data.Shape.Line:
                        DetailLineInfo(i);
                        break;

                    case Data.Shape.Arc:
                        DetailArcInfo(i);
                        break;

                    case Data.Shape.Circ:
                        DetailCircInfo(i);
                        break;

                    case Data.Shape.Rect:
                        DetailRectInfo(i);
                        break;

                    case Data.Shape.Group:
                    case Data.Shape.GroupEnd:
                    case Data.Shape.EndProg:
                        builder.Append(workingDataSet[i].Text + '\n');
                        break;

                    case Data.Shape.Repeat:
                        DetailRepeatInfo(i);
                        break;

                    case Data.Shape.Rotate:
                        DetailRotateInfo(i);
                        break;

                    case Data.Shape.Mirror:
                        DetailMirrorInfo(i);
                        break;

                    case Data.Shape.Nest:
                        DetailNestInfo(i);
                        break;

                    case Data.Shape.Unmodifiable:
                        DetailUnmodifiableInfo(i);
                        break;

                    default:
                        break;
                }
                // The flush must come before Clear; in the reverse order, each paragraph would be
                // empty and the text would move into the next one.
                AddDataToFlowDocument();
                builder.Clear();
            }
        }

        /// <summary>
        /// Each header field is added through plain string concatenation, so DateCreated shows in
        /// its default string form.
        /// </summary>
        private void DetailHeaderInfo(int i)
        {
            builder.Append("Header:\n");
            builder.Append("\tJob Name: " + workingDataSet[i].JobName + '\n');
            builder.Append("\tProgrammer Name: " + workingDataSet[i].ProgrammerName + '\n');
            builder.Append("\tProgram Description: " + workingDataSet[i].ProgramDescription + '\n');
            builder.Append("\tDate Created: " + workingDataSet[i].DateCreated + '\n');
        }

        /// <summary>
        /// The end point keeps its raw integer and decimal parts, while the angle and length are
        /// rounded with decAccFormat.
        /// </summary>
        private void DetailRapidInfo(int i)
        {
            builder.Append("Rapid:\n");
            builder.Append("\tEnd Point: (" + workingDataSet[i].XInt + "."+ workingDataSet[i].XDec + ", " + workingDataSet[i].YInt + "." + workingDataSet[i].YDec + ")\n");
            builder.Append("\tAngle: " + workingDataSet[i].Angle.ToString(decAccFormat) + '\n');
            builder.Append("\tLength: " + workingDataSet[i].Length.ToString(decAccFormat) + '\n');
            if (rotaryAxisEnabled)
            {
                builder.Append("\tDegrees: " + workingDataSet[i].RotDegrees.ToString(decAccFormat) + '\n');
                builder.Append("\tMinutes: " + workingDataSet[i].RotMinutes.ToString(decAccFormat) + '\n');
                builder.Append("\tSeconds: " + workingDataSet[i].RotSeconds.ToString(decAccFormat) + '\n');
                builder.Append("\tDecimal Degrees: " + workingDataSet[i].RotDecDegrees.ToString(decAccFormat) + '\n');
            }
        }

        /// <summary>
        /// Beyond the Rapid fields, this adds the connect radius, the feedrate percentage, lead-in
        /// and lead-out settings and the kerf offset. The kerf offset and the percentage are
        /// concatenated without decAccFormat.
        /// </summary>
        private void DetailLineInfo(int i)
        {
            builder.Append("Line:\n");
            builder.Append("\tEnd Point: (" + workingDataSet[i].XInt + "." + workingDataSet[i].XDec + ", " + workingDataSet[i].YInt + "." + workingDataSet[i].YDec + ")\n");
            builder.Append("\tAngle: " + workingDataSet[i].Angle.ToString(decAccFormat) + '\n');
            builder.Append("\tLength: " + workingDataSet[i].Length.ToString(decAccFormat) + '\n');
            builder.Append("\tConnect Radius: " + workingDataSet[i].ConnRad.ToString(decAccFormat) + '\n');
            builder.Append("\tConnect To Event: " + workingDataSet[i].ConnRadTo.ToString() + '\n');
            builder.Append("\tPercent Of Profile Feedrate: " + (workingDataSet[i].FeedrateOverridePercentage) + "%\n");
            builder.Append("\tLead-In Type: " + workingDataSet[i].LeadInType.ToString() + '\n');
            builder.Append("\tLead-Out Type: " + workingDataSet[i].LeadOutType.ToString() + '\n');
            builder.Append("\tLead-In Direction: " + workingDataSet[i].LeadInDir.ToString() + '\n');
            builder.Append("\tLead-Out Direction: " + workingDataSet[i].LeadOutDir.ToString() + '\n');
            builder.Append("\tLead-In Length: " + workingDataSet[i].LeadInDistance.ToString(decAccFormat) + '\n');
            builder.Append("\tLead-Out Length: " + workingDataSet[i].LeadOutDistance.ToString(decAccFormat) + '\n');
            builder.Append("\tKerf Offset: " + workingDataSet[i].KerfOff + '\n');
            if (rotaryAxisEnabled)
            {
                builder.Append("\tDegrees: " + workingDataSet[i].RotDegrees.ToString(decAccFormat) + '\n');
                builder.Append("\tMinutes: " + workingDataSet[i].RotMinutes.ToString(decAccFormat) + '\n');
                builder.Append("\tSeconds: " + workingDataSet[i].RotSeconds.ToString(decAccFormat) + '\n');
                builder.Append("\tDecimal Degrees: " + workingDataSet[i].RotDecDegrees.ToString(decAccFormat) + '\n');
            }
        }

        /// <summary>
        /// The mid and center points are rounded with decAccFormat, unlike the raw end point. Arcs
        /// print no rotary lines, even when rotaryAxisEnabled is true.
        /// </summary>
        private void DetailArcInfo(int i)
        {
            builder.Append("Arc:\n");
            builder.Append("\tEnd Point: (" + workingDataSet[i].XInt + "." + workingDataSet[i].XDec + ", " + workingDataSet[i].YInt + "." + workingDataSet[i].YDec + ")\n");
            builder.Append("\tMid Point: (" + workingDataSet[i].ArcMidX.ToString(decAccFormat) + ", " + workingDataSet[i].ArcMidY.ToString(decAccFormat) + ")\n");
            builder.Append("\tCenter Point: (" + workingDataSet[i].ArcCentX.ToString(decAccFormat) + ", " + workingDataSet[i].ArcCentY.ToString(decAccFormat) + ")\n");
            builder.Append("\tAngle: " + workingDataSet[i].ArcAngle.ToString(decAccFormat) + '\n');
            builder.Append("\tRadius: " + workingDataSet[i].ArcRad.ToString(decAccFormat) + '\n');
            builder.Append("\tDirection: " + workingDataSet[i].CutDir.ToString() + '\n');
            builder.Append("\tConnect Radius: " + workingDataSet[i].ConnRad.ToString(decAccFormat) + '\n');
            builder.Append("\tConnect To Event: " + workingDataSet[i].ConnRadTo + '\n');
            builder.Append("\tPercent Of Profile Feedrate: " + (workingDataSet[i].FeedrateOverridePercentage) + "%\n");
            builder.Append("\tLead-In Type: " + workingDataSet[i].LeadInType.ToString() + '\n');
            builder.Append("\tLead-Out Type: " + workingDataSet[i].LeadOutType.ToString() + '\n');
            builder.Append("\tLead-In Direction: " + workingDataSet[i].LeadInDir.ToString() + '\n');
            builder.Append("\tLead-Out Direction: " + workingDataSet[i].LeadOutDir.ToString() + '\n');
            builder.Append("\tLead-In Length: " + workingDataSet[i].LeadInDistance.ToString(decAccFormat) + '\n');
            builder.Append("\tLead-Out Length: " + workingDataSet[i].LeadOutDistance.ToString(decAccFormat) + '\n');
            builder.Append("\tKerf Offset: " + workingDataSet[i].KerfOff + '\n');
        }

        /// <summary>
        /// The heading begins with the FrameType name. A Marking frame stops after its center
        /// position, and every other frame type adds its end point, diameter and cutting settings.
        /// </summary>
        private void DetailCircInfo(int i)
        {
            builder.Append(workingDataSet[i].FrameType.ToString() + " Circular Frame:\n");
            builder.Append("\tCenter Position: (" + workingDataSet[i].CircFrameCentX.ToString(decAccFormat) + ", " + workingDataSet[i].CircFrameCentY.ToString(decAccFormat) + ")\n");
            if (workingDataSet[i].FrameType != Constants.FrameTypes.Marking)
            {
                builder.Append("\tEnd Point: (" + workingDataSet[i].XInt + "." + workingDataSet[i].XDec + ", " + workingDataSet[i].YInt + "." + workingDataSet[i].YDec + ")\n");
                builder.Append("\tDiameter: " + workingDataSet[i].CircFrameDia.ToString(decAccFormat) + '\n');
                builder.Append("\tCut Direction: " + workingDataSet[i].CutDir.ToString() + '\n');
                builder.Append("\tPercent Of Profile Feedrate: " + (workingDataSet[i].FeedrateOverridePercentage) +"%\n");
                builder.Append("\tLead-In Type: " + workingDataSet[i].LeadInType.ToString() + '\n');
                builder.Append("\tLead-Out Type: " + workingDataSet[i].LeadOutType.ToString() + '\n');
                builder.Append("\tLead-In Direction: " + workingDataSet[i].LeadInDir.ToString() + '\n');
                builder.Append("\tLead-Out Direction: " + workingDataSet[i].LeadOutDir.ToString() + '\n');
                builder.Append("\tLead-In Length: " + workingDataSet[i].LeadInDistance.ToString(decAccFormat) + '\n');
                builder.Append("\tLead-Out Length: " + workingDataSet[i].LeadOutDistance.ToString(decAccFormat) + '\n');
            }
        }

        /// <summary>
        /// The position type, center, length and width are always printed; only frame types other
        /// than Marking add the end point, corner radius and cutting settings.
        /// </summary>
        private void DetailRectInfo(int i)
        {
            builder.Append(workingDataSet[i].FrameType.ToString() + " Rectangular Frame:\n");
            builder.Append("\tPosition Type: " + workingDataSet[i].RectFramePosType.ToString() + '\n');
            builder.Append("\tCenter Position: (" + workingDataSet[i].RectFrameCentX.ToString(decAccFormat) + ", " + workingDataSet[i].RectFrameCentY.ToString(decAccFormat) + ")\n");
            builder.Append("\tLength: " + workingDataSet[i].RectFrameLength.ToString(decAccFormat) + '\n');
            builder.Append("\tWidth: " + workingDataSet[i].RectFrameWidth.ToString(decAccFormat) + '\n');
            if (workingDataSet[i].FrameType != Constants.FrameTypes.Marking)
            {
                builder.Append("\tEnd Point: (" + workingDataSet[i].XInt + "." + workingDataSet[i].XDec + ", " + workingDataSet[i].YInt + "." + workingDataSet[i].YDec + ")\n");
                builder.Append("\tCorner Radius: " + workingDataSet[i].RectFrameCornRad.ToString(decAccFormat) + '\n');
                builder.Append("\tCut Direction: " + workingDataSet[i].CutDir.ToString() + '\n');
                builder.Append("\tPercent Of Profile Feedrate: " + (workingDataSet[i].FeedrateOverridePercentage) + "%\n");
                builder.Append("\tLead-In Type: " + workingDataSet[i].LeadInType.ToString() + '\n');
                builder.Append("\tLead-Out Type: " + workingDataSet[i].LeadOutType.ToString() + '\n');
                builder.Append("\tLead-In Direction: " + workingDataSet[i].LeadInDir.ToString() + '\n');
                builder.Append("\tLead-Out Direction: " + workingDataSet[i].LeadOutDir.ToString() + '\n');
                builder.Append("\tLead-In Length: " + workingDataSet[i].LeadInDistance.ToString(decAccFormat) + '\n');
                builder.Append("\tLead-Out Length: " + workingDataSet[i].LeadOutDistance.ToString(decAccFormat) + '\n');
            }
        }

        /// <summary>
        /// Increment A appears only when rotaryAxisEnabled is true. The skip list scans the first
        /// Data.SkipListArraySize slots and prints only nonzero values, each followed by a space,
        /// so zero marks an unused slot. An all-zero list leaves "Skip List: " followed by a line
        /// break.
        /// </summary>
        private void DetailRepeatInfo(int i)
        {
            builder.Append("Repeat:\n");
            builder.Append("\tEnd Point: (" + workingDataSet[i].XInt + "." + workingDataSet[i].XDec + ", " + workingDataSet[i].YInt + "." + workingDataSet[i].YDec + ")\n");
            builder.Append("\tStart Event: " + workingDataSet[i].StartEvent.ToString() + '\n');
            builder.Append("\tEnd Event: " + workingDataSet[i].EndEvent.ToString() + '\n');
            builder.Append("\tIncrement X: " + workingDataSet[i].IncrementX.ToString(decAccFormat) + '\n');
            builder.Append("\tIncrement Y: " + workingDataSet[i].IncrementY.ToString(decAccFormat) + '\n');
            if (rotaryAxisEnabled)
            {
                builder.Append("\tIncrement A: " + workingDataSet[i].IncrementA.ToString(decAccFormat) + '\n');
            }
            builder.Append("\tNumber of Copies: " + workingDataSet[i].NumCopies.ToString() + '\n');
            builder.Append("\tRemove Orginial: ");
            if (workingDataSet[i].RemoveOriginal)
            {
                builder.Append("Yes\n");
            }
            else
            {
                builder.Append("No\n");
            }
            builder.Append("\tSkip List: ");
            // Example: slots {3, 0, 5, 0} print "3 5 ".
            for (int j = 0; j < Data.SkipListArraySize; j++)
            {
                if (workingDataSet[i].SkipList[j] != 0)
                {
                    builder.Append(workingDataSet[i].SkipList[j] + " ");
                }
            }
            builder.Append('\n');
        }

        /// <summary>
        /// This uses the same start and end event, copy count, remove-original and skip-list output
        /// as Repeat, plus the center point and the start, increment and end angles. It has no
        /// rotary branch.
        /// </summary>
        private void DetailRotateInfo(int i)
        {
            builder.Append("Rotate:\n");
            builder.Append("\tEnd Point: (" + workingDataSet[i].XInt + "." + workingDataSet[i].XDec + ", " + workingDataSet[i].YInt + "." + workingDataSet[i].YDec + ")\n");
            builder.Append("\tStart Event: " + workingDataSet[i].StartEvent.ToString() + '\n');
            builder.Append("\tEnd Event: " + workingDataSet[i].EndEvent.ToString() + '\n');
            builder.Append("\tCenter Point: (" + workingDataSet[i].RotateCenter.X.ToString(decAccFormat) + ", " + workingDataSet[i].RotateCenter.Y.ToString(decAccFormat) + ")\n");
            builder.Append("\tStart Angle: " + workingDataSet[i].StartAng.ToString(decAccFormat) + '\n');
            builder.Append("\tAngle Increment: " + workingDataSet[i].AngInc.ToString(decAccFormat) + '\n');
            builder.Append("\tEnd Angle: " + workingDataSet[i].EndAng.ToString(decAccFormat) + '\n');
            builder.Append("\tNumber of Copies: " + workingDataSet[i].NumCopies.ToString() + '\n');
            builder.Append("\tRemove Orginial: ");
            if (workingDataSet[i].RemoveOriginal)
            {
                builder.Append("Yes\n");
            }
            else
            {
                builder.Append("No\n");
            }
            builder.Append("\tSkip List: ");
            for (int j = 0; j < Data.SkipListArraySize; j++)
            {
                if (workingDataSet[i].SkipList[j] != 0)
                {
                    builder.Append(workingDataSet[i].SkipList[j] + " ");
                }
            }
            builder.Append('\n');
        }

        /// <summary>
        /// The offsets printed depend on the mirror line. Horizontal shows only the Y offset,
        /// Vertical shows only the X offset, and any other value shows both offsets and the mirror
        /// angle.
        /// </summary>
        private void DetailMirrorInfo(int i)
        {
            builder.Append("Mirror:\n");
            builder.Append("\tEnd Point: (" + workingDataSet[i].XInt + "." + workingDataSet[i].XDec + ", " + workingDataSet[i].YInt + "." + workingDataSet[i].YDec + ")\n");
            builder.Append("\tStart Event: " + workingDataSet[i].StartEvent.ToString() + '\n');
            builder.Append("\tEnd Event: " + workingDataSet[i].EndEvent.ToString() + '\n');
            builder.Append("\tMirror Line: " + workingDataSet[i].MirrorLine.ToString() + '\n');
            switch (workingDataSet[i].MirrorLine)
            {
                case Data.MirrorLines.Horizontal:
                    builder.Append("\tY Offset: " + workingDataSet[i].YOffset.ToString(decAccFormat) + '\n');
                    break;
                case Data.MirrorLines.Vertical:
                    builder.Append("\tX Offset: " + workingDataSet[i].XOffset.ToString(decAccFormat) + '\n');
                    break;
                default:
                    builder.Append("\tX Offset: " + workingDataSet[i].XOffset.ToString(decAccFormat) + '\n');
                    builder.Append("\tY Offset: " + workingDataSet[i].YOffset.ToString(decAccFormat) + '\n');
                    builder.Append("\tAngle: " + workingDataSet[i].MirrorAngle.ToString(decAccFormat) + '\n');
                    break;
            }
            builder.Append("\tRemove Orginial: ");
            if (workingDataSet[i].RemoveOriginal)
            {
                builder.Append("Yes\n");
            }
            else
            {
                builder.Append("No\n");
            }

            builder.Append("\tKeep Same Cut Direction: ");
            if (workingDataSet[i].SameCutDir)
            {
                builder.Append("Yes\n");
            }
            else
            {
                builder.Append("No\n");
            }
        }

        /// <summary>
        /// The parameter is named index because the inner loop uses i for the part number.
        /// NumCopiesList is read at the same positions as GroupEventStartList, so it needs at least
        /// as many entries, or the indexing throws.
        /// </summary>
        private void DetailNestInfo(int index)
        {
            builder.Append("Nest:\n");
            builder.Append("\tSheet Length: " + workingDataSet[index].SheetLength.ToString(decAccFormat) + '\n');
            builder.Append("\tSheet Width: " + workingDataSet[index].SheetWidth.ToString(decAccFormat) + '\n');
            builder.Append("\tSpace Between Groups: " + workingDataSet[index].NestSpacing.ToString(decAccFormat) + '\n');
            for (int i = 0; i < workingDataSet[index].GroupEventStartList.Count; i++)
            {
                // Parts are numbered from 1 in the order of GroupEventStartList.
                builder.Append("\tPart " + (i + 1) + ":\n");
                builder.Append("\tGroup Event: " + workingDataSet[index].GroupEventStartList[i] + '\n');
                builder.Append("\tNumber of Copies: " + workingDataSet[index].NumCopiesList[i] + '\n');
            } 
        }
        /// <summary>
        /// The heading is a fixed "SVG/DXF" label, and the group name comes from Text. This type
        /// shows end point, lead, cut direction and kerf values, but no feedrate or rotary lines.
        /// </summary>
        private void DetailUnmodifiableInfo(int i)
        {
            builder.Append("SVG/DXF\n");
            builder.Append("\tGroup Name: " + workingDataSet[i].Text + '\n');
            builder.Append("\tEnd Point: (" + workingDataSet[i].XInt + "." + workingDataSet[i].XDec + ", " + workingDataSet[i].YInt + "." + workingDataSet[i].YDec + ")\n");
            builder.Append("\tLead-In Type: " + workingDataSet[i].LeadInType.ToString() + '\n');
            builder.Append("\tLead-In Direction: " + workingDataSet[i].LeadInDir.ToString() + '\n');
            builder.Append("\tLead-In Length: " + workingDataSet[i].LeadInDistance.ToString(decAccFormat) + '\n');
            builder.Append("\tLead-Out Type: " + workingDataSet[i].LeadOutType.ToString() + '\n');
            builder.Append("\tLead-Out Direction: " + workingDataSet[i].LeadOutDir.ToString() + '\n');
            builder.Append("\tLead-Out Length: " + workingDataSet[i].LeadOutDistance.ToString(decAccFormat) + '\n');
            builder.Append("\tCut Direction: " + workingDataSet[i].CutDir.ToString() + '\n');
            builder.Append("\tKerf Offset: " + workingDataSet[i].KerfOff + '\n');
        }
        
        /// <summary>
        /// Copies the builder's current text into a single Run inside a new Paragraph at the end of
        /// the document. The builder is not cleared here, so a second call without a Clear between
        /// them adds the same text again.
        /// </summary>
        public void AddDataToFlowDocument()
        {
            Paragraph par = new Paragraph();
		
            Run run = new Run(builder.ToString());

            par.Inlines.Add(run);
            fDoc.Blocks.Add(par);
        }

        /// <summary>
        /// The image block goes after whatever blocks already exist, so where it lands depends on
        /// when this is called relative to the parse methods.
        /// </summary>
        public void AddImageToFlowDocument(Image img)
        {
            BlockUIContainer container = new BlockUIContainer(img);
            fDoc.Blocks.Add(container);
        }

        /// <summary>
        /// The live instance is returned, so later parse or font calls still change the document
        /// the caller holds.
        /// </summary>
        public FlowDocument GetFlowDocument()
        {
            return fDoc;
        }

        public void SetFontFamily(FontFamily fontFam)
        {
            // The paragraphs added here set no font of their own, so they inherit this family.
            fDoc.FontFamily = fontFam;
        }

        public void SetFontSize(double fontSize)
        {
            // The paragraphs added here set no size of their own, so they inherit this value.
            fDoc.FontSize = fontSize;
        }

    }
}
