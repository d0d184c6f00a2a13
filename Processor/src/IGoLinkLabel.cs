/*
 * Describes a label placed on a link by connection point, offset, segment and percentage.
 */
using System.Drawing;
using Northwoods.Go;

namespace Processor {
    public interface IGoLinkLabel {
        PointF LinkLabelConnectionPoint { get; }
        SizeF Offset { get; set; }
        int Segment { get; set; }
        float SegmentPercentage { get; set; }
    }
}
