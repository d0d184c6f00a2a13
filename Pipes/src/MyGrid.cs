/*
 * Snaps sticky nodes to the grid using their own position rather than the pointer point, and
 * passes every other object to the standard grid.
 */
using System;
using Northwoods.Go;
using System.Drawing;

namespace Pipes
{
    public class MyGrid : GoGrid
    {
        public MyGrid()
        {
        }

        public override PointF FindNearestGridPoint(PointF p, GoObject obj)
        {
            StickyNode sn = obj as StickyNode;
            if (sn != null)
            {
                float ax, ay;
                float gx, gy;
                float gpx = obj.Position.X;
                float gpy = obj.Position.Y;
                // Each port whose FromSpot is MiddleLeft or MiddleTop moves the measured point by
                // 4 along that axis.
                foreach (StickyPort port in sn.Ports)
                {
                    if (port.FromSpot == GoObject.MiddleLeft)
                        gpx += 4;
                    else if (port.FromSpot == GoObject.MiddleTop)
                        gpy += 4;
                }
                // Rounds to the nearest cell. C# remainders keep the sign of the dividend, so with
                // a width of 25, 38 gives 50 and -38 gives -50.
                gx = gpx - gpx % this.CellSize.Width;
                if (Math.Abs(gpx % this.CellSize.Width) > Math.Abs(this.CellSize.Width / 2))
                    ax = gx + Math.Sign(gpx) * this.CellSize.Width;
                else
                    ax = gx;
                gy = gpy - gpy % this.CellSize.Height;
                if (Math.Abs(gpy % this.CellSize.Height) > Math.Abs(this.CellSize.Height / 2))
                    ay = gy + Math.Sign(gpy) * this.CellSize.Height;
                else
                    ay = gy;

                sn.LayoutChildren(null);

                // The grid point is offset by half the icon size before it is returned.
                return new PointF(ax + sn.Icon.Width / 2, ay + sn.Icon.Height / 2);
            }

            return base.FindNearestGridPoint(p, obj);
        }
    }
}
