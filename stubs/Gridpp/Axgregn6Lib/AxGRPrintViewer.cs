// Stand-in for the Grid++Report 6 COM engine (Windows only): the print viewer, a plain WinForms control.

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using gregn6Lib;

namespace Axgregn6Lib
{
    /// <summary>Shows a report's title and records in a grid under a toolbar.</summary>
    public class AxGRPrintViewer : UserControl, ISupportInitialize
    {
        private readonly ToolStrip toolStrip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
        private readonly Label titleLabel = new Label { Dock = DockStyle.Top, Height = 40, TextAlign = ContentAlignment.MiddleCenter, UseMnemonic = false };
        private readonly DataGridView grid = CreateGrid();
        private readonly HashSet<GRToolControlType> toolbarControls = new HashSet<GRToolControlType>(
            Enum.GetValues(typeof(GRToolControlType)).Cast<GRToolControlType>().Except(new[] { GRToolControlType.grtctFind, GRToolControlType.grtctClose }));

        private ToolStripTextBox findText;

        /// <summary>A viewer with its own empty report and a toolbar of all controls but Find and Close.</summary>
        public AxGRPrintViewer()
        {
            this.titleLabel.Font = new Font(this.Font.FontFamily, 14f, FontStyle.Bold);
            this.Controls.AddRange(new Control[] { this.grid, this.titleLabel, this.toolStrip });
            this.UpdateToolbar();
        }

        /// <summary>Raised by the toolbar's Close button.</summary>
        public event EventHandler CloseButtonClick;

        /// <summary>Saved state of the ActiveX control; not used (null is fine).</summary>
        public AxHost.State OcxState { get; set; }

        /// <summary>The report the viewer shows.</summary>
        public GridppReport Report { get; set; } = new GridppReportClass();

        /// <summary>Does nothing (ISupportInitialize).</summary>
        public void BeginInit()
        {
        }

        /// <summary>Does nothing (ISupportInitialize).</summary>
        public void EndInit()
        {
        }

        /// <summary>Shows the report's title and loaded records.</summary>
        public void Start()
        {
            this.titleLabel.Text = this.Report.Title;
            FillGrid(this.grid, this.Report as GridppReportClass);
        }

        /// <summary>Clears the view.</summary>
        public void Stop()
        {
            this.titleLabel.Text = "";
            FillGrid(this.grid, null);
        }

        /// <summary>Shows the toolbar in the report's Language.</summary>
        public void UpdateLanguage() => this.UpdateToolbar();

        /// <summary>Adds a control to the toolbar; UpdateToolbar shows it.</summary>
        public void AddToolbarControl(GRToolControlType controlType) => this.toolbarControls.Add(controlType);

        /// <summary>Removes a control from the toolbar; UpdateToolbar shows it.</summary>
        public void RemoveToolbarControl(GRToolControlType controlType) => this.toolbarControls.Remove(controlType);

        /// <summary>Rebuilds the toolbar from its controls, in the order of GRToolControlType.</summary>
        public void UpdateToolbar()
        {
            string[] texts = (this.Report.Language == 1033 ? "Print|Page Setup|Export|||||||Refresh|Find|Close"
                : "打印|页面设置|导出|||||||刷新|查找|关闭").Split('|');
            string find = this.findText?.Text;
            List<ToolStripItem> oldItems = this.toolStrip.Items.Cast<ToolStripItem>().ToList();
            this.toolStrip.Items.Clear();
            oldItems.ForEach(item => item.Dispose());
            foreach (GRToolControlType type in this.toolbarControls.OrderBy(t => t))
            {
                if (type == GRToolControlType.grtctFind)
                {
                    // A new box each time (Mono does not show a box added again) with a least width
                    // (Mono sizes an empty box to nothing).
                    this.findText = new ToolStripTextBox { Text = find };
                    this.findText.Control.MinimumSize = new Size(120, 0);
                    this.toolStrip.Items.Add(this.findText);
                }
                ToolStripItem item = type == GRToolControlType.grtctExport ? new ToolStripDropDownButton(texts[(int)type - 1])
                    : (ToolStripItem)new ToolStripButton(texts[(int)type - 1], null, (sender, e) => this.OnToolClick(type));
                foreach (GRExportType exportType in Enum.GetValues(typeof(GRExportType)))
                {
                    (item as ToolStripDropDownButton)?.DropDownItems.Add(exportType.ToString().Substring(4), null, (sender, e) =>
                        this.Report.ExportDirect(exportType, (this.Report.Title.Trim().Length > 0 ? this.Report.Title : "report") + ReportOutput.Extension(exportType), true, true));
                }
                item.Name = type.ToString();
                this.toolStrip.Items.Add(item);
            }
        }

        /// <summary>A read-only grid of records that fills its parent.</summary>
        internal static DataGridView CreateGrid()
        {
            DataGridView grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                BackgroundColor = SystemColors.Window,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells
            };
            if (Type.GetType("Mono.Runtime") != null)
            {
                // Mono's grid takes "&" as a mnemonic prefix ("a & b" shows as "a _b") unless doubled.
                grid.CellFormatting += (sender, e) => e.Value = Convert.ToString(e.Value).Replace("&", "&&");
            }
            return grid;
        }

        /// <summary>Shows a report's loaded records in a grid (none for null).</summary>
        internal static void FillGrid(DataGridView grid, GridppReportClass report)
        {
            grid.Columns.Clear();
            report?.Columns.ForEach(column => grid.Columns.Add(column, column));
            report?.Rows.ForEach(row => grid.Rows.Add(row));
        }

        private void OnToolClick(GRToolControlType type)
        {
            switch (type)
            {
                case GRToolControlType.grtctPrint:
                    this.Report.Print(true);
                    break;
                case GRToolControlType.grtctPageSetup:
                    this.Report.Printer.PageSetupDialog();
                    break;
                case GRToolControlType.grtctRefresh:
                    this.Start();
                    break;
                case GRToolControlType.grtctFind:
                    this.grid.CurrentCell = this.grid.Rows.Cast<DataGridViewRow>().SelectMany(r => r.Cells.Cast<DataGridViewCell>())
                        .FirstOrDefault(c => this.findText.Text.Length > 0 && Convert.ToString(c.Value).IndexOf(this.findText.Text, StringComparison.OrdinalIgnoreCase) >= 0);
                    break;
                case GRToolControlType.grtctClose:
                    this.CloseButtonClick?.Invoke(this, EventArgs.Empty);
                    break;
            }
        }
    }
}
