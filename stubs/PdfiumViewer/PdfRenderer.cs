// Stand-in for the PdfiumViewer library (not served here): the members CNISClient's report preview calls,
// handed on to Docnet.Core (PDFium). This file: the scrollable control that draws the pages.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PdfiumViewer
{
    /// <summary>
    /// Shows a document's pages one under another, scrolled vertically, each rendered on white at the
    /// current zoom.
    /// </summary>
    /// <remarks>
    /// The control raises the ordinary <see cref="ScrollableControl.Scroll"/>, <see cref="Control.MouseWheel"/>
    /// and <see cref="Control.MouseUp"/> events; each is raised after the view has moved, so a handler
    /// reading <see cref="Page"/> gets the new page. Pages are rendered when first shown and kept while
    /// they stay in view.
    /// </remarks>
    public class PdfRenderer : ScrollableControl
    {
        /// <summary>
        /// Pixels around and between pages.
        /// </summary>
        private const int PageGap = 8;

        private PdfDocument document;
        private PdfViewerZoomMode zoomMode = PdfViewerZoomMode.FitWidth;
        private double zoom = 1.0;

        /// <summary>
        /// Pixels per point of the current layout.
        /// </summary>
        private double scale;

        /// <summary>
        /// Each page's place in the scrolled content, before centring in a view wider than the pages.
        /// </summary>
        private Rectangle[] pageBounds = new Rectangle[ 0 ];

        /// <summary>
        /// The width of the widest page plus its gaps.
        /// </summary>
        private int contentWidth;

        /// <summary>
        /// Rendered pages at <see cref="scale"/>, by 0-based page index.
        /// </summary>
        private readonly Dictionary<int, Bitmap> images = new Dictionary<int, Bitmap>();

        /// <summary>
        /// Raised when <see cref="Zoom"/> changes.
        /// </summary>
        public event EventHandler ZoomChanged;

        /// <summary>
        /// Creates an empty renderer.
        /// </summary>
        public PdfRenderer()
        {
            SetStyle( ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true );
            AutoScroll = true;
            TabStop = true;
            BackColor = Color.FromArgb( 128, 128, 128 );
        }

        /// <summary>
        /// The zoom, relative to the size <see cref="ZoomMode"/> fits: 1.0 is 100%. Values are rounded to
        /// six decimals (so repeated steps of 0.1 stay on tenths) and kept within 0.01..100. Setting a new
        /// value keeps the same spot of the same page at the top of the view and raises
        /// <see cref="ZoomChanged"/>.
        /// </summary>
        public double Zoom
        {
            get { return zoom; }
            set
            {
                double newZoom = Math.Round( Math.Max( 0.01, Math.Min( 100.0, value ) ), 6 );
                if ( newZoom == zoom )
                {
                    return;
                }
                zoom = newZoom;
                UpdateLayout();
                OnZoomChanged( EventArgs.Empty );
            }
        }

        /// <summary>
        /// The 0-based page at the top of the view; 0 without a document. Setting it scrolls that page's
        /// top to the top of the view; a value out of range is clamped to the document's pages.
        /// </summary>
        public int Page
        {
            get
            {
                if ( pageBounds.Length == 0 )
                {
                    return 0;
                }
                int top = -AutoScrollPosition.Y;
                int page = 0;
                // The last page whose top (with its gap) is at or above the view's top; one pixel is
                // allowed for rounding.
                for ( int i = 1; i < pageBounds.Length; i++ )
                {
                    if ( pageBounds[ i ].Top - PageGap <= top + 1 )
                    {
                        page = i;
                    }
                }
                return page;
            }
            set
            {
                if ( pageBounds.Length == 0 )
                {
                    return;
                }
                int page = Math.Max( 0, Math.Min( pageBounds.Length - 1, value ) );
                ScrollTo( -AutoScrollPosition.X, pageBounds[ page ].Top - PageGap );
            }
        }

        /// <summary>
        /// What a zoom of 1.0 fits into the view.
        /// </summary>
        internal PdfViewerZoomMode ZoomMode
        {
            get { return zoomMode; }
            set
            {
                if ( zoomMode != value )
                {
                    zoomMode = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// The document shown, or null.
        /// </summary>
        internal PdfDocument Document
        {
            get { return document; }
        }

        /// <summary>
        /// Shows a document from its first page, or nothing for null. The caller keeps ownership of the
        /// document and disposes it.
        /// </summary>
        /// <param name="document">The document to show.</param>
        internal void Load( PdfDocument document )
        {
            this.document = document;
            ClearImages();
            pageBounds = new Rectangle[ 0 ];
            AutoScrollPosition = Point.Empty;
            UpdateLayout();
        }

        /// <summary>
        /// Raises <see cref="ZoomChanged"/>.
        /// </summary>
        protected virtual void OnZoomChanged( EventArgs e )
        {
            ZoomChanged?.Invoke( this, e );
        }

        /// <summary>
        /// Works out the pages' places at the current size and zoom, keeping the same spot of the page at
        /// the top of the view.
        /// </summary>
        private void UpdateLayout()
        {
            if ( document == null || document.PageCount == 0 )
            {
                scale = 0;
                pageBounds = new Rectangle[ 0 ];
                contentWidth = 0;
                AutoScrollMinSize = Size.Empty;
                Invalidate();
                return;
            }

            // Where the view is now: a page and the fraction of it above the view's top, and the
            // fraction of the content's width left of the view's middle.
            int oldPage = 0;
            double fraction = 0;
            double across = 0.5;
            if ( pageBounds.Length == document.PageCount )
            {
                oldPage = Page;
                Rectangle old = pageBounds[ oldPage ];
                fraction = ( -AutoScrollPosition.Y - ( old.Top - PageGap ) ) / (double)( old.Height + PageGap );
                if ( contentWidth > ClientSize.Width )
                {
                    across = ( -AutoScrollPosition.X + ClientSize.Width / 2.0 ) / contentWidth;
                }
            }

            double newScale = FitScale() * zoom;
            if ( newScale != scale )
            {
                ClearImages();
                scale = newScale;
            }

            int count = document.PageCount;
            Size[] sizes = new Size[ count ];
            int widest = 0;
            for ( int i = 0; i < count; i++ )
            {
                SizeF points = document.GetPageSize( i );
                sizes[ i ] = new Size( Math.Max( 1, (int)Math.Round( points.Width * scale ) ), Math.Max( 1, (int)Math.Round( points.Height * scale ) ) );
                widest = Math.Max( widest, sizes[ i ].Width );
            }
            contentWidth = widest + 2 * PageGap;
            pageBounds = new Rectangle[ count ];
            int y = PageGap;
            for ( int i = 0; i < count; i++ )
            {
                pageBounds[ i ] = new Rectangle( PageGap + ( widest - sizes[ i ].Width ) / 2, y, sizes[ i ].Width, sizes[ i ].Height );
                y += sizes[ i ].Height + PageGap;
            }
            // The content is tall enough for every page's top, the last one's too, to reach the view's top.
            int height = Math.Max( y, pageBounds[ count - 1 ].Top - PageGap + ClientSize.Height );
            AutoScrollMinSize = new Size( contentWidth, height );

            Rectangle now = pageBounds[ oldPage ];
            ScrollTo( (int)Math.Round( across * contentWidth - ClientSize.Width / 2.0 ), now.Top - PageGap + (int)Math.Round( fraction * ( now.Height + PageGap ) ) );
            Invalidate();
        }

        /// <summary>
        /// Pixels per point at which the largest page fits the view the way <see cref="ZoomMode"/> says.
        /// </summary>
        private double FitScale()
        {
            float maxWidth = 1;
            float maxHeight = 1;
            for ( int i = 0; i < document.PageCount; i++ )
            {
                SizeF points = document.GetPageSize( i );
                maxWidth = Math.Max( maxWidth, points.Width );
                maxHeight = Math.Max( maxHeight, points.Height );
            }
            // The vertical scroll bar's width is always kept free, so the fit does not change when the
            // bar comes and goes.
            int width = Math.Max( 16, Width - SystemInformation.VerticalScrollBarWidth - 2 * PageGap );
            int height = Math.Max( 16, Height - 2 * PageGap );
            double byWidth = width / (double)maxWidth;
            double byHeight = height / (double)maxHeight;
            switch ( zoomMode )
            {
                case PdfViewerZoomMode.FitHeight:
                    return byHeight;
                case PdfViewerZoomMode.FitBest:
                    return Math.Min( byWidth, byHeight );
                default:
                    return byWidth;
            }
        }

        /// <summary>
        /// Scrolls so that the given content point is at the view's top left, within the scroll range.
        /// </summary>
        private void ScrollTo( int x, int y )
        {
            AutoScrollPosition = new Point( Math.Max( 0, x ), Math.Max( 0, y ) );
            Invalidate();
        }

        /// <summary>
        /// Where the content's origin is in the view: scrolled, and centred when the view is wider than
        /// the pages.
        /// </summary>
        private Point ContentOrigin()
        {
            int centre = Math.Max( 0, ( ClientSize.Width - contentWidth ) / 2 );
            return new Point( AutoScrollPosition.X + centre, AutoScrollPosition.Y );
        }

        /// <summary>
        /// Draws the pages in view, rendering those not yet rendered at this zoom.
        /// </summary>
        protected override void OnPaint( PaintEventArgs e )
        {
            base.OnPaint( e );
            if ( document == null || pageBounds.Length == 0 )
            {
                return;
            }
            Point origin = ContentOrigin();
            HashSet<int> shown = new HashSet<int>();
            for ( int i = 0; i < pageBounds.Length; i++ )
            {
                Rectangle bounds = pageBounds[ i ];
                bounds.Offset( origin );
                if ( !bounds.IntersectsWith( ClientRectangle ) )
                {
                    continue;
                }
                shown.Add( i );
                if ( !bounds.IntersectsWith( e.ClipRectangle ) )
                {
                    continue;
                }
                Bitmap image;
                if ( !images.TryGetValue( i, out image ) )
                {
                    image = document.Render( i, scale, false );
                    images[ i ] = image;
                }
                using ( Brush shadow = new SolidBrush( Color.FromArgb( 64, 64, 64 ) ) )
                {
                    e.Graphics.FillRectangle( shadow, bounds.X + 2, bounds.Y + 2, bounds.Width, bounds.Height );
                }
                e.Graphics.FillRectangle( Brushes.White, bounds );
                e.Graphics.DrawImage( image, bounds );
            }
            // Pages scrolled out of view are let go, so a long document keeps only a few images.
            List<int> hidden = new List<int>();
            foreach ( int page in images.Keys )
            {
                if ( !shown.Contains( page ) )
                {
                    hidden.Add( page );
                }
            }
            foreach ( int page in hidden )
            {
                images[ page ].Dispose();
                images.Remove( page );
            }
        }

        /// <summary>
        /// Lays the pages out again for the new size (the fit depends on it).
        /// </summary>
        protected override void OnSizeChanged( EventArgs e )
        {
            base.OnSizeChanged( e );
            UpdateLayout();
        }

        /// <summary>
        /// Takes the focus on a click, so the mouse wheel reaches this control.
        /// </summary>
        protected override void OnMouseDown( MouseEventArgs e )
        {
            if ( CanFocus && !Focused )
            {
                Focus();
            }
            base.OnMouseDown( e );
        }

        /// <summary>
        /// Lets go of the rendered pages.
        /// </summary>
        private void ClearImages()
        {
            foreach ( Bitmap image in images.Values )
            {
                image.Dispose();
            }
            images.Clear();
        }

        /// <summary>
        /// Lets go of the rendered pages; the document belongs to the caller.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing )
            {
                ClearImages();
            }
            base.Dispose( disposing );
        }
    }
}
