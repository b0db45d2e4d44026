/*
 * Shows a Grid++ print preview in a form whose report template and XML data are fetched over HTTP
 * from two addresses. The two-argument constructor packs both addresses into a JSON string held in
 * a report parameter. The Shown handler reads that string back, downloads both texts on a worker
 * task, and then loads them and starts the viewer on the UI thread, while a large label shows
 * loading or failure text. CustomUI can retitle the form, hide the menu, switch language and add
 * or remove toolbar buttons. The menu handlers pass printing, page and printer setup, and the
 * export formats straight to the viewer's report object.
 */
using CNISClient.Common.Utils;
using gregn6Lib;
using log4net;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CNISClient.Forms.Report.Gridpp
{
    /// <summary>
    /// 报表预览窗口
    /// </summary>
    public partial class GridppReportPreviewForm : Form
    {

        private static readonly ILog log = LogManager.GetLogger(typeof(GridppReportPreviewForm));
        /// <summary>
        /// Name of the report parameter that carries the JSON with both addresses from the
        /// constructor to ReportPreviewForm_Shown; both sides must use this same name.
        /// </summary>
        private static readonly string PARAM_REPORT_URL = "__REPORT_URL__";
        private int locationIndex;
        private string locationKeyword = "";
        private int targetPage;

        /// <summary>
        /// 构造函数
        /// </summary>
        public GridppReportPreviewForm()
        {
            InitializeComponent();
            // Runtime errors raised by the viewer's report are only logged through
            // Report_RuntimeError, not shown to the user.
            axGRPrintViewer1.Report.RuntimeError += Report_RuntimeError;
        }

        /// <summary>
        /// 构造函数，报表模板与数据从给定地址加载
        /// </summary>
        public GridppReportPreviewForm(string reportUrl, string dataUrl) : this()
        {
            // Chains to the parameterless constructor first, so the viewer exists before its
            // parameter is written; the stored text is an object with the keys reportUrl and
            // dataUrl, which ReportPreviewForm_Shown parses with JObject.Parse and reads by these
            // same keys.
            axGRPrintViewer1.Report.ParameterByName(PARAM_REPORT_URL).AsString = new JObject { ["reportUrl"] = reportUrl, ["dataUrl"] = dataUrl }.ToString();
        }

        /// <summary>
        /// Win32 call used in ReportPreviewForm_Shown to bring this form to the front; the window
        /// handle is passed narrowed to int.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        public static extern bool SetForegroundWindow(int hWnd);

        /// <summary>
        /// 当报表出现异常时，记录错误日志
        /// </summary>
        /// <param name="ErrorID"></param>
        /// <param name="ErrorMsg"></param>
        private void Report_RuntimeError(int ErrorID, string ErrorMsg)
        {
            log.ErrorFormat("报表发生异常：ErrorID={0} ErrorMsg={1}", ErrorID, ErrorMsg);
        }

        /// <summary>
        /// Applies optional settings from param; each of the keys title, menu, lang and buttons is
        /// applied only when present, so a missing key leaves that setting unchanged. For lang, the
        /// report language is set first and then UpdateLanguage refreshes the viewer's texts.
        /// </summary>
        public void CustomUI(JObject param)
        {
            if (param["title"] != null)
            {
                this.Text = (string)param["title"];
            }

            if (param["menu"] != null)
            {
                this.menuStrip1.Visible = (bool)param["menu"];
            }

            if (param["lang"] != null)
            {
                this.axGRPrintViewer1.Report.Language = (int)param["lang"];
                this.axGRPrintViewer1.UpdateLanguage();
            }

            // buttons is a '|'-separated list where a leading '+' adds a toolbar control and any
            // other entry removes one. For example, "+find|close" adds grtctFind and removes
            // grtctClose. An unknown name throws from getToolControlType, leaving earlier entries
            // applied but UpdateToolbar not called.
            if (param["buttons"] != null && !String.IsNullOrEmpty((string)param["buttons"]))
            {
                foreach (string item in ((string)param["buttons"]).Split('|'))
                {
                    if (item.StartsWith("+"))
                    {
                        axGRPrintViewer1.AddToolbarControl(getToolControlType(item.Substring(1)));
                    }
                    else
                    {
                        axGRPrintViewer1.RemoveToolbarControl(getToolControlType(item));
                    }
                }

                axGRPrintViewer1.UpdateToolbar();
            }

        }

        /// <summary>
        /// Maps a short name to a GRToolControlType by prefixing "grtct" and parsing
        /// case-insensitively, so "FIND" and "find" both give grtctFind; a name that matches no
        /// member throws.
        /// </summary>
        private GRToolControlType getToolControlType(string name)
        {
            GRToolControlType result;
            if (Enum.TryParse("grtct" + name, true, out result))
            {
                return result;
            }
            else
            {
                throw new Exception("未知的按钮类型：" + name);
            }
        }

        private void ReportPreviewForm_Load(object sender, EventArgs e)
        {
            // Adds Find and Close to the viewer's toolbar and refreshes it, then routes the
            // viewer's Close button to closing this form.
            axGRPrintViewer1.AddToolbarControl(GRToolControlType.grtctFind);
            axGRPrintViewer1.AddToolbarControl(GRToolControlType.grtctClose);
            this.axGRPrintViewer1.UpdateToolbar();

            this.axGRPrintViewer1.CloseButtonClick += new System.EventHandler(this.AxGRPrintViewer1_CloseButtonClick);

            this.Activate();
        }

        private void AxGRPrintViewer1_CloseButtonClick(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 窗口关闭后，停止预览。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReportPreviewForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Stops the preview started in ReportPreviewForm_Shown once the form has closed.
            axGRPrintViewer1.Stop();
        }

        #region 菜单处理

        /// <summary>
        /// 打印报表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void 打印PToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Print(true) backs the 打印 item and Print(false) backs the 直接打印 item; this flag is the
            // only difference between the two handlers.
            axGRPrintViewer1.Report.Print(true);
        }

        /// <summary>
        /// 直接打印报表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void 直接打印ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            axGRPrintViewer1.Report.Print(false);
        }

        /// <summary>
        /// 页面设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void 页面设置SToolStripMenuItem_Click(object sender, EventArgs e)
        {
            axGRPrintViewer1.Report.Printer.PageSetupDialog();
        }

        /// <summary>
        /// 打印机设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void 打印机设置ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            axGRPrintViewer1.Report.Printer.PrinterSetupDialog();
        }

        /// <summary>
        /// 打印设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void 打印设置ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            axGRPrintViewer1.Report.Printer.PrintDialog();
        }

        /// <summary>
        /// 导出Excel文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void excel文件ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Each direct export here names the file after the report title plus the format's
            // extension, so a title of Sales gives Sales.xls. The two trailing flags are the same
            // for every ExportDirect call in this region.
            axGRPrintViewer1.Report.ExportDirect(GRExportType.gretXLS, axGRPrintViewer1.Report.Title + ".xls", true, true);
        }

        /// <summary>
        /// 导出RTF文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rTF文件ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            axGRPrintViewer1.Report.ExportDirect(GRExportType.gretRTF, axGRPrintViewer1.Report.Title + ".rtf", true, true);
        }

        /// <summary>
        /// 导出PDF文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pDF文件ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            axGRPrintViewer1.Report.ExportDirect(GRExportType.gretPDF, axGRPrintViewer1.Report.Title + ".pdf", true, true);
        }

        /// <summary>
        /// 导出HTML文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void hTML文件ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            axGRPrintViewer1.Report.ExportDirect(GRExportType.gretHTM, axGRPrintViewer1.Report.Title + ".htm", true, true);
        }

        /// <summary>
        /// 导出Csv文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cSV文件ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            axGRPrintViewer1.Report.ExportDirect(GRExportType.gretCSV, axGRPrintViewer1.Report.Title + ".csv", true, true);
        }

        /// <summary>
        /// 导出TXT文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void 文本文件ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            axGRPrintViewer1.Report.ExportDirect(GRExportType.gretTXT, axGRPrintViewer1.Report.Title + ".txt", true, true);
        }

        /// <summary>
        /// 导出图片文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void 图像文件ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Image export goes through PrepareExport so that PNG type and AllInOne can be set on
            // the returned option object before the option dialog and Export run. UnprepareExport
            // is called afterwards to release the prepared export.
            IGRE2IMGOption imgOption = (IGRE2IMGOption)axGRPrintViewer1.Report.PrepareExport(GRExportType.gretIMG);
            imgOption.FileName = axGRPrintViewer1.Report.Title + ".png";
            imgOption.ImageType = GRExportImageType.greitPNG;
            imgOption.AllInOne = true;
            imgOption.ShowOptionDlg();

            axGRPrintViewer1.Report.Export(true);
            axGRPrintViewer1.Report.UnprepareExport();
        }

        /// <summary>
        /// 导出报表模板文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void 报表文档GRDToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Proposes the report title as the file name. The document file is written only if the
            // user confirms with OK, so cancelling writes nothing.
            saveFileDialog1.FileName = axGRPrintViewer1.Report.Title + ".grd";
            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                axGRPrintViewer1.Report.GenerateDocumentFile(saveFileDialog1.FileName);
            }
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void 关闭窗口XToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion
        private void ReportPreviewForm_Shown(object sender, EventArgs e)
        {
            // Brings the form to the front before any loading starts.
            SetForegroundWindow(this.Handle.ToInt32());
            // A report that already holds data is previewed at once by hiding the label and
            // starting the viewer. Otherwise the template and data are fetched from the addresses
            // saved by the two-argument constructor.
            if (!axGRPrintViewer1.Report.DataLoaded)
            {
                String tag = null;
                try
                {
                    // The menu stays disabled until both texts are loaded, so print and export
                    // items can't be used before then; after a failed load it remains disabled.
                    this.menuStrip1.Enabled = false;
                    tag = axGRPrintViewer1.Report.ParameterByName(PARAM_REPORT_URL).AsString;
                    JObject tagJson = JObject.Parse(tag);
                    // The HTTP requests run on a worker task, so the form stays responsive while
                    // lblMsg shows its loading text.
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        String report = null;
                        String data = null;
                        try
                        {
                            // The data request runs only if the template request did not throw.
                            // Any exception leaves one or both strings null, which the UI step
                            // below reports as a load failure.
                            report = HttpUtils.GetForString((string)tagJson["reportUrl"], null, "application/json", "UTF-8");
                            data = HttpUtils.GetForString((string)tagJson["dataUrl"], null, "application/json", "UTF-8");
                        }
                        catch (Exception ex)
                        {
                            log.Error("加载数据时发生异常", ex);
                        }

                        // The viewer and controls are updated only on the UI thread, which is why
                        // the task calls BeginInvoke back to the form.
                        this.BeginInvoke(new MethodInvoker(() =>
                        {
                            // Both texts must be non-blank. The template is loaded before the
                            // data, and Start runs only after both, with the label hidden to
                            // uncover the viewer.
                            if (!String.IsNullOrWhiteSpace(report) && !String.IsNullOrWhiteSpace(data))
                            {
                                axGRPrintViewer1.Report.LoadFromStr(report);
                                axGRPrintViewer1.Report.LoadDataFromXML(data);
                                this.menuStrip1.Enabled = true;
                                lblMsg.Visible = false;
                                axGRPrintViewer1.Start();
                            }
                            else
                            {
                                lblMsg.Text = "未能正确加载报表数据";
                            }
                        }));
                    });
                }
                catch (Exception ex)
                {
                    // Reached when reading or parsing the parameter fails, for example when the
                    // text isn't valid JSON; the raw text is logged so the bad value can be seen.
                    // Errors inside the worker task are not caught here.
                    log.ErrorFormat("解析报表数据发生异常, Tag={0}", tag);
                    log.Error(ex);
                    this.lblMsg.Text = "解析报表数据发生异常";
                }
            }
            else
            {
                this.lblMsg.Visible = false;
                axGRPrintViewer1.Start();
            }
        }
    }
}
