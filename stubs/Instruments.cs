// Stand-in for the diagram library, written from the project's calls: meters, scales and indicators.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Northwoods.Go.Instruments {
  /// <summary>
  /// A meter keeps background, scale, indicator and label in fixed child slots and inserts each
  /// part after the nearest filled earlier slot. On layout it gives the scale and indicator the
  /// background bounds less the margins, and pins the label to the background. Scales map values to
  /// points, either linearly between two endpoints or along an elliptical arc, and their Paint
  /// draws a tick every TickUnit from TickBase, labelling the major ones. Indicators clamp a value
  /// to their scale, can round it to QuantizeUnit, and report each change through Changed so that
  /// ChangeValue can reapply it on undo and redo.
  /// </summary>
  public enum GraduatedScaleLabelStyle { Top, Lower }
  public enum IndicatorNeedleStyle { Line, WedgeSpread }
  public enum IndicatorSliderStyle { Notch }

  [Serializable]
  public class Meter : GoGroup {
    private readonly GoObject[] myParts = new GoObject[4];

    public Meter() {
      Initializing = true;
      Background = CreateBackground();
      if (Background != null) Background.Size = new SizeF(100, 100);
      Scale = CreateScale();
      Indicator = CreateIndicator();
      Label = CreateLabel();
      Initializing = false;
      LayoutChildren(null);
    }

    public System.Windows.Forms.Orientation Orientation { get; set; } = System.Windows.Forms.Orientation.Horizontal;
    public int LabelSpot { get; set; } = MiddleBottom;
    public int LabelRelativeSpot { get; set; } = MiddleBottom;
    public SizeF TopLeftMargin { get; set; } = new SizeF(10, 10);
    public SizeF BottomRightMargin { get; set; } = new SizeF(10, 10);

    public GoObject Background { get { return myParts[0]; } set { SetPart(0, value); } }
    public GraduatedScale Scale { get { return (GraduatedScale)myParts[1]; } set { SetPart(1, value); } }
    public GoText Label { get { return (GoText)myParts[3]; } set { SetPart(3, value); } }
    public Indicator Indicator {
      get { return (Indicator)myParts[2]; }
      set {
        if (value != null && value.Scale == null) value.Scale = Scale;
        SetPart(2, value);
      }
    }

    private void SetPart(int i, GoObject value) {
      GoObject old = myParts[i];
      if (old == value) return;
      if (old != null) Remove(old);
      myParts[i] = value;
      if (value == null) return;
      GoObject prev = null;
      for (int k = i - 1; k >= 0 && prev == null; k--) prev = myParts[k];
      if (prev != null) InsertAfter(prev, value);
      else InsertBefore(Count > 0 ? this[0] : null, value);
      if (!Initializing) LayoutChildren(null);
    }

    protected virtual GoObject CreateBackground() {
      GoRectangle r = new GoRectangle();
      r.Selectable = false;
      return r;
    }

    protected virtual GraduatedScale CreateScale() { return new GraduatedScaleLinear(); }

    protected virtual Indicator CreateIndicator() { return null; }

    protected virtual GoText CreateLabel() {
      GoText t = new GoText();
      t.Selectable = false;
      return t;
    }

    protected override void OnBoundsChanged(RectangleF old) {
      if (Background == null || old.Size == Bounds.Size) base.OnBoundsChanged(old);
      else Background.Bounds = Bounds;
    }

    public override void LayoutChildren(GoObject childchanged) {
      if (Initializing || Background == null) return;
      RectangleF r = Background.Bounds;
      SizeF tl = TopLeftMargin, br = BottomRightMargin;
      if (r.Width > tl.Width + br.Width) { r.X += tl.Width; r.Width -= tl.Width + br.Width; }
      if (r.Height > tl.Height + br.Height) { r.Y += tl.Height; r.Height -= tl.Height + br.Height; }
      if (Scale != null) Scale.Bounds = r;
      if (Indicator != null) Indicator.Bounds = r;
      if (Label != null) Label.SetSpotLocation(LabelRelativeSpot, Background, LabelSpot);
    }
  }

  [Serializable]
  public class MultipleIndicatorMeter : Meter {
    public void AddIndicator(Indicator i) {
      if (i.Scale == null) i.Scale = Scale;
      Add(i);
    }
  }

  [Serializable]
  public abstract class GraduatedScale : GoShape {
    public double Minimum { get; set; }
    public double Maximum { get; set; } = 100;
    public double Range { get { return Maximum - Minimum; } }
    public double TickUnit { get; set; } = 10;
    public double TickBase { get; set; }
    public int TickMajorFrequency { get; set; } = 5;
    public bool TickLabels { get; set; } = true;
    public Color TickColor { get; set; }
    public float TickLengthLeft { get; set; } = 6;
    public float TickLengthRight { get; set; }
    public float TickMajorWidth { get; set; } = 2;
    public GraduatedScaleLabelStyle LabelStyle { get; set; }
    public GoText LabelTemplate { get; } = new GoText { FontSize = 7 };

    public abstract PointF GetPointForValue(double val);
    public abstract double GetValueForPoint(PointF p);

    protected double Fraction(double val) { return Range == 0 ? 0 : (val - Minimum) / Range; }

    internal PointF GetNormal(double val) {
      double e = Range == 0 ? 1 : Range / 1000;
      PointF a = GetPointForValue(val - e), b = GetPointForValue(val + e);
      float dx = b.X - a.X, dy = b.Y - a.Y, d = (float)Math.Sqrt(dx * dx + dy * dy);
      return d == 0 ? new PointF(0, -1) : new PointF(dy / d, -dx / d);
    }

    internal static PointF Offset(PointF p, PointF n, float d) { return new PointF(p.X + n.X * d, p.Y + n.Y * d); }

    public virtual string GetLabelString(double val) { return val.ToString(); }

    public virtual PointF GetLabelCenter(double val, bool drawLeft) {
      PointF n = GetNormal(val);
      float d = (drawLeft ? TickLengthLeft : TickLengthRight) + 2
        + Math.Abs(n.X) * LabelTemplate.Width / 2 + Math.Abs(n.Y) * LabelTemplate.Height / 2;
      return Offset(GetPointForValue(val), n, drawLeft ? d : -d);
    }

    public override void Paint(Graphics g, GoView view) {
      base.Paint(g, view);
      if (TickUnit <= 0 || Range <= 0) return;
      Color c = TickColor.IsEmpty ? PenColor : TickColor;
      long k = (long)Math.Ceiling((Minimum - TickBase) / TickUnit - 1e-9);
      for (double v = TickBase + k * TickUnit; v <= Maximum + 1e-9; k++, v = TickBase + k * TickUnit) {
        bool major = TickMajorFrequency <= 1 || k % TickMajorFrequency == 0;
        PointF p = GetPointForValue(v), n = GetNormal(v);
        float f = major ? 1 : 0.6f;
        using (Pen pen = new Pen(c, major ? TickMajorWidth : 0)) {
          g.DrawLine(pen, Offset(p, n, TickLengthLeft * f), Offset(p, n, -TickLengthRight * f));
        }
        if (major && TickLabels) {
          LabelTemplate.Text = GetLabelString(v);
          LabelTemplate.Center = GetLabelCenter(v, LabelStyle == GraduatedScaleLabelStyle.Top);
          LabelTemplate.Paint(g, view);
        }
      }
    }
  }

  [Serializable]
  public class GraduatedScaleLinear : GraduatedScale {
    private PointF myStart, myEnd = new PointF(100, 0);
    private bool myUpdating;

    public PointF StartPoint { get { return myStart; } set { myStart = value; UpdatePoints(); } }
    public PointF EndPoint { get { return myEnd; } set { myEnd = value; UpdatePoints(); } }

    public float Length {
      get { return (float)Math.Sqrt((myEnd.X - myStart.X) * (myEnd.X - myStart.X) + (myEnd.Y - myStart.Y) * (myEnd.Y - myStart.Y)); }
    }

    private void UpdatePoints() {
      myUpdating = true;
      try { Bounds = ComputeBounds(); } finally { myUpdating = false; }
      InvalidateViews();
    }

    protected override RectangleF ComputeBounds() {
      RectangleF r = RectangleF.FromLTRB(Math.Min(myStart.X, myEnd.X), Math.Min(myStart.Y, myEnd.Y), Math.Max(myStart.X, myEnd.X), Math.Max(myStart.Y, myEnd.Y));
      float t = Math.Max(TickLengthLeft, TickLengthRight);
      r.Inflate(t, t);
      return r;
    }

    protected override void OnBoundsChanged(RectangleF old) {
      if (myUpdating) return;
      float dx = Bounds.X - old.X, dy = Bounds.Y - old.Y;
      myStart = new PointF(myStart.X + dx, myStart.Y + dy);
      myEnd = new PointF(myEnd.X + dx, myEnd.Y + dy);
    }

    public override PointF GetPointForValue(double val) {
      float f = (float)Fraction(val);
      return new PointF(myStart.X + (myEnd.X - myStart.X) * f, myStart.Y + (myEnd.Y - myStart.Y) * f);
    }

    public override double GetValueForPoint(PointF p) {
      float dx = myEnd.X - myStart.X, dy = myEnd.Y - myStart.Y, len = dx * dx + dy * dy;
      return len == 0 ? Minimum : Minimum + Range * ((p.X - myStart.X) * dx + (p.Y - myStart.Y) * dy) / len;
    }

    public override GraphicsPath MakePath() {
      GraphicsPath p = new GraphicsPath();
      p.AddLine(myStart, myEnd);
      return p;
    }
  }

  [Serializable]
  public class GraduatedScaleElliptical : GraduatedScale {
    public float StartAngle { get; set; }
    public float SweepAngle { get; set; } = 360;

    public override PointF GetPointForValue(double val) {
      RectangleF r = Bounds;
      double a = (StartAngle + SweepAngle * Fraction(val)) * Math.PI / 180;
      return new PointF(r.X + r.Width / 2 * (1 + (float)Math.Cos(a)), r.Y + r.Height / 2 * (1 + (float)Math.Sin(a)));
    }

    public override double GetValueForPoint(PointF p) {
      RectangleF r = Bounds;
      PointF c = Center;
      double a = Math.Atan2((p.Y - c.Y) / Math.Max(r.Height, 1), (p.X - c.X) / Math.Max(r.Width, 1)) * 180 / Math.PI;
      double sweep = Math.Abs(SweepAngle);
      double d = ((a - StartAngle) * Math.Sign(SweepAngle) % 360 + 360) % 360;
      if (d > sweep) d = d - sweep < (360 - sweep) / 2 ? sweep : 0;
      return Minimum + (sweep == 0 ? 0 : Range * d / sweep);
    }

    public override GraphicsPath MakePath() {
      GraphicsPath p = new GraphicsPath();
      if (Width > 0 && Height > 0) p.AddArc(Bounds, StartAngle, SweepAngle);
      return p;
    }
  }

  [Serializable]
  public abstract class Indicator : GoShape, IGoActionObject {
    private const int ChangedValue = 13300;
    private double myValue;

    public Indicator() { BrushColor = Color.Red; }

    public GraduatedScale Scale { get; set; }
    public bool ActionEnabled { get; set; }
    public bool ActionActivated { get; set; }
    public bool Quantized { get; set; }
    public double QuantizeUnit { get; set; } = 1;

    public double Value {
      get { return myValue; }
      set {
        double old = myValue;
        double v = ValidValue(value);
        if (v == old) return;
        myValue = v;
        Changed(ChangedValue, 0, old, NullRect, 0, v, NullRect);
      }
    }

    public virtual double ValidValue(double val) {
      if (Scale != null) val = Math.Max(Scale.Minimum, Math.Min(Scale.Maximum, val));
      return QuantizeValue(val);
    }

    public double QuantizeValue(double val) {
      return Quantized && QuantizeUnit > 0 ? Math.Round(val / QuantizeUnit) * QuantizeUnit : val;
    }

    protected PointF ValuePoint { get { return Scale.GetPointForValue(myValue); } }

    public override bool ContainsPoint(PointF p) {
      if (Scale == null) return false;
      using (GraphicsPath path = MakePath())
      using (Pen pen = new Pen(Color.Black, 6)) {
        return path.IsVisible(p) || path.IsOutlineVisible(p, pen);
      }
    }

    public override void Paint(Graphics g, GoView view) {
      if (Scale != null) base.Paint(g, view);
    }

    public override void ChangeValue(GoChangedEventArgs e, bool undo) {
      if (e.SubHint == ChangedValue) Value = (double)e.GetValue(undo);
      else base.ChangeValue(e, undo);
    }

    public void OnActionActivated(GoView view, GoInputEventArgs e) { }
    public void OnActionAdjusted(GoView view, GoInputEventArgs e) { OnAction(view, e); }
    public void OnAction(GoView view, GoInputEventArgs e) { Value = Scale.GetValueForPoint(e.DocPoint); }

    public override GoObject CopyObject(GoCopyDictionary env) {
      Indicator copy = (Indicator)base.CopyObject(env);
      copy.Scale = env[Scale] as GraduatedScale ?? Scale;
      return copy;
    }
  }

  [Serializable]
  public class IndicatorBar : Indicator {
    public float Thickness { get; set; } = 8;

    protected GraphicsPath MakeBand(double from, double to) {
      const int n = 32;
      PointF[] pts = new PointF[2 * n + 2];
      for (int i = 0; i <= n; i++) {
        double v = from + (to - from) * i / n;
        PointF p = Scale.GetPointForValue(v), nv = Scale.GetNormal(v);
        pts[i] = GraduatedScale.Offset(p, nv, Thickness / 2);
        pts[2 * n + 1 - i] = GraduatedScale.Offset(p, nv, -Thickness / 2);
      }
      GraphicsPath path = new GraphicsPath();
      path.AddPolygon(pts);
      return path;
    }

    public override GraphicsPath MakePath() { return MakeBand(Scale.Minimum, Value); }
  }

  [Serializable]
  public class IndicatorBarElliptical : IndicatorBar {
    public bool FillClockwise { get; set; } = true;

    public override GraphicsPath MakePath() {
      return FillClockwise ? MakeBand(Scale.Minimum, Value) : MakeBand(Value, Scale.Maximum);
    }
  }

  [Serializable]
  public class IndicatorSlider : Indicator {
    public SizeF Dimensions { get; set; } = new SizeF(20, 8);
    public IndicatorSliderStyle Style { get; set; }

    public override GraphicsPath MakePath() {
      PointF p = ValuePoint, n = Scale.GetNormal(Value), d = new PointF(-n.Y, n.X);
      float w = Dimensions.Width / 2, h = Dimensions.Height / 2;
      PointF a = GraduatedScale.Offset(p, n, w), b = GraduatedScale.Offset(p, n, -w);
      GraphicsPath path = new GraphicsPath();
      path.AddPolygon(new PointF[] { GraduatedScale.Offset(a, d, h), GraduatedScale.Offset(a, d, -h), GraduatedScale.Offset(b, d, -h), GraduatedScale.Offset(b, d, h) });
      if (Style == IndicatorSliderStyle.Notch) {
        path.StartFigure();
        path.AddLine(a, b);
      }
      return path;
    }
  }

  [Serializable]
  public class IndicatorSliderElliptical : IndicatorSlider { }

  [Serializable]
  public class IndicatorKnob : Indicator {
    public override GraphicsPath MakePath() {
      GraphicsPath path = new GraphicsPath();
      path.AddEllipse(Bounds);
      PointF c = Center, p = ValuePoint;
      float dx = p.X - c.X, dy = p.Y - c.Y, d = (float)Math.Sqrt(dx * dx + dy * dy), k = d == 0 ? 0 : Math.Min(Width, Height) * 0.4f / d;
      path.StartFigure();
      path.AddLine(c, new PointF(c.X + dx * k, c.Y + dy * k));
      return path;
    }
  }

  [Serializable]
  public class IndicatorNeedle : Indicator {
    public IndicatorNeedleStyle Style { get; set; }
    public float Thickness { get; set; } = 4;
    public float Length { get; set; }
    public PointF PivotPoint { get; set; }
    public bool ConstantLength { get; set; }

    protected override void OnBoundsChanged(RectangleF old) {
      PivotPoint = new PointF(PivotPoint.X + Bounds.X - old.X, PivotPoint.Y + Bounds.Y - old.Y);
    }

    public override GraphicsPath MakePath() {
      PointF c = PivotPoint, p = ValuePoint;
      float dx = p.X - c.X, dy = p.Y - c.Y, d = (float)Math.Sqrt(dx * dx + dy * dy);
      if (ConstantLength && d > 0) p = new PointF(c.X + dx * Length / d, c.Y + dy * Length / d);
      GraphicsPath path = new GraphicsPath();
      if (Style == IndicatorNeedleStyle.Line || d == 0) {
        path.AddLine(c, p);
      } else {
        PointF n = new PointF(-dy / d * Thickness / 2, dx / d * Thickness / 2);
        path.AddPolygon(new PointF[] { new PointF(c.X + n.X, c.Y + n.Y), p, new PointF(c.X - n.X, c.Y - n.Y) });
      }
      return path;
    }
  }
}
