/*
 * Drags nodes so that a free port on a moving node snaps onto an overlapping, matching free port
 * of a stationary node, and the two ports become paired. When a move begins, a global flag decides
 * whether the selection grows to every node joined to it through paired ports or is cut loose from
 * partners outside it. The first drag step breaks links to outside nodes, replaces the view
 * selection and records the moving nodes that have a free port. Every later step tests those nodes
 * for overlap, snaps the whole selection and outlines ports. On mouse up it pairs the ports. Stop
 * removes the outlines, has every node check its connections and reselects the dragged nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;


namespace Pipes
{
    // dragging tool that makes nodes stick together at matching ports
    [Serializable]
    public class StickyDraggingTool : GoToolDragging
    {
        /// <summary>
        /// Nodes of the effective selection that have at least one unpaired port. Only these are
        /// tested for overlap while dragging. Rebuilt on the first drag step.
        /// </summary>
        private GoCollection possibleNodes;

        public static int status = 0;

        /// <summary>
        /// True from ComputeEffectiveSelection or Stop until the first DoDragging call that reaches
        /// a port, so the setup block runs once per drag.
        /// </summary>
        private bool firstRun;

        /// <summary>
        /// Red rectangles drawn by HighlightMatchingPorts. They are kept here so
        /// HighlightPort(null) and Stop can remove every one of them.
        /// </summary>
        private GoCollection otherHighlights;
        /// <summary>
        /// Single red outline around the port that would be joined. It is created lazily and reused
        /// across drags.
        /// </summary>
        private GoObject myHighlight;

        public StickyDraggingTool(GoView view)
            : base(view)
        {
            // Keeps selection handles visible while the nodes are dragged.
            HidesSelectionHandles = false;
        }

        public override GoSelection ComputeEffectiveSelection(IGoCollection sel, bool move)
        {
            firstRun = true;
            bool dragAll = Form1.DragAll;

            GoSelection effectiveSelection = base.ComputeEffectiveSelection(sel, move);

            // Only a move changes the selection or breaks connections; a copy drag returns the
            // base result untouched.
            if (move == true)
            {
                if (dragAll == true)
                {
                    // Pulls in every node reachable through paired ports, so a stuck-together
                    // group moves as one.
                    AddStickies(effectiveSelection);
                }
                else
                {
                    // Without drag-all, each selected node is assumed to be a StickyNode and is
                    // unpaired from any partner left behind. Both sides are cleared so neither
                    // port points at the other.
                    foreach (StickyNode n in sel)
                    {
                        foreach (StickyPort port in n.Ports)
                        {
                            if (port.ConnectedTo != null && !sel.Contains((GoObject)port.ConnectedTo.Node))
                            {
                                port.ConnectedTo.ConnectedTo = null;
                                port.ConnectedTo = null;
                            }
                        }
                    }
                }
            }
            return effectiveSelection;
        }

        public static void AddStickies(IGoCollection sel)
        {
            // Collects the closure into a separate collection first, so sel is not changed while
            // it is being enumerated.
            GoCollection c = new GoCollection();

            foreach (GoObject o in sel)
            {
                StickyNode n = o as StickyNode;
                if (n != null)
                {
                    AddNode(c, n);
                }
            }
            foreach (GoObject obj in c)
            {
                if (!sel.Contains(obj))
                {
                    sel.Add(obj);
                }
            }
        }

        public static void AddNode(GoCollection c, StickyNode s)
        {
            // The containment check stops the recursion at nodes already visited. Paired ports
            // point at each other, so without it A→B→A would never end.
            if (s == null || c.Contains(s))
            {
                return;
            }

            c.Add(s);

            foreach (IGoPort p in s.Ports)
            {
                StickyPort port = p as StickyPort;
                if (port != null && port.ConnectedTo != null)
                {
                    // Depth-first: the partner's own partners are added before the next port of s
                    // is examined.
                    AddNode(c, port.ConnectedTo.Node as StickyNode);
                }
            }
        }

        public override void DoDragging(GoInputState evttype)
        {
            // The base moves the selection first, so the bounds tested below are the positions
            // after this step.
            base.DoDragging(evttype);
            if (CurrentObject == null)
                return;
            
            if (firstRun == true)
            {
                //remove connections of selection
                foreach (StickyNode n in this.Selection)
                {
                    foreach (StickyPort port in n.Ports)
                    {
                        // Cleared inside the port loop, so the setup repeats on later steps while
                        // no selected node has a port.
                        firstRun = false;

                        if (port.ConnectedTo != null && !EffectiveSelection.Contains((GoObject)port.ConnectedTo.Node))
                        {
                            port.ConnectedTo.ConnectedTo = null;
                            port.ConnectedTo = null;
                        }
                    }
                }

                //select the effect selection
                View.Selection.RemoveAllSelectionHandles();
                // Replaces the user's selection with the effective selection, keeping only nodes
                // in the document's default layer.
                View.Selection.Clear();
                foreach (StickyNode n in EffectiveSelection)
                {
                    if (View.Document.Layers.Default.Contains(n))
                    {
                        View.Selection.Add(n);
                    }
                }

                possibleNodes = new GoCollection();

                bool added = false;
                foreach (StickyNode n in EffectiveSelection)
                {
                    foreach (StickyPort port in n.Ports)
                    {
                        // The flag adds each node at most once, however many of its ports are
                        // free, and is reset per node.
                        if (added == false && port.ConnectedTo == null)
                        {
                            possibleNodes.Add(n);
                            added = true;
                        }
                    }
                    added = false;
                }

                foreach (StickyNode n in possibleNodes)
                {
                    foreach (StickyPort port in n.Ports)
                    {
                        if (port.ConnectedTo != null && !EffectiveSelection.Contains((GoObject)port.ConnectedTo.Node))
                        {
                            port.ConnectedTo.ConnectedTo = null;
                            port.ConnectedTo = null;
                        }
                    }
                }
            }

            //stop when intersect
            GoCollection c = new GoCollection();
            foreach (GoObject o in possibleNodes)
            {
                IGoNode n = o as IGoNode;
                if (n != null)
                {
                    c.Clear();
                    foreach (GoLayer l in View.Document.Layers)
                    {
                        // Picks selectable objects from all layers whose bounds intersect the
                        // moving node, with a very large count limit so none are dropped.
                        c.AddRange(l.PickObjectsInRectangle(n.GoObject.Bounds, GoPickInRectangleStyle.SelectableOnlyIntersectsBounds, null, 999999));
                    }
                    foreach (GoObject obj in c)
                    {
                        if (obj != n)
                        {
                            IGoNode st = obj as IGoNode;
                            IGoPort portA;
                            IGoPort portB;
                            // Only stationary nodes are candidates; nodes moving with the
                            // selection are never joined to each other here.
                            if (st != null && !EffectiveSelection.Contains(st.GoObject))
                                if (ShouldStick(st, n, out portA, out portB) == true)
                                {
                                    //connect the stickynodes if mouse up
                                    if (evttype == GoInputState.Finish)
                                    {
                                        // On mouse up the snap runs first so the ports line up,
                                        // then both sides are paired with each other.
                                        SnapToPort(portA, portB, n);
                                        StickyPort a = portA as StickyPort;
                                        StickyPort b = portB as StickyPort;
                                        if (a != null && b != null)
                                        {
                                            a.ConnectedTo = b;
                                            b.ConnectedTo = a;
                                        }
                                    }
                                    else //otherwise highlight the port
                                    {
                                        HighlightPort(portA);
                                        SnapToPort(portA, portB, n);
                                    }
                                    // Only the first matching pair is handled per step, and the
                                    // outline is left in place.
                                    return;
                                }
                        }
                    }
                }
            }
            // No match this step, so any outline from an earlier step is removed.
            HighlightPort(null);
        }

        /// <summary>
        /// Stops at the first pair of overlapping ports, one on each node. Only that pair decides:
        /// if stickee's port ToSpot differs from sticker's FromSpot, or either is already paired,
        /// or either is not a StickyPort, the result is false even if a later pair would match. On
        /// true, portA is on stickee and portB on sticker.
        /// </summary>
        public virtual bool ShouldStick(IGoNode stickee, IGoNode sticker, out IGoPort portA, out IGoPort portB)
        {
            foreach (IGoPort iA in stickee.Ports)
            {
                foreach (IGoPort iB in sticker.Ports)
                {
                    StickyPort pA = iA as StickyPort;
                    StickyPort pB = iB as StickyPort;

                    RectangleF rA = iA.GoObject.Bounds;
                    RectangleF rB = iB.GoObject.Bounds;

                    if (rA.IntersectsWith(rB))
                    {
                        if(pA != null && pB != null)
                        {
                            if (pA.ToSpot != pB.FromSpot || pA.ConnectedTo != null || pB.ConnectedTo != null)
                            {
                                portA = null;
                                portB = null;
                                return false;
                            }
                            else
                            {
                                portA = iA;
                                portB = iB;
                                return true;
                            }
                        }
                        else
                        {
                            portA = null;
                            portB = null;
                            return false;
                        }
                    }
                }
            }
            portA = null;
            portB = null;
            return false;
        }

        public override void Stop()
        {
            // Outline rectangles are removed before the loop below. That loop treats every object
            // in every layer as a StickyNode, and the rectangles live in the default layer.
            HighlightPort(null);
            if (otherHighlights != null)
            {
                while (otherHighlights.Count > 0)
                {
                    GoObject o = otherHighlights.First;
                    o.Remove();
                    otherHighlights.Remove(o);
                }
            }

            // Re-arms the one-time setup for the next drag.
            firstRun = true;
            foreach (GoLayer l in View.Document.Layers)
            {
                foreach (StickyNode n in l)
                {
                    n.CheckConnections();
                }
            }
            View.Selection.RemoveAllSelectionHandles();
            View.Selection.Clear();
            if (EffectiveSelection != null)
            {
                foreach (StickyNode n in EffectiveSelection)
                {
                    if (View.Document.Layers.Default.Contains(n))
                    {
                        View.Selection.Add(n);
                    }
                }
            }
            base.Stop();
        }

        #region Snapping
        public virtual void HighlightPort(IGoPort p)
        {
            if (p != null)
            {
                if (myHighlight == null)
                {
                    GoRectangle r = new GoRectangle();
                    r.PenColor = Color.Red;
                    r.PenWidth = 2;
                    this.myHighlight = r;
                }
                if (!myHighlight.IsInView)
                {
                    // Added to the view's own default layer, not the document, so the outline is
                    // drawn but is not part of the document.
                    this.View.Layers.Default.Add(myHighlight);
                }
                RectangleF theBounds = p.GoObject.Bounds;
                // Grows the port bounds by 2 on every side: a 10×10 port at (100,50) gets a 14×14
                // outline at (98,48).
                theBounds.Inflate(2, 2);
                this.myHighlight.Bounds = theBounds;
            }
            else
            {
                // Extra outlines are removed only when the main outline exists, so they depend on
                // a port having been highlighted earlier.
                if (this.myHighlight != null)
                {
                    this.myHighlight.Remove();
                    if (otherHighlights != null)
                    {
                        while (otherHighlights.Count > 0)
                        {
                            GoObject o = otherHighlights.First;
                            o.Remove();
                            otherHighlights.Remove(o);
                        }
                    }
                }
            }
        }

        public virtual void HighlightMatchingPorts()
        {
            if (this.otherHighlights == null)
            {
                otherHighlights = new GoCollection();
            }
            GoCollection c = new GoCollection();
            foreach (StickyNode n in possibleNodes)
            {
                foreach (StickyPort port in n.Ports)
                {
                    // For every port of the moving node, gathers the nodes that intersect it.
                    // Every picked object is assumed to be a StickyNode.
                    View.Document.PickObjectsInRectangle(n.GoObject.Bounds, GoPickInRectangleStyle.SelectableOnlyIntersectsBounds, c, 999999);

                    foreach (StickyNode s in c)
                    {
                        foreach (StickyPort port2 in s.Ports)
                        {
                            // Outlines each port that can connect to this one and is not already
                            // its partner.
                            if (port2.CanConnectTo(port) && port2 != port.ConnectedTo)
                            {
                                GoRectangle r = new GoRectangle();
                                r.PenColor = Color.Red;
                                r.PenWidth = 2;
                                RectangleF theBounds = port2.GoObject.Bounds;
                                theBounds.Inflate(2, 2);
                                r.Bounds = theBounds;
                                this.View.Layers.Default.Add(r);
                                otherHighlights.Add(r);
                            }
                        }

                    }

                }

            }

        }

        public virtual void SnapToPort(IGoPort ap, IGoPort bp, IGoNode b)
        {
            // All three arguments must be non-null, otherwise nothing moves.
            if (ap != null && bp != null && b != null)
            {
                // The offset is ap's centre minus bp's centre: ap at (100,40) and bp at (96,43)
                // gives (4,-3). Moving the whole selection by it puts bp's centre on ap's.
                SizeF diff = GoTool.SubtractPoints(ap.GoObject.Center, bp.GoObject.Center);
                View.MoveSelection(EffectiveSelection, diff, false);
                HighlightMatchingPorts();
            }
        }
        #endregion

    }
}
