// Stand-in for the Grid++Report 6 COM engine (Windows only): writes a report's title and records as a simple text PDF.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace gregn6Lib
{
    /// <summary>
    /// A plain PDF of A4 pages, each with the title, a header row and as many records as fit.
    /// Text uses the reader's STSong-Light font (Adobe's predefined Chinese font, not embedded)
    /// with UCS-2 codes, so Chinese and Latin text both show; the file is all ASCII.
    /// </summary>
    internal static class ReportPdf
    {
        private const float PageWidth = 595;
        private const float PageHeight = 842;
        private const float Margin = 40;
        private const float TitleSize = 16;
        private const float MaxFontSize = 10;
        private const float MinFontSize = 4;

        /// <summary>Widest column, in ems.</summary>
        private const float MaxColumnEms = 25;

        /// <summary>Space between a cell's border and its text, in ems.</summary>
        private const float PaddingEms = 0.4f;

        /// <summary>
        /// The PDF file's text.
        /// </summary>
        internal static string ToPdf(string title, IList<string> columns, IList<string[]> rows)
        {
            float tableWidth = PageWidth - 2 * Margin;
            float[] textEms = new float[columns.Count];
            float[] ems = new float[columns.Count];
            for (int c = 0; c < columns.Count; c++)
            {
                float width = Ems(columns[c]);
                foreach (string[] row in rows)
                {
                    width = Math.Max(width, Ems(row[c]));
                }
                textEms[c] = Math.Min(width, MaxColumnEms);
                ems[c] = textEms[c] + 2 * PaddingEms;
            }
            float totalEms = ems.Sum();
            float fontSize = totalEms == 0 ? MaxFontSize : Math.Max(MinFontSize, Math.Min(MaxFontSize, tableWidth / totalEms));
            float rowHeight = fontSize * 1.6f;
            float tableTop = PageHeight - Margin - TitleSize * 2;
            int rowsPerPage = Math.Max(1, (int)((tableTop - Margin) / rowHeight) - 1);

            List<string> pages = new List<string>();
            int first = 0;
            do
            {
                StringBuilder content = new StringBuilder();
                content.Append("BT /F1 ").Append(Number(TitleSize)).Append(" Tf ")
                    .Append(Number((PageWidth - Ems(title) * TitleSize) / 2)).Append(' ').Append(Number(PageHeight - Margin - TitleSize)).Append(" Td ")
                    .Append(Hex(title)).Append(" Tj ET\n");
                if (columns.Count > 0)
                {
                    AppendRow(content, columns.ToArray(), ems, textEms, fontSize, tableTop, rowHeight, true);
                    int last = Math.Min(rows.Count, first + rowsPerPage);
                    for (int r = first; r < last; r++)
                    {
                        AppendRow(content, rows[r], ems, textEms, fontSize, tableTop - rowHeight * (r - first + 1), rowHeight, false);
                    }
                }
                pages.Add(content.ToString());
                first += rowsPerPage;
            }
            while (first < rows.Count);

            return Assemble(pages);
        }

        private static void AppendRow(StringBuilder content, string[] cells, float[] ems, float[] textEms, float fontSize, float top, float height, bool header)
        {
            float x = Margin;
            for (int c = 0; c < cells.Length; c++)
            {
                float width = ems[c] * fontSize;
                string rectangle = Number(x) + " " + Number(top - height) + " " + Number(width) + " " + Number(height) + " re ";
                if (header)
                {
                    content.Append("0.86 g ").Append(rectangle).Append("f 0 g\n");
                }
                content.Append("0.5 w 0.5 G ").Append(rectangle).Append("S 0 G\n");
                string text = Fit(cells[c], textEms[c]);
                content.Append("BT /F1 ").Append(Number(fontSize)).Append(" Tf ")
                    .Append(Number(x + PaddingEms * fontSize)).Append(' ').Append(Number(top - height + fontSize * 0.45f)).Append(" Td ")
                    .Append(Hex(text)).Append(" Tj ET\n");
                x += width;
            }
        }

        /// <summary>
        /// Joins the page contents into a PDF: catalog, page tree, font and one page object and
        /// content stream per page, then the cross-reference table.
        /// </summary>
        private static string Assemble(List<string> pages)
        {
            List<string> objects = new List<string>();
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            objects.Add("<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => (6 + 2 * i) + " 0 R")) + "] /Count " + pages.Count + " >>");
            objects.Add("<< /Type /Font /Subtype /Type0 /BaseFont /STSong-Light /Encoding /UniGB-UCS2-H /DescendantFonts [4 0 R] >>");
            objects.Add("<< /Type /Font /Subtype /CIDFontType0 /BaseFont /STSong-Light /CIDSystemInfo << /Registry (Adobe) /Ordering (GB1) /Supplement 2 >> /FontDescriptor 5 0 R /DW 1000 /W [1 95 500 814 939 500] >>");
            objects.Add("<< /Type /FontDescriptor /FontName /STSong-Light /Flags 6 /FontBBox [-25 -254 1000 880] /ItalicAngle 0 /Ascent 880 /Descent -120 /CapHeight 880 /StemV 93 >>");
            for (int i = 0; i < pages.Count; i++)
            {
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + Number(PageWidth) + " " + Number(PageHeight) + "] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (7 + 2 * i) + " 0 R >>");
                objects.Add("<< /Length " + pages[i].Length + " >>\nstream\n" + pages[i] + "endstream");
            }

            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            List<int> offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f\r\n");
            foreach (int offset in offsets)
            {
                pdf.Append(offset.ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n\r\n");
            }
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return pdf.ToString();
        }

        /// <summary>
        /// Width of text in ems: half an em for Latin and other narrow letters, one for the rest.
        /// </summary>
        private static float Ems(string text)
        {
            float ems = 0;
            foreach (char c in text)
            {
                ems += c < 0x1100 ? 0.5f : 1f;
            }
            return ems;
        }

        /// <summary>
        /// The text, cut with "..." when it is wider than the given ems.
        /// </summary>
        private static string Fit(string text, float maxEms)
        {
            if (Ems(text) <= maxEms)
            {
                return text;
            }
            StringBuilder fitted = new StringBuilder();
            float ems = 1.5f;
            foreach (char c in text)
            {
                ems += c < 0x1100 ? 0.5f : 1f;
                if (ems > maxEms)
                {
                    break;
                }
                fitted.Append(c);
            }
            return fitted.Append("...").ToString();
        }

        /// <summary>
        /// A PDF hex string of the text's UCS-2 codes; line breaks become spaces and characters
        /// outside UCS-2 become "?".
        /// </summary>
        private static string Hex(string text)
        {
            StringBuilder hex = new StringBuilder("<");
            foreach (char c in text)
            {
                char code = char.IsSurrogate(c) ? '?' : c < 0x20 ? ' ' : c;
                hex.Append(((int)code).ToString("X4", CultureInfo.InvariantCulture));
            }
            return hex.Append('>').ToString();
        }

        private static string Number(float value)
        {
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }
    }
}
