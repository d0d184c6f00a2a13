/*
 * Builds each pipe piece as a new PipeDrawing: T shapes in four facings, a cross, straight runs
 * and four corners. The shaped pieces trace a closed outline point by point, and the straights
 * take a rectangle figure sized through Bounds. Every method then sets the same blue fill and a
 * 1-unit black pen. Each call returns a fresh object, so no two pieces share a drawing.
 */
using Northwoods.Go;
using System.Drawing;

namespace Pipes
{
    public static class PipeBuilder
    {
        /// <summary>
        /// All shapes are drawn in 25-unit steps so that pipe ends fall on grid lines. This T has
        /// its open stem at the top.
        /// </summary>
        public static GoDrawing BuildTUp()
        {
            // Made as a PipeDrawing rather than a plain GoDrawing so the piece gets 25-step
            // resizing, green resize handles and gray fill while selected.
            GoDrawing d = new PipeDrawing();
            // The stem spans x 25 to 50 and the bar spans y 25 to 50 across the full 75 width.
            // CloseFigure adds the last edge, from (50,0) back to (25,0), which is the stem's
            // 25-wide end.
            d.StartAt(25, 0);
            d.LineTo(25, 25);
            d.LineTo(0, 25);
            d.LineTo(0, 50);
            d.LineTo(75, 50);
            d.LineTo(75, 25);
            d.LineTo(50, 25);
            d.LineTo(50, 0);
            d.CloseFigure();

            // This blue must match the color PipeDrawing.RemoveSelectionHandles restores. If only
            // one is changed, a piece changes color after its first deselection.
            d.Brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(0, 115, 250));
            d.Pen = new Pen(Color.Black, 1);
            return d;
        }
        /// <summary>
        /// The T with its stem at the bottom, on a 75 by 50 box.
        /// </summary>
        public static GoDrawing BuildTDown()
        {
            GoDrawing d = new PipeDrawing();
            // The bar runs along the top (y 0 to 25), and the stem drops from x 25 to 50 down to y
            // 50.
            d.StartAt(0, 0);
            d.LineTo(75, 0);
            d.LineTo(75, 25);
            d.LineTo(50, 25);
            d.LineTo(50, 50);
            d.LineTo(25, 50);
            d.LineTo(25, 25);
            d.LineTo(0, 25);
            d.CloseFigure();

            d.Brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(0, 115, 250));
            d.Pen = new Pen(Color.Black, 1);
            return d;
        }
        /// <summary>
        /// The T with its stem at the left, on a 50 by 75 box.
        /// </summary>
        public static GoDrawing BuildTLeft()
        {
            GoDrawing d = new PipeDrawing();
            // The bar is the right column (x 25 to 50, full 75 height), and the stem reaches left
            // to x 0 between y 25 and 50.
            d.StartAt(0, 25);
            d.LineTo(25, 25);
            d.LineTo(25, 0);
            d.LineTo(50, 0);
            d.LineTo(50, 75);
            d.LineTo(25, 75);
            d.LineTo(25, 50);
            d.LineTo(0, 50);
            d.CloseFigure();

            d.Brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(0, 115, 250));
            d.Pen = new Pen(Color.Black, 1);
            return d;
        }
        /// <summary>
        /// The T with its stem at the right.
        /// </summary>
        public static GoDrawing BuildTRight()
        {
            GoDrawing d = new PipeDrawing();
            // The bar is the left column (x 0 to 25), and the stem reaches right to x 50 between y
            // 25 and 50.
            d.StartAt(0, 0);
            d.LineTo(0, 75);
            d.LineTo(25, 75);
            d.LineTo(25, 50);
            d.LineTo(50, 50);
            d.LineTo(50, 25);
            d.LineTo(25, 25);
            d.LineTo(25, 0);
            d.CloseFigure();

            d.Brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(0, 115, 250));
            d.Pen = new Pen(Color.Black, 1);
            return d;
        }
        /// <summary>
        /// A cross with four arms, each 25 wide, on a 75 by 75 box.
        /// </summary>
        public static GoDrawing BuildCross()
        {
            GoDrawing d = new PipeDrawing();
            // Twelve points go round a central 25 by 25 square (25 to 50 on both axes), with one
            // 25-long arm on each side.
            d.StartAt(0, 25);
            d.LineTo(25, 25);
            d.LineTo(25, 0);
            d.LineTo(50, 0);
            d.LineTo(50, 25);
            d.LineTo(75, 25);
            d.LineTo(75, 50);
            d.LineTo(50, 50);
            d.LineTo(50, 75);
            d.LineTo(25, 75);
            d.LineTo(25, 50);
            d.LineTo(0, 50);
            d.CloseFigure();

            d.Brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(0, 115, 250));
            d.Pen = new Pen(Color.Black, 1);
            return d;
        }
        /// <summary>
        /// Only the straight pieces are resizable; a node's handles and realtime port layout depend
        /// on this flag.
        /// </summary>
        public static GoDrawing BuildHorizontal()
        {
            // Four cells long and one cell thick. Resizing then moves in 25-unit steps and never
            // below 25, through PipeDrawing.ComputeResize.
            GoDrawing d = new PipeDrawing(GoFigure.Rectangle);
            d.Resizable = true;
            // A Rectangle converts implicitly to RectangleF, so this gives the same kind of bounds
            // that BuildVertical sets directly.
            d.Bounds = new Rectangle(0, 0, 100, 25);
            d.Brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(0, 115, 250));
            d.Pen = new Pen(Color.Black, 1);
            return d;
        }
        public static GoDrawing BuildVertical()
        {
            // The horizontal piece with width and height swapped, 25 by 100.
            GoDrawing d = new PipeDrawing(GoFigure.Rectangle);
            d.Resizable = true;
            d.Bounds = new RectangleF(0, 0, 25, 100);
            d.Brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(0, 115, 250));
            d.Pen = new Pen(Color.Black, 1);
            return d;
        }
        /// <summary>
        /// Each corner is a 50 by 50 L with a 25-wide bore, so both ends meet cell edges.
        /// </summary>
        public static GoDrawing BuildTLCorner()
        {
            GoDrawing d = new PipeDrawing();
            // Covers the top strip and the left strip. Its arm ends are the right edge (x 50, y 0
            // to 25) and the bottom edge (y 50, x 0 to 25).
            d.StartAt(50, 0);
            d.LineTo(50, 25);
            d.LineTo(25, 25);
            d.LineTo(25, 50);
            d.LineTo(0, 50);
            d.LineTo(0, 0);
            d.CloseFigure();

            d.Brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(0, 115, 250));
            d.Pen = new Pen(Color.Black, 1);
            return d;
        }
        public static GoDrawing BuildTRCorner()
        {
            GoDrawing d = new PipeDrawing();
            // Covers the top strip and the right strip. Its ends are at the left (x 0, y 0 to 25)
            // and the bottom (y 50, x 25 to 50).
            d.StartAt(0, 0);
            d.LineTo(50, 0);
            d.LineTo(50, 50);
            d.LineTo(25, 50);
            d.LineTo(25, 25);
            d.LineTo(0, 25);
            d.CloseFigure();

            d.Brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(0, 115, 250));
            d.Pen = new Pen(Color.Black, 1);
            return d;
        }
        public static GoDrawing BuildBLCorner()
        {
            GoDrawing d = new PipeDrawing();
            // Covers the left strip and the bottom strip. Its ends are at the top (y 0, x 0 to 25)
            // and the right (x 50, y 25 to 50).
            d.StartAt(0, 0);
            d.LineTo(0, 50);
            d.LineTo(50, 50);
            d.LineTo(50, 25);
            d.LineTo(25, 25);
            d.LineTo(25, 0);
            d.CloseFigure();

            d.Brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(0, 115, 250));
            d.Pen = new Pen(Color.Black, 1);
            return d;
        }
        public static GoDrawing BuildBRCorner()
        {
            GoDrawing d = new PipeDrawing();
            // Covers the right strip and the bottom strip. Its ends are at the top (y 0, x 25 to
            // 50) and the left (x 0, y 25 to 50).
            d.StartAt(50, 0);
            d.LineTo(50, 50);
            d.LineTo(0, 50);
            d.LineTo(0, 25);
            d.LineTo(25, 25);
            d.LineTo(25, 0);
            d.CloseFigure();

            d.Brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(0, 115, 250));
            d.Pen = new Pen(Color.Black, 1);
            return d;
        }
    }
}
