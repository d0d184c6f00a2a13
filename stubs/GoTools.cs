// Stand-in for the diagram library, written from the project's calls: grid, handles, resizing, picking in a rectangle, copy and paste.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Northwoods.Go {
  public enum GoPickInRectangleStyle { SelectableOnlyContained, SelectableOnlyIntersectsBounds }

  [Serializable]
  public class GoGrid : GoObject {
    public SizeF CellSize { get; set; } = new SizeF(50, 50);

    public virtual PointF FindNearestGridPoint(PointF p, GoObject obj) {
      SizeF c = CellSize;
      return new PointF((float)Math.Round(p.X / c.Width) * c.Width, (float)Math.Round(p.Y / c.Height) * c.Height);
    }
  }

  public interface IGoHandle { }

  [Serializable]
  public class GoHandle : GoRectangle, IGoHandle {
    public int HandleID { get; set; }
    internal GoObject HandledObject, SelectedObject;

    protected override void OnObservedChanged(GoObject observed, int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect) {
      if (subhint == ChangedBounds && oldRect.Size == newRect.Size) Position = new PointF(Position.X + newRect.X - oldRect.X, Position.Y + newRect.Y - oldRect.Y);
    }
  }

  public partial class GoSelection {
    private readonly List<GoHandle> myHandles = new List<GoHandle>();

    public IGoHandle CreateResizeHandle(GoObject actual, GoObject selected, PointF loc, int handleid, bool filled) {
      IGoHandle ih = actual.CreateResizeHandle(handleid);
      GoHandle h = ih as GoHandle;
      if (h == null || View == null) return ih;
      h.HandledObject = actual;
      h.SelectedObject = selected;
      h.Center = loc;
      actual.AddObserver(h);
      if (!filled) h.Brush = null;
      View.Layers.Default.Add(h);
      myHandles.Add(h);
      return h;
    }

    internal void RemoveHandles(GoObject owner) {
      foreach (GoHandle h in myHandles.ToArray()) {
        if (owner != null && h.HandledObject != owner) continue;
        h.Remove();
        h.HandledObject.RemoveObserver(h);
        myHandles.Remove(h);
      }
    }

    public void RemoveAllSelectionHandles() { RemoveHandles(null); }
  }

  public partial class GoObject {
    internal void RemoveObserver(GoObject o) { if (myObservers != null) myObservers.Remove(o); }

    public virtual IGoHandle CreateResizeHandle(int handleid) { return new GoHandle { HandleID = handleid }; }

    public virtual void DoResize(GoView view, RectangleF origRect, PointF newPoint, int whichHandle, GoInputState evttype, SizeF min, SizeF max) {
      Bounds = ComputeResize(origRect, newPoint, whichHandle, min, max, Reshapable);
    }

    public virtual RectangleF ComputeResize(RectangleF origRect, PointF newPoint, int handle, SizeF min, SizeF max, bool reshape) {
      PointF f = SpotFraction(handle);
      float x1 = origRect.X, y1 = origRect.Y, x2 = origRect.Right, y2 = origRect.Bottom;
      if (f.X == 0) x1 = Math.Max(x2 - max.Width, Math.Min(newPoint.X, x2 - min.Width));
      else if (f.X == 1) x2 = Math.Min(x1 + max.Width, Math.Max(newPoint.X, x1 + min.Width));
      if (f.Y == 0) y1 = Math.Max(y2 - max.Height, Math.Min(newPoint.Y, y2 - min.Height));
      else if (f.Y == 1) y2 = Math.Min(y1 + max.Height, Math.Max(newPoint.Y, y1 + min.Height));
      return RectangleF.FromLTRB(x1, y1, x2, y2);
    }
  }

  [Serializable]
  public class GoToolResizing : GoTool {
    private GoHandle myHandle;
    private RectangleF myOriginal;

    public GoToolResizing(GoView view) : base(view) { }

    public override bool CanStart() {
      myHandle = View.PickObject(FirstInput.DocPoint, false) as GoHandle;
      return myHandle != null && myHandle.HandledObject != null;
    }

    public override void Start() {
      myOriginal = myHandle.HandledObject.Bounds;
      View.Document.StartTransaction();
    }

    private void Resize(GoInputState state) {
      GoObject o = myHandle.HandledObject;
      o.DoResize(View, myOriginal, LastInput.DocPoint, myHandle.HandleID, state, new SizeF(1, 1), new SizeF(1e6f, 1e6f));
      if (Selection.Contains(myHandle.SelectedObject)) o.AddSelectionHandles(Selection, myHandle.SelectedObject);
    }

    public override void DoMouseMove() { Resize(GoInputState.Continue); }

    public override void DoMouseUp() {
      Resize(GoInputState.Finish);
      StopTool();
    }

    public override void Stop() { View.Document.FinishTransaction("Resize"); }
  }

  public partial class GoLayer {
    public IGoCollection PickObjectsInRectangle(RectangleF r, GoPickInRectangleStyle style, IGoCollection coll, int max) {
      if (coll == null) coll = new GoCollection();
      foreach (GoObject o in myObjects) {
        if (max <= 0) break;
        if (!o.Selectable || !o.CanView()) continue;
        if (style == GoPickInRectangleStyle.SelectableOnlyContained ? r.Contains(o.Bounds) : r.IntersectsWith(o.Bounds)) {
          coll.Add(o);
          max--;
        }
      }
      return coll;
    }
  }

  public partial class GoDocument {
    public IGoCollection PickObjectsInRectangle(RectangleF r, GoPickInRectangleStyle style, IGoCollection coll, int max) {
      if (coll == null) coll = new GoCollection();
      foreach (GoLayer l in Layers) l.PickObjectsInRectangle(r, style, coll, max);
      return coll;
    }
  }

  public partial class GoIconicNode {
    public override GoObject SelectionObject { get { return Icon ?? this; } }
  }

  public partial class GoPort {
    public const int ChangedStyle = 2301, ChangedFromSpot = 2302, ChangedToSpot = 2303;

    public override void ChangeValue(GoChangedEventArgs e, bool undo) {
      if (e.SubHint == ChangedStyle) Style = (GoPortStyle)e.GetInt(undo);
      else if (e.SubHint == ChangedFromSpot) FromSpot = e.GetInt(undo);
      else if (e.SubHint == ChangedToSpot) ToSpot = e.GetInt(undo);
      else base.ChangeValue(e, undo);
    }
  }

  public partial class GoView {
    private GoObject[] myClipboard;

    public GoGrid Grid { get; set; }

    private void PasteCopies() {
      if (myClipboard == null) return;
      GoCopyDictionary env = new GoCopyDictionary();
      Document.StartTransaction();
      Selection.Clear();
      // Links are copied after the other parts, so they join the copies of their ports.
      foreach (GoObject o in myClipboard.OrderBy(x => x is IGoLink)) {
        GoObject c = env.CopyComplete(o);
        Document.Add(c);
        Selection.Add(c);
      }
      Document.FinishTransaction("Paste");
    }
  }
}
