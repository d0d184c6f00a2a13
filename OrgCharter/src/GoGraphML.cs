using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Xml;
using Northwoods.Go;
using Northwoods.Go.Xml;

namespace OrgCharter
{
  /// <summary>
  /// The base of the GraphML transformers: <c>&lt;data key="..."&gt;</c> and <c>&lt;desc&gt;</c>
  /// children, ports by name, and the data keys of shapes, texts and images.
  /// </summary>
  public class GoGraphMLTransformer : GoXmlTransformer {
    // <data> and <desc> children go to ReadData and ReadDesc, in file order; other child
    // elements are read as objects when BodyConsumesChildElements.
    public override void ConsumeBody(Object obj) {
      foreach (XmlNode n in ReaderNode.ChildNodes) {
        XmlElement e = n as XmlElement;
        if (e == null) {
          continue;
        }
        if (e.Name == "data") {
          ReadData(obj, e.GetAttribute("key"), e.InnerText);
        } else if (e.Name == "desc") {
          ReadDesc(obj, e.InnerText);
        } else if (BodyConsumesChildElements) {
          Object child = Reader.ConsumeObject(e);
          if (child != null) {
            ConsumeChild(obj, child);
          }
        }
      }
    }

    public virtual void ReadData(Object obj, String keyname, String keyval) {
    }

    public virtual void ReadDesc(Object obj, String desc) {
    }

    public void WriteData(String key, String val) {
      WriteStartElement("data");
      WriteAttrVal("key", key);
      WriteTextBody(val);
      WriteEndElement();
    }

    public void WriteDesc(String desc) {
      WriteStartElement("desc");
      WriteTextBody(desc);
      WriteEndElement();
    }

    /// <summary>
    /// The edge default of the graph being read: the graph holding the element, or the graph
    /// around the node holding a nested graph; directed when there is none.
    /// </summary>
    public bool FindDefaultEdgeDirected() {
      GoGraphMLGraphObject g = Reader.ParentObject as GoGraphMLGraphObject;
      if (g == null) {
        g = Reader.GrandParentObject as GoGraphMLGraphObject;
      }
      return (g != null ? g.DefaultEdgeDirected : true);
    }

    /// <summary>
    /// The name a port was added under (AddChildName); null for a node's default port.
    /// </summary>
    public String PortName(GoPort port) {
      if (port.Parent == null) {
        return null;
      }
      return port.Parent.FindName(port);
    }

    /// <summary>
    /// The port of the node with the given name; a null name means the node's first port.
    /// </summary>
    public GoPort FindPort(GoNode node, String portname) {
      if (node == null) {
        return null;
      }
      if (portname != null) {
        return node.FindChild(portname) as GoPort;
      }
      foreach (IGoPort p in node.Ports) {
        return p as GoPort;
      }
      return null;
    }

    public void WriteClassData(Type t, String key) {
      WriteData(key, t.FullName);
    }

    // Creates an object of the class named by this element's <data> with the given key.
    public Object AllocateFromClassData(String key) {
      foreach (XmlNode n in ReaderNode.ChildNodes) {
        XmlElement e = n as XmlElement;
        if (e != null && e.Name == "data" && e.GetAttribute("key") == key) {
          Type t = typeof(GoObject).Assembly.GetType(e.InnerText) ?? Type.GetType(e.InnerText);
          return (t != null ? Activator.CreateInstance(t) : null);
        }
      }
      return null;
    }

    public bool IsShapeData(String key) {
      return key == "brushcolor" || key == "pencolor";
    }

    public void WriteShapeData(GoShape s) {
      if (s == null) {
        return;
      }
      if (s.Brush is SolidBrush) {
        WriteData("brushcolor", ColorTranslator.ToHtml(s.BrushColor));
      }
      if (s.Pen != null) {
        WriteData("pencolor", ColorTranslator.ToHtml(s.PenColor));
      }
    }

    public void ReadShapeData(GoShape s, String key, String val) {
      if (s == null) {
        return;
      }
      if (key == "brushcolor") {
        s.BrushColor = ColorTranslator.FromHtml(val);
      } else if (key == "pencolor") {
        s.PenColor = ColorTranslator.FromHtml(val);
      }
    }

    public bool IsTextData(String key) {
      return key == "text" || key == "textcolor" || key == "fontsize" || key == "bold";
    }

    public void WriteTextData(GoText t) {
      if (t == null) {
        return;
      }
      WriteData("text", t.Text);
      WriteData("textcolor", ColorTranslator.ToHtml(t.TextColor));
      WriteData("fontsize", WriteAttrVal(null, t.FontSize));
      WriteData("bold", WriteAttrVal(null, t.Bold));
    }

    public void ReadTextData(GoText t, String key, String val) {
      if (t == null) {
        return;
      }
      if (key == "text") {
        t.Text = val;
      } else if (key == "textcolor") {
        t.TextColor = ColorTranslator.FromHtml(val);
      } else if (key == "fontsize") {
        t.FontSize = SingleFromString(val, t.FontSize);
      } else if (key == "bold") {
        t.Bold = BooleanFromString(val, t.Bold);
      }
    }

    public bool IsImageData(String key) {
      return key == "imagename";
    }

    public void WriteImageData(GoImage img) {
      if (img != null && img.Name != null) {
        WriteData("imagename", img.Name);
      }
    }

    public void ReadImageData(GoImage img, String key, String val) {
      if (img != null) {
        img.Name = val;
      }
    }
  }

  /// <summary>
  /// Holds the objects of one &lt;graph&gt; element and its edge default.
  /// </summary>
  public class GoGraphMLGraphObject {
    public ArrayList Objects { get; set; }
    public bool DefaultEdgeDirected { get; set; }
  }

  /// <summary>
  /// Reads a &lt;graphml&gt; document into Document, making each node, subgraph and edge as a copy
  /// of its prototype.
  /// </summary>
  public class GoGraphMLReader : GoXmlReader {
    public GoGraphMLReader() {
      GoGraphMLWriter.AddTransformers(this);
    }

    public GoDocument Document {
      get { return RootObject as GoDocument; }
      set { RootObject = value; }
    }

    public GoNode PrototypeNode { get; set; }
    public IGoLink PrototypeLink { get; set; }
    public GoSubGraph PrototypeSubGraph { get; set; }
    public GoComment PrototypeComment { get; set; }
  }

  /// <summary>
  /// Writes the objects of Document as one &lt;graph&gt; inside &lt;graphml&gt;.
  /// </summary>
  public class GoGraphMLWriter : GoXmlWriter {
    public GoGraphMLWriter() {
      RootElementName = "graphml";
      AddTransformers(this);
    }

    public static void AddTransformers(GoXmlReaderWriterBase rw) {
      rw.AddTransformer(new GoGraphMLGraphTransformer());
      rw.AddTransformer(new GoGraphMLNodeTransformer());
      rw.AddTransformer(new GoGraphMLPortTransformer());
      rw.AddTransformer(new GoGraphMLEdgeTransformer());
    }

    public GoDocument Document { get; set; }

    public override void Generate(Stream stream) {
      GoGraphMLGraphObject graph = new GoGraphMLGraphObject();
      graph.Objects = new ArrayList();
      foreach (GoObject o in Document) {
        graph.Objects.Add(o);
      }
      Objects = new Object[] { graph };
      base.Generate(stream);
    }
  }
}
