// Stand-in for the diagram library, written from the project's calls: editing a text in place.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go {
  public partial class GoView {
    private TextBox myEditor;
    private GoText myEditedText;

    public void StartEditing(GoText text) {
      GoObject node = text.ParentNode as GoObject;
      if (!AllowEdit || !text.Editable || node != null && !node.Editable) return;
      EndEditing();
      TextBox box = new TextBox();
      RectangleF r = text.Bounds;
      box.Bounds = new Rectangle(ConvertDocToView(r.Location), new Size((int)Math.Max(r.Width + 20, 60), (int)r.Height + 6));
      box.Font = text.MakeFont();
      box.Text = text.Text;
      // Escape does not cancel the edit here as it does in the library.
      box.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) EndEditing(); };
      box.LostFocus += (s, e) => EndEditing();
      myEditor = box;
      myEditedText = text;
      Controls.Add(box);
      box.Focus();
      box.SelectAll();
    }

    private void EndEditing() {
      TextBox box = myEditor;
      if (box == null) return;
      myEditor = null;
      Controls.Remove(box);
      Document.StartTransaction();
      myEditedText.Text = box.Text;
      Document.FinishTransaction("Text Edit");
      box.Dispose();
    }
  }
}
