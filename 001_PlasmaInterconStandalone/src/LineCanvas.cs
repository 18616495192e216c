/*
 * Draws caller-supplied line segments and text labels on a fixed-size, clipped canvas. OnRender
 * replays the public lists on each render, lines first so text lands on top.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PlasmaInterconStandalone
{
    public class LineCanvas : Canvas
    {
        public LineCanvas()
        {
            Margin = new Thickness(0.0, 0.0, 10.0, 0.0);
            Height = 865.0;
            Width = 863.0;
            // Transparent but non-null, so the canvas still receives mouse hit tests.
            Background = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
            ClipToBounds = true;
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            // Plain lists raise no change notice, so edits show only after the next render, such
            // as one forced by InvalidateVisual.
            for (int i = 0; i < lines.Count; i++)
            {
                Lline item = lines[i];
                dc.DrawLine(item.brush, item.start, item.end);
            }
            for (int j = 0; j < texts.Count; j++)
            {
                Text item2 = texts[j];
                dc.DrawText(item2.text, item2.start);
            }
        }

        public List<Lline> lines = new List<Lline>();

        public List<Text> texts = new List<Text>();

        public class Lline
        {
            public Point start;

            public Point end;

            /// <summary>
            /// A Pen, which sets both the colour and the stroke thickness.
            /// </summary>
            public Pen brush;
        }

        public class Text
        {
            public Point start;

            public FormattedText text;
        }
    }
}
