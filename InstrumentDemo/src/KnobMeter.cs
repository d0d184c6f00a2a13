using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Northwoods.Go;
using Northwoods.Go.Instruments;

namespace InstrumentDemo
{
  /// <summary>
  /// Display a elliptical knob meter by adjusting <see cref="Meter"/> properties.
  /// </summary>
  /// <remarks>
  /// This meter displays the <see cref="Background"/> of the knob, then the <see cref="Scale"/>,
  /// then the <see cref="Indicator"/>, and finally the <see cref="Label"/> /// (if any).
  /// </remarks>
  [Serializable]
  public class KnobMeter : Meter
  {
    public KnobMeter() {
      this.TopLeftMargin = new SizeF(30,30);
      this.BottomRightMargin = new SizeF(30,30);
      // The base has already created the label by this point, so its current height is added to
      // the bottom margin to leave room for it.
      if (this.Label != null) {
        this.BottomRightMargin = new SizeF(BottomRightMargin.Width, BottomRightMargin.Height + this.Label.Height);
      }
    }

    /// <summary>
    /// Make a new elliptical scale, <see cref="GraduatedScaleElliptical"/>, that has a
    /// <see cref="GraduatedScale.TickUnit"/> of 2.0 and a TickMajorFrequency of 10.
    /// </summary>
    /// <returns>A <see cref="GraduatedScaleElliptical"/>.</returns>
    protected override GraduatedScale CreateScale() {
      GraduatedScaleElliptical scale = new GraduatedScaleElliptical();
      // A start of 90 plus a sweep of 315 leaves a 45-degree gap.
      scale.StartAngle = 90;
      scale.SweepAngle = 315;
      scale.TickUnit = 2;
      scale.TickMajorFrequency = 10;
      return scale;
    }

    /// <summary>
    /// Make a new indicator, <see cref="IndicatorKnob"/>, that is selectable, 
    /// has the 3D shading appearance, and is initially the same size as the <see cref="Scale"/>.
    /// </summary>
    /// <returns>A <see cref="IndicatorKnob"/>.</returns>
    protected override Indicator CreateIndicator() {
      IndicatorKnob knob = new IndicatorKnob();
      knob.ActionEnabled = true;
      // Knob values are quantized to steps of 1.
      knob.Quantized = true;
      knob.QuantizeUnit = 1;
      knob.FillEllipseGradient(Color.SteelBlue, Color.White);
      // Places the gradient's center a third of the way across and down, which gives the shaded
      // look.
      knob.BrushPoint = new PointF(0.33F, 0.33F);
      return knob;
    }

    /// <summary>
    /// Position the <see cref="Scale"/> and <see cref="Indicator"/> under the 
    /// <see cref="Background"/>, if any, and direct the <see cref="GraduatedScaleElliptical"/>
    /// to always be the same size/position as the <see cref="Background"/>.
    /// </summary>
    public override void LayoutChildren(GoObject childchanged) {
      // The base LayoutChildren is never called; this method positions every child itself.
      if (Initializing) return;
      if (Background != null) {
        // Only a full layout resizes the background to the meter. When the background alone
        // changed, its new bounds are kept and the other children follow it.
        if (childchanged == null) Background.Bounds = this.Bounds;
        if (childchanged == null || childchanged == Background) {
          // determine location available to the instrument scale
          SizeF tl = TopLeftMargin;
          SizeF br = BottomRightMargin;
          RectangleF r = Background.Bounds;
          // Margins apply only when they fit. A width of 200 with 30+30 margins becomes X+30 and
          // width 140; a width of 50 stays unshrunk.
          if (r.Width > (tl.Width+br.Width)) { r.X += tl.Width; r.Width -= tl.Width+br.Width; }
          if (r.Height > (tl.Height+br.Height)) { r.Y += tl.Height; r.Height -= tl.Height+br.Height; }
          // hey, this is a knob, so let's make it a square!
          if (r.Width != r.Height) {
            PointF c = new PointF(r.X + r.Width/2, r.Y + r.Height/2);
            r.Width = Math.Min(r.Width, r.Height);
            r.Height = r.Width;
            r.X = c.X - r.Width/2;
            r.Y = c.Y - r.Height/2;
          }
          // layout the rest of the children that depend on background
          if (Scale != null) Scale.Bounds = r;
          // Scale and knob always share the same square.
          if (Indicator != null) Indicator.Bounds = r;
          if (Label != null) Label.SetSpotLocation(LabelRelativeSpot, Background, LabelSpot);
        }
      }
    }
  }
}
