/*
 * These tests cover a pipe editor whose pieces are StickyNodes with StickyPort ends that join when
 * a dragged end lands on a facing free end. Pieces are added by clicking the tool panel's buttons,
 * whose index is the piece kind, and the new piece is read back as the first selected object.
 * After drags, clicks and keys on the view, the tests check icon positions, port centres, joins
 * through ConnectedTo and the port style: Times on a free end, None on a joined one. DragAll is
 * static on Form1, so Dispose resets it to keep a checked box from leaking into the next test.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;
using Xunit;
using Pipes;

// The pieces, tools and commands, then the rules they rest on. The n-th piece added has its icon's
// corner at (25 + 125 * (n % 6), 25 + 125 * (n / 6)): a first cross spans 25-100, a second horizontal
// 150-250.
public class PipesTests : IDisposable {
  /// <summary>
  /// Indices into the tool panel's buttons, used by Add as piece kinds.
  /// </summary>
  const int Cross = 4, Horizontal = 5, Vertical = 6;
  readonly Form1 form;
  readonly GoView view;

  public PipesTests() {
    form = Ui.Show(new Form1());
    view = Ui.Field<GoView>(form, "goView1");
  }

  public void Dispose() { form.Dispose(); Form1.DragAll = false; }

  Button Button(string text) { return Ui.Field<FlowLayoutPanel>(form, "toolPanel").Controls.OfType<Button>().First(b => b.Text == text); }
  StickyNode Add(int kind) {
    // Clicking the kind-th button adds that piece; the cast relies on the new piece being the
    // first selected object.
    Ui.Field<FlowLayoutPanel>(form, "toolPanel").Controls.OfType<Button>().ElementAt(kind).PerformClick();
    return (StickyNode)view.Selection.First;
  }
  static StickyPort End(StickyNode n, int spot) { return n.Ports.OfType<StickyPort>().First(p => p.FromSpot == spot); }
  /// <summary>
  /// Each end must name the other, and the first must have lost its free-end marker.
  /// </summary>
  static bool Joined(StickyPort a, StickyPort b) { return a.ConnectedTo == b && b.ConnectedTo == a && a.Style == GoPortStyle.None; }
  /// <summary>
  /// The highlight is any rectangle in the default layer with a red pen, compared by ARGB so any
  /// red with the same components matches.
  /// </summary>
  bool RedShown() { return view.Layers.Default.OfType<GoRectangle>().Any(r => r.PenColor.ToArgb() == Color.Red.ToArgb()); }

  // The horizontal dragged left and down until its left end meets the cross's right end.
  void Stick(bool release = true) {
    // The press grabs the horizontal, whose icon corner is at (150, 25); moving 47 left and 23
    // down brings it near (103, 48), which snaps to (100, 50) so its left end meets the cross's
    // right end at (100, 62.5).
    Ui.Down(view, new PointF(200, 37));
    Ui.Move(view, new PointF(180, 50));
    Ui.Move(view, new PointF(153, 60));
    if (release) Ui.Up(view, new PointF(153, 60));
  }

  [Fact]
  public void StartOffersGridStickyToolDragAllAndElevenPieces() {
    Assert.Equal(new SizeF(25, 25), Assert.IsType<MyGrid>(view.Grid).CellSize);
    Assert.IsType<StickyDraggingTool>(view.DraggingTool);
    CheckBox box = Ui.Field<CheckBox>(form, "dragAllBox");
    box.Checked = true;
    Assert.True(Form1.DragAll);
    // Ends per kind in button order: the first four pieces have three, the cross four, the rest
    // two; only the horizontal and vertical straights resize.
    int[] ends = { 3, 3, 3, 3, 4, 2, 2, 2, 2, 2, 2 };
    for (int k = 0; k < 11; k++) {
      StickyNode n = Add(k);
      Assert.Equal(ends[k], n.Ports.Count);
      Assert.Equal(k == Horizontal || k == Vertical, n.Resizable);
      // Kind k is the k-th piece added here, so kind 7 has its corner at (150, 150).
      Assert.Equal(new PointF(25 + 125 * (k % 6), 25 + 125 * (k / 6)), n.Icon.Position);
      EndsOnIcon(n);
      Assert.All(n.Ports.OfType<StickyPort>(), p => Assert.Equal(GoPortStyle.Times, p.Style));
    }
  }

  // Each end lies on the side its spot names and faces out of it.
  static void EndsOnIcon(StickyNode n) {
    RectangleF r = n.Icon.Bounds;
    foreach (StickyPort p in n.Ports) {
      // A spot whose fraction is 0.5 across puts the end on the top or bottom edge, strictly
      // between the corners; any other spot puts it on the left or right edge.
      PointF f = GoObject.SpotFraction(p.FromSpot), c = p.Center;
      Assert.True(f.X == 0.5f ? c.Y == r.Y + r.Height * f.Y && c.X > r.X && c.X < r.Right : c.X == r.X + r.Width * f.X && c.Y > r.Y && c.Y < r.Bottom);
    }
  }

  [Fact]
  public void DragHighlightsSnapsAndJoinsOnRelease() {
    StickyNode cross = Add(Cross), pipe = Add(Horizontal);
    Stick(false);
    // While the mouse is held, the end is already snapped and shown in red; only the release joins
    // the ends and removes the highlight.
    Assert.True(RedShown());
    Assert.Equal(End(cross, GoObject.MiddleRight).Center, End(pipe, GoObject.MiddleLeft).Center);
    Ui.Up(view, new PointF(153, 60));
    Assert.False(RedShown());
    Assert.True(Joined(End(cross, GoObject.MiddleRight), End(pipe, GoObject.MiddleLeft)));
    Assert.Equal(new PointF(100, 50), pipe.Icon.Position);
  }

  [Fact]
  public void DragAllMovesJoinedPiecesElseCutsLoose() {
    StickyNode cross = Add(Cross), pipe = Add(Horizontal);
    Stick();
    Ui.Field<CheckBox>(form, "dragAllBox").Checked = true;
    // With DragAll on, dragging the cross 200 down carries the joined pipe along and the join
    // survives.
    Ui.Drag(view, new PointF(60, 60), new PointF(60, 260));
    Assert.Equal(new PointF(25, 225), cross.Icon.Position);
    Assert.Equal(new PointF(100, 250), pipe.Icon.Position);
    Assert.True(Joined(End(cross, GoObject.MiddleRight), End(pipe, GoObject.MiddleLeft)));
    Ui.Field<CheckBox>(form, "dragAllBox").Checked = false;
    // A click on empty space comes first, then the drag moves only the cross, which breaks the
    // join and puts the free-end marker back on the pipe.
    Ui.Click(view, new PointF(300, 300));
    Ui.Drag(view, new PointF(60, 260), new PointF(60, 460));
    Assert.Equal(new PointF(100, 250), pipe.Icon.Position);
    Assert.Null(End(cross, GoObject.MiddleRight).ConnectedTo);
    Assert.Null(End(pipe, GoObject.MiddleLeft).ConnectedTo);
    Assert.Equal(GoPortStyle.Times, End(pipe, GoObject.MiddleLeft).Style);
  }

  [Fact]
  public void DropSnapsIconCornerToGrid() {
    StickyNode t = Add(0);
    // Moving 38 right and 13 down takes the corner from (25, 25) to about (63, 38), the nearest
    // grid point of which is (75, 50).
    Ui.Drag(view, new PointF(60, 60), new PointF(98, 73));
    Assert.Equal(new PointF(75, 50), t.Icon.Position);
  }

  [Fact]
  public void StraightPieceResizesBy25FromItsFreeEnd() {
    StickyNode cross = Add(Cross), pipe = Add(Horizontal);
    Stick();
    // The joined pipe shows one handle, on its free right end at (200, 62.5); the joined left end
    // has none.
    Ui.Click(view, new PointF(150, 62));
    GoHandle h = Assert.Single(view.Layers.Default.OfType<GoHandle>());
    Assert.Equal(new PointF(200, 62.5f), h.Center);
    // Dragging the handle 60 past the end grows the width in steps of 25: 60 is 50 plus 10, which
    // rounds down, so the width goes from 100 to 150.
    Ui.Drag(view, h.Center, new PointF(260, 70));
    Assert.Equal(new RectangleF(100, 50, 150, 25), pipe.Icon.Bounds);
    Assert.Equal(new PointF(250, 62.5f), Assert.Single(view.Layers.Default.OfType<GoHandle>()).Center);
    Assert.Equal(new PointF(250, 62.5f), End(pipe, GoObject.MiddleRight).Center);
    Assert.True(Joined(End(cross, GoObject.MiddleRight), End(pipe, GoObject.MiddleLeft)));
    Ui.Click(view, new PointF(60, 30));
    Assert.Empty(view.Layers.Default.OfType<GoHandle>());
  }

  [Fact]
  public void TurnsSelectedPiecesWithTheirEnds() {
    StickyNode t = Add(0);
    PointF at = t.Location;
    // Turning keeps Location, stands the icon upright at 50 by 75 and rotates the stem's spots
    // from the top to the right.
    Button("Turn right").PerformClick();
    Assert.Equal(at, t.Location);
    Assert.Equal(new SizeF(50, 75), t.Icon.Size);
    StickyPort stem = (StickyPort)t.Ports.First();
    Assert.Equal(new[] { GoObject.MiddleRight, GoObject.MiddleLeft }, new[] { stem.FromSpot, stem.ToSpot });
    Assert.Equal(new PointF(t.Icon.Right, at.Y), stem.Center);
    Button("Turn left").PerformClick();
    Assert.Equal(new RectangleF(25, 25, 75, 50), t.Icon.Bounds);
    Assert.Equal(new PointF(62.5f, 25), stem.Center);
    Assert.Equal(GoObject.MiddleTop, stem.FromSpot);
  }

  [Fact]
  public void SelectedPieceTurnsGreyThenBlue() {
    // The newly added b is selected and shown grey, while a is blue; a click on empty space turns
    // b blue.
    StickyNode a = Add(0), b = Add(1);
    Assert.Equal(Color.FromArgb(0, 115, 250), ((GoShape)a.Icon).BrushColor);
    Assert.Equal(Color.FromArgb(200, 200, 200), ((GoShape)b.Icon).BrushColor);
    Ui.Click(view, new PointF(300, 300));
    Assert.Equal(Color.FromArgb(0, 115, 250), ((GoShape)b.Icon).BrushColor);
  }

  [Fact]
  public void CopyPasteMakesALoosePieceAndKeepsTheOriginalJoin() {
    StickyNode cross = Add(Cross), pipe = Add(Horizontal);
    Stick();
    Ui.Key(view, Keys.Control | Keys.C);
    Ui.Key(view, Keys.Control | Keys.V);
    StickyNode copy = (StickyNode)view.Selection.First;
    Assert.NotSame(pipe, copy);
    // The paste adds one object, a copy on the original's bounds with free ends, and one undo
    // removes it.
    Assert.Equal(3, view.Document.Count());
    Assert.Equal(pipe.Icon.Bounds, copy.Icon.Bounds);
    Assert.All(copy.Ports.OfType<StickyPort>(), p => Assert.True(p.ConnectedTo == null && p.Style == GoPortStyle.Times));
    Assert.True(Joined(End(cross, GoObject.MiddleRight), End(pipe, GoObject.MiddleLeft)));
    Ui.Key(view, Keys.Control | Keys.Z);
    Assert.Equal(2, view.Document.Count());
  }

  [Fact]
  public void UndoAndRedoMovesJoinsResizeAndTurnKeepEndsOnTheirPieces() {
    StickyNode cross = Add(Cross), pipe = Add(Horizontal), t = Add(0);
    Stick();
    StickyPort a = End(cross, GoObject.MiddleRight), b = End(pipe, GoObject.MiddleLeft);
    // The first undo restores the cross's move and the join, the second undoes the Stick drag, and
    // redo repeats it.
    Ui.Drag(view, new PointF(60, 60), new PointF(60, 260));
    Assert.Null(a.ConnectedTo);
    Ui.Key(view, Keys.Control | Keys.Z);
    Assert.Equal(new PointF(25, 25), cross.Icon.Position);
    Assert.True(Joined(a, b));
    Ui.Key(view, Keys.Control | Keys.Z);
    Assert.Equal(new PointF(150, 25), pipe.Icon.Position);
    Assert.True(a.ConnectedTo == null && b.ConnectedTo == null && b.Style == GoPortStyle.Times);
    Ui.Key(view, Keys.Control | Keys.Y);
    Assert.Equal(new PointF(100, 50), pipe.Icon.Position);
    Assert.True(Joined(a, b));
    Ui.Click(view, new PointF(150, 62));
    Ui.Drag(view, new PointF(200, 62.5f), new PointF(260, 70));
    Ui.Key(view, Keys.Control | Keys.Z);
    Assert.Equal(new RectangleF(100, 50, 100, 25), pipe.Icon.Bounds);
    // After undoing the resize the pipe is still selected, and its handle is back on the 100-wide
    // end.
    Assert.Equal(new PointF(200, 62.5f), Assert.Single(view.Layers.Default.OfType<GoHandle>()).Center);
    Ui.Click(view, new PointF(310, 50));
    Button("Turn right").PerformClick();
    Ui.Key(view, Keys.Control | Keys.Z);
    // The third piece, with its corner at (275, 25), gets its three ends back where they were
    // before the turn.
    Assert.Equal(new[] { new PointF(312.5f, 25), new PointF(275, 62.5f), new PointF(350, 62.5f) }, t.Ports.Select(p => ((GoPort)p).Center));
    foreach (StickyNode n in new[] { cross, pipe, t }) EndsOnIcon(n);
  }

  [Fact]
  public void CanConnectToNeedsSamePointFacingSpotsAndFreeEnds() {
    StickyPort a = new StickyPort { FromSpot = GoObject.MiddleRight, ToSpot = GoObject.MiddleLeft };
    StickyPort b = new StickyPort { FromSpot = GoObject.MiddleLeft, ToSpot = GoObject.MiddleRight };
    a.Center = new PointF(10, 10);
    b.Center = new PointF(10.3f, 9.8f);
    // An offset of (0.3, -0.2) still counts as the same point, while 1 along x does not.
    Assert.True(a.CanConnectTo(b));
    b.Center = new PointF(11, 10);
    Assert.False(a.CanConnectTo(b));
    b.Center = a.Center;
    b.FromSpot = GoObject.MiddleTop;
    Assert.False(a.CanConnectTo(b));
    b.FromSpot = GoObject.MiddleLeft;
    // An end joined to some other port refuses, but one joined to a itself still accepts.
    b.ConnectedTo = new StickyPort();
    Assert.False(a.CanConnectTo(b));
    b.ConnectedTo = a;
    Assert.True(a.CanConnectTo(b));
  }

  [Fact]
  public void CheckConnectionsBreaksAJoinThatNoLongerLinesUp() {
    StickyNode cross = Add(Cross), pipe = Add(Horizontal);
    Stick();
    // Moving the pipe 25 down by code leaves its ends apart, and CheckConnections clears both
    // sides of the join.
    pipe.Position = new PointF(pipe.Position.X, pipe.Position.Y + 25);
    pipe.CheckConnections();
    Assert.Null(End(cross, GoObject.MiddleRight).ConnectedTo);
    Assert.Null(End(pipe, GoObject.MiddleLeft).ConnectedTo);
  }

  [Fact]
  public void ResizeRounds13PastAStepUpAnd12Down() {
    PipeDrawing d = new PipeDrawing(GoFigure.Rectangle);
    RectangleF r = new RectangleF(0, 0, 100, 25);
    // Pulled from the right to 113, the overshoot of 13 rounds up to 125, while 112 stays at 100.
    Assert.Equal(125, d.ComputeResize(r, new PointF(113, 10), GoObject.MiddleRight, SizeF.Empty, new SizeF(1000, 1000), true).Width);
    Assert.Equal(100, d.ComputeResize(r, new PointF(112, 10), GoObject.MiddleRight, SizeF.Empty, new SizeF(1000, 1000), true).Width);
    // Pulled from the left to 63, 37 remains; this rounds down to 25 with the right side fixed at
    // 100, and pulling past the other edge still leaves 25.
    Assert.Equal(new RectangleF(75, 0, 25, 25), d.ComputeResize(r, new PointF(63, 10), GoObject.MiddleLeft, SizeF.Empty, new SizeF(1000, 1000), true));
    Assert.Equal(25, d.ComputeResize(r, new PointF(-40, 10), GoObject.MiddleRight, SizeF.Empty, new SizeF(1000, 1000), true).Width);
  }

  [Fact]
  public void GridShiftsLeftAndTopEndsHalfAPortBeforeRounding() {
    StickyNode h = Add(Horizontal), v = Add(Vertical);
    // The straights' long-axis coordinate rounds to 100, while the cross axis lands on 62.5, the
    // middle of a 25 cell.
    h.Location = new PointF(40 + 50, 38 + 12.5f);
    v.Location = new PointF(38 + 12.5f, 40 + 50);
    Assert.Equal(new PointF(100, 62.5f), view.Grid.FindNearestGridPoint(h.Location, h));
    Assert.Equal(new PointF(62.5f, 100), view.Grid.FindNearestGridPoint(v.Location, v));
  }
}
