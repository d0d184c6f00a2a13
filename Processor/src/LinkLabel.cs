using System;
using System.Drawing;
using Northwoods.Go;

namespace Processor {
    /// <summary>
    /// The text of a FlowLink, placed SegmentPercentage percent along segment Segment of the
    /// link's stroke and moved by Offset.
    /// </summary>
    [Serializable]
    public class LinkLabel : GoText, IGoLinkLabel {
        private int mySegment = 3;
        private float mySegmentPercentage = 50f;
        // (-99999, -99999) means no offset: the label sits centred on its connection point.
        private SizeF myOffset = new SizeF(-99999f, -99999f);

        public LinkLabel() {
            this.TransparentBackground = false;
        }

        public int Segment {
            get { return mySegment; }
            set { mySegment = value; }
        }

        public float SegmentPercentage {
            get { return mySegmentPercentage; }
            set { mySegmentPercentage = value; }
        }

        public SizeF Offset {
            get { return myOffset; }
            set { myOffset = value; }
        }

        /// <summary>
        /// The point along the stroke of the FlowLink holding this label; a Segment past the
        /// stroke's end means its last segment.
        /// </summary>
        public PointF LinkLabelConnectionPoint {
            get {
                FlowLink link = this.Parent as FlowLink;
                if (link == null || link.RealLink.PointsCount < 2)
                    return this.Center;
                GoStroke s = link.RealLink;
                int seg = Math.Max(0, Math.Min(this.Segment, s.PointsCount - 2));
                PointF a = s.GetPoint(seg);
                PointF b = s.GetPoint(seg + 1);
                float f = this.SegmentPercentage / 100f;
                return new PointF(a.X + (b.X - a.X) * f, a.Y + (b.Y - a.Y) * f);
            }
        }
    }
}
