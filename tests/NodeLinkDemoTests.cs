/*
 * Each test builds a fresh Form1 through Ui.Show, takes its GoView and the one ScrollingRecordNode
 * in the view's document, and disposes the form afterwards, so no scroll position, undo history or
 * inserted item carries into the next test. The record is driven both by simulated clicks, keys
 * and drags on the view and by direct calls. The tests then check TopIndex, which rows are visible
 * and where the links leaving item ports begin. The last test lays out a GoScrollBar on its own,
 * with no form, to check its geometry.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;
using Xunit;
using Node_Link_Demo;

// Form1 as Main creates it, with its record node and sequenced nodes, then the scrolling rules they
// rest on.
public class NodeLinkDemoTests : IDisposable {
  readonly Form1 form;
  readonly GoView view;
  /// <summary>
  /// Single() makes the constructor, and so every test, fail if the document holds no record node
  /// or more than one.
  /// </summary>
  readonly ScrollingRecordNode rec;

  public NodeLinkDemoTests() {
    form = Ui.Show(new Form1());
    view = Ui.Field<GoView>(form, "goView1");
    rec = view.Document.OfType<ScrollingRecordNode>().Single();
  }

  public void Dispose() { form.Dispose(); }

  /// <summary>
  /// Finds the link whose FromPort is the given item's right port; Single throws unless exactly one
  /// such link exists, so only items that start a link can be queried.
  /// </summary>
  GoLink LinkFrom(int item) { return view.Document.OfType<GoLink>().Single(l => l.FromPort == rec.GetRightPort(item)); }

  [Fact]
  public void StartLinksRecordItemsAndSequencedNodes() {
    // Twelve items with rows 0 to 4 shown and row 5 hidden means five rows fit at TopIndex 0,
    // which is why the scrollbar is visible.
    Assert.Equal(12, rec.ItemCount);
    Assert.True(rec.ListGroup[4].Visible);
    Assert.False(rec.ListGroup[5].Visible);
    Assert.True(rec.ScrollBar.Visible);
    Assert.NotNull(rec.TitleIcon.Image);
    SequencedNode[] seq = view.Document.OfType<SequencedNode>().ToArray();
    Assert.Equal(3, seq.Length);
    Assert.IsType<SequencedNode>(LinkFrom(1).ToPort.Node);
    Assert.Contains(view.Document.OfType<GoLink>(), l => l.FromPort == seq[0].BottomPort && l.ToPort == seq[1].TopPort);
  }

  [Fact]
  public void ButtonsAndThumbScrollOneUndoableStepEachAndTheTrackPages() {
    GoScrollBar sb = rec.ScrollBar;
    // The link's first point sits on item 1's port, so its Y follows where that item is drawn as
    // the list scrolls.
    float y = LinkFrom(1).GetPoint(0).Y;
    Ui.Click(view, sb.DownButton.Center);
    Assert.Equal(1, rec.ListGroup.TopIndex);
    // One step down draws item 1 higher, so its link must start higher too.
    Assert.True(LinkFrom(1).GetPoint(0).Y < y);
    // Ctrl+Z undoes the button scroll as one step, restoring both TopIndex and the exact link
    // start.
    Ui.Key(view, Keys.Control | Keys.Z);
    Assert.Equal(0, rec.ListGroup.TopIndex);
    Assert.Equal(y, LinkFrom(1).GetPoint(0).Y);

    PointF t = sb.Thumb.Center;
    Ui.Down(view, t);
    Ui.Move(view, new PointF(t.X, t.Y + 10));
    Ui.Move(view, new PointF(t.X, t.Y + 20));
    // At twenty pixels below the press TopIndex is 2, and back at ten it is 1, so the current
    // thumb offset sets the index rather than the furthest point reached.
    Assert.Equal(2, rec.ListGroup.TopIndex);
    Ui.Move(view, new PointF(t.X, t.Y + 10));
    Ui.Up(view, new PointF(t.X, t.Y + 10));
    Assert.Equal(1, rec.ListGroup.TopIndex);
    // the next drag, pressed 10 above where that one ended, measures from its own press
    Ui.Down(view, t);
    Ui.Move(view, new PointF(t.X, t.Y + 1));
    Assert.Equal(1, rec.ListGroup.TopIndex);
    // From TopIndex 1, seven pixels below this press advance one step while one pixel does not.
    Ui.Move(view, new PointF(t.X, t.Y + 7));
    Ui.Up(view, new PointF(t.X, t.Y + 7));
    Assert.Equal(2, rec.ListGroup.TopIndex);

    // the track pages by three below the thumb and back above it
    GoObject bg = sb.ScrollbarBackground;
    // The click is halfway between the thumb's bottom and the track's bottom, so it lands on the
    // track and clear of the thumb; TopIndex goes from 2 to 5.
    Ui.Click(view, new PointF(bg.Center.X, (sb.Thumb.Bottom + bg.Bottom) / 2));
    Assert.Equal(5, rec.ListGroup.TopIndex);
    Ui.Click(view, new PointF(bg.Center.X, (bg.Top + sb.Thumb.Top) / 2));
    Assert.Equal(2, rec.ListGroup.TopIndex);

    // held down, the button repeats
    Ui.Down(view, sb.DownButton.Center);
    // DoEvents lets pending messages run while the button stays down; the loop ends once TopIndex
    // reaches 4 or after three seconds, so a missing repeat fails the assertion instead of
    // hanging.
    Stopwatch w = Stopwatch.StartNew();
    while (rec.ListGroup.TopIndex < 4 && w.ElapsedMilliseconds < 3000) Application.DoEvents();
    Ui.Up(view, sb.DownButton.Center);
    // The index reached depends on timing, so it is read back and only the one-step up click is
    // checked exactly.
    int top = rec.ListGroup.TopIndex;
    Assert.True(top >= 4);
    Ui.Click(view, sb.UpButton.Center);
    Assert.Equal(top - 1, rec.ListGroup.TopIndex);
  }

  [Fact]
  public void HandleCollapsesAndExpandsKeepingScrollAndLinks() {
    // ScrollDown(true) takes TopIndex from 0 to 3, the value checked after re-expanding; item 7 is
    // then on screen and end records where its link starts.
    rec.ScrollDown(true);
    PointF end = LinkFrom(7).GetPoint(0);
    // The titlebar's third child is the handle that collapses and expands the record.
    GoObject handle = rec.Titlebar[2];
    Ui.Click(view, handle.Center);
    Assert.False(rec.IsExpanded);
    // Collapsed, the record is no larger than its titlebar, and item 7's link start moves to the
    // titlebar's middle height, within one unit.
    Assert.Equal(rec.Titlebar.Bounds, rec.Bounds);
    Assert.False(rec.ScrollBar.Visible);
    Assert.True(Math.Abs(LinkFrom(7).GetPoint(0).Y - rec.Titlebar.Center.Y) < 1);
    Ui.Click(view, handle.Center);
    Assert.True(rec.IsExpanded);
    // Expanding restores TopIndex 3 and puts item 7's link start back on the exact point recorded
    // before collapsing.
    Assert.Equal(3, rec.ListGroup.TopIndex);
    Assert.Equal(end, LinkFrom(7).GetPoint(0));
  }

  [Fact]
  public void ItemsAreAddedWithPortsAndTextsReadAndWritten() {
    // Inserting at 1 pushes the old items down, giving 13, and the new item's right port is placed
    // level with its row.
    rec.InsertString(1, "inserted");
    Assert.Equal(13, rec.ItemCount);
    Assert.Equal("inserted", rec.GetString(1));
    Assert.Equal(rec.ListGroup[1].Top, rec.GetRightPort(1).Top);
    rec.SetString(1, "changed");
    Assert.Equal("changed", rec.GetString(1));
    // AddString appends a fourteenth item whose right port is a child of the record.
    rec.AddString("last");
    Assert.Equal(14, rec.ItemCount);
    Assert.Equal("", rec.GetString(13));
    Assert.Same(rec, rec.GetRightPort(13).Parent);
  }

  [Fact]
  public void PastedSequencedNodeAndRecordHaveTheirOwnPortsLabelsAndItems() {
    SequencedNode s = view.Document.OfType<SequencedNode>().First();
    PointF top = s.TopPort.Center;
    // The casts rely on the copies coming back in the order the originals were passed, s then rec.
    GoObject[] copies = Ui.Paste(view, s, rec);
    SequencedNode s2 = (SequencedNode)copies[0];
    ScrollingRecordNode r2 = (ScrollingRecordNode)copies[1];
    // Only the copies move: s keeps its recorded port centre while s2's is 400 lower.
    view.MoveSelection(view.Selection, new SizeF(0, 400), false);
    // Every part of the copy must have the copy as parent, not the original, or moving and editing
    // it would reach into s.
    Assert.All(new GoObject[] { s2.TopPort, s2.BottomPort, s2.TopLabel, s2.BottomLabel, s2.Icon, s2.GetLeftPort(0) }, p => Assert.Same(s2, p.Parent));
    Assert.Same(r2, r2.ListGroup.Parent);
    Assert.Equal(top, s.TopPort.Center);
    Assert.Equal(top.Y + 400, s2.TopPort.Center.Y);
    Assert.All(Enumerable.Range(0, 12), i => Assert.Same(r2, r2.GetRightPort(i).Parent));
    Assert.Equal(r2.ListGroup[0].Top, r2.GetRightPort(0).Top);
    // Changing the copy's label, scroll and items must leave the original's text, TopIndex 0,
    // count of 12 and port ownership untouched.
    s2.TopLabel.Text = "copy";
    Assert.Equal("Step 1", s.TopLabel.Text);
    r2.ScrollDown(false);
    r2.InsertString(0, "new");
    Assert.Equal(0, rec.ListGroup.TopIndex);
    Assert.Equal(12, rec.ItemCount);
    Assert.Same(rec, rec.GetRightPort(0).Parent);
  }

  [Fact]
  public void DoScrollStopsAtTheFirstItemAndOnceTheLastShows() {
    // At the top, ScrollUp changes nothing and leaves nothing to undo.
    rec.ScrollUp(true);
    Assert.Equal(0, rec.ListGroup.TopIndex);
    Assert.False(view.Document.CanUndo());
    // Ten single steps stop at 7, where items 7 to 11 fill the five rows, so the extra calls do
    // nothing.
    for (int i = 0; i < 10; i++) rec.ScrollDown(false);
    Assert.Equal(7, rec.ListGroup.TopIndex);
    Assert.True(rec.ListGroup[11].Visible);
    Assert.False(rec.ListGroup[6].Visible);
  }

  [Fact]
  public void ScrollBarLayoutPlacesTheThumbAndHidesWhenAllFit() {
    // With a 150 by 100 body, the expected 34 and 13.6 are a half and a fifth of 68.
    GoScrollBar sb = new GoScrollBar();
    GoRectangle body = new GoRectangle();
    body.Bounds = new RectangleF(0, 0, 150, 100);
    sb.Layout(body, 2, 10, 5);
    Assert.True(sb.Visible && sb.Thumb.Visible);
    Assert.Equal(sb.UpButton.Bottom + 13.6f, sb.Thumb.Top, 3);
    Assert.Equal(34f, sb.Thumb.Height, 3);
    // When the second and third arguments are equal, the whole bar hides.
    sb.Layout(body, 0, 5, 5);
    Assert.False(sb.Visible);
    // A body 20 high leaves no room for a thumb, and each button shrinks to 8.
    body.Height = 20;
    sb.Layout(body, 0, 10, 2);
    Assert.False(sb.Thumb.Visible);
    Assert.Equal(8f, sb.UpButton.Height, 3);
  }
}
