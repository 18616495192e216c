/*
 * Gives the insert menu its own view model, carrying the three colours copied from an existing
 * one.
 */
namespace PlasmaInterconStandalone.ViewModel
{
    class InsertMenuViewModel : MainViewModel
    {
        public InsertMenuViewModel(MainViewModel context)
        {
            centroidBlueColor = context.centroidBlueColor;
            centroidYellowColor = context.centroidYellowColor;
            centroidWhiteColor = context.centroidWhiteColor;
        }
    }
}
