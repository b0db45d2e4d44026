// Stand-in for the Grid++Report 6 COM engine (Windows only): the detail grid and its record set, as the design form reads them.

namespace gregn6Lib
{
    /// <summary>
    /// The report's detail grid. A report has one when its layout has any Detail.* line.
    /// </summary>
    public class GRDetailGrid
    {
        internal GRDetailGrid()
        {
            this.Recordset = new GRRecordset();
        }

        /// <summary>
        /// Where the detail grid's records come from.
        /// </summary>
        public GRRecordset Recordset { get; private set; }
    }

    /// <summary>
    /// The query and XML table name of the detail grid's records (layout lines Detail.QuerySQL
    /// and Detail.XmlTableName).
    /// </summary>
    public class GRRecordset
    {
        private string querySQL = "";
        private string xmlTableName = "";

        internal GRRecordset()
        {
        }

        /// <summary>
        /// SQL that selects the detail records; null is stored as "".
        /// </summary>
        public string QuerySQL
        {
            get { return this.querySQL; }
            set { this.querySQL = value ?? ""; }
        }

        /// <summary>
        /// Name of the records' element in the data XML; null is stored as "".
        /// </summary>
        public string XmlTableName
        {
            get { return this.xmlTableName; }
            set { this.xmlTableName = value ?? ""; }
        }
    }
}
