// Stand-in for the diagram library, written from the project's calls: a layered tree layout.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Northwoods.Go.Layout {
  public enum GoLayoutTreeArrangement { Stacked, FixedRoots }

  public class GoLayoutTreeNetwork {
    internal readonly List<IGoNode> myNodes = new List<IGoNode>();

    public GoLayoutTreeNetwork(GoDocument doc) {
      foreach (GoObject o in doc) if (o is IGoNode) myNodes.Add((IGoNode)o);
    }

    public void DeleteNode(GoObject node) { myNodes.Remove(node as IGoNode); }

    internal List<IGoNode> Children(IGoNode n) {
      List<IGoNode> c = new List<IGoNode>();
      foreach (IGoNode d in n.Destinations) if (myNodes.Contains(d)) c.Add(d);
      return c;
    }
  }

  public class GoLayoutTree {
    /// <summary>
    /// These spacings are fixed here, whereas GoDiagram's tree layout lets both be set.
    /// </summary>
    private const float LayerSpacing = 40, NodeSpacing = 10;
    private GoLayoutTreeNetwork myNet;
    private PointF myDir;
    private readonly List<float> myLayers = new List<float>();
    private readonly Dictionary<IGoNode, float> myBreadth = new Dictionary<IGoNode, float>();
    private readonly Dictionary<IGoNode, PointF> myPos = new Dictionary<IGoNode, PointF>();

    public GoDocument Document { get; set; }
    public GoLayoutTreeNetwork Network { get; set; }
    public float Angle { get; set; }
    /// <summary>
    /// This is stored but never read, so no port spot is ever set, unlike GoDiagram, which sets the
    /// ports' spots when this is true.
    /// </summary>
    public bool SetsPortSpot { get; set; }
    public GoLayoutTreeArrangement Arrangement { get; set; }

    public void PerformLayout() {
      myNet = Network ?? new GoLayoutTreeNetwork(Document);
      double a = Angle * Math.PI / 180;
      myDir = new PointF((float)Math.Round(Math.Cos(a)), (float)Math.Round(Math.Sin(a)));
      myLayers.Clear();
      myBreadth.Clear();
      myPos.Clear();
      List<IGoNode> roots = new List<IGoNode>(myNet.myNodes);
      foreach (IGoNode n in myNet.myNodes) foreach (IGoNode c in myNet.Children(n)) roots.Remove(c);
      foreach (IGoNode r in roots) Measure(r, 0);
      RectangleF old = RectangleF.Empty, laid = RectangleF.Empty;
      List<List<IGoNode>> trees = new List<List<IGoNode>>();
      float v = 0;
      foreach (IGoNode r in roots) {
        List<IGoNode> tree = new List<IGoNode>();
        Place(r, 0, v, tree);
        v += myBreadth[r] + NodeSpacing;
        trees.Add(tree);
        foreach (IGoNode n in tree) {
          RectangleF b = n.GoObject.Bounds;
          old = old.IsEmpty ? b : RectangleF.Union(old, b);
          b.Location = new PointF(myPos[n].X - b.Width / 2, myPos[n].Y - b.Height / 2);
          laid = laid.IsEmpty ? b : RectangleF.Union(laid, b);
        }
      }
      foreach (List<IGoNode> tree in trees) {
        PointF from = Arrangement == GoLayoutTreeArrangement.FixedRoots ? myPos[tree[0]] : laid.Location;
        PointF to = Arrangement == GoLayoutTreeArrangement.FixedRoots ? tree[0].GoObject.Center : old.Location;
        foreach (IGoNode n in tree) n.GoObject.Center = new PointF(myPos[n].X + to.X - from.X, myPos[n].Y + to.Y - from.Y);
      }
    }

    private float Along(GoObject o) { return Math.Abs(myDir.X) * o.Width + Math.Abs(myDir.Y) * o.Height; }
    private float Across(GoObject o) { return Math.Abs(myDir.Y) * o.Width + Math.Abs(myDir.X) * o.Height; }

    private float Measure(IGoNode n, int depth) {
      if (myLayers.Count <= depth) myLayers.Add(0);
      myLayers[depth] = Math.Max(myLayers[depth], Along(n.GoObject));
      List<IGoNode> children = myNet.Children(n);
      float sum = -NodeSpacing;
      foreach (IGoNode c in children) sum += Measure(c, depth + 1) + NodeSpacing;
      return myBreadth[n] = Math.Max(Across(n.GoObject), sum);
    }

    private void Place(IGoNode n, int depth, float v, List<IGoNode> tree) {
      float u = myLayers[depth] / 2;
      for (int i = 0; i < depth; i++) u += myLayers[i] + LayerSpacing;
      float w = v + myBreadth[n] / 2;
      myPos[n] = new PointF(myDir.X * u + Math.Abs(myDir.Y) * w, myDir.Y * u + Math.Abs(myDir.X) * w);
      tree.Add(n);
      List<IGoNode> children = myNet.Children(n);
      float sum = -NodeSpacing;
      foreach (IGoNode c in children) sum += myBreadth[c] + NodeSpacing;
      float start = v + (myBreadth[n] - Math.Max(sum, 0)) / 2;
      foreach (IGoNode c in children) {
        Place(c, depth + 1, start, tree);
        start += myBreadth[c] + NodeSpacing;
      }
    }
  }
}
