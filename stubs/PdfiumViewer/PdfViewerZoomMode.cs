// Stand-in for the PdfiumViewer library (not served here): the members CNISClient's report preview calls,
// handed on to Docnet.Core (PDFium). This file: how the viewer sizes pages at zoom 1.0.
namespace PdfiumViewer
{
    /// <summary>
    /// What a <see cref="PdfRenderer.Zoom"/> of 1.0 fits into the view; other zooms scale that size.
    /// </summary>
    public enum PdfViewerZoomMode
    {
        /// <summary>
        /// The widest page fills the view's width.
        /// </summary>
        FitWidth,

        /// <summary>
        /// The tallest page fills the view's height.
        /// </summary>
        FitHeight,

        /// <summary>
        /// The largest page fits the view both ways.
        /// </summary>
        FitBest
    }
}
