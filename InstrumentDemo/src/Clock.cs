/*
 * Builds an analog clock from a hidden 0-to-60 elliptical scale and three needle hands, with a
 * text label showing the same time digitally. SetTime and IncrementTime write hand values in scale
 * units, and the Second, Minute and Hour properties read them back for UpdateDigital to format.
 * Each hand is both a group child and a field, and Remove, CopyChildren and the hand setters keep
 * the two in step. ChangeValue replays the setters' recorded changes for undo and redo, and
 * LayoutIndicators sizes every hand from the scale's bounds after the base layout.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Northwoods.Go;
using Northwoods.Go.Instruments;

namespace InstrumentDemo
{
  /// <summary>
  /// Demonstrate how to make a complex instrument out of Meter class.
  /// </summary>
  [Serializable]
  public class Clock : MultipleIndicatorMeter
  {
    /// <summary>
    /// Subhints recorded by the hand setters and matched in ChangeValue to put a hand back on undo
    /// or redo.
    /// </summary>
    public const int ChangedSecondHand = 14203;
    public const int ChangedMinuteHand = 14204;
    public const int ChangedHourHand = 14205;

    /// <summary>
    /// Matched in ChangeValue so background and scale changes under these subhints are restored
    /// through this class's setters.
    /// </summary>
    private const int ChangedBackgroundHint = 14001;
    private const int ChangedScaleHint = 14004;

    public Clock() {
      this.LabelRelativeSpot = GoObject.MiddleTop;

      // The hands are made after the base constructor has run, and each Create method points its
      // hand at this.Scale; the add order fixes their order among the group's children.
      myHourHand = this.CreateHourHand();
      myMinuteHand = this.CreateMinuteHand();
      mySecondHand = this.CreateSecondHand();
      base.AddIndicator(myHourHand);
      base.AddIndicator(myMinuteHand);
      base.AddIndicator(mySecondHand);
      // Sets the label from the zero hand values, which reads as 12:00:00am.
      UpdateDigital();
    }

    private ClockHand mySecondHand;

    public virtual ClockHand SecondHand {
      get { return mySecondHand; }
      set {
        ClockHand old = mySecondHand;
        // Remove clears mySecondHand through the override below before the new hand is stored and
        // added; the Changed record keeps both old and new hands so ChangeValue can restore
        // either.
        if (old != value) {
          this.Remove(mySecondHand);
          mySecondHand = value;
          this.Add(mySecondHand);
          mySecondHand.Scale = this.Scale;
          this.Changed(ChangedSecondHand, 0, old, NullRect, 0, value, NullRect);
        }
      }
    }

    private ClockHand myMinuteHand;

    public virtual ClockHand MinuteHand {
      get { return myMinuteHand; }
      set {
        ClockHand old = myMinuteHand;
        // Same swap as SecondHand, recorded under ChangedMinuteHand.
        if (old != value) {
          this.Remove(myMinuteHand);
          myMinuteHand = value;
          this.Add(myMinuteHand);
          myMinuteHand.Scale = this.Scale;
          this.Changed(ChangedMinuteHand, 0, old, NullRect, 0, value, NullRect);
        }
      }
    }

    private HourClockHand myHourHand;

    public virtual HourClockHand HourHand {
      get { return myHourHand; }
      set {
        HourClockHand old = myHourHand;
        // Same swap as SecondHand, recorded under ChangedHourHand.
        if (old != value) {
          this.Remove(myHourHand);
          myHourHand = value;
          this.Add(myHourHand);
          myHourHand.Scale = this.Scale;
          this.Changed(ChangedHourHand, 0, old, NullRect, 0, value, NullRect);
        }
      }
    }

    /// <summary>
    /// Make a new rectangle as the background of the clock.
    /// </summary>
    /// <returns>A <see cref="GoRectangle"/>.</returns>
    protected override GoObject CreateBackground() {
      GoRectangle r = new GoRectangle();
      r.Selectable = false;
      r.BrushColor = System.Drawing.Color.LightGray;
      return r;
    }

    /// <summary>
    /// Make a new text object that is not selectable.
    /// </summary>
    /// <returns>A <see cref="GoText"/>.</returns>
    protected override GoText CreateLabel() {
      GoText text = new GoText();
      text.Selectable = false;
      return text;
    }

    /// <summary>
    /// Make a new elliptical scale, <see cref="GraduatedScaleElliptical"/>, that goes 0 to 60
    /// and is hidden.
    /// </summary>
    /// <returns>A <see cref="GraduatedScaleElliptical"/>.</returns>
    protected override GraduatedScale CreateScale() {
      // The scale is never drawn or printed; it only gives the hands their geometry and a 0-to-60
      // range, where seconds and minutes map directly and the hour hand uses five units per hour.
      GraduatedScaleElliptical scale = new GraduatedScaleElliptical();
      scale.Minimum = 0;
      scale.Maximum = 60;
      scale.TickLabels = false;
      // base the rest of the scale on the size of the background,
      // which is a square
      scale.StartAngle = 270;
      scale.SweepAngle = 360;
      scale.Visible = false;
      scale.Printable = false;
      return scale;
    }

    /// <summary>
    /// Make a new clock hand, <see cref="ClockHand"/>, that is not selectable,
    /// has the meter's scale, colored red.
    /// </summary>
    /// <returns>A <see cref="ClockHand"/>.</returns>
    public virtual ClockHand CreateSecondHand() {
      ClockHand hand = new ClockHand();
      hand.Selectable = false;
      hand.Scale = this.Scale;
      hand.PenColor = Color.Red;
      hand.Style = IndicatorNeedleStyle.Line;
      hand.ConstantLength = true;
      hand.ActionEnabled = false;
      hand.Value = 0.0;
      return hand;
    }
    public virtual ClockHand CreateMinuteHand() {
      ClockHand hand = new ClockHand();
      hand.Selectable = false;
      hand.Scale = this.Scale;
      hand.PenColor = Color.Black;
      hand.BrushColor = Color.Black;
      hand.Style = IndicatorNeedleStyle.WedgeSpread;
      hand.Thickness = 15;
      hand.ConstantLength = true;
      hand.ActionEnabled = false;
      hand.Value = 0.0;
      return hand;
    }
    public virtual HourClockHand CreateHourHand() {
      HourClockHand hand = new HourClockHand();
      hand.Selectable = false;
      hand.Scale = this.Scale;
      hand.PenColor = Color.Black;
      hand.BrushColor = Color.Black;
      hand.Style = IndicatorNeedleStyle.WedgeSpread;
      hand.Thickness = 15;
      hand.ConstantLength = true;
      hand.ActionEnabled = false;
      hand.Value = 0.0;
      return hand;
    }

    /// <summary>
    /// The base copy fills env with original-to-copy pairs; the new clock's fields must be looked
    /// up there or they would still point at this clock's hands, and each copied hand is then tied
    /// to the copy's scale.
    /// </summary>
    protected override void CopyChildren(GoGroup newgroup, GoCopyDictionary env) {
      base.CopyChildren(newgroup, env);
      Clock c = (Clock)newgroup;
      c.mySecondHand = (ClockHand)env[mySecondHand];
      c.myMinuteHand = (ClockHand)env[myMinuteHand];
      c.myHourHand = (HourClockHand)env[myHourHand];
      if (c.mySecondHand != null) c.mySecondHand.Scale = c.Scale;
      if (c.myMinuteHand != null) c.myMinuteHand.Scale = c.Scale;
      if (c.myHourHand != null) c.myHourHand.Scale = c.Scale;
    }

    /// <summary>
    /// Clearing the matching field lets LayoutIndicators skip a removed hand.
    /// </summary>
    public override bool Remove(GoObject obj) {
      bool ok = base.Remove(obj);
      if (obj == mySecondHand) mySecondHand = null;
      else if (obj == myMinuteHand) myMinuteHand = null;
      else if (obj == myHourHand) myHourHand = null;
      return ok;
    }

    public override void LayoutChildren(GoObject childchanged) {
      if (Initializing) return;
      base.LayoutChildren(childchanged);
      LayoutIndicators(childchanged);
    }

    /// <summary>
    /// This is the layout routine for the positioning and sizing of the indicators.
    /// </summary>
    public virtual void LayoutIndicators(GoObject childchanged) {
      // Each hand covers the scale's bounds and pivots at its center; thickness is a twentieth of
      // the shorter side and length three eighths, or two eighths for the hour hand. For a 160 by
      // 200 scale: thickness 8, lengths 60 and 40.
      if (mySecondHand != null) {
        SecondHand.Bounds = this.Scale.Bounds;
        SecondHand.PivotPoint = this.Scale.Center;
        SecondHand.Thickness = Math.Min(this.Scale.Width, this.Scale.Height) / 20;
        SecondHand.Length = Math.Min(this.Scale.Width, this.Scale.Height) * 3/8;
      }
      if (myMinuteHand != null) {
        MinuteHand.Bounds = this.Scale.Bounds;
        MinuteHand.PivotPoint = this.Scale.Center;
        MinuteHand.Thickness = Math.Min(this.Scale.Width, this.Scale.Height) / 20;
        MinuteHand.Length = Math.Min(this.Scale.Width, this.Scale.Height) * 3/8;
      }
      if (myHourHand != null) {
        HourHand.Bounds = this.Scale.Bounds;
        HourHand.PivotPoint = this.Scale.Center;
        HourHand.Thickness = Math.Min(this.Scale.Width, this.Scale.Height) / 20;
        HourHand.Length = Math.Min(this.Scale.Width, this.Scale.Height) * 2/8;
      }
    }

    public double Second {
      get { return Math.Floor(this.SecondHand.Value); }
    }

    // IncrementTime's sixty adds of 1/60 can leave the minute hand just under the whole minute
    // (1.9999999999999978), and its adds of 1/720 the hour hand just under the hour or under 120,
    // so both are floored with a tolerance far below one second and wrapped.
    public int Minute {
      get { return (int)Math.Floor(this.MinuteHand.Value + 1e-6) % 60; }
    }

    /// <summary>
    /// Five hour-hand units per hour, so dividing by 5 gives hours 0 to 23; a value of 65.43 reads
    /// as 13.
    /// </summary>
    public int Hour {
      get { return (int)Math.Floor(this.HourHand.Value / 5 + 1e-6) % 24; }
    }

    /// <summary>
    /// Example: SetTime(13, 5, 7) gives second 7, minute about 5.117, and hour 5 times about
    /// 13.085, about 65.43; UpdateDigital then shows 1:05:07pm.
    /// </summary>
    public void SetTime(int hour, int minute, double second) {
      this.SecondHand.Value = second;
      this.MinuteHand.Value = minute + (second / 60);
      this.HourHand.Value = 5 * (hour + (minute / 60.0) + (second / 3600));
      UpdateDigital();
    }

    /// <summary>
    /// One tick is one second: a sixtieth of a unit on the minute hand and 5/3600, that is 1/720,
    /// of a unit on the hour hand.
    /// </summary>
    public void IncrementTime() {
      SecondHand.Value += 1;
      MinuteHand.Value += 1.0/60;
      HourHand.Value += 1.0/12/60;
      UpdateDigital();
    }

    public void UpdateDigital() {
      if (this.Label == null) return;
      string s;
      // Hours 0 and 12 both give h of 0, shown as 12; minutes and seconds below 10 get a leading
      // zero, and hours 0 to 11 are am.
      int h = Hour % 12;
      s = h.ToString();
      if (s == "0") s = "12";
      s += ":";
      if (Minute < 10) s += "0";
      s += Minute.ToString() + ":";
      if (Second < 10) s = s + "0";
      s += Second.ToString();
      if (Hour < 12) s += "am"; else s += "pm";
      this.Label.Text = s;
    }

    public override void ChangeValue(GoChangedEventArgs e, bool undo) {
      // Each case restores the old or new value, chosen by undo, through the matching setter;
      // other subhints go to the base.
      switch (e.SubHint) {
       case ChangedBackgroundHint:
        this.Background = (GoObject)e.GetValue(undo);
        break;
       case ChangedScaleHint:
        this.Scale = (GraduatedScaleElliptical)(e.GetValue(undo));
        break;
       case ChangedSecondHand:
        this.SecondHand = (ClockHand)(e.GetValue(undo));
        break;
       case ChangedMinuteHand:
        this.MinuteHand = (ClockHand)(e.GetValue(undo));
        break;
       case ChangedHourHand:
        this.HourHand = (HourClockHand)(e.GetValue(undo));
        break;
       default:
        base.ChangeValue(e, undo);
        break;
      }
    }
  }

  [Serializable]
  public class ClockHand : IndicatorNeedle
  {
    /// <summary>
    /// Values outside [Minimum, Maximum) are wrapped by the range before quantizing: on the 0-to-60
    /// scale, 61 becomes 1 and 60 becomes 0.
    /// </summary>
    public override double ValidValue(double val) {
      if (val >= this.Scale.Maximum || val < this.Scale.Minimum)
        val = (val % this.Scale.Range) + this.Scale.Minimum;
      val = QuantizeValue(val);
      return val;
    }
  }

  [Serializable]
  public class HourClockHand : IndicatorNeedle
  {
    /// <summary>
    /// Wraps at 120 rather than at the scale's 60, so the value can span 24 hours at five units
    /// each and Hour can tell am from pm; 125 becomes 5.
    /// </summary>
    public override double ValidValue(double val) {
      if (val >= 120 || val < 0)
        val = val % 120;
      val = QuantizeValue(val);
      return val;
    }
  }
}
