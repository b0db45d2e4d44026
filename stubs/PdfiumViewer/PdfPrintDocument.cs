// Stand-in for the PdfiumViewer library (not served here): the members CNISClient's report preview calls,
// handed on to Docnet.Core (PDFium). This file: printing chosen pages of a document.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;

namespace PdfiumViewer
{
    /// <summary>
    /// A print document that prints the given pages of a PDF document, in the given order, one per sheet,
    /// each scaled to fit the sheet's printable area and centred in it.
    /// </summary>
    /// <remarks>
    /// Each page is drawn first, then the subscribers of <see cref="PrintDocument.PrintPage"/> are called
    /// (they may draw over it), and then <see cref="PrintPageEventArgs.HasMorePages"/> is set by this class.
    /// Pages are rendered to bitmaps at the printer's resolution, so the printed output holds images, not
    /// text. With <see cref="PrintDocument.OriginAtMargins"/> the framework moves the drawing origin to the
    /// margins and the page is drawn from there; Mono ignores that setting, so under Mono the page is
    /// drawn at the margins' place on the sheet either way.
    /// </remarks>
    public class PdfPrintDocument : PrintDocument
    {
        /// <summary>
        /// The resolution pages are rendered at when neither the settings nor the printer give one.
        /// </summary>
        private const int DefaultDpi = 300;

        private readonly PdfDocument document;
        private readonly PdfPrintSettings settings;
        private readonly int[] pages;

        /// <summary>
        /// The index in <see cref="pages"/> of the page to print next.
        /// </summary>
        private int next;

        /// <summary>
        /// Creates a print document for some pages of a document.
        /// </summary>
        /// <param name="document">The document to print; it stays open until printing is done.</param>
        /// <param name="settings">Where pages are fitted and at which resolution; null is
        /// <see cref="PdfPrintMode.AdjustDpi"/> at the printer's resolution.</param>
        /// <param name="pages">The 1-based page numbers to print, in order; a number may repeat. Null
        /// prints every page.</param>
        /// <exception cref="ArgumentNullException"><paramref name="document"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="pages"/> is empty.</exception>
        /// <exception cref="ArgumentOutOfRangeException">A page number is outside 1..PageCount.</exception>
        public PdfPrintDocument( PdfDocument document, PdfPrintSettings settings, int[] pages )
        {
            if ( document == null )
            {
                throw new ArgumentNullException( nameof( document ) );
            }
            if ( pages == null )
            {
                pages = new int[ document.PageCount ];
                for ( int i = 0; i < pages.Length; i++ )
                {
                    pages[ i ] = i + 1;
                }
            }
            if ( pages.Length == 0 )
            {
                throw new ArgumentException( "At least one page must be given.", nameof( pages ) );
            }
            foreach ( int page in pages )
            {
                if ( page < 1 || page > document.PageCount )
                {
                    throw new ArgumentOutOfRangeException( nameof( pages ), page, "A page number is outside 1.." + document.PageCount + "." );
                }
            }
            this.document = document;
            this.settings = settings ?? new PdfPrintSettings( PdfPrintMode.AdjustDpi, null );
            this.pages = (int[])pages.Clone();
        }

        /// <summary>
        /// Starts again from the first given page, then raises <see cref="PrintDocument.BeginPrint"/>.
        /// </summary>
        protected override void OnBeginPrint( PrintEventArgs e )
        {
            next = 0;
            base.OnBeginPrint( e );
        }

        /// <summary>
        /// Draws the next given page, raises <see cref="PrintDocument.PrintPage"/>, and says whether
        /// more pages follow.
        /// </summary>
        protected override void OnPrintPage( PrintPageEventArgs e )
        {
            if ( next < pages.Length )
            {
                DrawPage( pages[ next ] - 1, e );
            }
            base.OnPrintPage( e );
            next++;
            e.HasMorePages = next < pages.Length;
        }

        /// <summary>
        /// Renders one page at the printer's resolution and draws it fitted into the printable area.
        /// </summary>
        /// <param name="page">The 0-based page index.</param>
        /// <param name="e">The sheet being printed.</param>
        private void DrawPage( int page, PrintPageEventArgs e )
        {
            // Both bounds are in hundredths of an inch from the sheet's top left corner.
            Rectangle area = settings.Mode == PdfPrintMode.CutMargin ? e.PageBounds : e.MarginBounds;
            if ( OriginAtMargins && Type.GetType( "Mono.Runtime" ) == null )
            {
                // .NET has already moved the origin to the margins' top left corner.
                area.Offset( -e.MarginBounds.Left, -e.MarginBounds.Top );
            }
            if ( area.Width <= 0 || area.Height <= 0 )
            {
                return;
            }

            SizeF points = document.GetPageSize( page );
            double fit = Math.Min( area.Width / (double)points.Width, area.Height / (double)points.Height );
            float width = (float)( points.Width * fit );
            float height = (float)( points.Height * fit );
            RectangleF target = new RectangleF( area.X + ( area.Width - width ) / 2, area.Y + ( area.Height - height ) / 2, width, height );

            // A point of the page is printed fit hundredths of an inch wide, which is fit * dpi / 100
            // printer pixels.
            double pixelsPerPoint = fit * Dpi( e ) / 100.0;
            using ( Bitmap image = document.Render( page, pixelsPerPoint, true ) )
            {
                GraphicsUnit unit = e.Graphics.PageUnit;
                e.Graphics.PageUnit = GraphicsUnit.Display;
                e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                e.Graphics.DrawImage( image, target );
                e.Graphics.PageUnit = unit;
            }
        }

        /// <summary>
        /// The resolution to render at: the settings', else the printer's, else 300 dpi; kept within
        /// 72..600 dpi.
        /// </summary>
        private int Dpi( PrintPageEventArgs e )
        {
            PrinterResolution resolution = settings.Resolution;
            if ( resolution == null || resolution.X <= 0 )
            {
                resolution = e.PageSettings.PrinterResolution;
            }
            int dpi = resolution != null && resolution.X > 0 ? Math.Max( resolution.X, resolution.Y ) : DefaultDpi;
            return Math.Max( 72, Math.Min( 600, dpi ) );
        }
    }
}
