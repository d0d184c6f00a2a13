/*
 * These tests cover a flow diagram of paired remote connectors joined by labeled FlowLinks, driven
 * through Form1 and its file load and save. Each test gets its own form, which it disposes, and
 * View is reread on every access. Describe lists comments, then connectors with their partner's
 * index, then flows with end indices, route points and label placement. Two diagrams therefore
 * compare equal when loading and saving lose nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Keys = System.Windows.Forms.Keys;
using Northwoods.Go;
using Xunit;
using Processor;

// Form1 opens its shipped flow diagram at start; files go through its own
// LoadDocument and SaveDocument, which the Open and Save As commands call.
public class ProcessorTests : IDisposable {
  readonly Form1 form = Ui.Show(new Form1());
  GoView View { get { return Ui.Field<GoView>(form, "goView1"); } }
  List<RemoteConnectorNode> Connectors() { return View.Document.OfType<RemoteConnectorNode>().ToList(); }
  List<FlowLink> Flows() { return View.Document.OfType<FlowLink>().ToList(); }
  /// <summary>
  /// First rather than Single, so if two flows share a label the earlier one is taken.
  /// </summary>
  FlowLink Flow(string label) { return Flows().First(f => f.Label.Text == label); }

  public void Dispose() { form.Dispose(); }

  // Everything a file keeps, with nodes named by their place in the document.
  List<string> Describe() {
    List<RemoteConnectorNode> rcs = Connectors();
    // Maps a port to the index of the connector owning it, or -1 if none, so links compare by
    // position rather than object identity.
    Func<IGoPort, int> at = p => rcs.FindIndex(n => n.Port == p);
    var d = View.Document.OfType<GoComment>().Select(c => c.Text + " " + c.Position).ToList();
    d.AddRange(rcs.Select(n => n.Text + " " + n.Location + " " + rcs.IndexOf(n.Other)));
    d.AddRange(Flows().Select(f => at(f.FromPort) + ">" + at(f.ToPort) + " " + string.Join(",", f.RealLink.CopyPointsArray())
      + " " + f.Label.Text + " " + f.Label.Segment + " " + f.Label.SegmentPercentage + " " + f.Label.Offset + " " + f.Label.Center));
    return d;
  }

  [Fact]
  public void StartOpensTheShippedDiagram() {
    Assert.Single(View.Document.OfType<GoComment>());
    List<RemoteConnectorNode> rcs = Connectors();
    // Connectors come in pairs with the same text, each naming the other as Other.
    Assert.Equal(new[] { "A", "A", "B", "B" }, rcs.Select(n => n.Text));
    Assert.Same(rcs[1], rcs[0].Other);
    Assert.Same(rcs[0], rcs[1].Other);
    Assert.Same(rcs[3], rcs[2].Other);
    FlowLink check = Flow("check order");
    Assert.Same(rcs[0].Port, check.FromPort);
    Assert.Same(rcs[2].Port, check.ToPort);
    Assert.Equal(new PointF(260, 400), check.RealLink.GetPoint(2));
    Assert.Equal(new[] { 4, 4, 2 }, Flows().Select(f => f.RealLink.PointsCount));
  }

  [Fact]
  public void EditingAConnectorsTextChangesItsPartnerAndUndoesAsOne() {
    List<RemoteConnectorNode> rcs = Connectors();
    List<string> before = Describe();
    // Renaming one connector renames its partner but not the B pair, and one undo or redo covers
    // both.
    Ui.Edit(View, rcs[0].Label, "Invoice");
    Assert.Equal("Invoice", rcs[1].Text);
    Assert.Equal("B", rcs[2].Text);
    List<string> after = Describe();
    Ui.Key(View, Keys.Control | Keys.Z);
    Assert.Equal(before, Describe());
    Ui.Key(View, Keys.Control | Keys.Y);
    Assert.Equal(after, Describe());
  }

  [Fact]
  public void SaveAndReopenGiveTheSameDiagram() {
    Connectors()[2].Label.Text = "Stock";
    Connectors()[1].Location = new PointF(500, 120);
    View.Document.OfType<GoComment>().First().Position = new PointF(30, 500);
    Flow("ship").Label.Offset = new SizeF(12, 0);
    Flow("ship").LayoutChildren(null);
    // Three new points replace the route, so reloading must bring back these and not the shipped
    // ones.
    Flow("check order").RealLink.SetPoints(new[] { new PointF(120, 160), new PointF(200, 250), new PointF(120, 400) });
    List<string> before = Describe();
    string xml = Ui.Save(form);
    foreach (string e in new[] { "<comment ", "<remoteconnector ", "<flow " }) Assert.Contains(e, xml);
    Ui.Load(form, xml);
    Assert.Equal(before, Describe());
    Assert.Equal("Stock", Connectors()[3].Text);
  }

  [Fact]
  public void LabelsSitAtTheirSegmentPercentageAndOffset() {
    // Each expected centre comes from that label's segment, percentage along it and offset in the
    // shipped file.
    Assert.Equal(new PointF(260, 280), Flow("check order").Label.Center);
    Assert.Equal(new PointF(720, 324), Flow("approve").Label.Center);
    Assert.Equal(new PointF(600, 280), Flow("ship").Label.Center);
  }

  /// <summary>
  /// A minimal pair whose ports are named p and q for a flow's from and to; the root is left open
  /// so each test appends its own content and closes it.
  /// </summary>
  const string Pair = "<root><remoteconnector id='1' xy='0 0' text='X' other='2' portid='p' />"
    + "<remoteconnector id='2' xy='100 0' text='X' other='1' portid='q' />";

  // Absent segment and percentage read as 3 and 50; an unset offset is not written.
  [Fact]
  public void FlowLabelDefaultsAndUnsetOffset() {
    Ui.Load(form, Pair + "<flow from='p' to='q' label='go' /></root>");
    LinkLabel l = Flows().Single().Label;
    Assert.Equal(3, l.Segment);
    Assert.Equal(50f, l.SegmentPercentage);
    string xml = Ui.Save(form);
    // The default segment is written back as 3, but no labeloffset attribute appears.
    Assert.Contains("labelsegment=\"3\"", xml);
    Assert.DoesNotContain("labeloffset", xml);
  }

  [Fact]
  public void PastedPairFlowAndCommentHaveTheirOwnParts() {
    Ui.Load(form, Pair + "<flow from='p' to='q' points='0 0 50 40 100 0' label='go' /><comment xy='0 90' text='note' /></root>");
    List<string> before = Describe();
    // The flow is selected before its connectors.
    GoObject[] copies = Ui.Paste(View, View.Document.OrderBy(o => !(o is FlowLink)).ToArray());
    RemoteConnectorNode a = copies.OfType<RemoteConnectorNode>().First(), b = copies.OfType<RemoteConnectorNode>().Last();
    FlowLink f = copies.OfType<FlowLink>().Single();
    // The copied flow keeps the original's route points.
    Assert.Equal(Flows()[0].RealLink.CopyPointsArray(), f.RealLink.CopyPointsArray());
    View.MoveSelection(View.Selection, new SizeF(0, 200), false);
    Assert.Same(f, f.RealLink.Parent);
    Assert.Same(f, f.Label.Parent);
    Assert.Same(f, Assert.Single(a.Port.Links));
    Assert.Same(b.Port, f.ToPort);
    Assert.Same(b, a.Other);
    a.Label.Text = "Y";
    Assert.Equal("Y", b.Text);
    f.Label.Text = "went";
    copies.OfType<GoComment>().Single().Text = "copied";
    // Removing the edited copies restores the earlier description, so none of the edits reached
    // the originals.
    foreach (GoObject c in copies) c.Remove();
    Assert.Equal(before, Describe());
  }

  [Fact]
  public void ACopiedConnectorHasNoPartner() {
    Ui.Load(form, Pair + "</root>");
    RemoteConnectorNode n = Connectors()[0];
    Assert.NotNull(n.Other);
    // A connector copied on its own has no Other, so renaming the copy leaves the original pair's
    // text as X.
    RemoteConnectorNode copy = (RemoteConnectorNode)new GoCopyDictionary().CopyComplete(n);
    Assert.Null(copy.Other);
    copy.Label.Text = "Y";
    Assert.Equal("X", Connectors()[1].Text);
  }
}
