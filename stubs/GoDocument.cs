// Stand-in for the diagram library, written from the project's calls: documents, layers and undo.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Northwoods.Go {
  [Serializable]
  public partial class GoLayer : IGoCollection {
    public const int InsertedObject = 901, RemovedObject = 902;
    private readonly List<GoObject> myObjects = new List<GoObject>();

    public GoDocument Document { get; internal set; }
    public GoView View { get; internal set; }
    public int Count { get { return myObjects.Count; } }
    public bool Contains(GoObject obj) { return obj != null && obj.myLayer == this && obj.Parent == null; }
    public IEnumerator<GoObject> GetEnumerator() { return ((IEnumerable<GoObject>)myObjects.ToArray()).GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

    public void Add(GoObject obj) {
      if (obj == null || Contains(obj)) return;
      if (obj.Parent != null) obj.Parent.Remove(obj);
      else if (obj.myLayer != null) obj.myLayer.Remove(obj);
      myObjects.Add(obj);
      obj.myLayer = this;
      Notify(obj, InsertedObject);
    }

    public bool Remove(GoObject obj) {
      if (!myObjects.Remove(obj)) return false;
      Notify(obj, RemovedObject);
      obj.myLayer = null;
      return true;
    }

    public void Clear() {
      foreach (GoObject o in myObjects.ToArray()) Remove(o);
    }

    private void Notify(GoObject obj, int hint) {
      if (Document != null) Document.RaiseChanged(obj, new GoChangedEventArgs(obj, hint, 0, this, GoObject.NullRect, 0, this, GoObject.NullRect));
      else if (View != null) View.Invalidate();
    }

    public GoObject PickObject(PointF p, bool selectableOnly) {
      for (int i = myObjects.Count - 1; i >= 0; i--) {
        GoObject o = myObjects[i].Pick(p, selectableOnly);
        if (o != null) return o;
      }
      return null;
    }
  }

  public partial class GoLayerCollection : IEnumerable<GoLayer> {
    private readonly List<GoLayer> myLayers = new List<GoLayer>();
    private readonly GoDocument myDocument;
    private readonly GoView myView;

    internal GoLayerCollection(GoDocument doc, GoView view) {
      myDocument = doc;
      myView = view;
      Default = NewLayer();
      myLayers.Add(Default);
    }

    public GoLayer Default { get; }

    private GoLayer NewLayer() { return new GoLayer { Document = myDocument, View = myView }; }

    public GoLayer CreateNewLayerBefore(GoLayer dest) {
      GoLayer l = NewLayer();
      int i = myLayers.IndexOf(dest);
      myLayers.Insert(i < 0 ? 0 : i, l);
      return l;
    }

    public IEnumerator<GoLayer> GetEnumerator() { return ((IEnumerable<GoLayer>)myLayers.ToArray()).GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
  }

  [Serializable]
  public partial class GoDocument : IGoCollection {
    private List<GoChangedEventArgs> myTransaction;
    private readonly List<List<GoChangedEventArgs>> myUndo = new List<List<GoChangedEventArgs>>();
    private readonly List<List<GoChangedEventArgs>> myRedo = new List<List<GoChangedEventArgs>>();
    private int myTransactionLevel;
    private bool myUndoing;

    public GoDocument() { Layers = new GoLayerCollection(this, null); }

    public GoLayerCollection Layers { get; }
    public RectangleF Bounds { get; set; }
    public bool SkipsUndoManager { get; set; }
    public event EventHandler<GoChangedEventArgs> Changed;

    public void Add(GoObject obj) { Layers.Default.Add(obj); }
    public bool Contains(GoObject obj) { foreach (GoLayer l in Layers) if (l.Contains(obj)) return true; return false; }

    public IEnumerator<GoObject> GetEnumerator() {
      foreach (GoLayer l in Layers) foreach (GoObject o in l) yield return o;
    }
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

    public RectangleF ComputeBounds() { return GoGroup.UnionBounds(this, RectangleF.Empty); }

    public GoObject PickObject(PointF p, bool selectableOnly) {
      GoLayer[] layers = new List<GoLayer>(Layers).ToArray();
      for (int i = layers.Length - 1; i >= 0; i--) {
        GoObject o = layers[i].PickObject(p, selectableOnly);
        if (o != null) return o;
      }
      return null;
    }

    internal void RaiseChanged(GoObject obj, GoChangedEventArgs e) {
      if (myTransaction != null && !myUndoing && !SkipsUndoManager && !obj.SkipsUndoManager) myTransaction.Add(e);
      if (e.SubHint == GoObject.ChangedBounds || e.SubHint == GoLayer.InsertedObject) {
        RectangleF b = Bounds;
        RectangleF r = e.SubHint == GoLayer.InsertedObject ? obj.Bounds : e.NewRect;
        if (!b.Contains(r)) Bounds = b.IsEmpty ? r : RectangleF.Union(b, r);
      }
      if (Changed != null) Changed(this, e);
    }

    public void StartTransaction() {
      if (myTransactionLevel++ == 0) myTransaction = new List<GoChangedEventArgs>();
    }

    public void FinishTransaction(string name) {
      if (myTransactionLevel == 0) return;
      if (--myTransactionLevel > 0) return;
      if (myTransaction.Count > 0) {
        myUndo.Add(myTransaction);
        myRedo.Clear();
      }
      myTransaction = null;
    }

    public bool IsUndoing { get { return myUndoing; } }
    public bool CanUndo() { return myUndo.Count > 0 && myTransaction == null; }
    public bool CanRedo() { return myRedo.Count > 0 && myTransaction == null; }

    public void Undo() {
      if (!CanUndo()) return;
      List<GoChangedEventArgs> t = myUndo[myUndo.Count - 1];
      myUndo.RemoveAt(myUndo.Count - 1);
      Apply(t, true);
      myRedo.Add(t);
    }

    public void Redo() {
      if (!CanRedo()) return;
      List<GoChangedEventArgs> t = myRedo[myRedo.Count - 1];
      myRedo.RemoveAt(myRedo.Count - 1);
      Apply(t, false);
      myUndo.Add(t);
    }

    private void Apply(List<GoChangedEventArgs> t, bool undo) {
      myUndoing = true;
      try {
        for (int k = 0; k < t.Count; k++) {
          GoChangedEventArgs e = t[undo ? t.Count - 1 - k : k];
          if (e.SubHint == GoLayer.InsertedObject || e.SubHint == GoLayer.RemovedObject) {
            GoLayer l = (GoLayer)e.NewValue;
            if ((e.SubHint == GoLayer.InsertedObject) == undo) l.Remove(e.GoObject);
            else l.Add(e.GoObject);
          } else {
            e.GoObject.ChangeValue(e, undo);
          }
        }
      } finally { myUndoing = false; }
    }
  }
}
