// Stand-in for the Grid++Report 6 COM engine (Windows only): the report object, its parts and enumerations.

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

namespace gregn6Lib
{
    /// <summary>
    /// A report's layout and loaded records. The layout is text of Key=Value lines (Title, QuerySQL, XmlTableName,
    /// Detail.QuerySQL, Detail.XmlTableName, Parameter.&lt;Name&gt;); "\n", "\r" and "\\" in a value are escapes.
    /// </summary>
    public interface IGridppReport
    {
        /// <summary>The title, shown above the records.</summary>
        string Title { get; set; }

        /// <summary>The viewer toolbar's language: 1033 English, else Chinese.</summary>
        int Language { get; set; }

        /// <summary>SQL that selects the master records.</summary>
        string QuerySQL { get; set; }

        /// <summary>Name of the master records' element in the data XML.</summary>
        string XmlTableName { get; set; }

        /// <summary>The detail grid, or null when the layout has no Detail.* line.</summary>
        GRDetailGrid DetailGrid { get; }

        /// <summary>The parameters, in layout order.</summary>
        IEnumerable<GRParameter> Parameters { get; }

        /// <summary>The parameter of the name (ignoring case), added empty if missing.</summary>
        GRParameter ParameterByName(string name);

        /// <summary>Replaces the layout and drops the loaded records.</summary>
        void LoadFromStr(string layout);

        /// <summary>Replaces the layout with UTF-8 bytes (a byte[]) of layout text.</summary>
        void LoadFromVariant(object data);

        /// <summary>The layout text.</summary>
        string SaveToStr();

        /// <summary>Loads records (each child of the root a record, its children the fields); false for non-XML.</summary>
        bool LoadDataFromXML(string xml);

        /// <summary>Whether records were loaded since the layout.</summary>
        bool DataLoaded { get; }

        /// <summary>The print settings that Print uses.</summary>
        GRPrinter Printer { get; }

        /// <summary>Prints the title and records, after the print dialog when asked.</summary>
        void Print(bool showPrintDialog);

        /// <summary>Writes the title and records to a file, after a file dialog when asked; opens it when asked.</summary>
        void ExportDirect(GRExportType exportType, string fileName, bool showOptionDialog, bool openFile);

        /// <summary>Starts an image export (gretIMG only), returning its IGRE2IMGOption.</summary>
        object PrepareExport(GRExportType exportType);

        /// <summary>Runs the prepared export, after the options dialog when asked and not yet shown.</summary>
        void Export(bool showOptionDialog);

        /// <summary>Ends the prepared export.</summary>
        void UnprepareExport();

        /// <summary>Writes the layout text and, after a "[Data]" line, the data XML to a file.</summary>
        void GenerateDocumentFile(string pathName);
    }

    /// <summary>Handler of RuntimeError: the error's number and text.</summary>
    public delegate void _IGridppReportEvents_RuntimeErrorEventHandler(int ErrorID, string ErrorMsg);

    /// <summary>The report type that the viewer and the designer hold.</summary>
    public interface GridppReport : IGridppReport
    {
        /// <summary>Raised when data cannot be loaded.</summary>
        event _IGridppReportEvents_RuntimeErrorEventHandler RuntimeError;
    }

    /// <summary>The report object.</summary>
    public class GridppReportClass : GridppReport
    {
        // The loaded records' column names, in order of first appearance, and records ("" for a missing field).
        internal readonly List<string> Columns = new List<string>();
        internal readonly List<string[]> Rows = new List<string[]>();

        private List<GRParameter> parameters = new List<GRParameter>();
        private string title = "", dataXml;
        private GRE2IMGOption imageOption;

        /// <inheritdoc/>
        public string Title { get => this.title; set => this.title = value ?? ""; }

        /// <inheritdoc/>
        public int Language { get; set; }

        /// <inheritdoc/>
        public string QuerySQL { get; set; } = "";

        /// <inheritdoc/>
        public string XmlTableName { get; set; } = "";

        /// <inheritdoc/>
        public GRDetailGrid DetailGrid { get; private set; }

        /// <inheritdoc/>
        public IEnumerable<GRParameter> Parameters => this.parameters.AsReadOnly();

        /// <inheritdoc/>
        public bool DataLoaded => this.dataXml != null;

        /// <inheritdoc/>
        public GRPrinter Printer { get; } = new GRPrinter();

        /// <inheritdoc/>
        public GRParameter ParameterByName(string name)
        {
            GRParameter parameter = this.parameters.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
            if (parameter == null)
            {
                this.parameters.Add(parameter = new GRParameter { Name = name });
            }
            return parameter;
        }

        /// <inheritdoc/>
        public void LoadFromStr(string layout)
        {
            this.Title = this.QuerySQL = this.XmlTableName = "";
            this.DetailGrid = null;
            this.parameters = new List<GRParameter>();
            this.Columns.Clear();
            this.Rows.Clear();
            this.dataXml = null;
            foreach (string line in (layout ?? "").Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None))
            {
                int equals = line.IndexOf('=');
                string key = equals > 0 ? line.Substring(0, equals).Trim().ToLowerInvariant() : "";
                string value = Regex.Replace(line.Substring(equals + 1), @"\\([\\nr])", m => m.Value == @"\n" ? "\n" : m.Value == @"\r" ? "\r" : @"\");
                if (key.StartsWith("detail."))
                {
                    // Any Detail.* line gives the report a detail grid.
                    this.DetailGrid = this.DetailGrid ?? new GRDetailGrid();
                }
                switch (key)
                {
                    case "title": this.Title = value; break;
                    case "querysql": this.QuerySQL = value; break;
                    case "xmltablename": this.XmlTableName = value; break;
                    case "detail.querysql": this.DetailGrid.Recordset.QuerySQL = value; break;
                    case "detail.xmltablename": this.DetailGrid.Recordset.XmlTableName = value; break;
                    default:
                        if (key.StartsWith("parameter.") && key.Length > 10)
                        {
                            this.ParameterByName(line.Substring(0, equals).Trim().Substring(10)).AsString = value;
                        }
                        break;
                }
            }
        }

        /// <inheritdoc/>
        public void LoadFromVariant(object data) => this.LoadFromStr(Encoding.UTF8.GetString((byte[])data).TrimStart('\uFEFF'));

        /// <inheritdoc/>
        public string SaveToStr()
        {
            var lines = new List<string> { "Title", this.Title, "QuerySQL", this.QuerySQL, "XmlTableName", this.XmlTableName };
            if (this.DetailGrid != null)
            {
                lines.AddRange(new[] { "Detail.QuerySQL", this.DetailGrid.Recordset.QuerySQL, "Detail.XmlTableName", this.DetailGrid.Recordset.XmlTableName });
            }
            lines.AddRange(this.parameters.SelectMany(p => new[] { "Parameter." + p.Name, p.AsString }));
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < lines.Count; i += 2)
            {
                text.Append(lines[i]).Append('=').Append((lines[i + 1] ?? "").Replace(@"\", @"\\").Replace("\r", @"\r").Replace("\n", @"\n")).Append("\r\n");
            }
            return text.ToString();
        }

        /// <inheritdoc/>
        public event _IGridppReportEvents_RuntimeErrorEventHandler RuntimeError;

        /// <inheritdoc/>
        public bool LoadDataFromXML(string xml)
        {
            this.Columns.Clear();
            this.Rows.Clear();
            this.dataXml = null;
            List<XElement> records;
            try
            {
                records = XDocument.Parse(xml ?? "").Root.Elements().ToList();
            }
            catch (XmlException e)
            {
                this.RuntimeError?.Invoke(1, e.Message);
                return false;
            }
            this.Columns.AddRange(records.SelectMany(r => r.Elements()).Select(f => f.Name.LocalName).Distinct());
            this.Rows.AddRange(records.Select(r => this.Columns.Select(c => r.Elements().LastOrDefault(f => f.Name.LocalName == c)?.Value ?? "").ToArray()));
            this.dataXml = xml;
            return true;
        }

        /// <inheritdoc/>
        public void Print(bool showPrintDialog)
        {
            if (showPrintDialog && !this.Printer.PrintDialog())
            {
                return;
            }
            PrintDocument document = this.Printer.Document;
            document.DocumentName = this.Title;
            int next = 0;
            PrintPageEventHandler printPage = (sender, e) =>
            {
                // Mono misplaces text drawn straight on a printer's Graphics, so each page is drawn
                // on a bitmap (twice the 96 dpi scale; MarginBounds is in 1/100 inch) and printed as an image.
                using (Bitmap page = ReportOutput.DrawPage(this, e.MarginBounds.Width * 0.96f, e.MarginBounds.Height * 0.96f, 0, 2, ref next))
                {
                    e.Graphics.DrawImage(page, e.MarginBounds);
                }
                e.HasMorePages = next < this.Rows.Count;
            };
            document.PrintPage += printPage;
            try
            {
                document.Print();
            }
            finally
            {
                document.PrintPage -= printPage;
            }
        }

        /// <inheritdoc/>
        public void ExportDirect(GRExportType exportType, string fileName, bool showOptionDialog, bool openFile)
        {
            fileName = showOptionDialog ? ReportOutput.AskFileName(fileName, ReportOutput.Extension(exportType)) : fileName;
            if (fileName != null)
            {
                ReportOutput.Write(this, exportType, fileName);
                if (openFile)
                {
                    ReportOutput.Open(fileName);
                }
            }
        }

        /// <inheritdoc/>
        public object PrepareExport(GRExportType exportType)
        {
            if (exportType != GRExportType.gretIMG)
            {
                throw new NotSupportedException("The stand-in prepares image exports only.");
            }
            return this.imageOption = new GRE2IMGOption { FileName = this.Title + ".png" };
        }

        /// <inheritdoc/>
        public void Export(bool showOptionDialog)
        {
            if (showOptionDialog && this.imageOption.Accepted == null)
            {
                this.imageOption.ShowOptionDlg();
            }
            if (this.imageOption.Accepted != false)
            {
                ReportOutput.Write(this, GRExportType.gretIMG, this.imageOption.FileName);
            }
        }

        /// <inheritdoc/>
        public void UnprepareExport() => this.imageOption = null;

        /// <inheritdoc/>
        public void GenerateDocumentFile(string pathName) => File.WriteAllText(pathName, this.SaveToStr() + (this.DataLoaded ? "[Data]\r\n" + this.dataXml + "\r\n" : ""));
    }

    /// <summary>A report parameter.</summary>
    public class GRParameter
    {
        /// <summary>The parameter's name.</summary>
        public string Name { get; internal set; }

        /// <summary>The parameter's value (AsString).</summary>
        public object Value => this.AsString;

        /// <summary>The parameter's value as text.</summary>
        public string AsString { get; set; } = "";
    }

    /// <summary>The report's detail grid.</summary>
    public class GRDetailGrid
    {
        /// <summary>Where the detail records come from.</summary>
        public GRRecordset Recordset { get; } = new GRRecordset();
    }

    /// <summary>The detail records' source.</summary>
    public class GRRecordset
    {
        /// <summary>SQL that selects the detail records.</summary>
        public string QuerySQL { get; set; } = "";

        /// <summary>Name of the detail records' element in the data XML.</summary>
        public string XmlTableName { get; set; } = "";
    }

    /// <summary>The print settings that the dialogs edit and Print uses.</summary>
    public class GRPrinter
    {
        internal PrintDocument Document { get; } = new PrintDocument();

        /// <summary>Shows the page setup dialog; true on OK.</summary>
        public bool PageSetupDialog()
        {
            using (PageSetupDialog dialog = new PageSetupDialog { Document = this.Document })
            {
                return dialog.ShowDialog() == DialogResult.OK;
            }
        }

        /// <summary>Shows the printer choice dialog; true on OK.</summary>
        public bool PrinterSetupDialog() => this.PrintDialog();

        /// <summary>Shows the print dialog; true on OK.</summary>
        public bool PrintDialog()
        {
            using (PrintDialog dialog = new PrintDialog { Document = this.Document, UseEXDialog = true })
            {
                return dialog.ShowDialog() == DialogResult.OK;
            }
        }
    }

    /// <summary>Options of an image export, from PrepareExport(GRExportType.gretIMG).</summary>
    public interface IGRE2IMGOption
    {
        /// <summary>The image file to write.</summary>
        string FileName { get; set; }

        /// <summary>The image format.</summary>
        GRExportImageType ImageType { get; set; }

        /// <summary>Whether to write one image; the stand-in always does.</summary>
        bool AllInOne { get; set; }

        /// <summary>Lets the user choose FileName; true on OK (on Cancel Export writes nothing).</summary>
        bool ShowOptionDlg();
    }

    internal class GRE2IMGOption : IGRE2IMGOption
    {
        public string FileName { get; set; }

        public GRExportImageType ImageType { get; set; } = GRExportImageType.greitPNG;

        public bool AllInOne { get; set; } = true;

        // The answer of ShowOptionDlg; null when not shown.
        internal bool? Accepted { get; private set; }

        public bool ShowOptionDlg()
        {
            string fileName = ReportOutput.AskFileName(this.FileName, Path.GetExtension(this.FileName));
            this.FileName = fileName ?? this.FileName;
            return (this.Accepted = fileName != null).Value;
        }
    }

    /// <summary>Controls of the viewer's toolbar.</summary>
    public enum GRToolControlType
    {
        /// <summary>Print, with the print dialog.</summary>
        grtctPrint = 1,

        /// <summary>Page setup dialog.</summary>
        grtctPageSetup = 2,

        /// <summary>Export menu.</summary>
        grtctExport = 3,

        /// <summary>Show the report again.</summary>
        grtctRefresh = 10,

        /// <summary>Text box and button selecting the first cell containing the text.</summary>
        grtctFind = 11,

        /// <summary>Close button; raises CloseButtonClick.</summary>
        grtctClose = 12
    }

    /// <summary>File types of ExportDirect and PrepareExport.</summary>
    public enum GRExportType
    {
        /// <summary>Excel file (an HTML table, which Excel opens).</summary>
        gretXLS = 1,

        /// <summary>Rich text file.</summary>
        gretRTF = 2,

        /// <summary>PDF file.</summary>
        gretPDF = 3,

        /// <summary>HTML file.</summary>
        gretHTM = 4,

        /// <summary>Comma-separated values.</summary>
        gretCSV = 5,

        /// <summary>Tab-separated text.</summary>
        gretTXT = 6,

        /// <summary>Image file.</summary>
        gretIMG = 7
    }

    /// <summary>Image formats of an image export; the stand-in writes PNG.</summary>
    public enum GRExportImageType
    {
        /// <summary>PNG image.</summary>
        greitPNG = 2
    }
}
