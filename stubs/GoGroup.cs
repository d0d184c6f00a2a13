// Stand-in for the diagram library, written from the project's calls: groups and collections.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Northwoods.Go {
  public interface IGoCollection : IEnumerable<GoObject> {
    bool Contains(GoObject obj);
    void Add(GoObject obj);
  }

  public struct GoCollectionEnumerator : IEnumerator<GoObject>, IEnumerable<GoObject> {
    private readonly List<GoObject> myList;
    private int myIndex;
    public GoCollectionEnumerator(List<GoObject> list) { myList = list; myIndex = -1; }
    public GoObject Current { get { return myList[myIndex]; } }
    object IEnumerator.Current { get { return Current; } }
    public bool MoveNext() { return ++myIndex < myList.Count; }
    public void Reset() { myIndex = -1; }
    public void Dispose() { }
    public GoCollectionEnumerator GetEnumerator() { return this; }
    IEnumerator<GoObject> IEnumerable<GoObject>.GetEnumerator() { return this; }
    IEnumerator IEnumerable.GetEnumerator() { return this; }
  }

  [Serializable]
  public partial class GoCollection : IGoCollection {
    private readonly List<GoObject> myItems = new List<GoObject>();
    public int Count { get { return myItems.Count; } }
    public GoObject First { get { return myItems.Count > 0 ? myItems[0] : null; } }
    public virtual void Add(GoObject obj) { if (obj != null && !myItems.Contains(obj)) myItems.Add(obj); }
    public void AddRange(IGoCollection coll) { foreach (GoObject o in coll) Add(o); }
    public virtual bool Remove(GoObject obj) { return myItems.Remove(obj); }
    public bool Contains(GoObject obj) { return myItems.Contains(obj); }
    public virtual void Clear() { myItems.Clear(); }
    public GoObject[] CopyArray() { return myItems.ToArray(); }
    public IEnumerator<GoObject> GetEnumerator() { return ((IEnumerable<GoObject>)myItems.ToArray()).GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
  }

  [Serializable]
  public partial class GoGroup : GoObject, IGoCollection {
    private List<GoObject> myChildren = new List<GoObject>();
    private Dictionary<string, GoObject> myNames;
    private bool myRepositioning;

    public int Count { get { return myChildren.Count; } }
    public GoObject this[int i] { get { return myChildren[i]; } }
    public int IndexOf(GoObject obj) { return myChildren.IndexOf(obj); }
    public bool Contains(GoObject obj) { return myChildren.Contains(obj); }

    public IEnumerator<GoObject> GetEnumerator() { return ((IEnumerable<GoObject>)myChildren.ToArray()).GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

    public void Add(GoObject obj) { Insert(myChildren.Count, obj); }

    public void InsertBefore(GoObject existingChild, GoObject newChild) {
      myChildren.Remove(newChild);
      int i = existingChild == null ? 0 : myChildren.IndexOf(existingChild);
      Insert(i < 0 ? 0 : i, newChild);
    }

    public void InsertAfter(GoObject existingChild, GoObject newChild) {
      myChildren.Remove(newChild);
      int i = existingChild == null ? myChildren.Count - 1 : myChildren.IndexOf(existingChild);
      Insert(i < 0 ? myChildren.Count : i + 1, newChild);
    }

    private void Insert(int i, GoObject obj) {
      if (obj == null) return;
      if (obj.Parent != null && obj.Parent != this) obj.Parent.Remove(obj);
      else if (obj.myLayer != null) obj.myLayer.Remove(obj);
      myChildren.Remove(obj);
      myChildren.Insert(Math.Min(i, myChildren.Count), obj);
      obj.myParent = this;
      if (!Initializing) LayoutChildren(obj);
      UpdateBounds();
      InvalidateViews();
    }

    public virtual bool Remove(GoObject obj) {
      if (!myChildren.Remove(obj)) return false;
      obj.myParent = null;
      if (myNames != null) {
        foreach (KeyValuePair<string, GoObject> kv in new List<KeyValuePair<string, GoObject>>(myNames)) {
          if (kv.Value == obj) myNames.Remove(kv.Key);
        }
      }
      UpdateBounds();
      InvalidateViews();
      return true;
    }

    public void AddChildName(string name, GoObject child) {
      if (myNames == null) myNames = new Dictionary<string, GoObject>();
      myNames[name] = child;
    }

    public GoObject FindChild(string name) {
      GoObject o;
      return myNames != null && myNames.TryGetValue(name, out o) ? o : null;
    }

    public string FindName(GoObject child) {
      if (myNames != null) {
        foreach (KeyValuePair<string, GoObject> kv in myNames) if (kv.Value == child) return kv.Key;
      }
      return null;
    }

    public virtual void LayoutChildren(GoObject childchanged) { }

    public override void ChangeValue(GoChangedEventArgs e, bool undo) {
      if (e.SubHint == ChangedBounds) SetBoundsQuietly(e.GetRect(undo));
      else base.ChangeValue(e, undo);
    }

    protected virtual void OnChildBoundsChanged(GoObject child, RectangleF old) {
      if (myRepositioning) return;
      if (!Initializing) {
        myRepositioning = true;
        try { LayoutChildren(child); } finally { myRepositioning = false; }
      }
      UpdateBounds();
    }

    // Undo and redo restore each part from its own record, so a group does not react to them again.
    internal void ChildBoundsChanged(GoObject child, RectangleF old) {
      if (!myRepositioning && (Document == null || !Document.IsUndoing)) OnChildBoundsChanged(child, old);
    }

    protected override RectangleF ComputeBounds() { return UnionBounds(myChildren, Bounds); }

    internal static RectangleF UnionBounds(IEnumerable<GoObject> objs, RectangleF none) {
      RectangleF r = none;
      bool any = false;
      foreach (GoObject o in objs) {
        if (!o.Visible) continue;
        r = any ? RectangleF.Union(r, o.Bounds) : o.Bounds;
        any = true;
      }
      return r;
    }

    public void UpdateBounds() {
      RectangleF old = Bounds;
      RectangleF r = ComputeBounds();
      if (r == old) return;
      SetBoundsQuietly(r);
      if (Parent != null) Parent.ChildBoundsChanged(this, old);
    }

    protected override void OnBoundsChanged(RectangleF old) {
      if (myRepositioning) return;
      RectangleF r = Bounds;
      bool scale = old.Width > 0 && old.Height > 0 && old.Size != r.Size;
      float sx = scale ? r.Width / old.Width : 1, sy = scale ? r.Height / old.Height : 1;
      myRepositioning = true;
      try {
        foreach (GoObject c in myChildren) {
          RectangleF b = c.Bounds;
          PointF p = new PointF(r.X + (b.X - old.X) * sx, r.Y + (b.Y - old.Y) * sy);
          if (scale && c.AutoRescales) c.Bounds = new RectangleF(p, new SizeF(b.Width * sx, b.Height * sy));
          else c.Position = p;
        }
        if (scale && !Initializing) LayoutChildren(null);
      } finally { myRepositioning = false; }
      if (scale) SetBoundsQuietly(ComputeBounds());
    }

    public override GoObject Pick(PointF p, bool selectableOnly) {
      if (!CanView()) return null;
      for (int i = myChildren.Count - 1; i >= 0; i--) {
        GoObject o = myChildren[i].Pick(p, false);
        if (o != null) return selectableOnly && !Selectable ? null : o;
      }
      return null;
    }

    public override void Paint(Graphics g, GoView view) {
      foreach (GoObject o in myChildren) {
        if (o.Visible) o.Paint(g, view);
      }
    }

    public override GoObject CopyObject(GoCopyDictionary env) {
      GoGroup copy = (GoGroup)base.CopyObject(env);
      copy.myChildren = new List<GoObject>();
      copy.myNames = null;
      bool init = copy.Initializing;
      copy.Initializing = true;
      CopyChildren(copy, env);
      copy.Initializing = init;
      return copy;
    }

    protected virtual void CopyChildren(GoGroup newgroup, GoCopyDictionary env) {
      foreach (GoObject c in myChildren) {
        GoObject cc = env[c] ?? c.CopyObject(env);
        newgroup.myChildren.Add(cc);
        cc.myParent = newgroup;
        string name = FindName(c);
        if (name != null) newgroup.AddChildName(name, cc);
      }
      CopyFields(newgroup, env);
    }

    // The fields that the stand-in's own classes declare on the copy point at the copies of the
    // parts they held, and its lists and arrays of parts are its own.
    private void CopyFields(GoGroup copy, GoCopyDictionary env) {
      // Each class from the object's own type up to, but not including, GoGroup has its GoObject
      // fields and lists remapped to the copies. GoDiagram makes no such reflection pass; each
      // subclass overrides CopyChildren and looks its own fields up in the copy dictionary.
      for (Type t = GetType(); t != typeof(GoGroup); t = t.BaseType) {
        if (t.Assembly != typeof(GoGroup).Assembly) continue;
        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
          object v = f.GetValue(this);
          IList list = v as IList;
          if (v is GoObject) f.SetValue(copy, env[(GoObject)v] ?? v);
          if (list == null) continue;
          list = v is Array ? (IList)((Array)v).Clone() : (IList)Activator.CreateInstance(v.GetType(), v);
          for (int i = 0; i < list.Count; i++) list[i] = env[list[i] as GoObject] ?? list[i];
          f.SetValue(copy, list);
        }
      }
    }
  }

  [Serializable]
  public partial class GoListGroup : GoGroup {
    private int myTopIndex;
    private SizeF myFixedSize;

    public Orientation Orientation { get; set; } = Orientation.Vertical;
    public int Alignment { get; set; } = Middle;
    public Pen LinePen { get; set; }
    public Pen BorderPen { get; set; }
    public Color BorderPenColor { set { BorderPen = new Pen(value); } }
    public Brush Brush { get; set; }
    public SizeF TopLeftMargin { get; set; }
    public SizeF BottomRightMargin { get; set; }
    public bool PickableBackground { get; set; }
    public SizeF MinimumItemSize { get; set; }

    public int TopIndex {
      get { return myTopIndex; }
      set {
        int old = myTopIndex;
        if (old == value) return;
        myTopIndex = value;
        LayoutChildren(null);
        Changed(ChangedTopIndex, old, null, NullRect, value, null, NullRect);
      }
    }
    public const int ChangedTopIndex = 2201;

    public override void ChangeValue(GoChangedEventArgs e, bool undo) {
      if (e.SubHint == ChangedBounds && !myFixedSize.IsEmpty) myFixedSize = e.GetRect(undo).Size;
      if (e.SubHint == ChangedTopIndex) TopIndex = e.GetInt(undo);
      else base.ChangeValue(e, undo);
    }

    public override void LayoutChildren(GoObject childchanged) {
      if (Initializing) return;
      bool vert = Orientation == Orientation.Vertical;
      float x = Left + TopLeftMargin.Width, y = Top + TopLeftMargin.Height;
      float across = vert ? MinimumItemSize.Width : MinimumItemSize.Height;
      foreach (GoObject o in this) across = Math.Max(across, vert ? o.Width : o.Height);
      PointF f = SpotFraction(Alignment);
      float end = vert ? Top + myFixedSize.Height - BottomRightMargin.Height : Left + myFixedSize.Width - BottomRightMargin.Width;
      bool full = false;
      for (int i = 0; i < Count; i++) {
        GoObject o = this[i];
        full |= !myFixedSize.IsEmpty && i >= myTopIndex && (vert ? y + o.Height : x + o.Width) > end;
        o.Visible = i >= myTopIndex && !full;
        float at = full ? end - (vert ? o.Height : o.Width) : vert ? y : x;
        o.Position = vert ? new PointF(x + (across - o.Width) * f.X, at) : new PointF(at, y + (across - o.Height) * f.Y);
        if (!o.Visible) continue;
        if (vert) y += o.Height;
        else x += o.Width;
      }
    }

    protected override void OnBoundsChanged(RectangleF old) {
      if (Bounds.Size == old.Size) { base.OnBoundsChanged(old); return; }
      myFixedSize = Bounds.Size;
      base.OnBoundsChanged(new RectangleF(old.Location, Bounds.Size));
      LayoutChildren(null);
    }

    protected override RectangleF ComputeBounds() {
      if (!myFixedSize.IsEmpty) return new RectangleF(Position, myFixedSize);
      if (Count == 0) return Bounds;
      RectangleF r = base.ComputeBounds();
      return new RectangleF(r.X - TopLeftMargin.Width, r.Y - TopLeftMargin.Height,
        r.Width + TopLeftMargin.Width + BottomRightMargin.Width, r.Height + TopLeftMargin.Height + BottomRightMargin.Height);
    }

    public override GoObject Pick(PointF p, bool selectableOnly) {
      GoObject o = base.Pick(p, selectableOnly);
      if (o == null && PickableBackground && CanView() && ContainsPoint(p)) return this;
      return o;
    }

    public override void Paint(Graphics g, GoView view) {
      RectangleF r = Bounds;
      if (Brush != null) g.FillRectangle(Brush, r);
      base.Paint(g, view);
      if (LinePen != null) {
        bool first = true;
        foreach (GoObject o in this) {
          if (!o.Visible) continue;
          if (!first) {
            if (Orientation == Orientation.Vertical) g.DrawLine(LinePen, r.X, o.Top, r.Right, o.Top);
            else g.DrawLine(LinePen, o.Left, r.Y, o.Left, r.Bottom);
          }
          first = false;
        }
      }
      if (BorderPen != null) g.DrawRectangle(BorderPen, r.X, r.Y, r.Width, r.Height);
    }
  }
}
