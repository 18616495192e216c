// Stand-in for BeldeNia.View.ncViewOptions, the display options of the closed renderer (see ncView.cs beside it):
// not rebuilt here. The fields GarnoRen.ncView sets, with defaults; the camera enums keep the member order of the
// control's CamView and CamRoll, which are cast to them by number. The stand-in renderer draws the XY projection of
// the moves only: of these it uses the colours of the background, rapids, feeds (FeedColor0) and selection,
// HideRapids, HideTools, RefreshTime and ArcSectors.
using System.Drawing;

namespace BeldeNia.View
{
    public class ncViewOptions
    {
        public enum CameraView
        {
            XY,
            YZ,
            XZ,
            XYinv,
            YZinv,
            XZinv,
            ISO1,
            ISO2,
            ISO3,
            ISO4,
            COMPASS,
        }

        public enum CameraRoll
        {
            R0,
            R90,
            R180,
            R270,
        }

        public bool BufferCheck, HideTools, HideRef, HideAxis, HideRapids, HideKin, HideParts, HideStock;
        public double RefreshTime = 30; // ms
        public double CompassSize = 0.75;
        public int ArcSectors = 72; // per full turn
        public CameraView DefaultView = CameraView.XY;
        public CameraRoll DefaultRoll = CameraRoll.R0;
        public Color BackGroundColorBot = Color.FromArgb(20, 24, 32);
        public Color BackGroundColorTop = Color.FromArgb(80, 90, 110);
        public Color RapidColor = Color.OrangeRed;
        public Color SelColor = Color.Yellow;
        public Color StockColor = Color.LightGray;
        public Color PartColor = Color.SteelBlue;
        public Color XAxisColor = Color.Red;
        public Color YAxisColor = Color.Lime;
        public Color ZAxisColor = Color.Blue;
        public Color FeedColor0 = Color.Cyan;
        public Color FeedColor1 = Color.Lime;
        public Color FeedColor2 = Color.Magenta;
        public Color FeedColor3 = Color.Gold;
        public Color FeedColor4 = Color.DeepSkyBlue;
        public Color FeedColor5 = Color.Orange;
        public Color FeedColor6 = Color.Violet;
        public Color FeedColor7 = Color.SpringGreen;
        public Color FeedColor8 = Color.Pink;
        public Color FeedColor9 = Color.White;
    }
}
