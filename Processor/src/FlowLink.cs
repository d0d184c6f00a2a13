using System;
using System.Drawing;
using Northwoods.Go;

namespace Processor {
    /// <summary>
    /// A link between two ports, drawn with an arrow and carrying a LinkLabel along its stroke.
    /// </summary>
    [Serializable]
    public class FlowLink : GoLabeledLink {
        public FlowLink() {
            this.RealLink.ToArrow = true;
            this.MidLabel = new LinkLabel();
        }

        public LinkLabel Label {
            get { return this.MidLabel as LinkLabel; }
        }

        /// <summary>
        /// The label is centred on its connection point, moved by its Offset unless that is
        /// unset.
        /// </summary>
        public override void LayoutChildren(GoObject childchanged) {
            base.LayoutChildren(childchanged);
            LinkLabel label = this.Label;
            if (label == null)
                return;
            PointF p = label.LinkLabelConnectionPoint;
            if (label.Offset != new SizeF(-99999f, -99999f))
                p = new PointF(p.X + label.Offset.Width, p.Y + label.Offset.Height);
            label.Center = p;
        }
    }
}
