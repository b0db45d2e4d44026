// Stand-in for the Grid++Report 6 COM engine (Windows only): the report object and the members CNISClient's report forms call.

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace gregn6Lib
{
    /// <summary>
    /// A report: its layout (title, queries, parameters) and the records loaded into it.
    /// </summary>
    /// <remarks>
    /// The layout is text of the stand-in's own, one Key=Value per line: Title, QuerySQL,
    /// XmlTableName, Detail.QuerySQL, Detail.XmlTableName and Parameter.&lt;Name&gt;. In a value, "\n",
    /// "\r" and "\\" stand for a line feed, a carriage return and a backslash.
    /// </remarks>
    public interface IGridppReport
    {
        /// <summary>
        /// The report's title, shown above the records and used for export file names.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Language of the viewer's toolbar: 1033 gives English, any other value Chinese.
        /// </summary>
        int Language { get; set; }

        /// <summary>
        /// SQL that selects the report's master records.
        /// </summary>
        string QuerySQL { get; set; }

        /// <summary>
        /// Name of the master records' element in the data XML.
        /// </summary>
        string XmlTableName { get; set; }

        /// <summary>
        /// The detail grid, or null when the layout has no Detail.* line.
        /// </summary>
        GRDetailGrid DetailGrid { get; }

        /// <summary>
        /// The report's parameters, in layout order.
        /// </summary>
        IEnumerable<GRParameter> Parameters { get; }

        /// <summary>
        /// The parameter with the given name (ignoring case). A name the layout lacks is added
        /// with an empty value.
        /// </summary>
        GRParameter ParameterByName(string name);

        /// <summary>
        /// Replaces the layout with the given text and drops any loaded records.
        /// </summary>
        void LoadFromStr(string layout);

        /// <summary>
        /// Replaces the layout with the given UTF-8 bytes (a byte[]) of layout text.
        /// </summary>
        void LoadFromVariant(object data);

        /// <summary>
        /// The layout as text, in the format LoadFromStr reads.
        /// </summary>
        string SaveToStr();

        /// <summary>
        /// Loads records: each child element of the root is a record and its child elements
        /// are the fields. Columns are in order of first appearance.
        /// </summary>
        /// <returns>false when the text is not XML; the report then has no records</returns>
        bool LoadDataFromXML(string xml);

        /// <summary>
        /// Whether records were loaded since the layout was last loaded.
        /// </summary>
        bool DataLoaded { get; }

        /// <summary>
        /// The print settings that Print uses.
        /// </summary>
        GRPrinter Printer { get; }

        /// <summary>
        /// Prints the title and the records on the chosen printer (the default one unless the
        /// dialog changes it).
        /// </summary>
        /// <param name="showPrintDialog">whether to show the print dialog first; Cancel prints nothing</param>
        void Print(bool showPrintDialog);

        /// <summary>
        /// Writes the title and the records to a file of the given type.
        /// </summary>
        /// <param name="exportType">file type</param>
        /// <param name="fileName">file to write; with the dialog, the suggested name</param>
        /// <param name="showOptionDialog">whether to let the user choose the file first; Cancel writes nothing</param>
        /// <param name="openFile">whether to open the written file with its program</param>
        void ExportDirect(GRExportType exportType, string fileName, bool showOptionDialog, bool openFile);

        /// <summary>
        /// Starts an export whose options are set before Export. Only gretIMG is supported; it
        /// returns an IGRE2IMGOption.
        /// </summary>
        object PrepareExport(GRExportType exportType);

        /// <summary>
        /// Runs the export that PrepareExport started.
        /// </summary>
        /// <param name="showOptionDialog">whether to show the options dialog, unless ShowOptionDlg already did</param>
        void Export(bool showOptionDialog);

        /// <summary>
        /// Ends the export that PrepareExport started.
        /// </summary>
        void UnprepareExport();

        /// <summary>
        /// Writes the layout text, and after a "[Data]" line the loaded data XML, to a file.
        /// </summary>
        void GenerateDocumentFile(string pathName);
    }

    /// <summary>
    /// The report type that the viewer and the designer hold.
    /// </summary>
    public interface GridppReport : IGridppReport
    {
    }

    /// <summary>
    /// The report object, created with new GridppReportClass().
    /// </summary>
    public class GridppReportClass : GridppReport
    {
        private const string KeyTitle = "Title";
        private const string KeyQuerySQL = "QuerySQL";
        private const string KeyXmlTableName = "XmlTableName";
        private const string KeyDetailQuerySQL = "Detail.QuerySQL";
        private const string KeyDetailXmlTableName = "Detail.XmlTableName";
        private const string KeyParameterPrefix = "Parameter.";

        private string title = "";
        private string querySQL = "";
        private string xmlTableName = "";
        private List<GRParameter> parameters = new List<GRParameter>();
        private GRE2IMGOption preparedImageExport;

        /// <summary>
        /// An empty report: no title, queries, parameters or records.
        /// </summary>
        public GridppReportClass()
        {
            this.Printer = new GRPrinter();
            this.DataColumns = new List<string>();
            this.DataRows = new List<string[]>();
        }

        /// <inheritdoc/>
        public string Title
        {
            get { return this.title; }
            set { this.title = value ?? ""; }
        }

        /// <inheritdoc/>
        public int Language { get; set; }

        /// <inheritdoc/>
        public string QuerySQL
        {
            get { return this.querySQL; }
            set { this.querySQL = value ?? ""; }
        }

        /// <inheritdoc/>
        public string XmlTableName
        {
            get { return this.xmlTableName; }
            set { this.xmlTableName = value ?? ""; }
        }

        /// <inheritdoc/>
        public GRDetailGrid DetailGrid { get; private set; }

        /// <inheritdoc/>
        public IEnumerable<GRParameter> Parameters
        {
            get { return this.parameters.AsReadOnly(); }
        }

        /// <inheritdoc/>
        public bool DataLoaded { get; private set; }

        /// <inheritdoc/>
        public GRPrinter Printer { get; private set; }

        /// <summary>
        /// Column names of the loaded records.
        /// </summary>
        internal List<string> DataColumns { get; private set; }

        /// <summary>
        /// The loaded records, one value per column ("" where a record lacks the field).
        /// </summary>
        internal List<string[]> DataRows { get; private set; }

        /// <summary>
        /// The data XML last loaded, for GenerateDocumentFile.
        /// </summary>
        internal string DataXml { get; private set; }

        /// <inheritdoc/>
        public GRParameter ParameterByName(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            GRParameter parameter = this.parameters.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
            if (parameter == null)
            {
                parameter = new GRParameter(name, "");
                this.parameters.Add(parameter);
            }
            return parameter;
        }

        /// <inheritdoc/>
        public void LoadFromStr(string layout)
        {
            this.title = "";
            this.querySQL = "";
            this.xmlTableName = "";
            this.DetailGrid = null;
            this.parameters = new List<GRParameter>();
            this.ClearData();

            using (StringReader reader = new StringReader(layout ?? ""))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    int equals = line.IndexOf('=');
                    if (equals <= 0)
                    {
                        // Blank lines and lines without a key are skipped.
                        continue;
                    }
                    string key = line.Substring(0, equals).Trim();
                    string value = Unescape(line.Substring(equals + 1));
                    this.ApplyLayoutLine(key, value);
                }
            }
        }

        /// <inheritdoc/>
        public void LoadFromVariant(object data)
        {
            byte[] bytes = data as byte[];
            if (bytes == null)
            {
                throw new ArgumentException("A byte[] of UTF-8 layout text is expected.", "data");
            }
            // GetString keeps a leading byte order mark, so it is removed here.
            this.LoadFromStr(new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF'));
        }

        /// <inheritdoc/>
        public string SaveToStr()
        {
            StringBuilder text = new StringBuilder();
            AppendLine(text, KeyTitle, this.title);
            AppendLine(text, KeyQuerySQL, this.querySQL);
            AppendLine(text, KeyXmlTableName, this.xmlTableName);
            if (this.DetailGrid != null)
            {
                AppendLine(text, KeyDetailQuerySQL, this.DetailGrid.Recordset.QuerySQL);
                AppendLine(text, KeyDetailXmlTableName, this.DetailGrid.Recordset.XmlTableName);
            }
            foreach (GRParameter parameter in this.parameters)
            {
                AppendLine(text, KeyParameterPrefix + parameter.Name, parameter.AsString);
            }
            return text.ToString();
        }

        /// <inheritdoc/>
        public bool LoadDataFromXML(string xml)
        {
            this.ClearData();
            XElement root;
            try
            {
                root = XDocument.Parse(xml ?? "").Root;
            }
            catch (XmlException)
            {
                return false;
            }

            List<Dictionary<string, string>> records = new List<Dictionary<string, string>>();
            foreach (XElement record in root.Elements())
            {
                Dictionary<string, string> fields = new Dictionary<string, string>();
                foreach (XElement field in record.Elements())
                {
                    string name = field.Name.LocalName;
                    if (!this.DataColumns.Contains(name))
                    {
                        this.DataColumns.Add(name);
                    }
                    fields[name] = field.Value;
                }
                records.Add(fields);
            }
            foreach (Dictionary<string, string> fields in records)
            {
                string value;
                this.DataRows.Add(this.DataColumns.Select(c => fields.TryGetValue(c, out value) ? value : "").ToArray());
            }
            this.DataXml = xml;
            this.DataLoaded = true;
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
            document.DocumentName = this.title;
            int nextRow = 0;
            PrintPageEventHandler printPage = (sender, e) =>
            {
                // Mono misplaces text drawn on a printer's Graphics, so each page is drawn on a
                // bitmap (twice the 96 dpi screen scale) and printed as an image. MarginBounds
                // is in hundredths of an inch.
                SizeF page = new SizeF(e.MarginBounds.Width * 0.96f, e.MarginBounds.Height * 0.96f);
                using (ReportPainter painter = new ReportPainter(this.title, this.DataColumns, this.DataRows))
                using (Bitmap image = painter.DrawPageImage(page, 0, 2, nextRow, out nextRow))
                {
                    e.Graphics.DrawImage(image, e.MarginBounds);
                }
                e.HasMorePages = nextRow < this.DataRows.Count;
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
            if (showOptionDialog)
            {
                fileName = ReportExporter.AskFileName(exportType, fileName);
                if (fileName == null)
                {
                    return;
                }
            }
            if (exportType == GRExportType.gretIMG)
            {
                ReportExporter.WriteImages(fileName, ReportExporter.ImageTypeOf(fileName), true, this.title, this.DataColumns, this.DataRows);
            }
            else
            {
                ReportExporter.Write(exportType, fileName, this.title, this.DataColumns, this.DataRows);
            }
            if (openFile)
            {
                ReportExporter.Open(fileName);
            }
        }

        /// <inheritdoc/>
        public object PrepareExport(GRExportType exportType)
        {
            if (exportType != GRExportType.gretIMG)
            {
                throw new NotSupportedException("The stand-in prepares image exports only.");
            }
            this.preparedImageExport = new GRE2IMGOption();
            this.preparedImageExport.FileName = this.title + ".png";
            return this.preparedImageExport;
        }

        /// <inheritdoc/>
        public void Export(bool showOptionDialog)
        {
            GRE2IMGOption option = this.preparedImageExport;
            if (option == null)
            {
                throw new InvalidOperationException("PrepareExport was not called.");
            }
            if (showOptionDialog && option.DialogAccepted == null)
            {
                option.ShowOptionDlg();
            }
            if (option.DialogAccepted == false)
            {
                return;
            }
            ReportExporter.WriteImages(option.FileName, option.ImageType, option.AllInOne, this.title, this.DataColumns, this.DataRows);
        }

        /// <inheritdoc/>
        public void UnprepareExport()
        {
            this.preparedImageExport = null;
        }

        /// <inheritdoc/>
        public void GenerateDocumentFile(string pathName)
        {
            StringBuilder text = new StringBuilder(this.SaveToStr());
            if (this.DataLoaded)
            {
                text.AppendLine("[Data]");
                text.AppendLine(this.DataXml);
            }
            File.WriteAllText(pathName, text.ToString(), new UTF8Encoding(false));
        }

        private void ApplyLayoutLine(string key, string value)
        {
            if (string.Equals(key, KeyTitle, StringComparison.OrdinalIgnoreCase))
            {
                this.title = value;
            }
            else if (string.Equals(key, KeyQuerySQL, StringComparison.OrdinalIgnoreCase))
            {
                this.querySQL = value;
            }
            else if (string.Equals(key, KeyXmlTableName, StringComparison.OrdinalIgnoreCase))
            {
                this.xmlTableName = value;
            }
            else if (string.Equals(key, KeyDetailQuerySQL, StringComparison.OrdinalIgnoreCase))
            {
                this.EnsureDetailGrid().Recordset.QuerySQL = value;
            }
            else if (string.Equals(key, KeyDetailXmlTableName, StringComparison.OrdinalIgnoreCase))
            {
                this.EnsureDetailGrid().Recordset.XmlTableName = value;
            }
            else if (key.StartsWith("Detail.", StringComparison.OrdinalIgnoreCase))
            {
                // Any Detail.* line gives the report a detail grid.
                this.EnsureDetailGrid();
            }
            else if (key.StartsWith(KeyParameterPrefix, StringComparison.OrdinalIgnoreCase) && key.Length > KeyParameterPrefix.Length)
            {
                this.ParameterByName(key.Substring(KeyParameterPrefix.Length)).AsString = value;
            }
            // Other keys are not part of the format and are skipped.
        }

        private GRDetailGrid EnsureDetailGrid()
        {
            if (this.DetailGrid == null)
            {
                this.DetailGrid = new GRDetailGrid();
            }
            return this.DetailGrid;
        }

        private void ClearData()
        {
            this.DataColumns.Clear();
            this.DataRows.Clear();
            this.DataXml = null;
            this.DataLoaded = false;
        }

        private static void AppendLine(StringBuilder text, string key, string value)
        {
            text.Append(key).Append('=').Append(Escape(value)).Append("\r\n");
        }

        private static string Escape(string value)
        {
            return value.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private static string Unescape(string value)
        {
            if (value.IndexOf('\\') < 0)
            {
                return value;
            }
            StringBuilder text = new StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if (c == '\\' && i + 1 < value.Length)
                {
                    char next = value[i + 1];
                    if (next == 'n' || next == 'r' || next == '\\')
                    {
                        text.Append(next == 'n' ? '\n' : next == 'r' ? '\r' : '\\');
                        i++;
                        continue;
                    }
                }
                text.Append(c);
            }
            return text.ToString();
        }
    }
}
