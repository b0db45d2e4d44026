// Stand-in for the Grid++Report 6 COM engine (Windows only): the report designer control, a plain WinForms control with the members CNISClient's design form calls.

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Axgregn6Lib;
using gregn6Lib;

namespace Axgrdes6Lib
{
    /// <summary>
    /// Edits a report's layout text in a text box. The toolbar's Open, Save and Preview raise
    /// the designer's events; a handler that sets DefaultAction to false takes the action over.
    /// </summary>
    public class AxGRDesigner : UserControl, ISupportInitialize
    {
        /// <summary>BeforeDoAction code of Preview.</summary>
        private const int ActionPreview = 203;

        private readonly ToolStrip toolStrip;
        private readonly SplitContainer split;
        private readonly TextBox layoutText;
        private readonly DataGridView grid;
        private bool reloading;

        /// <summary>
        /// A designer with no report.
        /// </summary>
        public AxGRDesigner()
        {
            this.layoutText = new TextBox
            {
                Dock = DockStyle.Fill,
                Multiline = true,
                AcceptsReturn = true,
                AcceptsTab = true,
                WordWrap = false,
                ScrollBars = ScrollBars.Both,
                Font = new Font(FontFamily.GenericMonospace, 10f)
            };
            this.layoutText.TextChanged += this.LayoutText_TextChanged;
            this.grid = AxGRPrintViewer.CreateGrid();
            this.split = new SplitContainer
            {
                Dock = DockStyle.Fill,
                Orientation = Orientation.Horizontal,
                Panel2Collapsed = true
            };
            this.split.Panel1.Controls.Add(this.layoutText);
            this.split.Panel2.Controls.Add(this.grid);

            this.toolStrip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
            this.toolStrip.Items.Add(new ToolStripButton("打开", null, (sender, e) => this.OnOpenClick()) { Name = "Open" });
            this.toolStrip.Items.Add(new ToolStripButton("保存", null, (sender, e) => this.OnSaveClick()) { Name = "Save" });
            this.toolStrip.Items.Add(new ToolStripButton("预览", null, (sender, e) => this.OnPreviewClick()) { Name = "Preview" });

            this.Controls.Add(this.split);
            this.Controls.Add(this.toolStrip);
        }

        /// <summary>
        /// Raised by the toolbar's Open button.
        /// </summary>
        public event EventHandler OpenReport;

        /// <summary>
        /// Raised by the toolbar's Save button.
        /// </summary>
        public event EventHandler SaveReport;

        /// <summary>
        /// Raised by Preview, after BeforeDoAction, for a handler to load the report's records.
        /// </summary>
        public event _IGRDesignerEvents_RequestDataEventHandler RequestData;

        /// <summary>
        /// Raised before an action runs (Preview raises it with 203).
        /// </summary>
        public event _IGRDesignerEvents_BeforeDoActionEventHandler BeforeDoAction;

        /// <summary>
        /// Saved state of the ActiveX control; kept but not used (null is fine).
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AxHost.State OcxState { get; set; }

        /// <summary>
        /// The report being designed.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GridppReport Report { get; set; }

        /// <summary>
        /// Set to true before each event is raised; a handler sets it to false to take the
        /// action over, so the designer skips its own part (for Save: keeping the text).
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DefaultAction { get; set; }

        /// <summary>
        /// Whether the layout text was edited since the last Reload or Save.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Dirty { get; set; }

        /// <summary>
        /// Part of ISupportInitialize; nothing to do.
        /// </summary>
        public void BeginInit()
        {
        }

        /// <summary>
        /// Part of ISupportInitialize; nothing to do.
        /// </summary>
        public void EndInit()
        {
        }

        /// <summary>
        /// Shows the report's layout text for editing and clears Dirty.
        /// </summary>
        public void Reload()
        {
            this.reloading = true;
            try
            {
                this.layoutText.Text = this.Report == null ? "" : this.Report.SaveToStr();
                this.layoutText.Select(0, 0);
            }
            finally
            {
                this.reloading = false;
            }
            this.Dirty = false;
        }

        /// <summary>
        /// Writes the edited layout text back into the report (LoadFromStr).
        /// </summary>
        public void Post()
        {
            if (this.Report != null)
            {
                this.Report.LoadFromStr(this.layoutText.Text);
            }
        }

        private void LayoutText_TextChanged(object sender, EventArgs e)
        {
            if (!this.reloading)
            {
                this.Dirty = true;
            }
        }

        private void OnOpenClick()
        {
            this.DefaultAction = true;
            EventHandler handler = this.OpenReport;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void OnSaveClick()
        {
            this.DefaultAction = true;
            EventHandler handler = this.SaveReport;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
            if (this.DefaultAction)
            {
                this.Post();
            }
            this.Dirty = false;
        }

        /// <summary>
        /// Posts the text, raises BeforeDoAction (203) and RequestData, and shows the records a
        /// handler loaded in the grid under the text (the grid is hidden when none were).
        /// </summary>
        private void OnPreviewClick()
        {
            if (this.Report == null)
            {
                return;
            }
            this.Post();

            this.DefaultAction = true;
            _IGRDesignerEvents_BeforeDoActionEventHandler before = this.BeforeDoAction;
            if (before != null)
            {
                before(this, new _IGRDesignerEvents_BeforeDoActionEvent(ActionPreview));
            }

            this.DefaultAction = true;
            _IGRDesignerEvents_RequestDataEventHandler request = this.RequestData;
            if (request != null)
            {
                request(this, new _IGRDesignerEvents_RequestDataEvent(this.Report));
            }

            GridppReportClass data = this.Report as GridppReportClass;
            if (data != null && data.DataLoaded)
            {
                AxGRPrintViewer.FillGrid(this.grid, data);
                this.split.Panel2Collapsed = false;
            }
            else
            {
                this.split.Panel2Collapsed = true;
            }
        }
    }

    /// <summary>
    /// Handler of AxGRDesigner.RequestData.
    /// </summary>
    public delegate void _IGRDesignerEvents_RequestDataEventHandler(object sender, _IGRDesignerEvents_RequestDataEvent e);

    /// <summary>
    /// Handler of AxGRDesigner.BeforeDoAction.
    /// </summary>
    public delegate void _IGRDesignerEvents_BeforeDoActionEventHandler(object sender, _IGRDesignerEvents_BeforeDoActionEvent e);

    /// <summary>
    /// Arguments of RequestData: the report whose records are wanted.
    /// </summary>
    public class _IGRDesignerEvents_RequestDataEvent
    {
        /// <summary>
        /// The report to load the records into.
        /// </summary>
        public GridppReport report;

        /// <summary>
        /// Arguments for the given report.
        /// </summary>
        public _IGRDesignerEvents_RequestDataEvent(GridppReport report)
        {
            this.report = report;
        }
    }

    /// <summary>
    /// Arguments of BeforeDoAction: the action's code (203 preview, 302 save, 310 save as).
    /// </summary>
    public class _IGRDesignerEvents_BeforeDoActionEvent
    {
        /// <summary>
        /// The action's code.
        /// </summary>
        public int action;

        /// <summary>
        /// Arguments for the given action code.
        /// </summary>
        public _IGRDesignerEvents_BeforeDoActionEvent(int action)
        {
            this.action = action;
        }
    }
}
