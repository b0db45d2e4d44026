// Stand-in for the Grid++Report 6 COM engine (Windows only): the report's print settings and their dialogs.

using System.Drawing.Printing;
using System.Windows.Forms;

namespace gregn6Lib
{
    /// <summary>
    /// The report's print settings. The dialogs edit the settings that the report's Print uses.
    /// </summary>
    public class GRPrinter
    {
        internal GRPrinter()
        {
            this.Document = new PrintDocument();
        }

        /// <summary>
        /// The document whose printer and page settings the dialogs edit and Print uses.
        /// </summary>
        internal PrintDocument Document { get; private set; }

        /// <summary>
        /// Shows the page setup dialog (paper, orientation, margins).
        /// </summary>
        /// <returns>true when the user chose OK</returns>
        public bool PageSetupDialog()
        {
            using (PageSetupDialog dialog = new PageSetupDialog())
            {
                dialog.Document = this.Document;
                return dialog.ShowDialog() == DialogResult.OK;
            }
        }

        /// <summary>
        /// Shows the printer choice dialog.
        /// </summary>
        /// <returns>true when the user chose OK</returns>
        public bool PrinterSetupDialog()
        {
            return this.ShowPrintDialog();
        }

        /// <summary>
        /// Shows the print dialog (printer and copies).
        /// </summary>
        /// <returns>true when the user chose OK</returns>
        public bool PrintDialog()
        {
            return this.ShowPrintDialog();
        }

        private bool ShowPrintDialog()
        {
            using (PrintDialog dialog = new PrintDialog())
            {
                dialog.Document = this.Document;
                dialog.AllowSomePages = false;
                dialog.AllowPrintToFile = false;
                dialog.UseEXDialog = true;
                return dialog.ShowDialog() == DialogResult.OK;
            }
        }
    }
}
