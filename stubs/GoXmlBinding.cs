// Stand-in for the diagram library, written from the project's calls: XML elements bound to copies of a prototype.
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Northwoods.Go.Xml {
  /// <summary>
  /// Builds each element's object as a copy of the prototype and sets properties along dotted paths
  /// from attribute text through type converters; in tree mode each child joins the root document,
  /// linked from its parent's first port.
  /// </summary>
  public class GoXmlBindingTransformer : GoXmlTransformer {
    private readonly GoObject myPrototype;
    private readonly Dictionary<string, string> myBindings = new Dictionary<string, string>();

    public GoXmlBindingTransformer(string elementName, GoObject prototype) {
      ElementName = elementName;
      TransformerType = prototype.GetType();
      myPrototype = prototype;
    }

    public bool TreeStructured {
      get { return BodyConsumesChildElements; }
      set { BodyConsumesChildElements = value; }
    }

    public GoObject TreeLinkPrototype { get; set; }

    public void AddBinding(string attributeName, string propertyPath) { myBindings[attributeName] = propertyPath; }

    public override object Allocate() { return new GoCopyDictionary().CopyComplete(myPrototype); }

    public override void ConsumeAttributes(object obj) {
      foreach (KeyValuePair<string, string> b in myBindings) {
        if (!IsAttrPresent(b.Key)) continue;
        object target = obj;
        string[] path = b.Value.Split('.');
        for (int i = 0; i < path.Length - 1 && target != null; i++) target = Property(target, path[i]).GetValue(target, null);
        if (target == null) continue;
        PropertyInfo p = Property(target, path[path.Length - 1]);
        p.SetValue(target, TypeDescriptor.GetConverter(p.PropertyType).ConvertFromInvariantString(StringAttr(b.Key, null)), null);
      }
    }

    private static PropertyInfo Property(object target, string name) { return target.GetType().GetProperty(name); }

    public override void ConsumeChild(object parent, object child) {
      GoDocument doc = Reader.RootObject as GoDocument;
      if (doc == null) return;
      doc.Add((GoObject)child);
      IGoLink link = new GoCopyDictionary().CopyComplete(TreeLinkPrototype) as IGoLink;
      if (link == null) return;
      link.FromPort = FirstPort(parent);
      link.ToPort = FirstPort(child);
      doc.Add(link.GoObject);
    }

    private static IGoPort FirstPort(object node) {
      foreach (IGoPort p in ((IGoNode)node).Ports) return p;
      return null;
    }
  }
}
