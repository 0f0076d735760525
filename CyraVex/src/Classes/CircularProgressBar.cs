/*
 * An empty template replaces the standard bar, and the ring is drawn in OnRender and redrawn on
 * every value change. The arc covers the value's share of the range between Minimum and Maximum.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CyraVex.Classes
{
    /// <summary>
    /// A ProgressBar drawn as a ring: a faint full circle with an arc over it for the value,
    /// clockwise from the top.
    /// </summary>
    public class CircularProgressBar : ProgressBar
    {
        public CircularProgressBar()
        {
            Template = new ControlTemplate(typeof(CircularProgressBar));
        }

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            double thickness = 4;
            // The 4-unit stroke is centred on the circle, so subtracting it keeps the ring inside;
            // a 60 by 40 control gives a radius of 18.
            double radius = (Math.Min(ActualWidth, ActualHeight) - thickness) / 2;
            if (radius <= 0)
            {
                return;
            }
            var center = new Point(ActualWidth / 2, ActualHeight / 2);
            drawingContext.DrawEllipse(null, new Pen(new SolidColorBrush(Color.FromArgb(60, 255, 255, 255)), thickness), center, radius, radius);

            double share = Maximum > Minimum ? (Value - Minimum) / (Maximum - Minimum) : 0;
            var pen = new Pen(Foreground ?? Brushes.White, thickness);
            // A full ring is drawn as an ellipse, because an arc that ends where it starts draws
            // nothing.
            if (share >= 1)
            {
                drawingContext.DrawEllipse(null, pen, center, radius, radius);
            }
            else if (share > 0)
            {
                double angle = share * 2 * Math.PI;
                // The angle runs clockwise from the top: share 0.25 is 90 degrees and ends at the
                // right edge.
                var end = new Point(center.X + radius * Math.Sin(angle), center.Y - radius * Math.Cos(angle));
                var arc = new StreamGeometry();
                using (var context = arc.Open())
                {
                    context.BeginFigure(new Point(center.X, center.Y - radius), false, false);
                    // The large-arc flag is set past half; otherwise the shorter arc to the same
                    // point would be drawn.
                    context.ArcTo(end, new Size(radius, radius), 0, share > 0.5, SweepDirection.Clockwise, true, false);
                }
                drawingContext.DrawGeometry(null, pen, arc);
            }
        }
    }
}
