// Stand-in for the PdfiumViewer library (not served here): the members CNISClient's report preview calls,
// handed on to Docnet.Core (PDFium). This file: the loaded PDF document.
using Docnet.Core;
using Docnet.Core.Models;
using Docnet.Core.Readers;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace PdfiumViewer
{
    /// <summary>
    /// A PDF document opened with Docnet.Core: its page count, page sizes, page text and page images.
    /// </summary>
    /// <remarks>
    /// The file is read into memory once, so the file itself may be deleted or replaced after
    /// <see cref="Load"/>. All documents share Docnet's process-wide <see cref="DocLib.Instance"/>, which
    /// is never disposed. Docnet itself serialises every single PDFium call; this class also serialises
    /// its own sequences of calls (open, read, render, close) on one lock for all documents, so documents
    /// may be loaded and read on worker threads while others are drawn on the UI thread.
    /// </remarks>
    public class PdfDocument : IDisposable
    {
        /// <summary>
        /// Held around each sequence of Docnet calls, for all documents.
        /// </summary>
        private static readonly object Sync = new object();

        /// <summary>
        /// The file's bytes, from which readers at other scales are opened.
        /// </summary>
        private readonly byte[] bytes;

        /// <summary>
        /// The reader at 1 pixel per point, for page count, sizes and text.
        /// </summary>
        private IDocReader reader;

        /// <summary>
        /// The reader last used for rendering, and its scale in pixels per point.
        /// </summary>
        private IDocReader renderReader;
        private double renderScale;

        /// <summary>
        /// Each page's size in points (1/72 inch).
        /// </summary>
        private readonly SizeF[] pageSizes;

        private bool disposed;

        private PdfDocument( byte[] bytes )
        {
            this.bytes = bytes;
            lock ( Sync )
            {
                reader = DocLib.Instance.GetDocReader( bytes, new PageDimensions( 1.0 ) );
                try
                {
                    int count = reader.GetPageCount();
                    pageSizes = new SizeF[ count ];
                    for ( int i = 0; i < count; i++ )
                    {
                        using ( IPageReader page = reader.GetPageReader( i ) )
                        {
                            pageSizes[ i ] = new SizeF( page.GetPageWidth(), page.GetPageHeight() );
                        }
                    }
                }
                catch
                {
                    reader.Dispose();
                    throw;
                }
            }
        }

        /// <summary>
        /// Opens a PDF file.
        /// </summary>
        /// <param name="path">The file's path.</param>
        /// <returns>The opened document; dispose it when done.</returns>
        /// <exception cref="Docnet.Core.Exceptions.DocnetLoadDocumentException">The file is not a PDF PDFium can open.</exception>
        public static PdfDocument Load( string path )
        {
            return new PdfDocument( File.ReadAllBytes( path ) );
        }

        /// <summary>
        /// The number of pages.
        /// </summary>
        public int PageCount
        {
            get { return pageSizes.Length; }
        }

        /// <summary>
        /// The size of a page in points (1/72 inch).
        /// </summary>
        /// <param name="page">The 0-based page index.</param>
        internal SizeF GetPageSize( int page )
        {
            return pageSizes[ page ];
        }

        /// <summary>
        /// Returns the text of one page, its lines separated by "\r\n".
        /// </summary>
        /// <param name="page">The 0-based page index.</param>
        /// <returns>The page's text; empty for a page without text.</returns>
        public string GetPdfText( int page )
        {
            lock ( Sync )
            {
                CheckOpen( page );
                using ( IPageReader pageReader = reader.GetPageReader( page ) )
                {
                    return pageReader.GetText() ?? "";
                }
            }
        }

        /// <summary>
        /// Renders one page on white.
        /// </summary>
        /// <param name="page">The 0-based page index.</param>
        /// <param name="scale">Pixels per point: 1.0 renders at 72 dpi, 300 / 72.0 at 300 dpi.</param>
        /// <param name="forPrinting">True renders with PDFium's printing flag, false for the screen.</param>
        /// <returns>A new bitmap of the whole page; the caller disposes it.</returns>
        internal Bitmap Render( int page, double scale, bool forPrinting )
        {
            byte[] bgra;
            int width;
            int height;
            lock ( Sync )
            {
                CheckOpen( page );
                if ( renderReader == null || renderScale != scale )
                {
                    // A Docnet reader renders at the one scale it was opened with, so a new scale
                    // needs a new reader; the last one is kept for the next pages at the same scale.
                    if ( renderReader != null )
                    {
                        renderReader.Dispose();
                        renderReader = null;
                    }
                    renderReader = DocLib.Instance.GetDocReader( bytes, new PageDimensions( scale ) );
                    renderScale = scale;
                }
                using ( IPageReader pageReader = renderReader.GetPageReader( page ) )
                {
                    width = pageReader.GetPageWidth();
                    height = pageReader.GetPageHeight();
                    bgra = pageReader.GetImage( forPrinting ? RenderFlags.RenderAnnotations | RenderFlags.RenderForPrinting : RenderFlags.RenderAnnotations );
                }
            }

            // PDFium leaves the paper transparent: the BGRA pixels are laid over white.
            Bitmap bitmap = new Bitmap( Math.Max( width, 1 ), Math.Max( height, 1 ), PixelFormat.Format32bppArgb );
            if ( width > 0 && height > 0 && bgra != null && bgra.Length >= width * height * 4 )
            {
                using ( Bitmap image = new Bitmap( width, height, PixelFormat.Format32bppArgb ) )
                {
                    BitmapData data = image.LockBits( new Rectangle( 0, 0, width, height ), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb );
                    try
                    {
                        for ( int y = 0; y < height; y++ )
                        {
                            Marshal.Copy( bgra, y * width * 4, data.Scan0 + y * data.Stride, width * 4 );
                        }
                    }
                    finally
                    {
                        image.UnlockBits( data );
                    }
                    using ( Graphics g = Graphics.FromImage( bitmap ) )
                    {
                        g.Clear( Color.White );
                        g.DrawImage( image, new Rectangle( 0, 0, width, height ) );
                    }
                }
            }
            else
            {
                using ( Graphics g = Graphics.FromImage( bitmap ) )
                {
                    g.Clear( Color.White );
                }
            }
            return bitmap;
        }

        /// <summary>
        /// Throws if the document is closed or the page index is out of range.
        /// </summary>
        private void CheckOpen( int page )
        {
            if ( disposed )
            {
                throw new ObjectDisposedException( nameof( PdfDocument ) );
            }
            if ( page < 0 || page >= pageSizes.Length )
            {
                throw new ArgumentOutOfRangeException( nameof( page ), page, "The page index is outside 0.." + ( pageSizes.Length - 1 ) + "." );
            }
        }

        /// <summary>
        /// Closes the document's readers. Docnet's shared library stays open for other documents.
        /// </summary>
        public void Dispose()
        {
            lock ( Sync )
            {
                if ( disposed )
                {
                    return;
                }
                disposed = true;
                if ( renderReader != null )
                {
                    renderReader.Dispose();
                    renderReader = null;
                }
                reader.Dispose();
                reader = null;
            }
        }
    }
}
