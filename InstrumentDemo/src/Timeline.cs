using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;

using Northwoods.Go;
using Northwoods.Go.Instruments;

namespace InstrumentDemo {
  //// A GraduatedScaleLinear specialized to be a horizontal schedule time scale

  [Serializable]
  public class Timeline : GraduatedScaleLinear {

    /// <summary>
    /// Subhint for undo of DayLength changes. It must differ from every other change hint this
    /// object raises.
    /// </summary>
    public const int ChangedPixelsPerDay = 10001;

    public Timeline() {
      this.Selectable = false;
      this.StartPoint = new PointF(0, 0);
      // 5 weeks at 30 px per day gives a length of 1050 px.
      this.EndPoint = new PointF(this.DayLength * 7 * 5, 0); // our Length remains inviolate regardless of bounds size...
      this.Minimum = 38005;  // Jan 19 2004
      this.UpdateMaximum();
      // Ticks count from Minimum, so the first tick sits at the start point.
      this.TickBase = this.Minimum;
      this.TickMajorFrequency = 1;  // label every tick mark
      this.TickMajorWidth = 0; // no wider than the pen:  only 1 pixel
      this.TickLengthLeft = 8;
      this.TickLengthRight = 0;

      // labels need special handling
      this.LabelTemplate.FontSize = 8;
      this.LabelTemplate.AutoResizes = false;
      this.LabelTemplate.Clipping = true;
    }

    public override string GetLabelString(double val) {
      // The tick at Maximum sits on the right end, and a label there would extend past the scale.
      if (val == this.Maximum) return "";  // don't show label for limit of scale
      // Scale values are OLE Automation dates, counted in days.
      DateTime dt = DateTime.FromOADate(val);
      // A TickUnit below 1 shows times, a TickUnit of 1 shows the day of the month, and anything
      // larger shows the year-month pattern.
      if (this.TickUnit < 1) return dt.ToString("t");
      else if (this.TickUnit == 1) return dt.Day.ToString();
      else return dt.ToString("y");
    }

    public override PointF GetLabelCenter(double val, bool drawLeft) {
      // position text labels beside their tick marks
      PointF p = this.GetPointForValue(val);
      // Moves the label's center half its width right and just above, so its left edge starts at
      // the tick.
      p.X += this.LabelTemplate.Width/2;
      p.Y -= (this.LabelTemplate.Height/2)+1;
      return p;
    }

    protected override RectangleF ComputeBounds() {
      // extend visible bounds for labels
      RectangleF r = base.ComputeBounds();
      // The 16 px added on top keeps the labels, which sit above the line, inside the bounds.
      r.Y -= 16;
      r.Height += 16;
      return r;
    }

    protected override void OnBoundsChanged(RectangleF old) {
      base.OnBoundsChanged(old);

      // compute Maximum on the basis of Length and DayLength
      UpdateMaximum();
    }

    private void UpdateMaximum() {
      // set Maximum according to the current value of DayLength
      this.Maximum = this.Minimum + this.Length/this.DayLength;
    }

    // number of pixels representing 1 day
    private float myPixelsPerDay = 30;

    public float DayLength {
      get { return this.myPixelsPerDay; }
      set {
        float old = this.myPixelsPerDay;
        if (old != value) {
          this.myPixelsPerDay = value;
          // Old and new widths are stored in rects so undo can restore them through ChangeValue.
          this.Changed(Timeline.ChangedPixelsPerDay, 0, null, GoObject.MakeRect(old), 0, null, GoObject.MakeRect(value));
          this.UpdateMaximum();
        }
      }
    }

    //// Need support for undo/redo of this Timeline-specific operation
    public override void ChangeValue(GoChangedEventArgs e, bool undo) {
      // Goes through the DayLength setter so Maximum is recomputed on undo and redo too.
      if (e.SubHint == Timeline.ChangedPixelsPerDay) this.DayLength = e.GetFloat(undo);
      else base.ChangeValue(e, undo);
    }
  }
}
