/*
 * Builds the whole window and diagram in the constructor: a record node of twelve items, three
 * step nodes stacked in a column and chained top to bottom, and two links from record items to the
 * first and third step. Main runs this form on an STA thread.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using Northwoods.Go;

namespace Node_Link_Demo
{
  // A view with a scrolling record node whose items link to a chain of sequenced nodes
  public class Form1 : Form
  {
    private GoView goView1;
    private ScrollingRecordNode myRecord;
    private SequencedNode[] mySequence = new SequencedNode[3];

    public Form1()
    {
      this.goView1 = new GoView();
      this.goView1.Dock = DockStyle.Fill;
      this.goView1.BackColor = Color.White;
      this.ClientSize = new Size(560, 440);
      this.Controls.Add(this.goView1);
      this.Text = "Node Link Demo";

      // the item and titlebar images are found by name through this
      ResourceManager res = new ResourceManager(typeof(Form1));
      GoImage.DefaultResourceManager = res;

      GoDocument doc = goView1.Document;
      myRecord = new ScrollingRecordNode();
      myRecord.TitleText.Text = "Record";
      for (int i = 1; i <= 12; i++)
        myRecord.AddString("Item " + i);
      myRecord.Position = new PointF(30, 40);
      doc.Add(myRecord);

      for (int i = 0; i < mySequence.Length; i++)
      {
        SequencedNode n = new SequencedNode();
        n.Initialize(res, "doc.gif", "Step " + (i + 1), "sequenced", 1, 1);
        // Steps sit at y = 30, 160 and 290, all at x = 330.
        n.Position = new PointF(330, 30 + i * 130);
        doc.Add(n);
        mySequence[i] = n;
        // The first step has no predecessor. Each later step links from the previous step's bottom
        // port to its own top port.
        if (i > 0)
          AddLink(mySequence[i - 1].BottomPort, n.TopPort);
      }
      // The record's right ports at indexes 1 and 7 feed the left ports of the first and third
      // steps.
      AddLink(myRecord.GetRightPort(1), mySequence[0].GetLeftPort(0));
      AddLink(myRecord.GetRightPort(7), mySequence[2].GetLeftPort(0));
    }

    private void AddLink(GoObject from, GoObject to)
    {
      GoLink l = new GoLink();
      // The casts require both objects to be ports. Any other object throws InvalidCastException
      // here, before the link is added.
      l.FromPort = (IGoPort)from;
      l.ToPort = (IGoPort)to;
      goView1.Document.Add(l);
    }

    [STAThread]
    static void Main()
    {
      Application.EnableVisualStyles();
      Application.Run(new Form1());
    }
  }
}
