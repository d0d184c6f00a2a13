using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Northwoods.Go;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives forms and views as a user does: private fields read by name, mouse and keys sent
// through the controls' own handlers.
static class Ui {
  const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

  public static T Field<T>(object o, string name) {
    Type t = o as Type ?? o.GetType();
    for (; t != null; t = t.BaseType) {
      FieldInfo f = t.GetField(name, Any);
      if (f != null) return (T)f.GetValue(o is Type ? null : o);
    }
    throw new MissingFieldException(name);
  }

  public static object Call(object o, string name, params object[] args) {
    for (Type t = o.GetType(); t != null; t = t.BaseType) {
      foreach (MethodInfo m in t.GetMethods(Any)) {
        if (m.Name == name && m.GetParameters().Length == args.Length) return m.Invoke(o, args);
      }
    }
    throw new MissingMethodException(name);
  }

  public static T Show<T>(T form) where T : Form {
    form.StartPosition = FormStartPosition.Manual;
    form.Show();
    Application.DoEvents();
    return form;
  }

  static MouseEventArgs Args(GoView view, PointF doc, MouseButtons b, int clicks = 1) {
    Point p = view.ConvertDocToView(doc);
    return new MouseEventArgs(b, clicks, p.X, p.Y, 0);
  }

  public static void Down(GoView v, PointF doc) { Call(v, "OnMouseDown", Args(v, doc, MouseButtons.Left)); }
  public static void Move(GoView v, PointF doc, bool pressed = true) { Call(v, "OnMouseMove", Args(v, doc, pressed ? MouseButtons.Left : MouseButtons.None, 0)); }
  public static void Up(GoView v, PointF doc) { Call(v, "OnMouseUp", Args(v, doc, MouseButtons.Left)); }

  public static void Click(GoView v, PointF doc) { Down(v, doc); Up(v, doc); }

  public static void Drag(GoView v, PointF from, PointF to) {
    Down(v, from);
    Move(v, new PointF((from.X + to.X) / 2, (from.Y + to.Y) / 2));
    Move(v, to);
    Up(v, to);
  }

  public static void Key(Control c, Keys k) { Call(c, "OnKeyDown", new KeyEventArgs(k)); }

  // Selects the objects, copies and pastes them with the view's own keys, and returns the pasted copies.
  public static GoObject[] Paste(GoView v, params GoObject[] objs) {
    v.Selection.Clear();
    foreach (GoObject o in objs) v.Selection.Add(o);
    Key(v, Keys.Control | Keys.C);
    Key(v, Keys.Control | Keys.V);
    return v.Selection.CopyArray();
  }

  // An in-place edit: a double click on the text, the new text typed, then Enter.
  public static void Edit(GoView v, GoText t, string text) {
    Point p = v.ConvertDocToView(t.Center);
    Call(v, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, p.X, p.Y, 0));
    TextBox box = Assert.Single(v.Controls.OfType<TextBox>());
    box.Text = text;
    Key(box, Keys.Enter);
  }

  // A form's file commands, through its own SaveDocument(Stream) and LoadDocument(Stream).
  public static string Save(Form f) {
    System.IO.MemoryStream s = new System.IO.MemoryStream();
    Call(f, "SaveDocument", s);
    return System.Text.Encoding.UTF8.GetString(s.ToArray());
  }

  public static void Load(Form f, string text) { Call(f, "LoadDocument", new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(text))); }
}
