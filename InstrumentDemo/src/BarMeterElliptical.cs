using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Northwoods.Go;
using Northwoods.Go.Instruments;

namespace InstrumentDemo
{
  /// <summary>
  /// Display an elliptical bargraph meter.
  /// </summary>
  /// <remarks>
  /// This meter displays the <see cref="Background"/>, then the <see cref="Scale"/>,
  /// then the <see cref="Indicator"/>, and finally the <see cref="Label"/> /// (if any).
  /// </remarks>
  [Serializable]
  public class BarMeterElliptical : Meter
  {
    /// <summary>
    /// Subhint that the indicator reports with its Changed events when its value changes.
    /// OnObservedChanged reacts only to this one.
    /// </summary>
    private const int ChangedIndicatorValue = 13300;

    public BarMeterElliptical() {
      this.LabelSpot = GoObject.Middle;
      this.LabelRelativeSpot = GoObject.Middle;
      // A 30-unit margin on every side shrinks the area the base layout leaves for the scale.
      this.TopLeftMargin = new SizeF(30,30);
      this.BottomRightMargin = new SizeF(30,30);
      // Registers this meter as an observer of the indicator so that OnObservedChanged sees its
      // value changes. Only the indicator present at construction is registered here.
      if (this.Indicator != null) this.Indicator.AddObserver(this);
    }

    /// <summary>
    /// Override stuff set by the superclass.
    /// </summary>
    protected override GoObject CreateBackground() {
      GoObject bkgd = base.CreateBackground();
      GoShape s = bkgd as GoShape;
      if (s != null) {
        s.PenColor = Color.White;
        s.BrushColor = Color.Brown;
      }
      return bkgd;
    }

    /// <summary>
    /// Override stuff set by the superclass.
    /// </summary>
    protected override GoText CreateLabel() {
      GoText label = base.CreateLabel();
      if (label != null) {
        // Shows "0" until the indicator reports its first value change, because the text is set
        // nowhere else.
        label.Text = "0";
        label.TextColor = Color.White;
        label.Alignment = GoObject.Middle;
        label.FontSize = 20;
        label.Italic = true;
        label.FamilyName = "Tahoma";
      }
      return label;
    }

    /// <summary>
    /// Make a new elliptical scale, <see cref="GraduatedScaleElliptical"/>, that has a <see cref="GraduatedScale.TickUnit"/> of 2.0
    /// and a TickMajorFrequency of 5.
    /// </summary>
    /// <returns>A <see cref="GraduatedScaleElliptical"/>.</returns>
    protected override GraduatedScale CreateScale() {
      GraduatedScaleElliptical scale = new GraduatedScaleElliptical();
      // A start of 110 plus a sweep of 320 ends at 430, which is 70, leaving a 40-degree gap
      // between the end and the start.
      scale.StartAngle = 110;
      scale.SweepAngle = 320;
      scale.TickUnit = 2;
      scale.TickMajorFrequency = 5;
      scale.PenColor = Color.White;
      scale.TickColor = Color.White;
      scale.LabelTemplate.TextColor = Color.White;
      return scale;
    }
    /// <summary>
    /// Make a new indicator, <see cref="IndicatorBarElliptical"/>, that is colored blanched almond
    /// and is initially the same size as the <see cref="Scale"/>.
    /// </summary>
    /// <returns>A <see cref="IndicatorBarElliptical"/>.</returns>
    protected override Indicator CreateIndicator() {
      IndicatorBarElliptical bar = new IndicatorBarElliptical();
      bar.ActionEnabled = true;
      bar.Thickness = 6;
      bar.BrushColor = Color.BlanchedAlmond;
      return bar;
    }

    /// <summary>
    /// Update the label text when the indicator value changes.
    /// </summary>
    protected override void OnObservedChanged(GoObject observed, int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect) {
      if (observed == this.Indicator) {
        if (subhint == ChangedIndicatorValue) {
          // newVal is unboxed as a double, so any other boxed type throws. "n2" formats with two
          // decimals and the current culture's group separator, e.g. 1234.5 becomes "1,234.50" in
          // en-US.
          if (this.Label != null) this.Label.Text = ((double)(newVal)).ToString("n2");
        }
      }
    }

    /// <summary>
    /// Position the <see cref="Scale"/> under the <see cref="Background"/>, if any,
    /// and direct the <see cref="GraduatedScaleElliptical"/> to match the size of the background.
    /// </summary>
    /// <param name="childchanged"></param>
    public override void LayoutChildren(GoObject childchanged) {
      if (Initializing) return;
      base.LayoutChildren(childchanged);
      if (Scale != null) {
        IndicatorBarElliptical bar = Indicator as IndicatorBarElliptical;
        if (bar != null) {  // now make indicator bar show full range
          RectangleF r = Scale.Bounds;
          float t = bar.Thickness;
          // Inflating by half the thickness on each side makes the indicator bounds exceed the
          // scale by the full thickness. A 100x100 scale with thickness 6 gives 106x106, shifted
          // up and left by 3.
          r.Inflate(t/2, t/2);
          Indicator.Bounds = r;
        }
      }
    }

    /// <summary>
    /// Gets or sets the thickness of the bar.
    /// </summary>
    /// <value>The default value is 6.0.</value>
    /// <remarks>
    /// This is a shortcut for setting the <see cref="IndicatorBar.Thickness"/> property of the <see cref="IndicatorBarElliptical"/>.
    /// </remarks>
    public float Thickness {
      get { return ((IndicatorBar)Indicator).Thickness; }
      set { ((IndicatorBar)Indicator).Thickness = value; }
    }

    /// <summary>
    /// Gets or sets whether the bar fills in a clockwise direction.
    /// </summary>
    /// <value>The default value is true.</value>
    /// <remarks>
    /// This is a shortcut for setting the <see cref="IndicatorBarElliptical.FillClockwise"/> property of the <see cref="IndicatorBarElliptical"/>.
    /// </remarks>
    public bool FillClockwise {
      // Casts to IndicatorBarElliptical, so this throws if Indicator is of another type or null.
      get { return ((IndicatorBarElliptical)Indicator).FillClockwise; }
      set { ((IndicatorBarElliptical)Indicator).FillClockwise = value; }
    }
  }
}
