// Stand-in for the Grid++Report 6 COM engine (Windows only): the report designer, a plain WinForms control.

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Axgregn6Lib;
using gregn6Lib;

namespace Axgrdes6Lib
{
    /// <summary>Edits a report's layout text. The toolbar's Open, Save and Preview raise events; a handler setting DefaultAction to false takes the action over.</summary>
    public class AxGRDesigner : UserControl, ISupportInitialize
    {
        private readonly SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, Panel2Collapsed = true };
        private readonly TextBox layoutText = new TextBox
        {
            Dock = DockStyle.Fill,
            Multiline = true,
            AcceptsReturn = true,
            AcceptsTab = true,
            WordWrap = false,
            ScrollBars = ScrollBars.Both,
            Font = new Font(FontFamily.GenericMonospace, 10f)
        };

        private readonly DataGridView grid = AxGRPrintViewer.CreateGrid();

        /// <summary>A designer with no report.</summary>
        public AxGRDesigner()
        {
            this.layoutText.TextChanged += (sender, e) => this.Dirty = true;
            this.split.Panel1.Controls.Add(this.layoutText);
            this.split.Panel2.Controls.Add(this.grid);
            ToolStrip toolStrip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
            toolStrip.Items.Add(new ToolStripButton("打开", null, (sender, e) => this.Raise(this.OpenReport)) { Name = "Open" });
            toolStrip.Items.Add(new ToolStripButton("保存", null, (sender, e) => this.OnSaveClick()) { Name = "Save" });
            toolStrip.Items.Add(new ToolStripButton("预览", null, (sender, e) => this.OnPreviewClick()) { Name = "Preview" });
            this.Controls.Add(this.split);
            this.Controls.Add(toolStrip);
        }

        /// <summary>Raised by the toolbar's Open button.</summary>
        public event EventHandler OpenReport;

        /// <summary>Raised by the toolbar's Save button.</summary>
        public event EventHandler SaveReport;

        /// <summary>Raised by Preview, after BeforeDoAction, for a handler to load the report's records.</summary>
        public event _IGRDesignerEvents_RequestDataEventHandler RequestData;

        /// <summary>Raised before an action runs (Preview raises it with 203).</summary>
        public event _IGRDesignerEvents_BeforeDoActionEventHandler BeforeDoAction;

        /// <summary>Saved state of the ActiveX control; not used (null is fine).</summary>
        public AxHost.State OcxState { get; set; }

        /// <summary>The report being designed.</summary>
        public GridppReport Report { get; set; }

        /// <summary>Set to true before each event; a handler sets it to false to take the action over (Save then does not Post).</summary>
        public bool DefaultAction { get; set; }

        /// <summary>Whether the layout text was edited since the last Reload or Save.</summary>
        public bool Dirty { get; set; }

        /// <summary>Does nothing (ISupportInitialize).</summary>
        public void BeginInit()
        {
        }

        /// <summary>Does nothing (ISupportInitialize).</summary>
        public void EndInit()
        {
        }

        /// <summary>Shows the report's layout text for editing and clears Dirty.</summary>
        public void Reload()
        {
            this.layoutText.Text = this.Report?.SaveToStr() ?? "";
            this.Dirty = false;
        }

        /// <summary>Writes the edited layout text back into the report (LoadFromStr).</summary>
        public void Post() => this.Report?.LoadFromStr(this.layoutText.Text);

        private void Raise(EventHandler handler)
        {
            this.DefaultAction = true;
            handler?.Invoke(this, EventArgs.Empty);
        }

        private void OnSaveClick()
        {
            this.Raise(this.SaveReport);
            if (this.DefaultAction)
            {
                this.Post();
            }
            this.Dirty = false;
        }

        // Posts the text, raises BeforeDoAction (203) and RequestData, and shows loaded records under the text.
        private void OnPreviewClick()
        {
            if (this.Report == null)
            {
                return;
            }
            this.Post();
            this.DefaultAction = true;
            this.BeforeDoAction?.Invoke(this, new _IGRDesignerEvents_BeforeDoActionEvent(203));
            this.DefaultAction = true;
            this.RequestData?.Invoke(this, new _IGRDesignerEvents_RequestDataEvent(this.Report));
            GridppReportClass report = this.Report as GridppReportClass;
            this.split.Panel2Collapsed = report == null || !report.DataLoaded;
            AxGRPrintViewer.FillGrid(this.grid, this.split.Panel2Collapsed ? null : report);
        }
    }

    /// <summary>Handler of AxGRDesigner.RequestData.</summary>
    public delegate void _IGRDesignerEvents_RequestDataEventHandler(object sender, _IGRDesignerEvents_RequestDataEvent e);

    /// <summary>Handler of AxGRDesigner.BeforeDoAction.</summary>
    public delegate void _IGRDesignerEvents_BeforeDoActionEventHandler(object sender, _IGRDesignerEvents_BeforeDoActionEvent e);

    /// <summary>Arguments of RequestData.</summary>
    public class _IGRDesignerEvents_RequestDataEvent
    {
        /// <summary>The report to load the records into.</summary>
        public GridppReport report;

        /// <summary>Arguments for the given report.</summary>
        public _IGRDesignerEvents_RequestDataEvent(GridppReport report) => this.report = report;
    }

    /// <summary>Arguments of BeforeDoAction.</summary>
    public class _IGRDesignerEvents_BeforeDoActionEvent
    {
        /// <summary>The action's code (203 preview, 302 save, 310 save as).</summary>
        public int action;

        /// <summary>Arguments for the given action code.</summary>
        public _IGRDesignerEvents_BeforeDoActionEvent(int action) => this.action = action;
    }
}
