// Stand-in for the PdfiumViewer library (not served here): the members CNISClient's report preview calls,
// handed on to Docnet.Core (PDFium). This file: the viewer control.
using System.Windows.Forms;

namespace PdfiumViewer
{
    /// <summary>
    /// A control that shows a PDF document's pages, scrolled vertically, through its <see cref="Renderer"/>.
    /// </summary>
    /// <remarks>
    /// This stand-in has neither a bookmark pane nor a toolbar: <see cref="ShowBookmarks"/> and
    /// <see cref="ShowToolbar"/> are kept but change nothing shown.
    /// </remarks>
    public class PdfViewer : UserControl
    {
        private readonly PdfRenderer renderer;

        /// <summary>
        /// Creates an empty viewer.
        /// </summary>
        public PdfViewer()
        {
            renderer = new PdfRenderer();
            renderer.Dock = DockStyle.Fill;
            Controls.Add( renderer );
        }

        /// <summary>
        /// Whether a bookmark pane is wanted; this stand-in shows none either way.
        /// </summary>
        public bool ShowBookmarks { get; set; }

        /// <summary>
        /// Whether a toolbar is wanted; this stand-in shows none either way.
        /// </summary>
        public bool ShowToolbar { get; set; }

        /// <summary>
        /// What the renderer's zoom of 1.0 fits into the view; <see cref="PdfViewerZoomMode.FitWidth"/> at first.
        /// </summary>
        public PdfViewerZoomMode ZoomMode
        {
            get { return renderer.ZoomMode; }
            set { renderer.ZoomMode = value; }
        }

        /// <summary>
        /// The document shown, or null. Setting it shows the new document from its first page; the
        /// viewer does not dispose documents, old or new.
        /// </summary>
        public PdfDocument Document
        {
            get { return renderer.Document; }
            set { renderer.Load( value ); }
        }

        /// <summary>
        /// The control that draws the pages, with the zoom and the current page.
        /// </summary>
        public PdfRenderer Renderer
        {
            get { return renderer; }
        }
    }
}
