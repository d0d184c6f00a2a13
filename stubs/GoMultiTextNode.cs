// Stand-in for the diagram library, written from the project's calls: the multi-text node, its items and box ports.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Northwoods.Go {
  [Serializable]
  public class GoMultiTextNode : GoNode {
    private List<GoObject> myRightPorts = new List<GoObject>();

    public GoMultiTextNode() {
      Initializing = true;
      ListGroup = new GoListGroup();
      Add(ListGroup);
      AddChildName("body", ListGroup);
      TopPort = CreateEndPort(true);
      Add(TopPort);
      BottomPort = CreateEndPort(false);
      Add(BottomPort);
    }

    public GoListGroup ListGroup { get; private set; }
    public GoObject TopPort { get; private set; }
    public GoObject BottomPort { get; private set; }
    public SizeF TopLeftMargin { get { return ListGroup.TopLeftMargin; } }
    public SizeF BottomRightMargin { get { return ListGroup.BottomRightMargin; } }
    public int ItemCount { get { return ListGroup.Count; } }

    public GoObject GetRightPort(int i) { return myRightPorts[i]; }

    public virtual GoObject CreateEndPort(bool top) { return new GoPort(); }
    /// <summary>
    /// This returns a bare port, and nothing here places item ports beside their items, unlike
    /// GoDiagram, which lays them out at each item's left and right sides.
    /// </summary>
    public virtual GoObject CreatePort(bool left, int idx) { return new GoPort(); }

    public GoText CreateText(string s, int idx) {
      GoText t = new GoText();
      t.Text = s;
      return t;
    }

    public void AddItem(GoObject item, GoObject leftport, GoObject rightport) {
      InsertItem(ItemCount, item, leftport, rightport);
    }

    public virtual void InsertItem(int i, GoObject item, GoObject leftport, GoObject rightport) {
      if (i < ItemCount) ListGroup.InsertBefore(ListGroup[i], item);
      else ListGroup.Add(item);
      myRightPorts.Insert(i, rightport);
      Add(leftport);
      Add(rightport);
    }

    public virtual GoText AddString(string s) { return InsertString(ItemCount, s); }

    public virtual GoText InsertString(int i, string s) {
      GoText t = CreateText(s, i);
      InsertItem(i, t, CreatePort(true, i), CreatePort(false, i));
      return t;
    }

    public virtual string GetString(int i) { return ((GoText)ListGroup[i]).Text; }
    public virtual void SetString(int i, string s) { ((GoText)ListGroup[i]).Text = s; }
  }

  [Serializable]
  public class GoBoxPort : GoPort {
    public int FromSides { get; set; }
    public int ToSides { get; set; }

    public override PointF GetLinkPoint(int spot, PointF other) {
      int sides = FromSides | ToSides;
      if (spot != NoSpot || (sides & (MiddleLeft | MiddleRight)) == 0) return base.GetLinkPoint(spot, other);
      bool right = (sides & MiddleRight) != 0 && (other.X > Center.X || (sides & MiddleLeft) == 0);
      return GetSpotLocation(right ? MiddleRight : MiddleLeft);
    }
  }
}
