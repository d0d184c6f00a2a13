// Stand-in for the diagram library, written from the project's calls: drawings made of lines.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Northwoods.Go {
  public enum GoFigure { Rectangle }

  [Serializable]
  public class GoDrawing : GoShape {
    public const int ChangedFigure = 1601;
    private List<PointF> myPoints = new List<PointF>();
    private RectangleF myBox;
    private bool myClosed;

    public GoDrawing() { Resizable = false; }

    /// <summary>
    /// The figure argument is ignored here: every GoFigure gives a closed unit square in this stub,
    /// while GoDiagram's GoDrawing builds the shape that the GoFigure names.
    /// </summary>
    public GoDrawing(GoFigure f) : this() {
      myPoints.AddRange(new[] { new PointF(0, 0), new PointF(1, 0), new PointF(1, 1), new PointF(0, 1) });
      myBox = new RectangleF(0, 0, 1, 1);
      myClosed = true;
    }

    public void StartAt(float x, float y) {
      myPoints.Clear();
      myClosed = false;
      LineTo(x, y);
    }

    public void LineTo(float x, float y) {
      myPoints.Add(new PointF(x, y));
      SetFigure(myPoints);
      SetBoundsQuietly(myBox);
    }

    public void CloseFigure() { myClosed = true; }

    private void SetFigure(List<PointF> pts) {
      myPoints = pts;
      float x1 = float.MaxValue, y1 = float.MaxValue, x2 = float.MinValue, y2 = float.MinValue;
      foreach (PointF p in pts) {
        x1 = Math.Min(x1, p.X); y1 = Math.Min(y1, p.Y); x2 = Math.Max(x2, p.X); y2 = Math.Max(y2, p.Y);
      }
      myBox = RectangleF.FromLTRB(x1, y1, x2, y2);
    }

    private PointF[] DocPoints() {
      RectangleF b = Bounds;
      float sx = myBox.Width > 0 ? b.Width / myBox.Width : 1, sy = myBox.Height > 0 ? b.Height / myBox.Height : 1;
      return myPoints.ConvertAll(p => new PointF(b.X + (p.X - myBox.X) * sx, b.Y + (p.Y - myBox.Y) * sy)).ToArray();
    }

    public void Rotate(PointF center, float angle) {
      double a = angle * Math.PI / 180, cos = Math.Cos(a), sin = Math.Sin(a);
      List<PointF> pts = new List<PointF>();
      foreach (PointF p in DocPoints()) {
        double dx = p.X - center.X, dy = p.Y - center.Y;
        pts.Add(new PointF((float)(center.X + dx * cos - dy * sin), (float)(center.Y + dx * sin + dy * cos)));
      }
      PointF[] old = myPoints.ToArray();
      SetFigure(pts);
      Changed(ChangedFigure, 0, old, NullRect, 0, pts.ToArray(), NullRect);
      Bounds = myBox;
    }

    public override void ChangeValue(GoChangedEventArgs e, bool undo) {
      if (e.SubHint != ChangedFigure) base.ChangeValue(e, undo);
      else SetFigure(new List<PointF>((PointF[])e.GetValue(undo)));
    }

    public override GraphicsPath MakePath() {
      GraphicsPath p = new GraphicsPath();
      if (myPoints.Count < 2) return p;
      if (myClosed) p.AddPolygon(DocPoints());
      else p.AddLines(DocPoints());
      return p;
    }

    public override GoObject CopyObject(GoCopyDictionary env) {
      GoDrawing copy = (GoDrawing)base.CopyObject(env);
      copy.myPoints = new List<PointF>(myPoints);
      return copy;
    }
  }
}
