// Stand-in for the Grid++Report 6 COM engine (Windows only): writes a report's title and records to CSV, TXT, HTM, XLS, RTF, PDF and image files.

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace gregn6Lib
{
    /// <summary>
    /// Export files of a report: its title, a header row of column names and the records.
    /// </summary>
    internal static class ReportExporter
    {
        /// <summary>A4 width in pixels at 96 dpi: the least width of an exported image.</summary>
        private const int PageWidth = 794;

        /// <summary>A4 height in pixels at 96 dpi: the height of a page image.</summary>
        private const int PageHeight = 1123;

        private const int ImageMargin = 40;

        /// <summary>
        /// Lets the user choose the file to write, suggesting fileName.
        /// </summary>
        /// <returns>the chosen path, or null when the user cancelled</returns>
        internal static string AskFileName(GRExportType exportType, string fileName)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                string extension = ExtensionOf(exportType);
                dialog.DefaultExt = extension.TrimStart('.');
                dialog.Filter = FilterOf(exportType) + "|所有文件 (*.*)|*.*";
                dialog.FileName = Path.GetFileName(fileName ?? "");
                string directory = Path.IsPathRooted(fileName ?? "") ? Path.GetDirectoryName(fileName) : null;
                if (!string.IsNullOrEmpty(directory))
                {
                    dialog.InitialDirectory = directory;
                }
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
            }
        }

        /// <summary>
        /// Writes a file of the given type (any but gretIMG).
        /// </summary>
        internal static void Write(GRExportType exportType, string path, string title, IList<string> columns, IList<string[]> rows)
        {
            switch (exportType)
            {
                case GRExportType.gretCSV:
                    File.WriteAllText(path, ToCsv(columns, rows), new UTF8Encoding(true));
                    break;
                case GRExportType.gretTXT:
                    File.WriteAllText(path, ToText(title, columns, rows), new UTF8Encoding(true));
                    break;
                case GRExportType.gretHTM:
                case GRExportType.gretXLS:
                    // Excel opens an HTML table saved as .xls.
                    File.WriteAllText(path, ToHtml(title, columns, rows), new UTF8Encoding(true));
                    break;
                case GRExportType.gretRTF:
                    File.WriteAllText(path, ToRtf(title, columns, rows), Encoding.ASCII);
                    break;
                case GRExportType.gretPDF:
                    File.WriteAllText(path, ReportPdf.ToPdf(title, columns, rows), Encoding.ASCII);
                    break;
                default:
                    throw new NotSupportedException("Unknown export type: " + exportType);
            }
        }

        /// <summary>
        /// Writes the report as one image, or with allInOne false as one A4-high image per page,
        /// page n named with "_n" before the extension.
        /// </summary>
        internal static void WriteImages(string path, GRExportImageType imageType, bool allInOne, string title, IList<string> columns, IList<string[]> rows)
        {
            using (ReportPainter painter = new ReportPainter(title, columns, rows))
            {
                int width;
                int fullHeight;
                using (Bitmap probe = new Bitmap(1, 1))
                using (Graphics g = Graphics.FromImage(probe))
                {
                    width = Math.Max(PageWidth, (int)Math.Ceiling(painter.MeasureColumns(g, 400).Sum()) + 2 * ImageMargin);
                    fullHeight = (int)Math.Ceiling(painter.MeasureHeight(g, rows.Count)) + 2 * ImageMargin;
                }

                if (allInOne)
                {
                    SaveImage(painter, path, imageType, width, fullHeight, 0);
                    return;
                }
                int page = 1;
                int nextRow = 0;
                do
                {
                    string pagePath = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), Path.GetFileNameWithoutExtension(path) + "_" + page + Path.GetExtension(path));
                    nextRow = SaveImage(painter, pagePath, imageType, width, PageHeight, nextRow);
                    page++;
                }
                while (nextRow < rows.Count);
            }
        }

        /// <summary>
        /// The image type a file name's extension names; PNG for any other extension.
        /// </summary>
        internal static GRExportImageType ImageTypeOf(string fileName)
        {
            switch ((Path.GetExtension(fileName ?? "") ?? "").ToLowerInvariant())
            {
                case ".bmp":
                    return GRExportImageType.greitBMP;
                case ".jpg":
                case ".jpeg":
                    return GRExportImageType.greitJPEG;
                case ".gif":
                    return GRExportImageType.greitGIF;
                case ".tif":
                case ".tiff":
                    return GRExportImageType.greitTIFF;
                default:
                    return GRExportImageType.greitPNG;
            }
        }

        /// <summary>
        /// Opens a written file with the program the desktop associates with it. When none can
        /// be started, a message tells where the file is.
        /// </summary>
        internal static void Open(string path)
        {
            string fullPath = Path.GetFullPath(path);
            try
            {
                Process.Start(new ProcessStartInfo(fullPath) { UseShellExecute = true });
            }
            catch (Win32Exception ex)
            {
                MessageBox.Show("文件已导出到 " + fullPath + "，但无法打开：" + ex.Message, "导出");
            }
            catch (InvalidOperationException ex)
            {
                MessageBox.Show("文件已导出到 " + fullPath + "，但无法打开：" + ex.Message, "导出");
            }
        }

        private static int SaveImage(ReportPainter painter, string path, GRExportImageType imageType, int width, int height, int firstRow)
        {
            int nextRow;
            using (Bitmap bitmap = painter.DrawPageImage(new SizeF(width, height), ImageMargin, 1, firstRow, out nextRow))
            {
                bitmap.Save(path, ImageFormatOf(imageType));
            }
            return nextRow;
        }

        private static ImageFormat ImageFormatOf(GRExportImageType imageType)
        {
            switch (imageType)
            {
                case GRExportImageType.greitBMP:
                    return ImageFormat.Bmp;
                case GRExportImageType.greitJPEG:
                    return ImageFormat.Jpeg;
                case GRExportImageType.greitGIF:
                    return ImageFormat.Gif;
                case GRExportImageType.greitTIFF:
                    return ImageFormat.Tiff;
                default:
                    return ImageFormat.Png;
            }
        }

        private static string ExtensionOf(GRExportType exportType)
        {
            switch (exportType)
            {
                case GRExportType.gretXLS: return ".xls";
                case GRExportType.gretRTF: return ".rtf";
                case GRExportType.gretPDF: return ".pdf";
                case GRExportType.gretHTM: return ".htm";
                case GRExportType.gretCSV: return ".csv";
                case GRExportType.gretTXT: return ".txt";
                default: return ".png";
            }
        }

        private static string FilterOf(GRExportType exportType)
        {
            switch (exportType)
            {
                case GRExportType.gretXLS: return "Excel 文件 (*.xls)|*.xls";
                case GRExportType.gretRTF: return "RTF 文件 (*.rtf)|*.rtf";
                case GRExportType.gretPDF: return "PDF 文件 (*.pdf)|*.pdf";
                case GRExportType.gretHTM: return "HTML 文件 (*.htm;*.html)|*.htm;*.html";
                case GRExportType.gretCSV: return "CSV 文件 (*.csv)|*.csv";
                case GRExportType.gretTXT: return "文本文件 (*.txt)|*.txt";
                default: return "图像文件 (*.png;*.bmp;*.jpg;*.gif;*.tif)|*.png;*.bmp;*.jpg;*.jpeg;*.gif;*.tif;*.tiff";
            }
        }

        private static string ToCsv(IList<string> columns, IList<string[]> rows)
        {
            StringBuilder text = new StringBuilder();
            text.Append(string.Join(",", columns.Select(CsvField))).Append("\r\n");
            foreach (string[] row in rows)
            {
                text.Append(string.Join(",", row.Select(CsvField))).Append("\r\n");
            }
            return text.ToString();
        }

        private static string CsvField(string value)
        {
            if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
            {
                return value;
            }
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        private static string ToText(string title, IList<string> columns, IList<string[]> rows)
        {
            StringBuilder text = new StringBuilder();
            text.Append(title).Append("\r\n\r\n");
            text.Append(string.Join("\t", columns.Select(TextField))).Append("\r\n");
            foreach (string[] row in rows)
            {
                text.Append(string.Join("\t", row.Select(TextField))).Append("\r\n");
            }
            return text.ToString();
        }

        private static string TextField(string value)
        {
            return value.Replace("\t", " ").Replace("\r", " ").Replace("\n", " ");
        }

        private static string ToHtml(string title, IList<string> columns, IList<string[]> rows)
        {
            StringBuilder text = new StringBuilder();
            text.Append("<!DOCTYPE html>\r\n<html>\r\n<head>\r\n<meta charset=\"utf-8\">\r\n");
            text.Append("<title>").Append(Html(title)).Append("</title>\r\n</head>\r\n<body>\r\n");
            text.Append("<h1>").Append(Html(title)).Append("</h1>\r\n");
            text.Append("<table border=\"1\" cellspacing=\"0\" cellpadding=\"4\">\r\n<tr>");
            foreach (string column in columns)
            {
                text.Append("<th>").Append(Html(column)).Append("</th>");
            }
            text.Append("</tr>\r\n");
            foreach (string[] row in rows)
            {
                text.Append("<tr>");
                foreach (string cell in row)
                {
                    text.Append("<td>").Append(Html(cell)).Append("</td>");
                }
                text.Append("</tr>\r\n");
            }
            text.Append("</table>\r\n</body>\r\n</html>\r\n");
            return text.ToString();
        }

        private static string Html(string value)
        {
            return value.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
        }

        private static string ToRtf(string title, IList<string> columns, IList<string[]> rows)
        {
            // A 6.5 inch wide table (9360 twips), its columns of equal width.
            int columnWidth = columns.Count == 0 ? 0 : Math.Max(600, 9360 / columns.Count);
            StringBuilder text = new StringBuilder();
            text.Append(@"{\rtf1\ansi\deff0{\fonttbl{\f0\fnil\fcharset134 SimSun;}}\uc1").Append("\r\n");
            text.Append(@"\pard\qc\b\fs32 ").Append(RtfText(title)).Append(@"\b0\par").Append("\r\n");
            if (columns.Count > 0)
            {
                AppendRtfRow(text, columns.ToArray(), columnWidth, true);
                foreach (string[] row in rows)
                {
                    AppendRtfRow(text, row, columnWidth, false);
                }
            }
            text.Append(@"\pard\par}").Append("\r\n");
            return text.ToString();
        }

        private static void AppendRtfRow(StringBuilder text, string[] cells, int columnWidth, bool header)
        {
            text.Append(@"\trowd\trgaph108");
            for (int c = 0; c < cells.Length; c++)
            {
                text.Append(@"\clbrdrt\brdrs\clbrdrl\brdrs\clbrdrb\brdrs\clbrdrr\brdrs\cellx").Append(columnWidth * (c + 1));
            }
            text.Append("\r\n");
            foreach (string cell in cells)
            {
                text.Append(@"\pard\intbl\ql\fs20").Append(header ? @"\b " : " ").Append(RtfText(cell)).Append(header ? @"\b0\cell " : @"\cell ");
            }
            text.Append(@"\row").Append("\r\n");
        }

        private static string RtfText(string value)
        {
            StringBuilder text = new StringBuilder();
            foreach (char c in value.Replace("\r\n", "\n"))
            {
                if (c == '\\' || c == '{' || c == '}')
                {
                    text.Append('\\').Append(c);
                }
                else if (c == '\n' || c == '\r')
                {
                    text.Append(@"\line ");
                }
                else if (c < 0x20)
                {
                    text.Append(' ');
                }
                else if (c < 0x80)
                {
                    text.Append(c);
                }
                else
                {
                    // \uN takes a signed 16-bit number; "?" is what readers without Unicode show.
                    text.Append(@"\u").Append((short)c).Append('?');
                }
            }
            return text.ToString();
        }
    }
}
