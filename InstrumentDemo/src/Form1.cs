/*
 * Builds a view of assorted instruments, a clock and three tanks joined in a ring by pipes, then
 * drives them with a one-second timer. InitView places each meter through Add, which sets its
 * bounds and, where it has an indicator, a starting value. On each tick the clock advances and
 * every tank drains, so the clock and tank fields must be filled before the timer starts.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Northwoods.Go;
using Northwoods.Go.Instruments;

namespace InstrumentDemo {
  //// Shows one of each instrument, a clock that ticks every second,
  //// and tanks that drain through pipes into each other
  public class Form1 : Form {
    private GoView goView1;
    private Timer timer1;
    private Clock clock;
    private Tank[] tanks;
    private IContainer components;

    public Form1() {
      InitializeComponent();
      InitView();
    }

    private void InitializeComponent() {
      this.components = new Container();
      this.goView1 = new GoView();
      this.timer1 = new Timer(this.components);
      this.goView1.Dock = DockStyle.Fill;
      this.goView1.BackColor = Color.White;
      this.timer1.Interval = 1000;
      this.timer1.Tick += new EventHandler(this.timer1_Tick);
      this.ClientSize = new Size(1100, 760);
      this.Controls.Add(this.goView1);
      this.Text = "Instrument Demo";
    }

    protected void InitView() {
      GoDocument doc = goView1.Document;
      Add(new BarMeter(), 20, 20, 220, 70, 60);
      Add(new BarMeterElliptical(), 260, 20, 170, 170, 40);
      Add(new KnobMeter(), 450, 20, 170, 190, 30);
      Add(new SliderMeter(), 640, 20, 70, 220, 50);
      Add(new SliderMeterElliptical(), 730, 20, 170, 170, 25);
      Add(new Thermometer(), 920, 20, 90, 280, 20);

      clock = new Clock();
      Add(clock, 20, 260, 180, 180, 0);
      DateTime now = DateTime.Now;
      clock.SetTime(now.Hour, now.Minute, now.Second);

      TimelineGroup timeline = new TimelineGroup();
      timeline.Position = new PointF(20, 640);
      doc.Add(timeline);

      // the tanks drain in a circle, each pipe at its own rate
      tanks = new Tank[3];
      double[] levels = { 900, 400, 100 };
      for (int i = 0; i < tanks.Length; i++) {
        Tank t = new Tank();
        // Odd-numbered tanks sit 60 lower: tank 0 at (300,330), tank 1 at (470,390), tank 2 at
        // (640,330).
        t.Position = new PointF(300 + i*170, 330 + (i%2)*60);
        t.Value = levels[i];
        doc.Add(t);
        tanks[i] = t;
      }
      for (int i = 0; i < tanks.Length; i++) {
        Pipe p = new Pipe();
        // Rates come out as 30, 20 and 10. Pipe i runs from tank i to tank (i+1) % 3, so the last
        // pipe joins tank 2 back to tank 0 and closes the ring.
        p.Rate = 30 - i*10;
        p.FromPort = tanks[i].OutPort;
        p.ToPort = tanks[(i+1) % tanks.Length].InPort;
        doc.Add(p);
      }
      // Started last, because the tick handler uses both the clock and the tanks array.
      timer1.Start();
    }

    private void Add(Meter m, float x, float y, float w, float h, double val) {
      m.Bounds = new RectangleF(x, y, w, h);
      // A meter without an indicator gets only its bounds.
      if (m.Indicator != null) m.Indicator.Value = val;
      goView1.Document.Add(m);
    }

    // The ticks are no user's edit, so they stay out of the undo history.
    private void timer1_Tick(object sender, EventArgs e) {
      goView1.Document.SkipsUndoManager = true;
      clock.IncrementTime();
      foreach (Tank t in tanks) t.Drain();
      goView1.Document.SkipsUndoManager = false;
    }

    protected override void Dispose(bool disposing) {
      if (disposing && components != null) components.Dispose();
      base.Dispose(disposing);
    }
  }
}
