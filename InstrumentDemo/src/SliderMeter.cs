/*
 * Builds a meter whose indicator is a draggable blue notched slider on a linear scale, set
 * vertical by default. The overrides supply the scale and indicator that the Meter holds. After
 * the base layout, LayoutChildren moves the scale's ends in from its bounds, with the minimum at
 * the bottom or left.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Northwoods.Go;
using Northwoods.Go.Instruments;

namespace InstrumentDemo {
  //// this Meter has an IndicatorSlider
  [Serializable]
  public class SliderMeter : Meter {

    public SliderMeter() {
      this.Orientation = Orientation.Vertical;
    }

    protected override GraduatedScale CreateScale() {
      GraduatedScaleLinear s = new GraduatedScaleLinear();
      // With TickMajorFrequency 10, every tenth tick, that is every 20 units, is major.
      s.TickUnit = 2;
      s.TickMajorFrequency = 10;
      return s;
    }

    protected override Indicator CreateIndicator() {
      IndicatorSlider i = new IndicatorSlider();
      i.ActionEnabled = true;
      i.Dimensions = new SizeF(30, 10);
      i.Style = IndicatorSliderStyle.Notch;
      i.PenColor = Color.Blue;
      i.BrushColor = Color.White;
      return i;
    }

    public IndicatorSliderStyle IndicatorStyle {
      // Requires Indicator to still be an IndicatorSlider, or the cast throws.
      get { return ((IndicatorSlider)this.Indicator).Style; }
      set { ((IndicatorSlider)this.Indicator).Style = value; }
    }

    //// Override GoObject.LayoutChildren to put the ends of the scale away from the edges of its bounds
    public override void LayoutChildren(GoObject childchanged) {
      // Layout is skipped while the group is still being built.
      if (this.Initializing) return;
      base.LayoutChildren(childchanged);
      GraduatedScaleLinear scale = this.Scale as GraduatedScaleLinear;
      if (scale == null) return;
      RectangleF r = scale.Bounds;
      const int ScaleMargin = 10;
      if (this.Orientation == Orientation.Horizontal) {
        // Narrow scales keep 10% at each end, for example width 30 runs from X+3 to X+27. Wider
        // ones keep a fixed 10 pixels, so width 200 runs from X+10 to X+190.
        if (r.Width < 4*ScaleMargin) {
          scale.StartPoint = new PointF(r.X + r.Width/10, r.Y + r.Height/2);
          scale.EndPoint = new PointF(r.X + 9*r.Width/10, r.Y + r.Height/2);
        } else {
          scale.StartPoint = new PointF(r.X + ScaleMargin, r.Y + r.Height/2);
          scale.EndPoint = new PointF(r.X + r.Width - ScaleMargin, r.Y + r.Height/2);
        }
      } else {
        // Start (minimum) is at the bottom. Height 30 gives a start at Y+27 and an end at Y+3.
        if (r.Height < 4*ScaleMargin) {
          scale.StartPoint = new PointF(r.X + r.Width/2, r.Y + 9*r.Height/10);
          scale.EndPoint = new PointF(r.X + r.Width/2, r.Y + r.Height/10);
        } else {
          scale.StartPoint = new PointF(r.X + r.Width/2, r.Y + r.Height - ScaleMargin);
          scale.EndPoint = new PointF(r.X + r.Width/2, r.Y + ScaleMargin);
        }
      }
    }
  }
}
