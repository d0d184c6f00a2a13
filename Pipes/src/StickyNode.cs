/*
 * An iconic node whose ports sit at the midpoints of its icon's sides and join other nodes' ports
 * by position instead of by links. AddPort places the ports, LayoutChildren moves each one to the
 * edge named by its FromSpot, and Rotate turns them with the icon. CheckConnections first drops
 * joins that no longer line up. It then pairs this node's ports with matching ports on nodes
 * picked within its bounds. The grid, the pipe drawing and copying call it or LayoutChildren after
 * they change geometry.
 */
using System;
using Northwoods.Go;
using System.Drawing;

namespace Pipes
{
    [Serializable]
    public class StickyNode : GoIconicNode
    {
        public StickyNode() : base()
        {
            this.Reshapable = true;
            this.ResizesRealtime = true;
            this.DraggableLabel = false;
        }

        /// <summary>
        /// Returns null while the node is initializing, because CreatePort makes no port then. The
        /// id is kept in UserFlags, and the port starts at the selection object's position plus
        /// iconoffset. ToSpot is set opposite to FromSpot, so MiddleRight gives a ToSpot of
        /// MiddleLeft. Any other linkspot leaves ToSpot at NoSpot.
        /// </summary>
        public GoPort AddPort(int id, SizeF iconoffset, int linkspot)
        {
            StickyPort newPort = (StickyPort)CreatePort();
            if (newPort != null)
            {
                newPort.UserFlags = id;
                PointF center = this.SelectionObject.Position;
                newPort.Center = new PointF(center.X + iconoffset.Width, center.Y + iconoffset.Height);
                newPort.FromSpot = linkspot;
                switch (linkspot)
                {
                    case MiddleBottom:
                        newPort.ToSpot = MiddleTop;
                        break;
                    case MiddleTop:
                        newPort.ToSpot = MiddleBottom;
                        break;
                    case MiddleRight:
                        newPort.ToSpot = MiddleLeft;
                        break;
                    case MiddleLeft:
                        newPort.ToSpot = MiddleRight;
                        break;
                }
                Add(newPort);
            }
            return newPort;
        }

        public override void LayoutChildren(GoObject childchanged)
        {

            // Only resizable nodes pin their ports to the icon edges. An icon centred at (50,50)
            // that is 40 by 20 puts a MiddleTop port at (50,40) and a MiddleRight port at (70,50).
            if (Resizable)
            {
                base.LayoutChildren(childchanged);
                foreach (StickyPort port in Ports)
                {
                    switch (port.FromSpot)
                    {
                        case MiddleBottom:
                            port.Center = new PointF(Icon.Center.X, Icon.Center.Y + Icon.Height / 2);
                            break;
                        case MiddleTop:
                            port.Center = new PointF(Icon.Center.X, Icon.Center.Y - Icon.Height / 2);
                            break;
                        case MiddleLeft:
                            port.Center = new PointF(Icon.Center.X - Icon.Width / 2, Icon.Center.Y);
                            break;
                        case MiddleRight:
                            port.Center = new PointF(Icon.Center.X + Icon.Width / 2, Icon.Center.Y);
                            break;
                    }
                }
            }
            else
            {
                base.LayoutChildren(childchanged);
            }

        }

        public override GoObject CopyObject(GoCopyDictionary env)
        {
            // The copy re-checks its joins at once. It clears any join its own position does not
            // support and, if it already has a document, joins ports it now coincides with.
            StickyNode sn = (StickyNode)base.CopyObject(env);
            sn.CheckConnections();
            return sn;
        }

        /// <summary>
        /// Requires the icon to be a GoDrawing. Port offsets from the icon centre are taken before
        /// the turn and reapplied after it, matched by enumeration order, so the port collection
        /// must not change in between.
        /// </summary>
        public void Rotate(bool clockwise)
        {
            PointF stickypoint = this.Location;

            PointF[] offsets = new PointF[this.Ports.Count];

            int index = 0;
            foreach (GoPort cp in this.Ports)
            {
                float ox = cp.Center.X - this.Icon.Center.X;
                float oy = cp.Center.Y - this.Icon.Center.Y;
                offsets[index++] = new PointF(ox, oy);
            }
            float rotateangle;
            if (clockwise)
                rotateangle = 90;
            else
                rotateangle = -90;
            ((GoDrawing)this.Icon).Rotate(this.Location, rotateangle);
            // The icon turns about Location, and resetting Location keeps the node's anchor where
            // it was.
            this.Location = stickypoint;
            index = 0;

            foreach (GoPort port in this.Ports)
            {
                if (clockwise)
                {
                    // Clockwise in screen coordinates maps an offset (x,y) to (-y,x). A port 20 to
                    // the right of centre ends 20 below it, and its FromSpot changes from
                    // MiddleRight to MiddleBottom with a ToSpot of MiddleTop.
                    port.Center = new PointF(-offsets[index].Y + this.Icon.Center.X, offsets[index].X + this.Icon.Center.Y);
                    switch (port.FromSpot)
                    {
                        case MiddleTop:
                            port.ToSpot = MiddleLeft;
                            port.FromSpot = MiddleRight;
                            break;
                        case MiddleBottom:
                            port.ToSpot = MiddleRight;
                            port.FromSpot = MiddleLeft;
                            break;
                        case MiddleLeft:
                            port.ToSpot = MiddleBottom;
                            port.FromSpot = MiddleTop;
                            break;
                        case MiddleRight:
                            port.ToSpot = MiddleTop;
                            port.FromSpot = MiddleBottom;
                            break;
                    }
                }
                else
                {
                    // Counter-clockwise maps (x,y) to (y,-x), so a right-hand port moves to the
                    // top.
                    port.Center = new PointF(offsets[index].Y + this.Icon.Center.X, -offsets[index].X + this.Icon.Center.Y);
                    switch (port.FromSpot)
                    {
                        case MiddleTop:
                            port.ToSpot = MiddleRight;
                            port.FromSpot = MiddleLeft;
                            break;
                        case MiddleBottom:
                            port.ToSpot = MiddleLeft;
                            port.FromSpot = MiddleRight;
                            break;
                        case MiddleLeft:
                            port.ToSpot = MiddleTop;
                            port.FromSpot = MiddleBottom;
                            break;
                        case MiddleRight:
                            port.ToSpot = MiddleBottom;
                            port.FromSpot = MiddleTop;
                            break;
                    }

                }
                index++;
            }

            this.LayoutChildren(null);
        }

        public void CheckConnections()
        {
            //unconnectable ports
            foreach (IGoPort port in this.Ports)
            {
                StickyPort sp = port as StickyPort;
                // Joins whose ends no longer pass CanConnectTo are undone before any new ones are
                // sought.
                if (sp != null && sp.ConnectedTo != null && !sp.CanConnectTo(sp.ConnectedTo))
                {
                    // Both sides are cleared so a join never points one way only; a copied end still
                    // names the original's partner, which does not name it back and keeps its join.
                    if (sp.ConnectedTo.ConnectedTo == sp)
                        sp.ConnectedTo.ConnectedTo = null;
                    sp.ConnectedTo = null;
                }
            }

            // Without a document there is nothing to search, so only the clearing step runs.
            if (this.Document == null)
                return;

            //connectable port in nearby nodes
            GoCollection nearby = new GoCollection();
            // Every picked object must be a GoNode whose ports are all StickyPorts, or the casts
            // below throw. This node may appear among the results and is skipped.
            this.Document.PickObjectsInRectangle(this.Bounds, GoPickInRectangleStyle.SelectableOnlyContained, nearby, 999999);
            foreach (StickyPort sport in this.Ports)
            {
                foreach (GoObject obj in nearby)
                {
                    GoNode node = (GoNode)obj;
                    if (node != this)
                    {
                        //for every node except this one, check their ports
                        foreach (IGoPort port2 in node.Ports)
                        {
                            StickyPort sp = (StickyPort)port2;
                            // Both sides are set so the join is mutual. Once a port is joined,
                            // CanConnectTo fails for every other candidate, so each port takes at
                            // most one partner.
                            if (sport.CanConnectTo(sp))
                            {
                                sport.ConnectedTo = sp;
                                sp.ConnectedTo = sport;
                            }
                        }
                    }
                }
            }
        }


        #region GoObject Overrides

        /// <summary>
        /// Special case the Icon to scale the children to its size.
        /// </summary>
        /// <param name="child"></param>
        /// <param name="old"></param>
        protected override void OnChildBoundsChanged(GoObject child, RectangleF old)
        {
            // A zero old width or height is skipped so the scale factors never divide by zero.
            if (child != null && child == Icon && old.Width > 0 && old.Height > 0)
            {
                // when Icon changes size, change the size of every child that doesn't have its own size rule
                // note that we do not propagate to *our* children if they are groups or nodes
                RectangleF a = Icon.Bounds;
                float scalex = a.Width / old.Width;
                float scaley = a.Height / old.Height;
                foreach (GoObject obj in this)
                {
                    if (obj != Icon)
                    {
                        RectangleF r = obj.Bounds;
                        // Each child keeps its relative place. If the icon grows from 50 to 100
                        // wide at the same X, a child 40 from the left edge moves to 80. Ports
                        // have AutoRescales turned off, so they move but stay 8 by 8.
                        float x = a.X + (r.X - old.X) * scalex;
                        float y = a.Y + (r.Y - old.Y) * scaley;
                        float w = r.Width;
                        float h = r.Height;
                        if (obj.AutoRescales)
                        { // give objects the freedom of opting not to autoRescale
                            w *= scalex;
                            h *= scaley;
                        }
                        obj.Bounds = new RectangleF(x, y, w, h);
                    }
                }
            }
            base.OnChildBoundsChanged(child, old);
        }

        // make all ports be sticky
        protected override GoPort CreatePort()
        {
            if (Initializing)
                return null;
            StickyPort p = new StickyPort();
            if (p != null)
            {
                // New ports start with the Times mark that ConnectedTo shows for a free port. They
                // are not valid link ends, because joins here are made by position.
                p.Style = GoPortStyle.Times;
                p.AutoRescales = false;
                p.IsValidFrom = false;
                p.IsValidTo = false;
            }
            return p;
        }

        #endregion
    }
}
