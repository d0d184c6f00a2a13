/*
 * Checks the instrument demo form and its instrument classes. It covers what the form places at
 * start, how dragging an indicator sets a value within its scale, the clock's ticking and text,
 * and the tanks draining through pipes. It also covers undo and redo of edits, the thermometer's
 * two scales, the timeline's labels, and pasted copies owning their own parts.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;
using Northwoods.Go.Instruments;
using Xunit;
using InstrumentDemo;

// The form's timer is stopped; ticks are sent through it by hand.
public class InstrumentDemoTests : IDisposable {
  readonly Form1 form;
  readonly GoView view;
  readonly Timer timer;

  public InstrumentDemoTests() {
    form = Ui.Show(new Form1());
    view = Ui.Field<GoView>(form, "goView1");
    timer = Ui.Field<Timer>(form, "timer1");
    // Stopping the timer keeps real ticks from changing clock and tank values between a test's
    // steps.
    timer.Stop();
  }

  public void Dispose() { form.Dispose(); }

  /// <summary>
  /// Fails unless the document holds exactly one object of that type.
  /// </summary>
  T Find<T>() { return view.Document.OfType<T>().Single(); }
  /// <summary>
  /// Raises the timer's tick as one real tick would, without waiting the interval.
  /// </summary>
  void Tick() { Ui.Call(timer, "OnTick", EventArgs.Empty); }

  static void DragValue(GoView v, Meter m, double from, double to) {
    // Drags between the view points of two scale values, so the drag starts on the indicator when
    // from is its current value.
    Ui.Drag(v, m.Scale.GetPointForValue(from), m.Scale.GetPointForValue(to));
  }

  [Fact]
  public void StartShowsEveryInstrumentAndTanksJoinedByPipes() {
    Assert.All(new[] { typeof(BarMeter), typeof(BarMeterElliptical), typeof(KnobMeter), typeof(SliderMeter),
        typeof(SliderMeterElliptical), typeof(Thermometer), typeof(Clock), typeof(TimelineGroup) },
      t => Assert.Single(view.Document, o => o.GetType() == t));
    Tank[] tanks = view.Document.OfType<Tank>().ToArray();
    Pipe[] pipes = view.Document.OfType<Pipe>().ToArray();
    Assert.Equal(3, tanks.Length);
    Assert.Equal(3, pipes.Length);
    // Each tank drains through one pipe of its own and fills through another.
    Assert.All(tanks, t => Assert.Single(pipes, p => p.FromPort == t.OutPort));
    Assert.All(tanks, t => Assert.Single(pipes, p => p.ToPort == t.InPort && p.FromPort != t.OutPort));
    Clock c = Find<Clock>();
    // The gap in seconds between now and the clock's time is taken modulo a day, so a start just
    // before midnight still counts as close.
    double diff = (DateTime.Now.TimeOfDay.TotalSeconds - (c.Hour * 3600 + c.Minute * 60 + c.Second) + 86400) % 86400;
    Assert.True(diff <= 2);
  }

  [Fact]
  public void DraggingIndicatorsSetsValuesWithinTheScale() {
    BarMeter bar = Find<BarMeter>();
    DragValue(view, bar, bar.Indicator.Value, 85);
    // The value is compared to one decimal place, since the drag ends on a mouse point rather than
    // on the exact value point.
    Assert.Equal(85, bar.Indicator.Value, 1);
    DragValue(view, bar, 85, 140);
    // A drag past the scale's end clamps the value to 100.
    Assert.Equal(100, bar.Indicator.Value);
    KnobMeter knob = Find<KnobMeter>();
    Ui.Drag(view, knob.Indicator.Center, knob.Scale.GetPointForValue(42.3));
    // The knob ends on a whole number: 42.3 becomes 42.
    Assert.Equal(42, knob.Indicator.Value);
    SliderMeter slider = Find<SliderMeter>();
    DragValue(view, slider, slider.Indicator.Value, 70);
    Assert.Equal(70, slider.Indicator.Value, 1);
    BarMeterElliptical ell = Find<BarMeterElliptical>();
    // The drag starts halfway along the filled band, at half the current value, and ends at the
    // point for 100/3.
    DragValue(view, ell, ell.Indicator.Value / 2, 100 / 3.0);
    Assert.InRange(ell.Indicator.Value, 32.5, 34.5);
    // The label shows the value with two decimals.
    Assert.Matches(@"^3\d\.\d\d$", ell.Label.Text);
  }

  [Fact]
  public void ClockTicksEverySecond() {
    Clock c = Find<Clock>();
    c.SetTime(13, 5, 6);
    Tick();
    // 13:05:06 plus one tick reads 1:05:07pm.
    Assert.Equal("1:05:07pm", c.Label.Text);
    Assert.Equal(1000, timer.Interval);
    // The new minute and the new day show from their first second.
    c.SetTime(1, 26, 0);
    // Sixty one-second steps from 1:26:00 reach 1:27:00, and from 23:59:00 they reach midnight.
    for (int i = 0; i < 60; i++) c.IncrementTime();
    Assert.Equal("1:27:00am", c.Label.Text);
    c.SetTime(23, 59, 0);
    for (int i = 0; i < 60; i++) c.IncrementTime();
    Assert.Equal("12:00:00am", c.Label.Text);
  }

  [Fact]
  public void TanksDrainThroughTheirPipesOnEachTick() {
    Pipe p = view.Document.OfType<Pipe>().First();
    Tank from = (Tank)p.FromPort.Node, to = (Tank)p.ToPort.Node;
    // Draining only moves liquid between tanks, so the total stays the same to six decimals.
    double total = view.Document.OfType<Tank>().Sum(t => t.Value);
    double before = from.Value;
    Tick();
    Assert.True(from.Value < before);
    Assert.Equal(total, view.Document.OfType<Tank>().Sum(t => t.Value), 6);
    Assert.All(view.Document.OfType<Tank>(), t => Assert.Equal(t.Value.ToString("n1"), t.Text));
  }

  [Fact]
  public void EditingATankLabelSetsItsLevelAsOneUndoableEdit() {
    Tank tank = view.Document.OfType<Tank>().First();
    // Typing 250 into the label sets the level; Ctrl+Z returns it to 900, its level before the
    // edit, and Ctrl+Y redoes the edit.
    Ui.Edit(view, tank.Label, "250");
    Assert.Equal(250, tank.Value);
    Assert.Equal(250.0.ToString("n1"), tank.Text);
    // The edit box is gone once the edit ends.
    Assert.Empty(view.Controls.OfType<TextBox>());
    Ui.Key(view, Keys.Control | Keys.Z);
    Assert.Equal(900, tank.Value);
    Assert.Equal(900.0.ToString("n1"), tank.Text);
    Ui.Key(view, Keys.Control | Keys.Y);
    Assert.Equal(250.0.ToString("n1"), tank.Text);
  }

  [Fact]
  public void ThermometerBarSetsCelsiusAndFahrenheit() {
    Thermometer th = Find<Thermometer>();
    DragValue(view, th, th.Celsius, 40);
    Assert.Equal(40, th.Celsius, 1);
    // 40 °C is 40 × 9 / 5 + 32 = 104 °F.
    Assert.Equal(104, th.Fahrenheit, 1);
    PointF c = th.CelsiusScale.GetPointForValue(th.Celsius), f = th.FahrenheitScale.GetPointForValue(th.Fahrenheit);
    // Both scales put the same temperature at the same height.
    Assert.Equal(c.Y, f.Y, 1);
  }

  // Ctrl+Z takes back the user's last edit, a value drag or a move, and never the timer's ticks.
  [Fact]
  public void UndoTakesBackValueDragsAndMovesButNotTicks() {
    BarMeter bar = Find<BarMeter>();
    DragValue(view, bar, 60, 80);
    Ui.Key(view, Keys.Control | Keys.Z);
    Assert.Equal(60, bar.Indicator.Value);
    Ui.Key(view, Keys.Control | Keys.Y);
    Assert.Equal(80, bar.Indicator.Value, 1);
    Clock c = Find<Clock>();
    PointF at = c.Position;
    // A tick arrives in the middle of dragging the clock; one Ctrl+Z must undo the move but keep
    // the tick's time and tank levels.
    Ui.Down(view, new PointF(at.X + 5, at.Y + 5));
    Ui.Move(view, new PointF(at.X + 40, at.Y + 40));
    Tick();
    Ui.Up(view, new PointF(at.X + 80, at.Y + 80));
    string time = c.Label.Text;
    double[] levels = view.Document.OfType<Tank>().Select(t => t.Value).ToArray();
    Ui.Key(view, Keys.Control | Keys.Z);
    Assert.Equal(at, c.Position);
    Assert.Equal(time, c.Label.Text);
    Assert.Equal(levels, view.Document.OfType<Tank>().Select(t => t.Value));
  }

  [Fact]
  public void TimelineHasWeeksAndDaysFrom19January2004() {
    Timeline[] t = Find<TimelineGroup>().OfType<Timeline>().ToArray();
    Assert.Equal(new double[] { 7, 1 }, t.Select(x => x.TickUnit));
    // Minimum holds an OLE Automation date, converted back with FromOADate.
    Assert.All(t, x => Assert.Equal(new DateTime(2004, 1, 19), DateTime.FromOADate(x.Minimum)));
    // Fourteen days after the start, the week scale labels with the year-month pattern; the day
    // scale labels the day after the start as 20.
    Assert.Equal(new DateTime(2004, 2, 2).ToString("y"), t[0].GetLabelString(t[0].Minimum + 14));
    Assert.Equal("20", t[1].GetLabelString(t[1].Minimum + 1));
    // The day timeline sits below the week timeline.
    Assert.True(t[1].Top > t[0].Top);
  }

  [Fact]
  public void PastedThermometerAndClockHaveTheirOwnParts() {
    Thermometer th = Find<Thermometer>();
    Clock c = Find<Clock>();
    double celsius = th.Celsius;
    string time = c.Label.Text;
    GoObject[] copies = Ui.Paste(view, th, c);
    Thermometer th2 = (Thermometer)copies[0];
    Clock c2 = (Clock)copies[1];
    // Moves the selection 300 down before the asserts check that each copy's parts belong to the
    // copy, not to the original.
    view.MoveSelection(view.Selection, new SizeF(0, 300), false);
    Assert.All(new GoObject[] { th2.Background, th2.Scale, th2.FahrenheitScale, th2.ScaleLabel, th2.Indicator, th2.Label },
      p => Assert.Same(th2, p.Parent));
    Assert.All(new GoObject[] { c2.Background, c2.Scale, c2.Label, c2.SecondHand, c2.MinuteHand, c2.HourHand }, p => Assert.Same(c2, p.Parent));
    // The copy's indicator follows the copy's own scale, and its second hand pivots on its own
    // scale's center.
    Assert.Same(th2.Scale, th2.Indicator.Scale);
    Assert.Equal(c2.Scale.Center, c2.SecondHand.PivotPoint);
    DragValue(view, th2, th2.Celsius, 80);
    Assert.Equal(80, th2.Celsius, 1);
    // Changing the copies leaves the originals' values and text alone.
    Assert.Equal(celsius, th.Celsius);
    c2.SetTime(3, 0, 0);
    Assert.Equal("3:00:00am", c2.Label.Text);
    Assert.Equal(time, c.Label.Text);
  }

  [Fact]
  public void ClockHandsWrapAndTheDigitalTimeReads12AmPm() {
    Clock c = new Clock();
    c.SecondHand.Value = 60;
    // 60 seconds wraps to 0, and 125 for the hour hand becomes 5.
    Assert.Equal(0, c.SecondHand.Value);
    c.HourHand.Value = 125;
    Assert.Equal(5, c.HourHand.Value);
    c.SetTime(0, 5, 7);
    // Hour 0 reads 12 am and hour 12 reads 12 pm.
    Assert.Equal("12:05:07am", c.Label.Text);
    c.SetTime(12, 0, 0);
    Assert.Equal("12:00:00pm", c.Label.Text);
  }

  [Fact]
  public void ThermometerSetInFahrenheitReadsInCelsius() {
    Thermometer th = new Thermometer();
    th.Fahrenheit = 212;
    // 212 °F is (212 − 32) × 5 / 9 = 100 °C.
    Assert.Equal(100, th.Celsius, 6);
  }

  [Fact]
  public void TankLabelWithOtherTextPutsTheLevelBack() {
    Tank tank = new Tank();
    tank.Value = 300;
    // Text that is not a number leaves the level at 300 and puts the level's text back, written
    // here with plain ToString.
    tank.Label.Text = "lots";
    Assert.Equal(300, tank.Value);
    Assert.Equal(300.0.ToString(), tank.Text);
  }

  [Fact]
  public void DrainMovesOnlyWhatThePipesAndTheNextTankCanTake() {
    Tank a = new Tank(), b = new Tank();
    Pipe p = new Pipe();
    p.FromPort = a.OutPort;
    p.ToPort = b.InPort;
    a.Value = 500;
    b.Value = 100;
    a.Drain();
    // One drain moves the pipe's Rate from a to b.
    Assert.Equal(500 - p.Rate, a.Value);
    Assert.Equal(100 + p.Rate, b.Value);
    b.Value = 995;
    a.Drain();
    // With b at 995, b fills only to 1000, so just 5 more leave a.
    Assert.Equal(1000, b.Value);
    Assert.Equal(500 - p.Rate - 5, a.Value);
  }

  [Fact]
  public void KnobMeterLaysItsScaleOutAsASquareInsideItsMargins() {
    KnobMeter k = new KnobMeter();
    k.Bounds = new RectangleF(0, 0, 200, 300);
    RectangleF s = k.Scale.Bounds, bg = k.Background.Bounds;
    Assert.Equal(new RectangleF(0, 0, 200, 300), bg);
    Assert.Equal(s.Width, s.Height);
    // The 200 by 300 meter gives a square scale 140 on a side. It is centered across the width
    // and, vertically, within the space below 30 and above the bottom margin.
    Assert.Equal(200 - 60, s.Width);
    Assert.Equal(bg.X + bg.Width / 2, s.X + s.Width / 2, 3);
    Assert.Equal(30 + (bg.Height - 30 - k.BottomRightMargin.Height) / 2, s.Y + s.Height / 2, 3);
    // The indicator shares the scale's bounds.
    Assert.Equal(s, k.Indicator.Bounds);
  }

  [Fact]
  public void BarMeterScaleEndsForShortAndLongBars() {
    BarMeter m = new BarMeter();
    m.Bounds = new RectangleF(0, 0, 50, 40);
    GraduatedScaleLinear s = (GraduatedScaleLinear)m.Scale;
    // The scale ends sit at mid-height 20: a 50-wide bar keeps 13 free at each end and a 220-wide
    // bar keeps 20.
    Assert.Equal(new PointF(13, 20), s.StartPoint);
    Assert.Equal(new PointF(37, 20), s.EndPoint);
    m.Bounds = new RectangleF(0, 0, 220, 40);
    Assert.Equal(new PointF(20, 20), s.StartPoint);
    Assert.Equal(new PointF(200, 20), s.EndPoint);
  }
}
