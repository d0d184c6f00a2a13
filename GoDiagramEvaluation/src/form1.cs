/*
 * A Windows Forms launcher that shows a fixed five-item menu in a GoView and, for the chosen item,
 * a row-wrapped set of icon nodes that open documents, sample solutions, programs or web pages.
 * InitView derives the folder fields from RootDir, builds the menu in its own layer and shows the
 * Documentation entries. Clicking a menu item sends it through ShowItemsForMenuItem, which clears
 * the old icons with DeleteNodes and adds new ones with AddActionIcon. Clicking an icon node
 * starts its stored path. The PropertyChanged handler keeps the menu at the top-left of the
 * visible area while the view scrolls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Resources;

using Northwoods.Go;
using Microsoft.Win32;

namespace GoDiagramEvaluation {
  public class Form1 : Form {
    private GoView goView1;
    /// <summary>
    /// Position for the next icon node: DeleteNodes resets it and AddActionIcon advances it.
    /// </summary>
    private PointF iconPos = new PointF(0, 0);
    /// <summary>
    /// Replaced in InitView when the startup folder ends in "samples". The kept part includes the
    /// trailing backslash, so the folder names appended below need no separator.
    /// </summary>
    string RootDir = "C:\\godiagram\\";
    string DocsDir = "";
    string BinDir = "";
    string SamplesDir = "";
    string SamplesVBDir = "";
    /// <summary>
    /// Read by DeleteNodes and the PropertyChanged handler, so it must be assigned before either
    /// runs.
    /// </summary>
    GoListGroup MenuGroup;
    GoLayer MenuLayer;


    System.ComponentModel.IContainer components;
    public Form1() {
      // InitializeComponent creates goView1, so InitView must come after it.
      InitializeComponent();

      InitView();
    }

    /**********************************************************************/
    ///<summary>
    /// initialize folder variables and pop up the "main Menu"
    ///</summary>
    protected void InitView() {
      // Overrides the 51,51,51 background that InitializeComponent sets.
      goView1.BackColor = Color.FromArgb(50,50,50);      // background color

      // assume that the first part of Application.StartupPath is the same as with docs, bin, and samples.
      // but where is the root?
      string path = Application.StartupPath;
      string suffix = "samples";

      // The test is case-insensitive. For example, "D:\go\Samples" loses its last 7 characters and
      // gives RootDir "D:\go\", so DocsDir becomes "D:\go\docs\".
      if (path.ToLower().EndsWith(suffix)) { // chop off suffix if
        RootDir = path.Substring(0, path.Length - suffix.Length);
      }

      // All editing is off, so the view only reacts to hovering and clicks.
      goView1.AllowCopy = false;
      goView1.AllowDelete = false;
      goView1.AllowDragOut = false;
      goView1.AllowDrop = false;
      goView1.AllowEdit = false;
      goView1.AllowInsert = false;
      goView1.AllowLink = false;
      goView1.AllowMove = false;
      goView1.ShowHorizontalScrollBar = GoViewScrollBarVisibility.Never;

      DocsDir = RootDir + "docs\\";
      BinDir = RootDir + "bin\\";
      SamplesDir = RootDir + "Samples\\";
      SamplesVBDir = RootDir + "SamplesVB\\";

      GoListGroup menu = new GoListGroup();
      menu.Selectable = false;
      menu.Orientation = Orientation.Vertical;
      menu.LinePen = Pens.Black;
      menu.BorderPenColor = Color.Black;

      // create all of the menu items
      MenuItem doc = GetMenuItem("Documentation");
      menu.Add(doc);

      menu.Add(GetMenuItem("Sample Projects"));
      menu.Add(GetMenuItem("Run Samples"));
      menu.Add(GetMenuItem("Support"));
      menu.Add(GetMenuItem("Buy"));

      // compute how wide each menu should be.
      float maxWidth = 0;
      // Each item is treated as a group with its text at index 1 and its border rectangle at index
      // 0.
      foreach (GoObject o in menu) {
        GoGroup grp = o as GoGroup;
        GoText txt = grp[1] as GoText;
        if (txt.Width > maxWidth) { maxWidth = txt.Width; }
      }

      // For example, if the widest label is 120 wide, every border becomes 210 wide.
      maxWidth += 60 + 30; // 60 for image in corner, 30 for a little spacing.

      // resize all of the borders consistenly
      foreach (GoObject o in menu) {
        GoGroup grp = o as GoGroup;
        GoRectangle border = grp[0] as GoRectangle;
        border.Width = maxWidth;
      }

      MenuGroup = menu;

      GoDocument document = goView1.Document;

      // The menu gets its own layer, so clearing the default layer in DeleteNodes leaves it in
      // place.
      MenuLayer = document.Layers.CreateNewLayerBefore(document.Layers.Default);
      MenuLayer.Add(menu);

      // show the menu in the visible part of the view
      MenuGroup.Position = goView1.DocPosition;
      // The bounds are recomputed so the document covers the menu at its new position.
      goView1.Document.Bounds = goView1.Document.ComputeBounds();

      // Run after the menu is positioned, so the first icon row starts from the menu's final edge.
      DeleteNodes();
      // Must be set before the first AddActionIcon call. If it is null, browser entries fall back
      // to looking up an icon from their own path.
      browserIcon = GetBrowserIcon();
      this.Text = this.Text + " for evaluation in " + RootDir;

      ShowItemsForMenuItem(doc);
    }

    private MenuItem GetMenuItem(string label) {
      return new MenuItem(label);
    }

    /// <summary>
    /// Applies to any text object, including menu and icon labels: the one the pointer left turns
    /// white and the one it entered turns yellow.
    /// </summary>
    private void goView1_ObjectEnterLeave(object sender, GoObjectEnterLeaveEventArgs e) {
      if (e.From is GoText) {
        GoText txt = e.From as GoText;
        txt.TextColor = Color.White;
      }
      if (e.To is GoText) {
        GoText txt = e.To as GoText;
        txt.TextColor = Color.Yellow;
      }
    }


    /// <summary>
    /// Icon nodes are checked first through ParentNode. Otherwise only a click on a direct child of
    /// a menu item changes the listing.
    /// </summary>
    private void goView1_ObjectSingleClicked(object sender, GoObjectEventArgs e) {
      // if this is an icon for an file we should open, do it.
      if (e.GoObject.ParentNode is ActionNode) {
        ActionNode anode = e.GoObject.ParentNode as ActionNode;
        if (anode.Action == "open") {
          // Process.Start hands paths and URLs to the shell, which opens them with their
          // associated program; where it can't (Mono), the desktop's opener gets them. The wait
          // cursor covers that call. Where no opener starts either, the failure is shown.
          goView1.UseWaitCursor = true;
          try {
            Process.Start(anode.Fullpath);
          } catch (Win32Exception) {
            try {
              Process.Start("xdg-open", "\"" + anode.Fullpath + "\"");
            } catch (Win32Exception ex) {
              MessageBox.Show(ex.Message);
            }
          }
          goView1.UseWaitCursor = false;
        }
      } else if (e.GoObject.Parent is MenuItem) {
        MenuItem mi = e.GoObject.Parent as MenuItem;
        ShowItemsForMenuItem(mi);
      }
    }

    protected void ShowItemsForMenuItem(MenuItem mi) {
      if (mi == null) { return; } // this should never happen
      // highlight
      mi.Highlight = true;

      GoText label = mi.Label;
      if (label != null) {
        // Old icons are cleared only when the item has a label, so a label-less item leaves the
        // listing as it was.
        DeleteNodes();
        string txt = label.Text;
        // Each case must match a label passed to GetMenuItem in InitView exactly. Any other label
        // only shows a message.
        switch (txt) {
          case "Documentation":
            // A missing folder yields an empty array after GetFiles shows its message, so that
            // case adds no icons.
            FileInfo[] docfiles = GetFiles(DocsDir, "*.pdf", false);
            foreach (FileInfo fi in docfiles) {
              AddActionIcon(null, fi.Name, "open", fi.FullName);
            }
            docfiles = GetFiles(DocsDir, "*.rtf", false);
            foreach (FileInfo fi in docfiles) {
              AddActionIcon(null, fi.Name, "open", fi.FullName);
            }
            AddActionIcon(browserIcon, "API Reference", "open", "http://www.diagramvendor.example/documentation.html");
            AddActionIcon(browserIcon, "GoDiagram FAQ", "open", DocsDir + "\\faq\\GoDiagramFAQ.htm");
            break;
          case "Sample Projects":
            FileInfo[] sampleslnfiles = GetFiles(SamplesDir, "*.sln", false);

            foreach (FileInfo fi in sampleslnfiles) {
              AddActionIcon(null, fi.Name, "open", fi.FullName);
            }

            sampleslnfiles = GetFiles(SamplesVBDir, "*.sln", false);
            foreach (FileInfo fi in sampleslnfiles) {
              AddActionIcon(null, fi.Name, "open", fi.FullName);
            }
            break;
          case "Run Samples":
            FileInfo[] sampleexefiles = GetFiles(SamplesDir, "*.exe", false);
            foreach (FileInfo fi in sampleexefiles) {
              // The name check ignores case, but the ".exe" removal does not: "Foo.EXE" keeps its
              // extension in the label.
              if (fi.Name.ToLower() != "evaluation.exe") {
                AddActionIcon(null, fi.Name.Replace(".exe", ""), "open", fi.FullName);
              }
            }
            break;
          case "Support":
            AddActionIcon(browserIcon, "GoDiagram FAQ", "open", DocsDir + "\\faq\\GoDiagramFAQ.htm");
            AddActionIcon(browserIcon, "Contact Support", "open", "http://www.diagramvendor.example/contact.html");
            AddActionIcon(browserIcon, "Support Forums", "open", "http://forum.diagramvendor.example/");
            AddActionIcon(browserIcon, "News (twitter)", "open", "https://twitter.com/DiagramVendor");
            break;
          case "Buy":
            AddActionIcon(browserIcon, "Buy Now", "open", "http://www.diagramvendor.example/sales/index.html");
            AddActionIcon(browserIcon, "Contact Sales", "open", "http://www.diagramvendor.example/contact.html");
            FileInfo[] buyexefiles = GetFiles(BinDir, "*.exe", false);
            foreach (FileInfo fi in buyexefiles) {
              AddActionIcon(null, fi.Name.Replace(".exe", ""), "open", fi.FullName);
            }
            break;
          default:
            MessageBox.Show("menu item " + label.Text);
            break;
        }
      }
    }

    /// <summary>
    /// Removes every icon node, since they all live in the default layer. The next icon goes 20
    /// units right of the menu and 20 below its top.
    /// </summary>
    protected void DeleteNodes() {
      goView1.Document.Layers.Default.Clear();
      iconPos = new PointF(MenuGroup.Right + 20, MenuGroup.Top + 20);
    }

    /// <summary>
    /// The icon comes from the argument if given, then from the file associated with fullpath, then
    /// from go.ico in the docs folder.
    /// </summary>
    protected void AddActionIcon(Icon useThisIcon, string label, string action, string fullpath) {
      Icon icon;
      if (useThisIcon != null) {
        icon = useThisIcon;
      }
      else {
        icon = IconFromFilePath(fullpath);
        if (icon == null) {
          icon = IconFromFilePath(DocsDir + "go.ico");
        }
      }

      Bitmap bm = icon.ToBitmap();
      GoImage img = new GoImage();

      img.Image = bm;
      // Only the width is checked; a wider image is forced to 64 by 64.
      if (img.Image.Width > 64) {
        img.Image = ResizeImage(img.Image, new Size(64, 64));
      }
      // These replacements insert line breaks, which show because Multiline is set on the label
      // below.
      label = label.Replace("UserGuide", "\nUser Guide");
      label = label.Replace("LicenseAgreement", "\nLicense\nAgreement");
      label = label.Replace("LicenseManager", "License\nManager");
      img.Selectable = false;
      ActionNode anode = new ActionNode();
      anode.Initialize(null, null, label);
      anode.Action = action;
      anode.Fullpath = fullpath;
      anode.Icon = img;
      anode.Label.TextColor = Color.White;
      anode.Label.Multiline = true;

      // Adding to the document puts the node in the default layer, where DeleteNodes will find it.
      goView1.Document.Add(anode);
      anode.Position = iconPos;
      iconPos.X = anode.Right + 20;
      // The current node's width stands in for the next one's. For example, with DocExtent.Right
      // at 860 and a node 80 wide ending at 780, X becomes 800; since 800+80+20 > 860, the next
      // node starts a new row.
      if (iconPos.X + anode.Width + 20 > goView1.DocExtent.Right) {
        iconPos = new PointF(MenuGroup.Right + 20, iconPos.Y + anode.Height + 20);
      }
    }

    /// <summary>
    /// Stretches the whole image into a new bitmap of the given size without keeping its aspect
    /// ratio.
    /// </summary>
    public Image ResizeImage(Image image, Size size) {
      Image newImage = new Bitmap(size.Width, size.Height);
      using (var graphics = Graphics.FromImage(newImage)) {
        graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
        graphics.DrawImage(image, 0, 0, size.Width, size.Height);
      }
      return newImage;
    }

    /// <summary>
    /// Finds the per-user http ProgId, or "IE.HTTP" if none is set, then reads that ProgId's open
    /// command and takes the icon of its executable.
    /// </summary>
    protected Icon GetBrowserIcon() {
      String browserName = "IE.HTTP";
      using (var userChoiceKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice"))
      {
        if (userChoiceKey != null) {
          object progIdValue = userChoiceKey.GetValue("Progid");
          if (progIdValue != null) {
            browserName = progIdValue.ToString();
          }
        }
      }
      Icon icon = null;
      string tmp = browserName + @"\shell\open\command";
      using (var pathKey = Registry.ClassesRoot.OpenSubKey(tmp)) {
        if (pathKey != null) {
          try {
            // The command is read from the key's default value. A missing value throws on
            // ToString, leaving icon null.
            tmp = pathKey.GetValue(null).ToString().ToLower().Replace("\"", "");
            if (!tmp.EndsWith(".exe")) {
              // Cuts off arguments after the last ".exe". For example, "\"C:\X\b.exe\" -- \"%1\""
              // becomes "c:\x\b.exe -- %1" and then "c:\x\b.exe".
              tmp = tmp.Substring(0, tmp.LastIndexOf(".exe", StringComparison.Ordinal) + 4);
            }
            icon = this.IconFromFilePath(tmp);
          }
          catch {
            // if it fails for any reason icon is set to null and we use default icon
          }
        }
      }
      // If this lookup also fails, null is returned.
      if (icon == null) {
        //set it to the default
        icon = this.IconFromFilePath(Environment.GetEnvironmentVariable("ProgramFiles") + @"\Internet Explorer\iexplore.exe");
      }
      return icon;
    }

    /*************************** helper methods ***************************/

    protected FileInfo[] GetFiles(String path, string wildcard, bool subdirs) {
      // Starts as an empty array, so on failure callers' loops run zero times.
      FileInfo[] fia = new FileInfo[]{};
      try {
        DirectoryInfo di = new DirectoryInfo(path);
        // Every call in this form passes false, so only the top folder is searched.
        fia = di.GetFiles(wildcard, subdirs ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
      }
      catch {
        MessageBox.Show("Exception looking for files that match " + path + wildcard);
      }
      return fia;
    }

    public Icon IconFromFilePath(string filePath) {
      Icon result = null;
      try {
        // Any exception, such as a missing file or a URL path, yields null.
        result = System.Drawing.Icon.ExtractAssociatedIcon(filePath);
      } catch { }
      return result;
    }

    protected GoImage LoadIcon(string file) {
      // Requests the 48 by 48 image from the icon file.
      Icon icon = new Icon(file, 48, 48);
      Bitmap bm = icon.ToBitmap();
      GoImage img = new GoImage();
      img.Image = bm;
      return img;
    }

    private void goView1_PropertyChanged(object sender, PropertyChangedEventArgs e) {
      // DocPosition changes whenever the view scrolls, so the menu is moved to stay visible and
      // the bounds are refreshed to include it.
      if (e.PropertyName == "DocPosition") {
        MenuGroup.Position = goView1.DocPosition;
        goView1.Document.Bounds = goView1.Document.ComputeBounds();
      }
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
      this.goView1 = new Northwoods.Go.GoView();
      this.SuspendLayout();
      // 
      // goView1
      // 
      this.goView1.ArrowMoveLarge = 10F;
      this.goView1.ArrowMoveSmall = 1F;
      this.goView1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
      this.goView1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.goView1.Location = new System.Drawing.Point(0, 0);
      this.goView1.Name = "goView1";
      this.goView1.ShowHorizontalScrollBar = Northwoods.Go.GoViewScrollBarVisibility.Never;
      this.goView1.Size = new System.Drawing.Size(866, 483);
      this.goView1.TabIndex = 0;
      this.goView1.Text = "goView1";
      this.goView1.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.goView1_PropertyChanged);
      this.goView1.ObjectSingleClicked += new Northwoods.Go.GoObjectEventHandler(this.goView1_ObjectSingleClicked);
      this.goView1.ObjectEnterLeave += new Northwoods.Go.GoObjectEnterLeaveEventHandler(this.goView1_ObjectEnterLeave);
      // 
      // Form1
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(866, 483);
      this.Controls.Add(this.goView1);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "Form1";
      this.Text = "GoDiagram Evaluation Explorer";
      this.ResumeLayout(false);

    }
      /// <summary>
      /// Set once in InitView and shared by every browser entry.
      /// </summary>
      private System.Drawing.Icon browserIcon;
  }
}
