/*
 * Builds a meter on a gray rounded rectangle whose scale is an elliptical arc, with a draggable
 * elliptical slider as its indicator. The constructor grows the bottom margin by the label's
 * height.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Northwoods.Go;
using Northwoods.Go.Instruments;

namespace InstrumentDemo {

  //// this Meter has an elliptical GraduatedScale with an IndicatorSliderElliptical Indicator

  [Serializable]
  public class SliderMeterElliptical : Meter {

    public SliderMeterElliptical() {
      // Runs after the base constructor has made the label. The extra margin leaves room for the
      // label below the scale.
      if (this.Label != null) {
        this.BottomRightMargin = new SizeF(this.BottomRightMargin.Width, this.BottomRightMargin.Height + this.Label.Height);
      }
    }

    protected override GoObject CreateBackground() {
      GoRoundedRectangle b = new GoRoundedRectangle();
      b.Selectable = false;
      b.ResizesRealtime = true;
      b.BrushColor = Color.Gray;
      return b;
    }

    protected override GraduatedScale CreateScale() {
      GraduatedScaleElliptical s = new GraduatedScaleElliptical();
      s.StartAngle = 70;
      // The scale starts at 70 degrees and sweeps 320 degrees the other way, leaving a 40-degree
      // gap.
      s.SweepAngle = -320;
      s.TickUnit = 2;
      s.TickMajorFrequency = 10;
      return s;
    }

    protected override Indicator CreateIndicator() {
      IndicatorSliderElliptical i = new IndicatorSliderElliptical();
      i.ActionEnabled = true;
      i.Dimensions = new SizeF(20, 4);
      return i;
    }

    public IndicatorSliderStyle IndicatorStyle {
      get { return ((IndicatorSlider)this.Indicator).Style; }
      set { ((IndicatorSlider)this.Indicator).Style = value; }
    }
  }
}
