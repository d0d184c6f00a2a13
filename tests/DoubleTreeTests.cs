/*
 * Opens the DoubleTree form and checks the finished diagram: a gold root with one side's nodes
 * wholly to its left and the other side's wholly to its right, no overlapping nodes, one arrowed
 * link for each parent-child pair in the embedded data, and a form sized to the document.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using Northwoods.Go;
using Xunit;

// Form1 shown as Main shows it, so its Load handler reads data.xml and lays out both sides.
public class DoubleTreeTests {
  [Fact]
  public void StartShowsTheDoubleTree() {
    using (DoubleTree.Form1 form = Ui.Show(new DoubleTree.Form1())) {
      GoView view = Ui.Field<GoView>(form, "goView1");
      List<GoBasicNode> nodes = view.Document.OfType<GoBasicNode>().ToList();
      // UserFlags 0 marks the single root; the asserts below expect flag 2 on nodes left of it and
      // flag 1 on nodes right of it.
      GoBasicNode root = nodes.Single(n => n.UserFlags == 0);
      Assert.Equal(Color.Gold, root.Shape.BrushColor);
      Assert.All(nodes.Where(n => n.UserFlags == 2), n => Assert.True(n.Bounds.Right < root.Bounds.Left, n.Text));
      Assert.All(nodes.Where(n => n.UserFlags == 1), n => Assert.True(n.Bounds.Left > root.Bounds.Right, n.Text));
      foreach (GoBasicNode a in nodes)
        Assert.DoesNotContain(nodes, b => b != a && b.Bounds.IntersectsWith(a.Bounds));

      XDocument data = XDocument.Load(typeof(DoubleTree.Form1).Assembly.GetManifestResourceStream("DoubleTree.data.xml"));
      // Each nested node element yields a "parent>child" string from the two text attributes, so
      // after sorting the list must match the links' endpoint texts one for one, duplicates
      // included.
      var edges = data.Descendants("node").Where(e => e.Parent.Name == "node")
        .Select(e => (string)e.Parent.Attribute("text") + ">" + (string)e.Attribute("text"));
      List<GoLink> links = view.Document.OfType<GoLink>().ToList();
      Assert.Equal(edges.OrderBy(s => s), links.Select(l => ((GoNode)l.FromPort.Node).Text + ">" + ((GoNode)l.ToPort.Node).Text).OrderBy(s => s));
      foreach (GoLink l in links) {
        GoObject from = l.FromPort.Node.GoObject, to = l.ToPort.Node.GoObject;
        Assert.True(l.ToArrow);
        // Every link runs outward: its target lies farther from the root's center line than its
        // source does.
        Assert.True(Math.Abs(to.Center.X - root.Center.X) > Math.Abs(from.Center.X - root.Center.X), to.Bounds + " " + from.Bounds);
        // Inflating by one pixel lets the first and last link points lie on a node's edge.
        Assert.True(RectangleF.Inflate(from.Bounds, 1, 1).Contains(l.GetPoint(0)));
        Assert.True(RectangleF.Inflate(to.Bounds, 1, 1).Contains(l.GetPoint(l.PointsCount - 1)));
      }
      Assert.Equal(view.Document.ComputeBounds(), new RectangleF(view.DocumentTopLeft, view.DocumentSize));
      // The client area is the document size, truncated to whole pixels, plus 10 in each
      // direction.
      Assert.Equal(new Size((int)view.DocumentSize.Width + 10, (int)view.DocumentSize.Height + 10), form.ClientSize);
    }
  }
}
