using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Windows.Forms;

using Northwoods.Go;
using Northwoods.Go.Instruments;

namespace InstrumentDemo {

  //// A model of a liquid container on a flow Network, using a representative icon
  [Serializable]
  public class Tank : GoSimpleNode {

    // change hint raised by the Indicator when its Value changes
    private const int IndicatorValueChanged = 13300;

    public Tank() : base() {
      this.Orientation = Orientation.Vertical;
      // Creates the icon and ports through the overrides below. The Label settings that follow
      // need it to have run first.
      Initialize(null, null, "Tank");
      this.Editable = true;
      // Editing the label is how a user types a new Value; see OnObservedChanged.
      this.Label.Editable = true;  // required for our value editing

      // give the label some presentation details that are visible against any Background
      this.Label.BackgroundColor = Color.White;
      this.Label.TransparentBackground = false;

      // listen to the (TextBox) Label while editing for changes to the label text
      this.Label.AddObserver(this);
    }

    protected override GoObject CreateIcon(ResourceManager res, string iconname) {
      // The icon representing a Tank is a Meter,
      // including a GraduatedScale and an IndicatorBar, a Background and no Label.

      Meter m = new Meter();
      m.Selectable = false;
      m.Label = null;
      // Zero margins make the Meter exactly the size of its Background.
      m.TopLeftMargin = new SizeF(0, 0);
      m.BottomRightMargin = new SizeF(0, 0);

      GoShape bg = new GoCylinder();
      bg.FillSimpleGradient(Color.White, Color.Gray, 256);
      // don't let the user resize the Background -- always keep it the same size
      bg.Selectable = false;
      bg.Reshapable = false;
      bg.Size = new SizeF(40, 80);
      m.Background = bg;

      // the IndicatorBar will range from Scale.Minimum to Scale.Maximum;
      // let's go from 0 (empty) to 1000 (full)
      GraduatedScaleLinear s = new GraduatedScaleLinear();
      // Minimum is left at the scale's default, which the comment above takes as 0 (empty).
      s.Maximum = 1000;
      // With TickUnit 100, every 10th tick is a major one, so a major tick falls only every 1000,
      // at full.
      s.TickMajorFrequency = 10;	// label every 1000
      s.TickUnit = 100;			      // assume tank capacity is 1 US Ton of water
      s.TickLabels = false;		    // since we only measure the height as the total capacity
      m.Scale = s;

      // the only reason for the actual level to be linked to an indicator is
      // so that it can respond to Start/Stop events if desired
      IndicatorBar l = new IndicatorBar();
      l.ActionEnabled = true;
      l.BrushColor = Color.Blue;
      l.Scale = s;
      l.Thickness = 10;
      // Starts half full on the 0..1000 scale.
      l.Value = 500;
      m.Indicator = l;
      // Value changes on the bar now reach OnObservedChanged, which keeps the label text in step.
      l.AddObserver(this);

      return m;
    }

    protected override GoPort CreatePort(bool input) {
      // arrange for ports at the top and bottom, and make them look like valves
      GoPort p = new GoPort();
      p.Style = GoPortStyle.Ellipse;
      p.PenColor = Color.Black;
      p.BrushColor = Color.Gray;
      p.AutoRescales = false;
      p.Size = new SizeF(6, 6);
      // An input port only accepts links ending at it; an output port only accepts links starting
      // from it.
      p.IsValidFrom = !(input);
      p.IsValidTo = input;
      p.FromSpot = MiddleBottom;
      p.ToSpot = MiddleTop;
      return p;
    }

    public Meter Meter { get { return this.Icon as Meter; } }

    // mouse clicks select the meter background instead of the icon or the Tank
    public override GoObject SelectionObject {
      // Falls back to the Tank itself when there is no Meter or Background.
      get { return this.Meter == null || this.Meter.Background == null ? this : this.Meter.Background; }
    }

    // position Scale inside our Background
    public override void LayoutChildren(GoObject childchanged) {
      if (this.Initializing) return;
      base.LayoutChildren(childchanged);
      Meter m = this.Meter;
      if (m == null) return;
      GraduatedScaleLinear s = m.Scale as GraduatedScaleLinear;
      if (s == null) return;
      // Skip when the scale is the child that changed, because this method itself moves the
      // scale's points.
      if (s == childchanged) return;
      if (m.Background != null) {
        RectangleF r = m.Background.Bounds;
        // Inset both ends by a twentieth of the height. For the 80 px cylinder, the start is at
        // Y+76 and the end at Y+4.
        s.StartPoint = new PointF(r.X + r.Width/2, r.Y + 19*r.Height/20); // the end of the scale that is equal to Minimum
        s.EndPoint = new PointF(r.X + r.Width/2, r.Y + r.Height/20);      // the end of the scale that is equal to Maximum
        // The bar covers the scale exactly, so its fill lines up with the scale's values.
        if (m.Indicator != null) m.Indicator.Bounds = s.Bounds;
      }
    }

    // this event handler is called when the meter's indicator changes value,
    // or when the Tank label is edited
    protected override void OnObservedChanged(
                                GoObject observed, int subhint,
                                int oldI, object oldVal, RectangleF oldRect,
                                int newI, object newVal, RectangleF newRect) {
      // Only the Meter's own Indicator counts. Any other observed object raising the same hint is
      // ignored.
      if (subhint == IndicatorValueChanged && observed == this.Meter.Indicator) {
        // change tank's Text and value according to new Indicator Value

        this.Text = this.Value.ToString("n1");

      } else if (subhint == GoText.ChangedText && observed == this.Label) {

        // textbox changed, prepare to compute new Value
        string text = (string)newVal;
        try {
          // Parses with the current culture. The "n1" text written above, such as 500.0, parses
          // back to the same value.
          double val = Double.Parse(text);
          // set Value, not Text
          this.Value = val;
          //this might have changed the value outside the scale range; no problem
        } catch (System.FormatException) {
          // A failed edit is replaced with the current Value, so the label again shows a number.
          this.Text = this.Value.ToString(); // change the text back to something valid
        }
      }
    }

    // these should be Browsable properties based on Shape.Icon
    public double Value {
      // With no Indicator or Scale, the getters here return 0 and the setters do nothing.
      get { return this.Meter.Indicator == null ? 0 : this.Meter.Indicator.Value; }
      set { if (this.Meter.Indicator != null) this.Meter.Indicator.Value = value; }
    }
    public double Minimum {
      get { return this.Meter.Scale == null ? 0 : this.Meter.Scale.Minimum; }
      set { if (this.Meter.Scale != null) this.Meter.Scale.Minimum = value; }
    }
    public double Maximum {
      get { return this.Meter.Scale == null ? 0 : this.Meter.Scale.Maximum; }
      set { if (this.Meter.Scale != null) this.Meter.Scale.Maximum = value; }
    }

    //// Draining means the Tank might have too much water in it,
    //// so try emptying it more than it would by just running on its own
    public virtual void Drain() {
      // At or below Minimum there is nothing left to drain.
      if (this.Value <= this.Minimum) return;   // nothing more can drain
      // find out how much can go out through the output pipes
      double sum = 0;
      foreach (IGoLink l in this.OutPort.Links) {
        Pipe p = l as Pipe;
        // Only links that are Pipes count toward capacity; other links are skipped.
        if (p != null) sum += p.MaxFlow();
      }
      if (sum > 0) {
        // that's the total capacity of outgoing pipes
        // compute how much might be put into the output pipes
        double rem = Math.Min(sum, this.Value - this.Minimum);
        // divvy up amongst the outgoing pipes
        foreach (IGoLink l in this.OutPort.Links) {
          Pipe p = l as Pipe;
          if (p != null) {
            double v = p.MaxFlow();
            p.Flow(v);  // may be too much
            rem -= v;
          }
        }
      }
    }
  }
}
