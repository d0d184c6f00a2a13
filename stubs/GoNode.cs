// Stand-in for the diagram library, written from the project's calls: nodes, ports and links.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;

namespace Northwoods.Go {
  public interface IGoGraphPart {
    GoObject GoObject { get; }
    int UserFlags { get; set; }
  }

  public interface IGoPort : IGoGraphPart {
    IGoNode Node { get; }
  }

  public interface IGoNode : IGoGraphPart {
    GoNodePortEnumerator Ports { get; }
    IEnumerable<IGoNode> Destinations { get; }
  }

  public interface IGoLink : IGoGraphPart {
    IGoPort FromPort { get; set; }
    IGoPort ToPort { get; set; }
  }

  public struct GoNodePortEnumerator : IEnumerable<IGoPort> {
    private readonly List<IGoPort> myPorts;
    public GoNodePortEnumerator(List<IGoPort> ports) { myPorts = ports; }
    public int Count { get { return myPorts.Count; } }
    public IEnumerator<IGoPort> GetEnumerator() { return myPorts.GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
  }

  public enum GoPortStyle { None, Object, Triangle, Rectangle, Ellipse, Diamond, Plus, Times, PlusTimes }

  [Serializable]
  public partial class GoPort : GoShape, IGoPort {
    internal List<IGoLink> myLinks = new List<IGoLink>();

    public GoPort() { Size = new SizeF(6, 6); Brush = Brushes.Black; Pen = null; }

    private GoPortStyle myStyle = GoPortStyle.Ellipse;
    public GoPortStyle Style {
      get { return myStyle; }
      set {
        GoPortStyle old = myStyle;
        if (old == value) return;
        myStyle = value;
        Changed(ChangedStyle, (int)old, null, NullRect, (int)value, null, NullRect);
      }
    }
    private int myFromSpot = NoSpot, myToSpot = NoSpot;
    public int FromSpot {
      get { return myFromSpot; }
      set { int old = myFromSpot; myFromSpot = value; if (old != value) Changed(ChangedFromSpot, old, null, NullRect, value, null, NullRect); }
    }
    public int ToSpot {
      get { return myToSpot; }
      set { int old = myToSpot; myToSpot = value; if (old != value) Changed(ChangedToSpot, old, null, NullRect, value, null, NullRect); }
    }
    public bool IsValidFrom { get; set; } = true;
    public bool IsValidTo { get; set; } = true;
    public float EndSegmentLength { get; set; } = 10;
    public GoObject PortObject { get; set; }
    public GoObject GoObject { get { return this; } }
    public IGoNode Node { get { return ParentNode; } }
    public IEnumerable<IGoLink> Links { get { return myLinks.ToArray(); } }

    public virtual PointF GetLinkPoint(int spot, PointF other) {
      GoObject po = PortObject ?? this;
      if (spot != NoSpot) return po.GetSpotLocation(spot);
      RectangleF r = po.Bounds;
      PointF c = po.Center;
      float dx = other.X - c.X, dy = other.Y - c.Y;
      if (dx == 0 && dy == 0) return c;
      float t = Math.Min(dx == 0 ? float.MaxValue : r.Width / 2 / Math.Abs(dx), dy == 0 ? float.MaxValue : r.Height / 2 / Math.Abs(dy));
      return new PointF(c.X + dx * t, c.Y + dy * t);
    }

    protected override void OnBoundsChanged(RectangleF old) {
      base.OnBoundsChanged(old);
      foreach (IGoLink l in myLinks.ToArray()) {
        GoLink gl = l as GoLink ?? (l is GoLabeledLink ? ((GoLabeledLink)l).RealLink : null);
        if (gl != null) gl.CalculateStroke();
      }
    }

    public override GraphicsPath MakePath() {
      GraphicsPath p = new GraphicsPath();
      RectangleF r = Bounds;
      switch (Style) {
        case GoPortStyle.None: break;
        case GoPortStyle.Ellipse: p.AddEllipse(r); break;
        case GoPortStyle.Triangle:
          p.AddPolygon(new PointF[] { new PointF(r.X, r.Y), new PointF(r.Right, r.Y), new PointF(r.X + r.Width / 2, r.Bottom) });
          break;
        case GoPortStyle.Times:
          p.AddLine(r.X, r.Y, r.Right, r.Bottom);
          p.StartFigure();
          p.AddLine(r.Right, r.Y, r.X, r.Bottom);
          break;
        // Rectangle, Diamond, Plus, PlusTimes and Object all draw as a plain rectangle in this
        // stub, unlike GoDiagram, which draws each its own figure and, for Object, paints
        // PortObject instead.
        default: p.AddRectangle(r); break;
      }
      return p;
    }

    public override void Paint(Graphics g, GoView view) {
      if (Style == GoPortStyle.None) return;
      if (Style == GoPortStyle.Times) {
        using (GraphicsPath p = MakePath())
        using (Pen pen = new Pen(Pen != null ? Pen.Color : BrushColor.IsEmpty ? Color.Black : BrushColor)) g.DrawPath(pen, p);
        return;
      }
      base.Paint(g, view);
    }

    public override GoObject CopyObject(GoCopyDictionary env) {
      GoPort copy = (GoPort)base.CopyObject(env);
      copy.myLinks = new List<IGoLink>();
      if (PortObject != null) copy.PortObject = env[PortObject] ?? PortObject;
      return copy;
    }
  }

  [Serializable]
  public partial class GoStroke : GoShape {
    public const int ChangedAllPoints = 1401;
    internal List<PointF> myPoints = new List<PointF>();

    public GoStroke() { Selectable = true; }

    public bool ToArrow { get; set; }
    public int PointsCount { get { return myPoints.Count; } }
    public PointF GetPoint(int i) { return myPoints[i]; }
    public PointF[] CopyPointsArray() { return myPoints.ToArray(); }

    // The points are recorded before the bounds, so undo restores the bounds first and then the route.
    public virtual void SetPoints(PointF[] pts) {
      PointF[] old = CopyPointsArray();
      myPoints = new List<PointF>(pts);
      Changed(ChangedAllPoints, 0, old, NullRect, 0, CopyPointsArray(), NullRect);
      UpdateStrokeBounds();
    }

    public override void ChangeValue(GoChangedEventArgs e, bool undo) {
      if (e.SubHint == ChangedAllPoints) SetPoints((PointF[])e.GetValue(undo));
      else base.ChangeValue(e, undo);
    }

    internal void UpdateStrokeBounds() {
      if (myPoints.Count == 0) return;
      float x1 = float.MaxValue, y1 = float.MaxValue, x2 = float.MinValue, y2 = float.MinValue;
      foreach (PointF p in myPoints) {
        x1 = Math.Min(x1, p.X); y1 = Math.Min(y1, p.Y); x2 = Math.Max(x2, p.X); y2 = Math.Max(y2, p.Y);
      }
      RectangleF old = Bounds;
      SetBoundsQuietly(new RectangleF(x1, y1, x2 - x1, y2 - y1));
      if (Parent != null) Parent.ChildBoundsChanged(this, old);
      InvalidateViews();
    }

    protected override void OnBoundsChanged(RectangleF old) {
      RectangleF r = Bounds;
      if (old.Size == r.Size) {
        for (int i = 0; i < myPoints.Count; i++) myPoints[i] = new PointF(myPoints[i].X + r.X - old.X, myPoints[i].Y + r.Y - old.Y);
      }
    }

    public override bool ContainsPoint(PointF p) {
      for (int i = 0; i + 1 < myPoints.Count; i++) {
        PointF a = myPoints[i], b = myPoints[i + 1];
        float dx = b.X - a.X, dy = b.Y - a.Y, len = dx * dx + dy * dy;
        float t = len == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len));
        float ex = a.X + t * dx - p.X, ey = a.Y + t * dy - p.Y;
        if (ex * ex + ey * ey <= 16) return true;
      }
      return false;
    }

    public override void Paint(Graphics g, GoView view) {
      if (myPoints.Count < 2 || Pen == null) return;
      g.DrawLines(Pen, myPoints.ToArray());
      if (ToArrow) {
        PointF a = myPoints[myPoints.Count - 2], b = myPoints[myPoints.Count - 1];
        double ang = Math.Atan2(b.Y - a.Y, b.X - a.X);
        // The head's size and angle are fixed here, whereas GoDiagram takes them from the stroke's
        // arrow settings.
        PointF[] head = {
          b,
          new PointF(b.X - (float)(10 * Math.Cos(ang - 0.4)), b.Y - (float)(10 * Math.Sin(ang - 0.4))),
          new PointF(b.X - (float)(10 * Math.Cos(ang + 0.4)), b.Y - (float)(10 * Math.Sin(ang + 0.4)))
        };
        using (Brush br = new SolidBrush(Pen.Color)) g.FillPolygon(br, head);
      }
    }

    public override GoObject CopyObject(GoCopyDictionary env) {
      GoStroke copy = (GoStroke)base.CopyObject(env);
      copy.myPoints = new List<PointF>(myPoints);
      return copy;
    }
  }

  [Serializable]
  public partial class GoLink : GoStroke, IGoLink {
    private GoPort myFrom, myTo;

    public GoObject GoObject { get { return this; } }

    public IGoPort FromPort {
      get { return myFrom; }
      set { SetPort(ref myFrom, value as GoPort); }
    }

    public IGoPort ToPort {
      get { return myTo; }
      set { SetPort(ref myTo, value as GoPort); }
    }

    public IGoLink AbstractLink { get; set; }

    private void SetPort(ref GoPort field, GoPort p) {
      if (field == p) return;
      if (field != null) field.myLinks.Remove(AbstractLink ?? this);
      field = p;
      if (p != null && !p.myLinks.Contains(AbstractLink ?? this)) p.myLinks.Add(AbstractLink ?? this);
      CalculateStroke();
    }

    protected override void OnBoundsChanged(RectangleF old) {
      if (myFrom != null && myTo != null) CalculateStroke();
      else base.OnBoundsChanged(old);
    }

    public virtual void CalculateStroke() {
      if (myFrom == null || myTo == null) return;
      PointF a = myFrom.GetLinkPoint(myFrom.FromSpot, myTo.Center);
      PointF b = myTo.GetLinkPoint(myTo.ToSpot, myFrom.Center);
      // The route is always two points and EndSegmentLength is never read, unlike GoDiagram, which
      // adds end segments at ports that have a spot.
      SetPoints(new PointF[] { a, b });
    }

    public override GoObject CopyObject(GoCopyDictionary env) {
      GoLink copy = (GoLink)base.CopyObject(env);
      copy.myFrom = copy.myTo = null;
      if (AbstractLink != null) copy.AbstractLink = env[AbstractLink.GoObject] as IGoLink ?? AbstractLink;
      if (myFrom != null) copy.FromPort = env[myFrom] as GoPort ?? myFrom;
      if (myTo != null) copy.ToPort = env[myTo] as GoPort ?? myTo;
      copy.SetPoints(CopyPointsArray());
      return copy;
    }
  }

  [Serializable]
  public partial class GoNode : GoGroup, IGoNode {
    public GoObject GoObject { get { return this; } }
    public virtual GoText Label { get { return null; } }
    public string ToolTipText { get; set; }

    public virtual string Text {
      get { return Label != null ? Label.Text : null; }
      set { if (Label != null) Label.Text = value; }
    }

    public GoNodePortEnumerator Ports {
      get {
        List<IGoPort> ports = new List<IGoPort>();
        CollectPorts(this, ports);
        return new GoNodePortEnumerator(ports);
      }
    }

    private static void CollectPorts(GoGroup g, List<IGoPort> ports) {
      foreach (GoObject o in g) {
        if (o is IGoPort) ports.Add((IGoPort)o);
        else if (o is GoGroup && !(o is IGoNode)) CollectPorts((GoGroup)o, ports);
      }
    }

    public IEnumerable<IGoNode> Destinations {
      get {
        List<IGoNode> nodes = new List<IGoNode>();
        foreach (IGoPort p in Ports) {
          foreach (IGoLink l in ((GoPort)p).Links) {
            if (l.FromPort == p && l.ToPort != null && l.ToPort.Node != null && !nodes.Contains(l.ToPort.Node)) nodes.Add(l.ToPort.Node);
          }
        }
        return nodes;
      }
    }

    public IEnumerable<IGoLink> Links {
      get {
        List<IGoLink> links = new List<IGoLink>();
        foreach (IGoPort p in Ports) foreach (IGoLink l in ((GoPort)p).Links) if (!links.Contains(l)) links.Add(l);
        return links;
      }
    }
  }

  [Serializable]
  public partial class GoIconicNode : GoNode {
    private GoObject myIcon;
    private GoText myLabel;
    private GoPort myPort;

    public bool DraggableLabel { get; set; }
    public override GoText Label { get { return myLabel; } }
    public GoPort Port { get { return myPort; } }
    public GoImage Image { get { return myIcon as GoImage; } }

    public GoObject Icon {
      get { return myIcon; }
      set {
        GoObject old = myIcon;
        if (old == value) return;
        if (old != null) {
          if (value != null && old.Width > 0) value.Center = old.Center;
          InsertBefore(old, value);
          Remove(old);
        } else if (value != null) {
          InsertBefore(this.Count > 0 ? this[0] : null, value);
        }
        myIcon = value;
        LayoutChildren(null);
      }
    }

    public virtual void Initialize(ResourceManager res, string iconname, string name) {
      Initializing = true;
      GoImage img = new GoImage();
      if (res != null) img.ResourceManager = res;
      img.Name = iconname;
      img.Size = new SizeF(50, 50);
      myIcon = img;
      Add(img);
      if (name != null) {
        myLabel = new GoText();
        myLabel.Alignment = MiddleTop;
        myLabel.Text = name;
        Add(myLabel);
      }
      myPort = CreatePort();
      if (myPort != null) Add(myPort);
      Initializing = false;
      LayoutChildren(null);
    }

    protected virtual GoPort CreatePort() {
      GoPort p = new GoPort();
      p.Style = GoPortStyle.None;
      p.Brush = null;
      return p;
    }

    public override PointF Location {
      get { return myIcon != null ? myIcon.Center : base.Location; }
      set {
        PointF c = Location;
        Position = new PointF(Position.X + (value.X - c.X), Position.Y + (value.Y - c.Y));
      }
    }

    public override void LayoutChildren(GoObject childchanged) {
      if (Initializing || myIcon == null) return;
      if (myPort != null) myPort.Bounds = myIcon.Bounds;
      if (myLabel != null && !(DraggableLabel && childchanged == myLabel)) myLabel.SetSpotLocation(MiddleTop, myIcon, MiddleBottom);
    }
  }
}

namespace Northwoods.Go {
  [Serializable]
  public partial class GoBasicNode : GoNode {
    private GoShape myShape;
    private GoText myLabel;
    private GoPort myPort;
    private int myLabelSpot = MiddleTop;

    public GoBasicNode() {
      Initializing = true;
      myShape = new GoEllipse();
      myShape.Selectable = false;
      myShape.BrushColor = Color.White;
      myShape.Size = new SizeF(20, 20);
      Add(myShape);
      myPort = new GoPort();
      myPort.Style = GoPortStyle.None;
      myPort.Brush = null;
      Add(myPort);
      myLabel = new GoText();
      Add(myLabel);
      Initializing = false;
      LayoutChildren(null);
    }

    public SizeF MiddleLabelMargin { get; set; } = new SizeF(20, 10);
    public bool AutoResizes { get; set; } = true;
    public override GoText Label { get { return myLabel; } }
    public GoPort Port { get { return myPort; } }

    public GoShape Shape {
      get { return myShape; }
      set {
        if (value == null || value == myShape) return;
        value.Selectable = false;
        if (myShape != null) {
          value.Bounds = myShape.Bounds;
          if (value.Brush == null) value.Brush = myShape.Brush;
          InsertBefore(myShape, value);
          Remove(myShape);
        } else {
          InsertBefore(null, value);
        }
        myShape = value;
        LayoutChildren(null);
      }
    }

    public int LabelSpot {
      get { return myLabelSpot; }
      set { myLabelSpot = value; LayoutChildren(null); }
    }

    public override PointF Location {
      get { return myShape.Center; }
      set {
        PointF c = Location;
        Position = new PointF(Position.X + value.X - c.X, Position.Y + value.Y - c.Y);
      }
    }

    public override void LayoutChildren(GoObject childchanged) {
      if (Initializing || myShape == null) return;
      Initializing = true;
      if (myLabel != null && myLabelSpot == Middle) {
        if (AutoResizes) {
          PointF c = myShape.Center;
          myShape.Size = new SizeF(myLabel.Width + 2 * MiddleLabelMargin.Width, myLabel.Height + 2 * MiddleLabelMargin.Height);
          myShape.Center = c;
        }
        myLabel.Center = myShape.Center;
      } else if (myLabel != null) {
        PointF f = SpotFraction(myLabelSpot);
        myLabel.SetSpotLocation(SpotAt(1 - f.X, 1 - f.Y), myShape, myLabelSpot);
      }
      if (myPort != null) myPort.Bounds = myShape.Bounds;
      Initializing = false;
    }

    private static int SpotAt(float fx, float fy) {
      foreach (int s in new int[] { TopLeft, MiddleTop, TopRight, MiddleRight, BottomRight, MiddleBottom, BottomLeft, MiddleLeft }) {
        if (SpotFraction(s) == new PointF(fx, fy)) return s;
      }
      return Middle;
    }
  }
}
