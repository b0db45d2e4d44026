// Stand-in for the Grid++Report 6 COM engine (Windows only): the options of an image export and their dialog.

using System.Drawing;
using System.Windows.Forms;

namespace gregn6Lib
{
    /// <summary>
    /// Options of an image export, returned by PrepareExport(GRExportType.gretIMG) and used by
    /// Export.
    /// </summary>
    public interface IGRE2IMGOption
    {
        /// <summary>
        /// The image file to write. When AllInOne is false, page n goes to the name with "_n"
        /// before the extension.
        /// </summary>
        string FileName { get; set; }

        /// <summary>
        /// The image format.
        /// </summary>
        GRExportImageType ImageType { get; set; }

        /// <summary>
        /// Whether all records go into a single image rather than one image per page.
        /// </summary>
        bool AllInOne { get; set; }

        /// <summary>
        /// Shows a small dialog to edit FileName. Cancel makes the following Export write nothing.
        /// </summary>
        /// <returns>true when the user chose OK</returns>
        bool ShowOptionDlg();
    }

    /// <summary>
    /// The image export options of a report.
    /// </summary>
    internal class GRE2IMGOption : IGRE2IMGOption
    {
        internal GRE2IMGOption()
        {
            this.FileName = "";
            this.ImageType = GRExportImageType.greitPNG;
            this.AllInOne = true;
        }

        /// <inheritdoc/>
        public string FileName { get; set; }

        /// <inheritdoc/>
        public GRExportImageType ImageType { get; set; }

        /// <inheritdoc/>
        public bool AllInOne { get; set; }

        /// <summary>
        /// The answer of the last ShowOptionDlg, or null when it was not shown.
        /// </summary>
        internal bool? DialogAccepted { get; private set; }

        /// <inheritdoc/>
        public bool ShowOptionDlg()
        {
            using (Form dialog = new Form())
            using (Label label = new Label())
            using (TextBox fileName = new TextBox())
            using (Button ok = new Button())
            using (Button cancel = new Button())
            {
                dialog.Text = "导出图像";
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.StartPosition = FormStartPosition.CenterScreen;
                dialog.MinimizeBox = false;
                dialog.MaximizeBox = false;
                dialog.ShowInTaskbar = false;
                dialog.ClientSize = new Size(420, 100);

                label.Text = "文件名：";
                label.AutoSize = true;
                label.Location = new Point(12, 16);

                fileName.Text = this.FileName;
                fileName.Location = new Point(12, 36);
                fileName.Width = 396;

                ok.Text = "确定";
                ok.DialogResult = DialogResult.OK;
                ok.Location = new Point(252, 66);

                cancel.Text = "取消";
                cancel.DialogResult = DialogResult.Cancel;
                cancel.Location = new Point(333, 66);

                dialog.Controls.AddRange(new Control[] { label, fileName, ok, cancel });
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;

                bool accepted = dialog.ShowDialog() == DialogResult.OK && fileName.Text.Trim().Length > 0;
                if (accepted)
                {
                    this.FileName = fileName.Text.Trim();
                }
                this.DialogAccepted = accepted;
                return accepted;
            }
        }
    }
}
