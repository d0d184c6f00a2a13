// Stand-in for the diagram library, written from the project's calls: the simple node, cylinders and gradient fills.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Windows.Forms;

namespace Northwoods.Go {
  public partial class GoShape {
    private Color[] myGradient;
    private int myGradientSpot;

    public PointF BrushPoint { get; set; } = new PointF(0.5f, 0.5f);

    public void FillSimpleGradient(Color start, Color end, int spot) {
      myGradient = new Color[] { start, end };
      myGradientSpot = spot;
      InvalidateViews();
    }

    public void FillEllipseGradient(Color outer, Color center) { FillSimpleGradient(outer, center, NoSpot); }

    internal Brush MakeGradientBrush(GraphicsPath path) {
      RectangleF r = path.GetBounds();
      if (myGradient == null || r.Width <= 0 || r.Height <= 0) return null;
      if (myGradientSpot != NoSpot) {
        PointF f = SpotFraction(myGradientSpot);
        return new LinearGradientBrush(new PointF(r.X + r.Width * f.X, r.Y + r.Height * f.Y),
          new PointF(r.X + r.Width * (1 - f.X), r.Y + r.Height * (1 - f.Y)), myGradient[0], myGradient[1]);
      }
      using (GraphicsPath e = new GraphicsPath()) {
        e.AddEllipse(r);
        PathGradientBrush b = new PathGradientBrush(e);
        b.SurroundColors = new Color[] { myGradient[0] };
        b.CenterColor = myGradient[1];
        b.CenterPoint = new PointF(r.X + r.Width * BrushPoint.X, r.Y + r.Height * BrushPoint.Y);
        return b;
      }
    }
  }

  [Serializable]
  public class GoCylinder : GoShape {
    public override GraphicsPath MakePath() {
      RectangleF r = Bounds;
      float e = Math.Min(r.Height / 2, r.Width / 4);
      GraphicsPath p = new GraphicsPath(FillMode.Winding);
      if (e <= 0) return p;
      p.AddArc(r.X, r.Y, r.Width, e, 180, 180);
      p.AddArc(r.X, r.Bottom - e, r.Width, e, 0, 180);
      p.CloseFigure();
      p.AddEllipse(r.X, r.Y, r.Width, e);
      return p;
    }
  }

  [Serializable]
  public class GoSimpleNode : GoNode {
    private GoObject myIcon;
    private GoText myLabel;
    private GoPort myInPort, myOutPort;

    public Orientation Orientation { get; set; } = Orientation.Horizontal;
    public GoObject Icon { get { return myIcon; } }
    public GoImage Image { get { return myIcon as GoImage; } }
    public override GoText Label { get { return myLabel; } }
    public GoPort InPort { get { return myInPort; } }
    public GoPort OutPort { get { return myOutPort; } }

    public virtual void Initialize(ResourceManager res, string iconname, string name) {
      Initializing = true;
      myIcon = CreateIcon(res, iconname);
      Add(myIcon);
      myLabel = new GoText();
      myLabel.Text = name;
      Add(myLabel);
      myInPort = CreatePort(true);
      Add(myInPort);
      myOutPort = CreatePort(false);
      Add(myOutPort);
      Initializing = false;
      LayoutChildren(null);
    }

    protected virtual GoObject CreateIcon(ResourceManager res, string iconname) {
      GoImage img = new GoImage();
      img.ResourceManager = res;
      img.Name = iconname;
      return img;
    }

    protected virtual GoPort CreatePort(bool input) {
      GoPort p = new GoPort();
      p.IsValidFrom = !input;
      p.IsValidTo = input;
      return p;
    }

    public override void LayoutChildren(GoObject childchanged) {
      if (Initializing || myIcon == null) return;
      bool v = Orientation == Orientation.Vertical;
      if (myInPort != null) myInPort.SetSpotLocation(v ? MiddleBottom : MiddleRight, myIcon, v ? MiddleTop : MiddleLeft);
      if (myOutPort != null) myOutPort.SetSpotLocation(v ? MiddleTop : MiddleLeft, myIcon, v ? MiddleBottom : MiddleRight);
      if (myLabel != null) myLabel.SetSpotLocation(v ? MiddleLeft : MiddleTop, myIcon, v ? MiddleRight : MiddleBottom, v ? 4 : 0, v ? 0 : 4);
    }
  }
}
