// Stand-in for the diagram library, written from the project's calls: a node that holds other nodes and links.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Northwoods.Go {
  [Serializable]
  public partial class GoSubGraph : GoNode {
    private GoText myLabel;

    public GoSubGraph() {
      myLabel = new GoText();
      myLabel.Bold = true;
      Add(myLabel);
    }

    public override GoText Label { get { return myLabel; } }
    /// <summary>
    /// Handle is always null here, while the library's subgraph makes its own collapse handle.
    /// </summary>
    public GoObject Handle { get; }
    public GoObject CollapsedObject { get; }
    public GoPort Port { get; set; }

    public override void LayoutChildren(GoObject childchanged) {
      if (Initializing || childchanged == myLabel) return;
      List<GoObject> others = new List<GoObject>(this);
      others.Remove(myLabel);
      if (others.Count == 0) return;
      RectangleF r = UnionBounds(others, NullRect);
      myLabel.Position = new PointF(r.X, r.Y - myLabel.Height - 4);
    }

    protected override RectangleF ComputeBounds() {
      RectangleF r = base.ComputeBounds();
      r.Inflate(6, 6);
      return r;
    }

    public override void Paint(Graphics g, GoView view) {
      RectangleF r = Bounds;
      using (Brush b = new SolidBrush(Color.FromArgb(235, 240, 250))) g.FillRectangle(b, r);
      g.DrawRectangle(Pens.SteelBlue, r.X, r.Y, r.Width, r.Height);
      base.Paint(g, view);
    }
  }

  public partial class GoDocument {
    public GoCopyDictionary CreateCopyDictionary() { return new GoCopyDictionary(); }
  }
}
