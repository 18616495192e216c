/*
 * Builds a view model that only copies the three centroid colours from the calling context, with
 * no behaviour of its own.
 */
using PlasmaInterconStandalone.Commands;

namespace PlasmaInterconStandalone.ViewModel
{
    internal class NewMenuViewModel : MainViewModel
    {
        public NewMenuViewModel(MainViewModel context)
        {
            centroidBlueColor = context.centroidBlueColor;
            centroidYellowColor = context.centroidYellowColor;
            centroidWhiteColor = context.centroidWhiteColor;
        }
    }
}
