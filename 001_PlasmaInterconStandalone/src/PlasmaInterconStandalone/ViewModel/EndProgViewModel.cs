/*
 * Gives the end-of-program view the colours from the main context and, when data is supplied, the
 * zero-padded event number of data[i].
 */
using System.Collections.Generic;

namespace PlasmaInterconStandalone.ViewModel
{
    // The EndProgViewModel contains all of the actions/properties performed within EndProgView
    internal class EndProgViewModel : MainViewModel
    {
        public EndProgViewModel(MainViewModel context, List<Data> data = null, int i = -1)
        {
            this.centroidBlueColor = context.centroidBlueColor;
            this.centroidYellowColor = context.centroidYellowColor;
            this.centroidWhiteColor = context.centroidWhiteColor;
            // Without data the instruction number is left unset. With data, i must be a valid
            // index, because its default of -1 is not.
            if (data != null)
            {
                this.InstructionNumber = data[i].EventNumber.ToString().PadLeft(3, '0');
            }
        }
    }
}
