/*
 * Draws the pipe body of a sticky node. Resizes snap to 25-unit steps, and resize handles appear
 * only at ports that have no partner. Selecting turns the fill gray and deselecting turns it blue
 * again, and neither change goes into the undo history. After each resize the parent node
 * re-checks its joins.
 */
using System;
using Northwoods.Go;
using System.Drawing;

namespace Pipes
{
    [Serializable]
    public class PipeDrawing : GoDrawing
    {
        public PipeDrawing() : base() { }
        public PipeDrawing(GoFigure f) : base(f) { }

        public override RectangleF ComputeResize(RectangleF origRect, PointF newPoint, int handle, SizeF min, SizeF max, bool reshape)
        {
            // Any minimum passed in is replaced, so the shape never shrinks below 25 by 25.
            min = new SizeF(25, 25);
            PointF newP;
            // The distance from the original corner rounds to the nearest multiple of 25. With
            // origRect.X at 100, a pointer at 140 gives 150 and a pointer at 135 gives 125.
            if (Math.Abs((newPoint.X - origRect.X) % 25) > 12)
                newP = new PointF(newPoint.X - (newPoint.X - origRect.X) % 25 + Math.Sign(newPoint.X - origRect.X) * 25, newPoint.Y);
            else
                newP = new PointF(newPoint.X - (newPoint.X - origRect.X) % 25, newPoint.Y);

            if (Math.Abs((newPoint.Y - origRect.Y) % 25) > 12)
                newP = new PointF(newP.X, newPoint.Y - (newPoint.Y - origRect.Y) % 25 + Math.Sign(newPoint.Y - origRect.Y) * 25);
            else
                newP = new PointF(newP.X, newPoint.Y - (newPoint.Y - origRect.Y) % 25);

            return base.ComputeResize(origRect, newP, handle, min, max, reshape);
        }
        public override void RemoveSelectionHandles(GoSelection sel)
        {
            // Colour changes are kept out of the undo history.
            SkipsUndoManager = true;
            this.BrushColor = Color.FromArgb(0, 115, 250);
            SkipsUndoManager = false;
            base.RemoveSelectionHandles(sel);
        }
        public override IGoHandle CreateResizeHandle(int handleid)
        {
            GoHandle h = new GoHandle();
            h.Width = 5;
            h.Height = 5;
            h.PenColor = Color.Black;
            h.BrushColor = Color.Green;
            h.HandleID = handleid;
            return h;
        }

        //We want this to be gray, ports
        public override void AddSelectionHandles(GoSelection sel, GoObject selectedObject)
        {

            // Clearing first restores the blue fill and drops the old handles before the gray is
            // applied.
            RemoveSelectionHandles(sel);
            SkipsUndoManager = true;
            this.BrushColor = Color.FromArgb(200, 200, 200);
            SkipsUndoManager = false;
            StickyNode sn = selectedObject as StickyNode;
            if (sn == null || !Resizable)
                return;

            foreach (StickyPort port in sn.Ports)
            {
                if (port.ConnectedTo == null)
                {

                    // The handle sits at the port's Location plus half the port size. It uses the
                    // port's FromSpot as its handle id, which DoResize passes on to ComputeResize.
                    sel.CreateResizeHandle(this, selectedObject, new PointF(port.Location.X + 4, port.Location.Y + 4), port.FromSpot, true);
                }
            }
        }

        public override void DoResize(GoView view, RectangleF origRect, PointF newPoint, int whichHandle, GoInputState evttype, SizeF min, SizeF max)
        {

            RectangleF r = ComputeResize(origRect, newPoint, whichHandle, min, max, Reshapable);
            this.Bounds = r;
            StickyNode sn = this.ParentNode as StickyNode;
            if (sn != null)
                sn.CheckConnections();
        }
    }
}
