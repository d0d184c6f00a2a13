using System;
using System.Drawing;

using Northwoods.Go;
using Northwoods.Go.Instruments;

namespace InstrumentDemo {
  //// A typical graphical thermometer, using a dual scale with a label and a circular reservoir
  [Serializable]
  public class Thermometer : Meter {

    public Thermometer() {
      // create the second (Fahrenheit) scale
      this.myFScale = this.CreateFahrenheitScale();
      // Inserted before the Indicator so the bar is drawn over the Fahrenheit ticks.
      this.InsertBefore(this.Indicator, this.myFScale);

      // create a simple label denoting the two  scales
      this.myScaleLabel = this.CreateScaleLabel();
      // Inserted right after the Background so the label is drawn on top of it.
      this.InsertAfter(this.Background, this.myScaleLabel);

      // add a nice-looking thermometer bulb
      GoEllipse bulb = new GoEllipse();
      bulb.Pen = null;
      bulb.BrushColor = Color.Red;
      // Added last, so the bulb draws above the bar and covers its lower end.
      this.Add(bulb);
      this.myBulb = bulb;
    }

    protected override GoObject CreateBackground() {
      GoRectangle bg = new GoRectangle();
      bg.Selectable = false;
      bg.ResizesRealtime = true;
      bg.BrushColor = Color.Gray;
      return bg;
    }

    protected virtual GoText CreateScaleLabel() {
      GoText tx = new GoText();
      tx.Selectable = false;
      tx.Bold = true;
      // F on the left and C on the right match the Fahrenheit ticks extending left and the Celsius
      // ticks extending right.
      tx.Text = "F        C";
      return tx;
    }

    protected virtual GraduatedScaleLinear CreateFahrenheitScale() {
      GraduatedScaleLinear f = new GraduatedScaleLinear();
      f.Minimum = -40;
      // Both scales share their end points, so the ranges must match. -40 is -40 in both, and 212
      // °F equals 100 °C.
      f.Maximum = 212;
      f.TickLengthRight = 0;
      f.TickLengthLeft = 10;
      f.TickUnit = 5;
      f.TickMajorFrequency = 4;
      f.LabelStyle = GraduatedScaleLabelStyle.Top;
      return f;
    }

    protected override GraduatedScale CreateScale() {
      GraduatedScaleLinear s = new GraduatedScaleLinear();
      s.Minimum = -40;
      s.Maximum = 100;
      s.TickLengthRight = 10;
      s.TickLengthLeft = 0;
      s.TickUnit = 5;
      s.TickMajorFrequency = 4;
      s.LabelStyle = GraduatedScaleLabelStyle.Lower;
      return s;
    }

    protected override Indicator CreateIndicator() {
      IndicatorBar b = new IndicatorBar();
      b.ActionEnabled = true;	// the user can drag the end of the bar representing 'liquid'
      return b;
    }

    protected override void CopyChildren(GoGroup newgroup, GoCopyDictionary env) {

      base.CopyChildren(newgroup, env);
      Thermometer g = (Thermometer)newgroup;

      // make sure the new Thermometer refers to the correct objects.
      // we have to ask the GoCopyDictionary to give us the objects we've copied.
      g.myFScale = (GraduatedScaleLinear)env[this.myFScale];
      g.myScaleLabel = (GoText)env[this.myScaleLabel];
      g.myBulb = (GoObject)env[this.myBulb];
    }

    public override bool Remove(GoObject obj) {
      bool result = base.Remove(obj);
      // Clears the field so LayoutChildren and CopyChildren no longer use the removed child.
      if (obj == this.myFScale) this.myFScale = null;
      else if (obj == this.myScaleLabel) this.myScaleLabel = null;
      else if (obj == this.myBulb) this.myBulb = null;
      return result;
    }

    public override void LayoutChildren(GoObject childchanged) {
      if (this.Initializing) return;
      base.LayoutChildren(childchanged);
      if (this.Background != null) {
        RectangleF b = this.Background.Bounds;

        // what size to leave at the top of the background for the ScaleLabel
        float top = 0;
        if (this.ScaleLabel != null) {
          top = this.ScaleLabel.Height;
          this.ScaleLabel.SetSpotLocation(MiddleTop, this.Background, MiddleTop);
        }

        // what size to leave at the bottom of the background for the text Label and the bulb
        float bottom = 0;
        if (this.Label != null) {
          bottom = this.Label.Height;
          // 12 px more so the bulb fits between the scale's start and the Label.
          if (this.myBulb != null) bottom += 12;
        }

        // A further 5 px keeps both scale ends off the Background's edges.
        PointF bottomcenter = new PointF(b.X + b.Width/2, b.Y + b.Height - bottom - 5);
        PointF topcenter = new PointF(b.X + b.Width/2, b.Y + top + 5);

        if (this.CelsiusScale != null) {
          this.CelsiusScale.StartPoint = bottomcenter;    // the end of the scale that is equal to Scale.Minimum
          this.CelsiusScale.EndPoint = topcenter;         // the end of the scale that is equal to Scale.Maximum
          if (this.myBulb != null) {
            this.myBulb.Size = new SizeF(14, 14);
            // Placed 2 px above the scale's start, so the bulb overlaps the bottom of the bar.
            this.myBulb.SetSpotLocation(MiddleTop, new PointF(bottomcenter.X, bottomcenter.Y - 2));
          }
        }
        if (this.FahrenheitScale != null) {
          this.FahrenheitScale.StartPoint = bottomcenter; // the end of the scale that is equal to Minimum
          this.FahrenheitScale.EndPoint = topcenter;      // the end of the scale that is equal to Maximum
        }
      }
    }

    public GraduatedScaleLinear FahrenheitScale { get { return this.myFScale; } }
    public GraduatedScaleLinear CelsiusScale { get { return this.Scale as GraduatedScaleLinear; } }
    public GoText ScaleLabel { get { return this.myScaleLabel; } }

    public double Celsius {
      // The Indicator's Value is in Celsius. Fahrenheit is converted on every get and set, so 212
      // °F stores 100.
      get { return this.Indicator.Value; }
      set { this.Indicator.Value = value; }
    }
    public double Fahrenheit {
      get { return ConvertCtoF(this.Indicator.Value); }
      set { this.Indicator.Value = ConvertFtoC(value); }
    }

    /// <summary>
    /// For example, 212 °F gives (212 - 32) * 5 / 9 = 100, and -40 gives -40 either way.
    /// </summary>
    public static double ConvertFtoC(double F) { return (F - 32)*5/9; }
    public static double ConvertCtoF(double C) { return C*9/5 + 32; }

    private GraduatedScaleLinear myFScale;
    private GoText myScaleLabel;
    private GoObject myBulb;
  }
}
