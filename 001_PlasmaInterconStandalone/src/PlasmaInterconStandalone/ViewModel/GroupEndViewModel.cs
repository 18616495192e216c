/*
 * Sets up a group-end view with the colours and DivLines of the main context and the event number
 * of data[i], padded to three digits.
 */
using System.Collections.Generic;

namespace PlasmaInterconStandalone.ViewModel
{
    internal class GroupEndViewModel : MainViewModel
    {
        public GroupEndViewModel(MainViewModel context, List<Data> data, int i)
        {
            this.centroidBlueColor = context.centroidBlueColor;
            this.centroidWhiteColor = context.centroidWhiteColor;
            this.centroidYellowColor = context.centroidYellowColor;
            this.DivLines = context.DivLines;
            this.InstructionNumber = data[i].EventNumber.ToString().PadLeft(3, '0');
        }
    }
}
