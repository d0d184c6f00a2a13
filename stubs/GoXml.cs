// Stand-in for the diagram library, written from the project's calls: XML reading and writing through transformers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace Northwoods.Go.Xml {
  public class GoXmlReaderWriterBase {
    private readonly Dictionary<string, GoXmlTransformer> myByName = new Dictionary<string, GoXmlTransformer>();
    private readonly Dictionary<Type, GoXmlTransformer> myByType = new Dictionary<Type, GoXmlTransformer>();
    private readonly Dictionary<string, object> myShared = new Dictionary<string, object>();
    private readonly Dictionary<object, string> mySharedIds = new Dictionary<object, string>();
    internal readonly List<object> myStack = new List<object>();

    public object RootObject { get; set; }
    public object ParentObject { get { return myStack.Count > 0 ? myStack[myStack.Count - 1] : null; } }
    public object GrandParentObject { get { return myStack.Count > 1 ? myStack[myStack.Count - 2] : null; } }

    public virtual void AddTransformer(GoXmlTransformer t) {
      if (t.ElementName != null) myByName[t.ElementName] = t;
      if (t.TransformerType != null) myByType[t.TransformerType] = t;
    }

    public GoXmlTransformer FindTransformer(string elementName) {
      GoXmlTransformer t;
      return elementName != null && myByName.TryGetValue(elementName, out t) ? Bind(t) : null;
    }

    public GoXmlTransformer FindTransformer(Type type) {
      for (Type ty = type; ty != null; ty = ty.BaseType) {
        GoXmlTransformer t;
        if (myByType.TryGetValue(ty, out t)) return Bind(t);
      }
      foreach (Type i in type.GetInterfaces()) {
        GoXmlTransformer t;
        if (myByType.TryGetValue(i, out t)) return Bind(t);
      }
      return null;
    }

    private GoXmlTransformer Bind(GoXmlTransformer t) {
      if (this is GoXmlReader) t.Reader = (GoXmlReader)this;
      else t.Writer = (GoXmlWriter)this;
      return t;
    }

    public string MakeShared(object obj) {
      string id;
      if (obj == null) return null;
      if (mySharedIds.TryGetValue(obj, out id)) return id;
      id = (mySharedIds.Count + 1).ToString(CultureInfo.InvariantCulture);
      while (myShared.ContainsKey(id)) id += "_";
      MakeShared(id, obj);
      return id;
    }

    public void MakeShared(string id, object obj) {
      if (id == null || obj == null) return;
      myShared[id] = obj;
      mySharedIds[obj] = id;
    }

    public string FindShared(object obj) {
      string id;
      return obj != null && mySharedIds.TryGetValue(obj, out id) ? id : null;
    }

    public object FindShared(string id) {
      object obj;
      return id != null && myShared.TryGetValue(id, out obj) ? obj : null;
    }

    protected void ClearShared() {
      myShared.Clear();
      mySharedIds.Clear();
      myStack.Clear();
    }
  }

  public class GoXmlReader : GoXmlReaderWriterBase {
    private readonly List<object[]> myDelayed = new List<object[]>();

    public void AddDelayedRef(object obj, string prop, string refid) {
      myDelayed.Add(new object[] { obj, prop, refid });
    }

    public virtual object Consume(Stream stream) {
      XmlDocument doc = new XmlDocument();
      doc.Load(stream);
      return Consume(doc);
    }

    public virtual object Consume(XmlDocument doc) {
      ClearShared();
      myDelayed.Clear();
      myStack.Add(RootObject);
      foreach (XmlNode n in doc.DocumentElement.ChildNodes) {
        XmlElement e = n as XmlElement;
        if (e == null) continue;
        object obj = ConsumeObject(e);
        GoObject gobj = obj as GoObject;
        GoDocument root = RootObject as GoDocument;
        if (gobj != null && root != null && gobj.Parent == null && gobj.Layer == null) root.Add(gobj);
      }
      foreach (object[] d in myDelayed) {
        GoXmlTransformer t = FindTransformer(d[0].GetType());
        if (t != null) t.UpdateReference(d[0], (string)d[1], FindShared((string)d[2]) ?? d[2]);
      }
      myDelayed.Clear();
      myStack.Clear();
      return RootObject;
    }

    public virtual object ConsumeObject(XmlElement e) {
      GoXmlTransformer t = FindTransformer(e.Name);
      if (t == null) return null;
      XmlElement oldNode = t.ReaderNode;
      t.ReaderNode = e;
      try {
        object obj = t.Allocate();
        if (obj == null) return null;
        if (t.IdAttributeUsedForSharedObjects && e.HasAttribute("id")) MakeShared(e.GetAttribute("id"), obj);
        t.ConsumeAttributes(obj);
        myStack.Add(obj);
        try { t.ConsumeBody(obj); } finally { myStack.RemoveAt(myStack.Count - 1); }
        return obj;
      } finally {
        t.ReaderNode = oldNode;
      }
    }
  }

  public class GoXmlWriter : GoXmlReaderWriterBase {
    public string RootElementName { get; set; } = "root";
    public IEnumerable Objects { get; set; }
    public XmlWriter XmlWriter { get; private set; }

    public virtual void Generate(Stream stream) {
      XmlWriterSettings s = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
      using (XmlWriter w = XmlWriter.Create(stream, s)) {
        XmlWriter = w;
        ClearShared();
        w.WriteStartDocument();
        w.WriteStartElement(RootElementName);
        IEnumerable objs = Objects ?? (RootObject as IEnumerable) ?? new object[0];
        foreach (object o in objs) DefineObject(o);
        foreach (object o in objs) GenerateObject(o);
        w.WriteEndElement();
        w.WriteEndDocument();
        XmlWriter = null;
      }
    }

    public void DefineObject(object obj) {
      if (obj == null) return;
      GoXmlTransformer t = FindTransformer(obj.GetType());
      if (t == null) return;
      if (t.IdAttributeUsedForSharedObjects) MakeShared(obj);
      t.GenerateDefinitions(obj);
    }

    public void GenerateObject(object obj) {
      if (obj == null) return;
      GoXmlTransformer t = FindTransformer(obj.GetType());
      if (t == null) return;
      XmlWriter.WriteStartElement(t.ElementName);
      if (t.IdAttributeUsedForSharedObjects) XmlWriter.WriteAttributeString("id", MakeShared(obj));
      myStack.Add(obj);
      try {
        t.GenerateAttributes(obj);
        t.GenerateBody(obj);
      } finally { myStack.RemoveAt(myStack.Count - 1); }
      XmlWriter.WriteEndElement();
    }
  }

  public class GoXmlTransformer {
    private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public Type TransformerType { get; set; }
    public string ElementName { get; set; }
    public bool IdAttributeUsedForSharedObjects { get; set; }
    public bool BodyConsumesChildElements { get; set; }
    public GoXmlReader Reader { get; internal set; }
    public GoXmlWriter Writer { get; internal set; }
    public XmlElement ReaderNode { get; internal set; }

    public virtual object Allocate() { return Activator.CreateInstance(TransformerType); }
    public virtual void ConsumeAttributes(object obj) { }

    public virtual void ConsumeBody(object obj) {
      if (!BodyConsumesChildElements) return;
      foreach (XmlNode n in ReaderNode.ChildNodes) {
        XmlElement e = n as XmlElement;
        if (e == null) continue;
        object child = Reader.ConsumeObject(e);
        if (child != null) ConsumeChild(obj, child);
      }
    }

    public virtual void ConsumeChild(object parent, object child) { }
    public virtual void UpdateReference(object obj, string prop, object referred) { }

    public virtual void GenerateDefinitions(object obj) { }
    public virtual void GenerateAttributes(object obj) { }
    public virtual void GenerateBody(object obj) { }

    public void WriteStartElement(string name) { Writer.XmlWriter.WriteStartElement(name); }
    public void WriteEndElement() { Writer.XmlWriter.WriteEndElement(); }
    public void WriteTextBody(string text) { Writer.XmlWriter.WriteString(text ?? ""); }

    private string Attr(string name, string val) {
      if (name != null && val != null) Writer.XmlWriter.WriteAttributeString(name, val);
      return val;
    }

    public string WriteAttrVal(string name, string val) { return Attr(name, val); }
    public string WriteAttrVal(string name, int val) { return Attr(name, val.ToString(Inv)); }
    public string WriteAttrVal(string name, float val) { return Attr(name, val.ToString("R", Inv)); }
    public string WriteAttrVal(string name, bool val) { return Attr(name, val ? "true" : "false"); }
    public string WriteAttrVal(string name, PointF val) { return Attr(name, Join(val.X, val.Y)); }
    public string WriteAttrVal(string name, SizeF val) { return Attr(name, Join(val.Width, val.Height)); }

    public string WriteAttrVal(string name, PointF[] val) {
      if (val == null) return null;
      List<float> fs = new List<float>();
      foreach (PointF p in val) { fs.Add(p.X); fs.Add(p.Y); }
      return Attr(name, Join(fs.ToArray()));
    }

    public void WriteAttrRef(string name, object referred) {
      if (referred != null) Attr(name, Writer.MakeShared(referred));
    }

    private static string Join(params float[] fs) {
      string[] ss = new string[fs.Length];
      for (int i = 0; i < fs.Length; i++) ss[i] = fs[i].ToString("R", Inv);
      return string.Join(" ", ss);
    }

    public bool IsAttrPresent(string name) { return ReaderNode != null && ReaderNode.HasAttribute(name); }
    public string StringAttr(string name, string def) { return IsAttrPresent(name) ? ReaderNode.GetAttribute(name) : def; }
    public int Int32Attr(string name, int def) { return Int32FromString(StringAttr(name, null), def); }
    public float SingleAttr(string name, float def) { return SingleFromString(StringAttr(name, null), def); }
    public bool BooleanAttr(string name, bool def) { return BooleanFromString(StringAttr(name, null), def); }
    public PointF PointFAttr(string name, PointF def) { return PointFFromString(StringAttr(name, null), def); }
    public SizeF SizeFAttr(string name, SizeF def) { return SizeFFromString(StringAttr(name, null), def); }
    public PointF[] PointFArrayAttr(string name, PointF[] def) { return PointFArrayFromString(StringAttr(name, null), def); }

    public int Int32FromString(string s, int def) {
      int v;
      return s != null && int.TryParse(s, NumberStyles.Integer, Inv, out v) ? v : def;
    }

    public float SingleFromString(string s, float def) {
      float v;
      return s != null && float.TryParse(s, NumberStyles.Float, Inv, out v) ? v : def;
    }

    public bool BooleanFromString(string s, bool def) {
      bool v;
      return s != null && bool.TryParse(s, out v) ? v : def;
    }

    private static float[] Floats(string s) {
      if (s == null) return null;
      string[] parts = s.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
      float[] fs = new float[parts.Length];
      for (int i = 0; i < parts.Length; i++) {
        if (!float.TryParse(parts[i], NumberStyles.Float, Inv, out fs[i])) return null;
      }
      return fs;
    }

    public PointF PointFFromString(string s, PointF def) {
      float[] f = Floats(s);
      return f != null && f.Length == 2 ? new PointF(f[0], f[1]) : def;
    }

    public SizeF SizeFFromString(string s, SizeF def) {
      float[] f = Floats(s);
      return f != null && f.Length == 2 ? new SizeF(f[0], f[1]) : def;
    }

    public PointF[] PointFArrayFromString(string s, PointF[] def) {
      float[] f = Floats(s);
      if (f == null || f.Length % 2 != 0) return def;
      PointF[] pts = new PointF[f.Length / 2];
      for (int i = 0; i < pts.Length; i++) pts[i] = new PointF(f[2 * i], f[2 * i + 1]);
      return pts;
    }
  }
}
