// Stand-in for the Grid++Report 6 COM engine (Windows only): the print viewer control, a plain WinForms control with the members CNISClient's forms call.

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using gregn6Lib;

namespace Axgregn6Lib
{
    /// <summary>
    /// Shows a report's title and records in a grid under a toolbar. The viewer creates its own
    /// report; Start shows it and Stop clears the view.
    /// </summary>
    public class AxGRPrintViewer : UserControl, ISupportInitialize
    {
        /// <summary>Language value that gives English toolbar text.</summary>
        private const int EnglishLanguage = 1033;

        private readonly ToolStrip toolStrip;
        private readonly Label titleLabel;
        private readonly DataGridView grid;
        private readonly HashSet<GRToolControlType> toolbarControls = new HashSet<GRToolControlType>
        {
            GRToolControlType.grtctPrint,
            GRToolControlType.grtctPageSetup,
            GRToolControlType.grtctExport,
            GRToolControlType.grtctFirstPage,
            GRToolControlType.grtctPriorPage,
            GRToolControlType.grtctNextPage,
            GRToolControlType.grtctLastPage,
            GRToolControlType.grtctZoomIn,
            GRToolControlType.grtctZoomOut,
            GRToolControlType.grtctRefresh
        };

        private GridppReport report = new GridppReportClass();

        /// <summary>The Find control's text box, made anew by each UpdateToolbar.</summary>
        private ToolStripTextBox findText;

        /// <summary>
        /// A viewer with its own empty report and the default toolbar.
        /// </summary>
        public AxGRPrintViewer()
        {
            this.grid = CreateGrid();
            this.titleLabel = new Label
            {
                Dock = DockStyle.Top,
                Height = 40,
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font(this.Font.FontFamily, 14f, FontStyle.Bold)
            };
            this.toolStrip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
            this.Controls.Add(this.grid);
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.toolStrip);
            this.UpdateToolbar();
        }

        /// <summary>
        /// Raised when the toolbar's Close button is clicked.
        /// </summary>
        public event EventHandler CloseButtonClick;

        /// <summary>
        /// Saved state of the ActiveX control; kept but not used (null is fine).
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AxHost.State OcxState { get; set; }

        /// <summary>
        /// The report the viewer shows.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GridppReport Report
        {
            get
            {
                return this.report;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                this.report = value;
            }
        }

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
        /// Shows the report: its title and its loaded records.
        /// </summary>
        public void Start()
        {
            this.Stop();
            this.titleLabel.Text = this.report.Title;
            GridppReportClass data = this.report as GridppReportClass;
            if (data != null)
            {
                FillGrid(this.grid, data);
            }
        }

        /// <summary>
        /// Clears the view.
        /// </summary>
        public void Stop()
        {
            this.titleLabel.Text = "";
            this.grid.Rows.Clear();
            this.grid.Columns.Clear();
        }

        /// <summary>
        /// Shows the toolbar in the report's Language.
        /// </summary>
        public void UpdateLanguage()
        {
            this.UpdateToolbar();
        }

        /// <summary>
        /// Adds a control to the toolbar; UpdateToolbar shows the change.
        /// </summary>
        public void AddToolbarControl(GRToolControlType controlType)
        {
            this.toolbarControls.Add(controlType);
        }

        /// <summary>
        /// Removes a control from the toolbar; UpdateToolbar shows the change.
        /// </summary>
        public void RemoveToolbarControl(GRToolControlType controlType)
        {
            this.toolbarControls.Remove(controlType);
        }

        /// <summary>
        /// Rebuilds the toolbar from its controls, in the order of GRToolControlType.
        /// </summary>
        public void UpdateToolbar()
        {
            bool english = this.report.Language == EnglishLanguage;
            string findValue = this.findText == null ? "" : this.findText.Text;
            List<ToolStripItem> oldItems = this.toolStrip.Items.Cast<ToolStripItem>().ToList();
            this.toolStrip.Items.Clear();
            foreach (ToolStripItem oldItem in oldItems)
            {
                oldItem.Dispose();
            }
            foreach (GRToolControlType controlType in Enum.GetValues(typeof(GRToolControlType)).Cast<GRToolControlType>())
            {
                if (!this.toolbarControls.Contains(controlType))
                {
                    continue;
                }
                if (controlType == GRToolControlType.grtctFind)
                {
                    // A new box each time: Mono does not show a hosted box that was added again.
                    this.findText = new ToolStripTextBox { Name = "findText", Text = findValue };
                    // Mono sizes an empty box to nothing unless the box has a least size.
                    this.findText.Control.MinimumSize = new Size(120, 0);
                    this.toolStrip.Items.Add(this.findText);
                }
                ToolStripItem item = controlType == GRToolControlType.grtctExport ? (ToolStripItem)this.CreateExportButton(english) : new ToolStripButton();
                item.Name = controlType.ToString();
                item.Text = TextOf(controlType, english);
                item.Tag = controlType;
                if (controlType != GRToolControlType.grtctExport)
                {
                    item.Click += this.ToolbarItem_Click;
                }
                this.toolStrip.Items.Add(item);
            }
        }

        /// <summary>
        /// A read-only grid for records, filling its parent.
        /// </summary>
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
            grid.CellPainting += Grid_CellPainting;
            return grid;
        }

        /// <summary>
        /// Shows a report's columns and records in a grid.
        /// </summary>
        internal static void FillGrid(DataGridView grid, GridppReportClass data)
        {
            grid.Rows.Clear();
            grid.Columns.Clear();
            foreach (string column in data.DataColumns)
            {
                grid.Columns.Add(column, column);
            }
            foreach (string[] row in data.DataRows)
            {
                grid.Rows.Add(row.Cast<object>().ToArray());
            }
        }

        /// <summary>
        /// Draws the text of cells and column headers: Mono's grid would show "a &amp; b" as "a_b"
        /// and draws no text after its font is made larger.
        /// </summary>
        private static void Grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.ColumnIndex < 0)
            {
                return;
            }
            e.Paint(e.CellBounds, DataGridViewPaintParts.All & ~DataGridViewPaintParts.ContentForeground);
            bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
            Rectangle bounds = new Rectangle(e.CellBounds.X + 2, e.CellBounds.Y, Math.Max(e.CellBounds.Width - 4, 0), e.CellBounds.Height);
            TextRenderer.DrawText(e.Graphics, Convert.ToString(e.FormattedValue), e.CellStyle.Font, bounds,
                selected ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor,
                TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
            e.Handled = true;
        }

        private ToolStripDropDownButton CreateExportButton(bool english)
        {
            ToolStripDropDownButton button = new ToolStripDropDownButton();
            AddExportItem(button, GRExportType.gretXLS, english ? "Excel file" : "Excel文件", ".xls");
            AddExportItem(button, GRExportType.gretRTF, english ? "RTF file" : "RTF文件", ".rtf");
            AddExportItem(button, GRExportType.gretPDF, english ? "PDF file" : "PDF文件", ".pdf");
            AddExportItem(button, GRExportType.gretHTM, english ? "HTML file" : "HTML文件", ".htm");
            AddExportItem(button, GRExportType.gretCSV, english ? "CSV file" : "CSV文件", ".csv");
            AddExportItem(button, GRExportType.gretTXT, english ? "Text file" : "文本文件", ".txt");
            AddExportItem(button, GRExportType.gretIMG, english ? "Image file" : "图像文件", ".png");
            return button;
        }

        private void AddExportItem(ToolStripDropDownButton button, GRExportType exportType, string text, string extension)
        {
            ToolStripItem item = button.DropDownItems.Add(text);
            item.Name = exportType.ToString();
            item.Click += (sender, e) =>
            {
                string title = this.report.Title.Trim().Length > 0 ? this.report.Title : "report";
                this.report.ExportDirect(exportType, title + extension, true, true);
            };
        }

        private void ToolbarItem_Click(object sender, EventArgs e)
        {
            switch ((GRToolControlType)((ToolStripItem)sender).Tag)
            {
                case GRToolControlType.grtctPrint:
                    this.report.Print(true);
                    break;
                case GRToolControlType.grtctPageSetup:
                    this.report.Printer.PageSetupDialog();
                    break;
                case GRToolControlType.grtctFirstPage:
                    this.ScrollTo(0);
                    break;
                case GRToolControlType.grtctPriorPage:
                    this.ScrollTo(this.CurrentRow() - this.grid.DisplayedRowCount(false));
                    break;
                case GRToolControlType.grtctNextPage:
                    this.ScrollTo(this.CurrentRow() + this.grid.DisplayedRowCount(false));
                    break;
                case GRToolControlType.grtctLastPage:
                    this.ScrollTo(this.grid.RowCount - 1);
                    break;
                case GRToolControlType.grtctZoomIn:
                    this.Zoom(1.2f);
                    break;
                case GRToolControlType.grtctZoomOut:
                    this.Zoom(1 / 1.2f);
                    break;
                case GRToolControlType.grtctRefresh:
                    this.Start();
                    break;
                case GRToolControlType.grtctFind:
                    this.FindNext(this.findText.Text);
                    break;
                case GRToolControlType.grtctClose:
                    EventHandler handler = this.CloseButtonClick;
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }
                    break;
            }
        }

        private int CurrentRow()
        {
            return this.grid.CurrentCell == null ? 0 : this.grid.CurrentCell.RowIndex;
        }

        /// <summary>
        /// Makes a record the current one, which scrolls it into view (Mono's grid does not
        /// scroll when FirstDisplayedScrollingRowIndex is set).
        /// </summary>
        private void ScrollTo(int row)
        {
            if (this.grid.RowCount > 0 && this.grid.ColumnCount > 0)
            {
                int column = this.grid.CurrentCell == null ? 0 : this.grid.CurrentCell.ColumnIndex;
                this.grid.CurrentCell = this.grid.Rows[Math.Max(0, Math.Min(row, this.grid.RowCount - 1))].Cells[column];
            }
        }

        private void Zoom(float factor)
        {
            Font current = this.grid.DefaultCellStyle.Font ?? this.grid.Font;
            Font font = new Font(current.FontFamily, Math.Max(6f, Math.Min(36f, current.Size * factor)));
            this.grid.DefaultCellStyle.Font = font;
            this.grid.ColumnHeadersDefaultCellStyle.Font = font;
            this.grid.AutoResizeColumnHeadersHeight();
            this.grid.AutoResizeRows();
            this.grid.AutoResizeColumns();
        }

        /// <summary>
        /// Selects the next cell after the current one whose text contains the given text
        /// (ignoring case), wrapping round to the first cell.
        /// </summary>
        private void FindNext(string text)
        {
            int columns = this.grid.ColumnCount;
            int cells = columns * this.grid.RowCount;
            if (string.IsNullOrEmpty(text) || cells == 0)
            {
                return;
            }
            DataGridViewCell current = this.grid.CurrentCell;
            int start = current == null ? -1 : current.RowIndex * columns + current.ColumnIndex;
            for (int i = 1; i <= cells; i++)
            {
                int index = (start + i) % cells;
                DataGridViewCell cell = this.grid.Rows[index / columns].Cells[index % columns];
                if (Convert.ToString(cell.Value).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    this.grid.CurrentCell = cell;
                    return;
                }
            }
            MessageBox.Show(this.report.Language == EnglishLanguage ? "Not found: " + text : "未找到：" + text);
        }

        private static string TextOf(GRToolControlType controlType, bool english)
        {
            switch (controlType)
            {
                case GRToolControlType.grtctPrint: return english ? "Print" : "打印";
                case GRToolControlType.grtctPageSetup: return english ? "Page Setup" : "页面设置";
                case GRToolControlType.grtctExport: return english ? "Export" : "导出";
                case GRToolControlType.grtctFirstPage: return english ? "First" : "首页";
                case GRToolControlType.grtctPriorPage: return english ? "Previous" : "上一页";
                case GRToolControlType.grtctNextPage: return english ? "Next" : "下一页";
                case GRToolControlType.grtctLastPage: return english ? "Last" : "末页";
                case GRToolControlType.grtctZoomIn: return english ? "Zoom In" : "放大";
                case GRToolControlType.grtctZoomOut: return english ? "Zoom Out" : "缩小";
                case GRToolControlType.grtctRefresh: return english ? "Refresh" : "刷新";
                case GRToolControlType.grtctFind: return english ? "Find" : "查找";
                default: return english ? "Close" : "关闭";
            }
        }
    }
}
