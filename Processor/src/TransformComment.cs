using System;
using Northwoods.Go;
using Northwoods.Go.Xml;

namespace Processor {
     /// <summary>
     /// Saves a GoComment as a "comment" element holding its position and text.
     /// </summary>
     public class TransformComment : GoXmlTransformer {
        public TransformComment() {
            TransformerType = typeof(GoComment);
            ElementName = "comment";
        }
 
        // when writing the XML out, convert data (not an object) to be the String to be saved
        // The data being generated should be consistent with the value expected by ConsumeAttributes.
        public override void GenerateAttributes(object obj) {
            base.GenerateAttributes(obj);
            GoComment c = (GoComment)obj;
            WriteAttrVal("xy", c.Position);
            WriteAttrVal("text", c.Text);
        }

        // when reading the XML in,
        // take the String saved and create the Go object and set up the data (not the object)
        public override void ConsumeAttributes(object obj) {
            base.ConsumeAttributes(obj);
            GoComment c = (GoComment)obj;
            // A missing text gives an empty comment, and a missing position places it at (110,
            // 110).
            c.Text = StringAttr("text", "");
            c.Position = PointFAttr("xy", new System.Drawing.PointF(110.0f, 110.0f));
        }
   }
}
