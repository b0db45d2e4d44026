// Stand-in for the PdfiumViewer library (not served here): the members CNISClient's report preview calls,
// handed on to Docnet.Core (PDFium). This file: the options of a PdfPrintDocument.
using System.Drawing.Printing;

namespace PdfiumViewer
{
    /// <summary>
    /// How <see cref="PdfPrintDocument"/> places and renders pages.
    /// </summary>
    public class PdfPrintSettings
    {
        /// <summary>
        /// Creates print settings.
        /// </summary>
        /// <param name="mode">Where each page is fitted on the sheet.</param>
        /// <param name="resolution">The resolution pages are rendered at; null takes the printer's
        /// resolution when it reports one in dots per inch, else 300 dpi.</param>
        public PdfPrintSettings( PdfPrintMode mode, PrinterResolution resolution )
        {
            Mode = mode;
            Resolution = resolution;
        }

        /// <summary>
        /// Where each page is fitted on the sheet.
        /// </summary>
        public PdfPrintMode Mode { get; private set; }

        /// <summary>
        /// The resolution pages are rendered at, or null for the printer's own.
        /// </summary>
        public PrinterResolution Resolution { get; private set; }
    }
}
