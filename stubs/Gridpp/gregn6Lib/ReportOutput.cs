// Stand-in for the Grid++Report 6 COM engine (Windows only): a report's printed pages and export files.

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace gregn6Lib
{
    /// <summary>A report's title and records as a page image or an export file.</summary>
    internal static class ReportOutput
    {
        private const float TitleHeight = 40, RowHeight = 22;

        // Draws the title, header and records from row on that fit (at least one) as a table on a bitmap
        // of width x height 96 dpi pixels times scale; row becomes the first record not drawn.
        internal static Bitmap DrawPage(GridppReportClass report, float width, float height, float margin, float scale, ref int row)
        {
            Bitmap bitmap = new Bitmap(Math.Max(1, (int)(width * scale)), Math.Max(1, (int)(height * scale)));
            row = report.Columns.Count == 0 ? report.Rows.Count : row;
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Font font = new Font(FontFamily.GenericSansSerif, 13, GraphicsUnit.Pixel))
            using (Font titleFont = new Font(font.FontFamily, 21, FontStyle.Bold, GraphicsUnit.Pixel))
            using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap) { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
            {
                g.Clear(Color.White);
                g.TextRenderingHint = TextRenderingHint.AntiAlias;
                g.ScaleTransform(scale, scale);
                g.DrawString(report.Title, titleFont, Brushes.Black, new RectangleF(margin, margin, width - 2 * margin, TitleHeight), format);
                format.Alignment = StringAlignment.Near;
                float y = margin + TitleHeight, cellWidth = (width - 2 * margin) / Math.Max(1, report.Columns.Count);
                void DrawRow(string[] cells, Brush back)
                {
                    for (int c = 0; c < cells.Length; c++)
                    {
                        g.FillRectangle(back, margin + c * cellWidth, y, cellWidth, RowHeight);
                        g.DrawRectangle(Pens.Gray, margin + c * cellWidth, y, cellWidth, RowHeight);
                        g.DrawString(cells[c], font, Brushes.Black, new RectangleF(margin + c * cellWidth + 4, y, cellWidth - 8, RowHeight), format);
                    }
                    y += RowHeight;
                }
                DrawRow(report.Columns.ToArray(), Brushes.Gainsboro);
                for (int first = row; row < report.Rows.Count && (row == first || y + RowHeight <= height - margin); row++)
                {
                    DrawRow(report.Rows[row], Brushes.White);
                }
            }
            return bitmap;
        }

        internal static void Write(GridppReportClass report, GRExportType type, string path)
        {
            List<string[]> table = new[] { report.Columns.ToArray() }.Concat(report.Rows).ToList();
            string text;
            switch (type)
            {
                case GRExportType.gretIMG:
                    int row = 0;
                    using (Bitmap image = DrawPage(report, 794, 80 + TitleHeight + table.Count * RowHeight, 40, 1, ref row))
                    {
                        image.Save(path, ImageFormat.Png);
                    }
                    return;
                case GRExportType.gretCSV:
                    text = string.Concat(table.Select(r => string.Join(",", r.Select(v => v.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? v : "\"" + v.Replace("\"", "\"\"") + "\"")) + "\r\n"));
                    break;
                case GRExportType.gretTXT:
                    text = report.Title + "\r\n\r\n" + string.Concat(table.Select(r => string.Join("\t", r.Select(v => Regex.Replace(v, "[\t\r\n]", " "))) + "\r\n"));
                    break;
                case GRExportType.gretRTF:
                    text = @"{\rtf1\ansi\deff0{\fonttbl{\f0\fnil\fcharset134 SimSun;}}\uc1\fs20{\b\fs32 " + Rtf(report.Title) + @"}\par\par" + "\r\n"
                        + string.Concat(table.Select((r, i) => (i == 0 ? @"{\b " : "{") + string.Join(@"\tab ", r.Select(Rtf)) + "}\\par\r\n")) + "}";
                    break;
                case GRExportType.gretPDF:
                    text = Pdf(report.Title, table);
                    break;
                default:
                    // HTM, and XLS as an HTML table, which Excel opens.
                    string title = WebUtility.HtmlEncode(report.Title);
                    text = "<!DOCTYPE html>\r\n<html><head><meta charset=\"utf-8\"><title>" + title + "</title></head><body>\r\n<h1>" + title + "</h1>\r\n<table border=\"1\" cellspacing=\"0\" cellpadding=\"4\">\r\n"
                        + string.Concat(table.Select((r, i) => "<tr>" + string.Concat(r.Select(v => (i == 0 ? "<th>" : "<td>") + WebUtility.HtmlEncode(v) + (i == 0 ? "</th>" : "</td>"))) + "</tr>\r\n")) + "</table></body></html>\r\n";
                    break;
            }
            File.WriteAllText(path, text, type == GRExportType.gretRTF || type == GRExportType.gretPDF ? Encoding.ASCII : new UTF8Encoding(true));
        }

        internal static string Extension(GRExportType type) => ".xls .rtf .pdf .htm .csv .txt .png".Split(' ')[(int)type - 1];

        // The file the user chose, or null on Cancel.
        internal static string AskFileName(string fileName, string extension)
        {
            using (SaveFileDialog dialog = new SaveFileDialog { FileName = Path.GetFileName(fileName ?? ""), DefaultExt = extension.TrimStart('.'), Filter = "*" + extension + "|*" + extension + "|*.*|*.*" })
            {
                if (Path.IsPathRooted(fileName ?? ""))
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(fileName);
                }
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
            }
        }

        internal static void Open(string path)
        {
            try
            {
                Process.Start(Path.GetFullPath(path));
            }
            catch (Exception ex)
            {
                MessageBox.Show("文件已导出到 " + Path.GetFullPath(path) + "，但无法打开：" + ex.Message, "导出");
            }
        }

        private static string Rtf(string value) => string.Concat(value.Replace("\r\n", "\n").Select(c => c == '\\' || c == '{' || c == '}' ? @"\" + c : c == '\n' ? @"\line " : c < ' ' ? " " : c < 0x80 ? c.ToString() : @"\u" + (short)c + "?"));

        // A one-page PDF of the title and the rows that fit, in the reader's STSong-Light font (UCS-2
        // codes, so Chinese shows; Latin letters half as wide as others), columns padded with spaces.
        private static string Pdf(string title, List<string[]> table)
        {
            Func<string, int> halfEms = s => s.Sum(c => c < 0x1100 ? 1 : 2);
            Func<string, string> hex = s => "<" + string.Concat(s.Select(c => ((int)(char.IsSurrogate(c) ? '?' : c < ' ' ? ' ' : c)).ToString("X4"))) + ">";
            int[] widths = table[0].Select((c, i) => table.Max(r => halfEms(r[i])) + 2).ToArray();
            string content = "BT /F1 16 Tf 40 790 Td " + hex(title) + " Tj /F1 9 Tf 0 -30 Td 12 TL"
                + string.Concat(table.Take(61).Select(r => " " + hex(string.Concat(r.Select((v, i) => v.PadRight(v.Length + widths[i] - halfEms(v))))) + " Tj T*")) + " ET";
            string[] objects =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 7 0 R >>",
                "<< /Type /Font /Subtype /Type0 /BaseFont /STSong-Light /Encoding /UniGB-UCS2-H /DescendantFonts [5 0 R] >>",
                "<< /Type /Font /Subtype /CIDFontType0 /BaseFont /STSong-Light /CIDSystemInfo << /Registry (Adobe) /Ordering (GB1) /Supplement 2 >> /FontDescriptor 6 0 R /DW 1000 /W [1 95 500] >>",
                "<< /Type /FontDescriptor /FontName /STSong-Light /Flags 6 /FontBBox [-25 -254 1000 880] /ItalicAngle 0 /Ascent 880 /Descent -120 /CapHeight 880 /StemV 93 >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream"
            };
            StringBuilder pdf = new StringBuilder("%PDF-1.4\n"), xref = new StringBuilder("xref\n0 8\n0000000000 65535 f\r\n");
            for (int i = 0; i < objects.Length; i++)
            {
                xref.Append(pdf.Length.ToString("D10")).Append(" 00000 n\r\n");
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            return pdf.ToString() + xref + "trailer\n<< /Size 8 /Root 1 0 R >>\nstartxref\n" + pdf.Length + "\n%%EOF\n";
        }
    }
}
