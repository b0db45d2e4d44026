// Stand-in for the PdfiumViewer library (not served here): the members CNISClient's report preview calls,
// handed on to Docnet.Core (PDFium). This file: where a printed page is placed on the sheet.
namespace PdfiumViewer
{
    /// <summary>
    /// Where <see cref="PdfPrintDocument"/> fits each page on the sheet.
    /// </summary>
    public enum PdfPrintMode
    {
        /// <summary>
        /// The page is scaled to fit inside the margins (<see cref="System.Drawing.Printing.PrintPageEventArgs.MarginBounds"/>),
        /// rendered at the printer's resolution.
        /// </summary>
        AdjustDpi,

        /// <summary>
        /// The page is scaled to fit the whole sheet (<see cref="System.Drawing.Printing.PrintPageEventArgs.PageBounds"/>),
        /// ignoring the margins; the printer's unprintable edge cuts what falls on it.
        /// </summary>
        CutMargin
    }
}
