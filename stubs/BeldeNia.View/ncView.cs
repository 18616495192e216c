// Stand-in for BeldeNia.View.ncView, the closed OpenGL renderer behind the GarnoRen.ncView control: a renderer is
// not rebuilt here. A plain stand-in with the members the control calls, compiled into Forms because it uses the
// library's types. It keeps what the control relies on: SelId is -1 until a move of the loaded job is selected, then
// that move's index, and SelPos its position; EndLoading is raised at the end of LoadJobAsync; Refresh ticks every
// RefreshTime ms while a job is loaded; ViewScreenshot returns a bitmap of the view. It draws the XY projection of the
// moves with System.Drawing on the control's GLControl (rapids dashed, the selected move and the tool position marked);
// a click selects the nearest move (after StartMeasure, the next two clicks give the points measured), the wheel zooms,
// a drag pans (no rotation: the view stays XY); the machine, parts and tools are not drawn.
// Licence: the key is accepted, but this stand-in cannot check a key, so every key is unlicensed: the bottom left
// corner carries a grey "unlicensed" mark, never the logo colour that GarnoRen.ncView.CheckLicense looks for there.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace BeldeNia.View
{
    public class ncView
    {
        public class MoveSelectedEventArgs : EventArgs
        {
            public int id;
            public double pos;
            public MoveSelectedEventArgs(int id, double pos)
            {
                this.id = id;
                this.pos = pos;
            }
        }

        public class MeasureEventArgs : EventArgs
        {
            public double X0, Y0, Z0, X1, Y1, Z1;
            public MeasureEventArgs(ncCoord p0, ncCoord p1)
            {
                X0 = p0.X;
                Y0 = p0.Y;
                Z0 = p0.Z;
                X1 = p1.X;
                Y1 = p1.Y;
                Z1 = p1.Z;
            }
        }

        public event EventHandler Refresh;
        public event EventHandler EndLoading;
        public event EventHandler<MoveSelectedEventArgs> MoveSelected;
        public event EventHandler<MeasureEventArgs> Measure;

        private ncViewOptions Opts;
        private Control Host;
        private Timer RefreshTimer = new Timer();
        private ncJob Job;
        private bool Loaded = false;
        private ncMove SelMove;
        private ncCoord SelXYZ;
        private List<ncCoord> MeasurePoints; // null when not measuring
        private int Width = 1;
        private int Height = 1;
        private double Scale = 1;
        private double OffsetX = 0;
        private double OffsetY = 0;
        private const double PickDistance = 10; // px

        /// <summary>Index of the selected move in the loaded job, -1 if none</summary>
        public int SelId
        {
            get
            {
                if (!Loaded || SelMove == null) return -1;
                return Job.MoveList.IndexOf(SelMove);
            }
        }

        public double SelPos { get; private set; }

        public ncView(ncViewOptions opts, string key)
        {
            Opts = opts;
            RefreshTimer.Tick += (s, ea) =>
            {
                RefreshTimer.Interval = (int)Opts.RefreshTime;
                if (Loaded) Refresh?.Invoke(this, EventArgs.Empty);
            };
        }

        public void IniGraphicContext(IntPtr handle)
        {
            Host = Control.FromHandle(handle);
            Host.Disposed += (s, ea) => RefreshTimer.Dispose();
        }

        public void ViewPortLoad(int w, int h)
        {
            Width = Math.Max(1, w);
            Height = Math.Max(1, h);
            RefreshTimer.Interval = (int)Opts.RefreshTime;
            RefreshTimer.Start();
        }

        public void ViewChangeSize(int w, int h)
        {
            w = Math.Max(1, w);
            h = Math.Max(1, h);
            OffsetX += (w - Width) / 2.0;
            OffsetY += (h - Height) / 2.0;
            Width = w;
            Height = h;
        }

        public void ViewPortPaint()
        {
            Control surface = Host?.Controls.OfType<OpenTK.GLControl>().FirstOrDefault();
            if (surface == null) return;
            using (Bitmap bm = ViewScreenshot())
            using (Graphics g = surface.CreateGraphics())
            {
                g.DrawImage(bm, 0, 0);
            }
        }

        public Bitmap ViewScreenshot()
        {
            Bitmap bm = new Bitmap(Width, Height);
            using (Graphics g = Graphics.FromImage(bm))
            {
                Draw(g);
            }
            return bm;
        }

        public void UpdateViewOpts(ncViewOptions opts)
        {
            Opts = opts;
        }

        public void Clear()
        {
            Loaded = false;
            SelMove = null;
        }

        public void LoadJobAsync(ncJob job, ncKin kin)
        {
            Job = job;
            Loaded = true;
            EndLoading?.Invoke(this, EventArgs.Empty);
        }

        // The machine, its parts and the tools are not drawn by this stand-in.
        public void LoadKin(ncKin kin)
        {
        }

        public void LoadParts(List<ncPart> parts)
        {
        }

        public void LoadParts(List<ncMesh> meshes)
        {
        }

        public void SelectMove(ncMove move, ncCoord xyz, ncCoord abc, double pos, ncKin kin, bool focus)
        {
            SelMove = move;
            SelXYZ = xyz;
            SelPos = pos;
        }

        public void Recenter()
        {
            List<ncCoord> points = Segments().SelectMany(s => new[] { s.Item2.P0, s.Item2.P }).ToList();
            if (!points.Any())
            {
                Scale = 1;
                OffsetX = Width / 2.0;
                OffsetY = Height / 2.0;
                return;
            }
            double minX = points.Min(p => p.X), maxX = points.Max(p => p.X);
            double minY = points.Min(p => p.Y), maxY = points.Max(p => p.Y);
            Scale = 0.8 * Math.Min(Width / Math.Max(maxX - minX, 1e-6), Height / Math.Max(maxY - minY, 1e-6));
            OffsetX = Width / 2.0 - Scale * (minX + maxX) / 2;
            OffsetY = Height / 2.0 + Scale * (minY + maxY) / 2;
        }

        /// <summary>The next two clicks pick the points measured</summary>
        public void StartMeasure()
        {
            MeasurePoints = new List<ncCoord>();
        }

        /// <summary>Selects the move nearest the click (-1 if none is near), or picks a point to measure</summary>
        public void MouseSelect(int x, int y, bool select)
        {
            int id = -1;
            double pos = 0, best = PickDistance;
            ncCoord point = null;
            foreach (Tuple<int, ncMove, double, double> s in Segments())
            {
                PointF a = Screen(s.Item2.P0), b = Screen(s.Item2.P);
                double dx = b.X - a.X, dy = b.Y - a.Y, l2 = dx * dx + dy * dy;
                double t = l2 > 0 ? Math.Max(0, Math.Min(1, ((x - a.X) * dx + (y - a.Y) * dy) / l2)) : 0;
                double d = Math.Sqrt(Math.Pow(a.X + t * dx - x, 2) + Math.Pow(a.Y + t * dy - y, 2));
                if (d < best)
                {
                    best = d;
                    id = s.Item1;
                    pos = s.Item3 + t * (s.Item4 - s.Item3);
                    ncCoord p0 = s.Item2.P0, p1 = s.Item2.P;
                    point = new ncCoord(p0.X + t * (p1.X - p0.X), p0.Y + t * (p1.Y - p0.Y), p0.Z + t * (p1.Z - p0.Z));
                }
            }
            if (MeasurePoints == null)
            {
                MoveSelected?.Invoke(this, new MoveSelectedEventArgs(id, pos));
                return;
            }
            if (point == null) return;
            MeasurePoints.Add(point);
            if (MeasurePoints.Count == 2)
            {
                Measure?.Invoke(this, new MeasureEventArgs(MeasurePoints[0], MeasurePoints[1]));
                MeasurePoints = null;
            }
        }

        public void WheelZoom(int x, int y, int delta)
        {
            double f = Math.Pow(1.2, delta / 120.0);
            OffsetX = x - (x - OffsetX) * f;
            OffsetY = y - (y - OffsetY) * f;
            Scale *= f;
        }

        public void MousePan(ref int x, ref int y, int dx, int dy)
        {
            OffsetX += dx;
            OffsetY += dy;
            x += dx;
            y += dy;
        }

        // The view stays XY: a rotation only follows the mouse.
        public void MouseRotate(ref int x, ref int y, int dx, int dy)
        {
            x += dx;
            y += dy;
        }

        public void MouseMove(int x, int y)
        {
        }

        private PointF Screen(ncCoord p)
        {
            return new PointF((float)(OffsetX + p.X * Scale), (float)(OffsetY - p.Y * Scale));
        }

        /// <summary>Straight pieces of the loaded moves: (move index, piece, progress at its start and end)</summary>
        private IEnumerable<Tuple<int, ncMove, double, double>> Segments()
        {
            if (!Loaded) yield break;
            List<ncMove> moves = Job.MoveList;
            for (int i = 0; i < moves.Count; i++)
            {
                List<ncMove> pieces = ncFcts.IsArc(moves[i]) ? ncFcts.PolygonizeArc(moves[i], Opts.ArcSectors) : new List<ncMove> { moves[i] };
                for (int k = 0; k < pieces.Count; k++)
                {
                    yield return Tuple.Create(i, pieces[k], (double)k / pieces.Count, (k + 1.0) / pieces.Count);
                }
            }
        }

        private void Draw(Graphics g)
        {
            Rectangle rc = new Rectangle(0, 0, Width, Height);
            using (LinearGradientBrush brush = new LinearGradientBrush(rc, Opts.BackGroundColorTop, Opts.BackGroundColorBot, LinearGradientMode.Vertical))
            {
                g.FillRectangle(brush, rc);
            }
            g.SmoothingMode = SmoothingMode.AntiAlias;
            int sel = SelId;
            using (Pen rapid = new Pen(Opts.RapidColor) { DashStyle = DashStyle.Dash })
            using (Pen feed = new Pen(Opts.FeedColor0))
            using (Pen selected = new Pen(Opts.SelColor, 3))
            {
                foreach (Tuple<int, ncMove, double, double> s in Segments())
                {
                    bool isRapid = s.Item2.Type == ncMove.MoveType.Rapid;
                    if (isRapid && Opts.HideRapids && s.Item1 != sel) continue;
                    g.DrawLine(s.Item1 == sel ? selected : isRapid ? rapid : feed, Screen(s.Item2.P0), Screen(s.Item2.P));
                }
                if (!Opts.HideTools && SelXYZ != null && !double.IsNaN(SelXYZ.X))
                {
                    PointF p = Screen(SelXYZ);
                    g.DrawEllipse(selected, p.X - 6, p.Y - 6, 12, 12);
                }
            }
            // Unlicensed: the corner where a licensed renderer draws its logo gets a grey mark.
            g.SmoothingMode = SmoothingMode.None;
            g.FillRectangle(Brushes.DimGray, 0, Height - 14, 70, 14);
            using (Font font = new Font(FontFamily.GenericSansSerif, 7))
            {
                g.DrawString("unlicensed", font, Brushes.White, 3, Height - 13);
            }
        }
    }
}
