// Stand-in for the Grid++Report 6 COM engine (Windows only): draws a report's title and records as a table, for printing and image export.

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Linq;

namespace gregn6Lib
{
    /// <summary>
    /// Draws the title and a page of records as a bordered table with a header row.
    /// </summary>
    internal sealed class ReportPainter : IDisposable
    {
        private readonly string title;
        private readonly IList<string> columns;
        private readonly IList<string[]> rows;
        private readonly Font font;
        private readonly Font boldFont;
        private readonly Font titleFont;
        private readonly StringFormat cellFormat;
        private readonly StringFormat titleFormat;

        internal ReportPainter(string title, IList<string> columns, IList<string[]> rows)
        {
            this.title = title ?? "";
            this.columns = columns;
            this.rows = rows;
            this.font = new Font(FontFamily.GenericSansSerif, 10f);
            this.boldFont = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Bold);
            this.titleFont = new Font(FontFamily.GenericSansSerif, 16f, FontStyle.Bold);
            this.cellFormat = new StringFormat(StringFormatFlags.NoWrap) { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };
            this.titleFormat = new StringFormat(StringFormatFlags.NoWrap) { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        }

        /// <summary>
        /// Widths the columns need for their longest text, each at most maxColumnWidth.
        /// </summary>
        internal float[] MeasureColumns(Graphics g, float maxColumnWidth)
        {
            float padding = this.font.GetHeight(g) * 0.8f;
            float[] widths = new float[this.columns.Count];
            for (int c = 0; c < this.columns.Count; c++)
            {
                float width = g.MeasureString(this.columns[c], this.boldFont).Width;
                foreach (string[] row in this.rows)
                {
                    width = Math.Max(width, g.MeasureString(row[c], this.font).Width);
                }
                widths[c] = Math.Min(width + padding, maxColumnWidth);
            }
            return widths;
        }

        /// <summary>
        /// Height of the title, the header row and the given number of records.
        /// </summary>
        internal float MeasureHeight(Graphics g, int rowCount)
        {
            return this.TitleHeight(g) + this.RowHeight(g) * (rowCount + 1);
        }

        /// <summary>
        /// Draws the title, the header row and as many records from firstRow as fit in bounds
        /// (at least one, so that every page makes progress).
        /// </summary>
        /// <returns>the index of the first record not drawn</returns>
        internal int DrawPage(Graphics g, RectangleF bounds, int firstRow)
        {
            float y = bounds.Top;
            float titleHeight = this.TitleHeight(g);
            if (titleHeight > 0)
            {
                g.DrawString(this.title, this.titleFont, Brushes.Black, new RectangleF(bounds.Left, y, bounds.Width, titleHeight), this.titleFormat);
                y += titleHeight;
            }
            if (this.columns.Count == 0)
            {
                return this.rows.Count;
            }

            float[] widths = this.MeasureColumns(g, bounds.Width / 2);
            float total = widths.Sum();
            if (total > bounds.Width)
            {
                for (int c = 0; c < widths.Length; c++)
                {
                    widths[c] = widths[c] * bounds.Width / total;
                }
            }

            float rowHeight = this.RowHeight(g);
            this.DrawRow(g, bounds.Left, y, widths, rowHeight, this.columns.ToArray(), true);
            y += rowHeight;
            int row = firstRow;
            while (row < this.rows.Count && (row == firstRow || y + rowHeight <= bounds.Bottom))
            {
                this.DrawRow(g, bounds.Left, y, widths, rowHeight, this.rows[row], false);
                y += rowHeight;
                row++;
            }
            return row;
        }

        /// <summary>
        /// Draws a page on a new white bitmap: size and margin are in 96 dpi pixels, and the
        /// bitmap has scale times as many pixels.
        /// </summary>
        /// <param name="nextRow">the index of the first record not drawn</param>
        internal Bitmap DrawPageImage(SizeF size, float margin, float scale, int firstRow, out int nextRow)
        {
            Bitmap bitmap = new Bitmap(Math.Max(1, (int)Math.Ceiling(size.Width * scale)), Math.Max(1, (int)Math.Ceiling(size.Height * scale)), PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                g.TextRenderingHint = TextRenderingHint.AntiAlias;
                g.ScaleTransform(scale, scale);
                nextRow = this.DrawPage(g, new RectangleF(margin, margin, size.Width - 2 * margin, size.Height - 2 * margin), firstRow);
            }
            return bitmap;
        }

        public void Dispose()
        {
            this.font.Dispose();
            this.boldFont.Dispose();
            this.titleFont.Dispose();
            this.cellFormat.Dispose();
            this.titleFormat.Dispose();
        }

        private float TitleHeight(Graphics g)
        {
            return this.title.Length == 0 ? 0 : this.titleFont.GetHeight(g) * 1.8f;
        }

        private float RowHeight(Graphics g)
        {
            return this.font.GetHeight(g) * 1.6f;
        }

        private void DrawRow(Graphics g, float left, float top, float[] widths, float height, string[] cells, bool header)
        {
            float padding = this.font.GetHeight(g) * 0.4f;
            float x = left;
            for (int c = 0; c < widths.Length; c++)
            {
                RectangleF cell = new RectangleF(x, top, widths[c], height);
                if (header)
                {
                    g.FillRectangle(Brushes.Gainsboro, cell);
                }
                g.DrawRectangle(Pens.Gray, cell.X, cell.Y, cell.Width, cell.Height);
                RectangleF text = new RectangleF(cell.X + padding, cell.Y, Math.Max(cell.Width - 2 * padding, 1), cell.Height);
                g.DrawString(cells[c], header ? this.boldFont : this.font, Brushes.Black, text, this.cellFormat);
                x += widths[c];
            }
        }
    }
}
