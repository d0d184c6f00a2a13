using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Northwoods.Go;
using Northwoods.Go.Instruments;

namespace InstrumentDemo
{
  /// <summary>
  /// Display a linear bargraph meter.
  /// </summary>
  /// <remarks>
  /// This meter displays the <see cref="Background"/>, then the <see cref="Scale"/>,
  /// then the <see cref="Indicator"/>, and finally the <see cref="Label"/> /// (if any).
  /// </remarks>
  [Serializable]
  public class BarMeter : Meter
  {
    public BarMeter()

    {
    }

    /// <summary>
    /// Make a new linear scale, <see cref="GraduatedScaleLinear"/>, that has a <see cref="GraduatedScale.TickUnit"/> of 2.0
    /// and a TickMajorFrequency of 10.
    /// </summary>
    /// <returns>A <see cref="GraduatedScaleLinear"/>.</returns>
    protected override GraduatedScale CreateScale() {
      GraduatedScaleLinear scale = new GraduatedScaleLinear();
      scale.TickUnit = 2;
      scale.TickMajorFrequency = 10;
      return scale;
    }

    /// <summary>
    /// Make a new indicator, <see cref="IndicatorBar"/>, that is colored yellow
    /// and is initially the same length as the <see cref="Scale"/>.
    /// </summary>
    /// <returns>A <see cref="IndicatorBar"/>.</returns>
    protected override Indicator CreateIndicator() {
      IndicatorBar bar = new IndicatorBar();
      bar.ActionEnabled = true;
      bar.BrushColor = Color.Yellow;
      return bar;
    }

    /// <summary>
    /// Position the <see cref="Scale"/> under the <see cref="Background"/>,
    /// and direct the <see cref="GraduatedScaleLinear"/> the appropriate place.
    /// </summary>
    /// <param name="childchanged"></param>
    public override void LayoutChildren(GoObject childchanged) {
      // Layout is skipped while the meter is still being built; LayoutChildren runs again once
      // initialization ends.
      if (Initializing) return;
      base.LayoutChildren(childchanged);

      // Only a linear scale gets end points here, so a scale of any other type keeps the bounds
      // the base layout gave it.
      GraduatedScaleLinear scale = Scale as GraduatedScaleLinear;
      if (scale != null) {  // orient linear scale
        RectangleF r = scale.Bounds;
        if (Orientation == Orientation.Horizontal) {
          // Below 40 units, fixed 10-unit insets would eat most of the scale, so the insets become
          // 10% of the width instead. For a width of 30, the points land at X+3 and X+27.
          if (r.Width < 40) {  // determine points based on size
            scale.StartPoint = new PointF(r.X+r.Width/10, r.Y+r.Height/2);
            scale.EndPoint = new PointF(r.X+9*r.Width/10, r.Y+r.Height/2);
          } else {
            scale.StartPoint = new PointF(r.X+10, r.Y+r.Height/2);
            scale.EndPoint = new PointF(r.X+r.Width-10, r.Y+r.Height/2);
          }
        } else {  // Vertical
          if (r.Height < 40) {  // determine points based on size
            scale.StartPoint = new PointF(r.X+r.Width/2, r.Y+9*r.Height/10);
            scale.EndPoint = new PointF(r.X+r.Width/2, r.Y+r.Height/10);
          } else {
            // At 40 units or more, the start point is at the bottom and the end point at the top.
            scale.StartPoint = new PointF(r.X+r.Width/2, r.Y+r.Height-10);
            scale.EndPoint = new PointF(r.X+r.Width/2, r.Y+10);
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the thickness of the bar.
    /// </summary>
    /// <value>The default value is 8.0.</value>
    /// <remarks>
    /// This is a shortcut for setting the <see cref="IndicatorBar.Thickness"/> property of the <see cref="IndicatorBar"/>.
    /// </remarks>
    public float Thickness
    {
      // Casts to IndicatorBar, so this throws if Indicator has been replaced by another type or is
      // null.
      get { return ((IndicatorBar)Indicator).Thickness; }
      set { ((IndicatorBar)Indicator).Thickness = value; }
    }
  }
}
