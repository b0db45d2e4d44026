// Stand-in for the Grid++Report 6 COM engine (Windows only): the enumerations CNISClient's report forms use.

namespace gregn6Lib
{
    /// <summary>
    /// Controls of the print viewer's toolbar. CustomUI maps a button name to a value by adding the
    /// "grtct" prefix, so the names after the prefix are the names the web application may send.
    /// </summary>
    public enum GRToolControlType
    {
        /// <summary>Print, with the print dialog.</summary>
        grtctPrint = 1,

        /// <summary>Page setup dialog.</summary>
        grtctPageSetup = 2,

        /// <summary>Export menu (one item per export type).</summary>
        grtctExport = 3,

        /// <summary>Go to the first page.</summary>
        grtctFirstPage = 4,

        /// <summary>Go to the previous page.</summary>
        grtctPriorPage = 5,

        /// <summary>Go to the next page.</summary>
        grtctNextPage = 6,

        /// <summary>Go to the last page.</summary>
        grtctLastPage = 7,

        /// <summary>Larger text.</summary>
        grtctZoomIn = 8,

        /// <summary>Smaller text.</summary>
        grtctZoomOut = 9,

        /// <summary>Show the report again.</summary>
        grtctRefresh = 10,

        /// <summary>Text search box and button.</summary>
        grtctFind = 11,

        /// <summary>Close button; raises the viewer's CloseButtonClick.</summary>
        grtctClose = 12
    }

    /// <summary>
    /// File types of ExportDirect and PrepareExport.
    /// </summary>
    public enum GRExportType
    {
        /// <summary>Excel file (written as an HTML table, which Excel opens).</summary>
        gretXLS = 1,

        /// <summary>Rich text file with a table.</summary>
        gretRTF = 2,

        /// <summary>PDF file.</summary>
        gretPDF = 3,

        /// <summary>HTML file.</summary>
        gretHTM = 4,

        /// <summary>Comma-separated values.</summary>
        gretCSV = 5,

        /// <summary>Tab-separated text.</summary>
        gretTXT = 6,

        /// <summary>Image file; options in IGRE2IMGOption.</summary>
        gretIMG = 7
    }

    /// <summary>
    /// Image formats of an image export.
    /// </summary>
    public enum GRExportImageType
    {
        /// <summary>BMP image.</summary>
        greitBMP = 1,

        /// <summary>PNG image.</summary>
        greitPNG = 2,

        /// <summary>JPEG image.</summary>
        greitJPEG = 3,

        /// <summary>GIF image.</summary>
        greitGIF = 4,

        /// <summary>TIFF image.</summary>
        greitTIFF = 5
    }
}
