/*
 * Shows the report to be signed in a window placed at a screen point the caller supplies. It then
 * hands signing to the device on a background task and closes itself when the device returns. The
 * constructor only stores the signing arguments and hooks Shown, so the report controls are added
 * after the window is already visible. LoadReport either hosts a gridpp viewer or loads a PDF, and
 * the PDF's local path and current page are passed on to HSDevice.HandSign. SignResult holds the
 * device's result, or null when signing faulted or never finished.
 */
using Axgregn6Lib;
using CNISClient.CA.CAInterface.Device;
using CNISClient.Common.Utils;
using CNISClient.HS.HSInterface.Device;
using log4net;
using PdfiumViewer;
using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CNISClient.Forms.CA
{
    /// <summary>
    /// 手签预览窗口：在手签设备的屏幕位置显示待签报表，由设备完成手签后关闭
    /// </summary>
    public class HandSignViewerForm : Form
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(HandSignViewerForm));
        private HSDevice hsDevice;
        private string data;
        private string signerName;
        private string signerIdType;
        private string signerIdNo;
        private string reportUrl;
        private string dataUrl;
        private string reportType;
        private PdfViewer pdfViewer;

        /// <summary>
        /// 手签结果，未签名关闭时为 null
        /// </summary>
        public SignResult SignResult { get; private set; }

        public HandSignViewerForm(HSDevice hsDevice, Point pos, string data, string signerName, string signerIdType, string signerIdNo, string reportUrl, string dataUrl, string reportType)
        {
            this.hsDevice = hsDevice;
            this.data = data;
            this.signerName = signerName;
            this.signerIdType = signerIdType;
            this.signerIdNo = signerIdNo;
            this.reportUrl = reportUrl;
            this.dataUrl = dataUrl;
            this.reportType = reportType;
            this.Text = "手签 - " + signerName;
            // Manual start position is required for Location to be honoured; otherwise Windows
            // places the form itself and it may not land on the signing device's screen.
            this.StartPosition = FormStartPosition.Manual;
            this.Location = pos;
            this.ClientSize = new Size(800, 600);
            this.Shown += HandSignViewerForm_Shown;
        }

        private void HandSignViewerForm_Shown(object sender, EventArgs e)
        {
            // Stays empty when there is no reportUrl, when the report is gridpp, or when loading
            // threw; signing still starts in each case, just without a PDF file.
            string reportFile = "";
            try
            {
                reportFile = LoadReport();
            }
            catch (Exception ex)
            {
                log.Error("加载手签报表发生异常", ex);
            }
            // Read once, before signing starts; with no PDF viewer (gridpp, no URL, or a load
            // failure) the page passed to the device is 0.
            int reportPage = pdfViewer != null ? pdfViewer.Renderer.Page : 0;
            // 设备签名期间窗口保持响应，签名完成后回到UI线程关闭窗口
            Task.Factory.StartNew(() => hsDevice.HandSign(data, "", "", "", signerName, signerIdType, signerIdNo, reportFile, reportPage, reportUrl, dataUrl, reportType))
                .ContinueWith(t =>
                {
                    // A faulted task is logged, and the window still closes below so the caller's
                    // ShowDialog returns.
                    if (t.IsFaulted)
                    {
                        log.Error("手签发生异常", t.Exception);
                    }
                    // The user may close the window while the device is still signing; the
                    // continuation then drops the result instead of touching a disposed form.
                    if (!IsDisposed)
                    {
                        // Reading t.Result on a faulted task would rethrow, so the fault decides
                        // the null first.
                        SignResult = t.IsFaulted ? null : t.Result;
                        Close();
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// 按报表类型显示报表，返回PDF的本地文件
        /// </summary>
        private string LoadReport()
        {
            // No report means no preview control at all; the window stays empty while the device
            // signs.
            if (string.IsNullOrWhiteSpace(reportUrl))
            {
                return "";
            }
            if ("gridpp".Equals(reportType))
            {
                AxGRPrintViewer viewer = new AxGRPrintViewer();
                viewer.Dock = DockStyle.Fill;
                this.Controls.Add(viewer);
                // The template and its XML data come from two separate requests, so gridpp needs
                // both reportUrl and dataUrl.
                viewer.Report.LoadFromStr(HttpUtils.GetForString(reportUrl));
                viewer.Report.LoadDataFromXML(HttpUtils.GetForString(dataUrl));
                viewer.Start();
                return "";
            }
            string pdfFile = reportUrl;
            // The prefix test ignores case and also matches https; any other value is treated as a
            // local PDF path and loaded directly.
            if (reportUrl.ToUpper().StartsWith("HTTP"))
            {
                // GetTempFileName already creates an empty file, which FileMode.Create then
                // overwrites with the download.
                pdfFile = Path.GetTempFileName();
                using (Stream inputStream = HttpUtils.GetForStream(reportUrl))
                using (FileStream outputStream = new FileStream(pdfFile, FileMode.Create))
                {
                    inputStream.CopyTo(outputStream);
                }
            }
            pdfViewer = new PdfViewer();
            pdfViewer.ZoomMode = PdfViewerZoomMode.FitWidth;
            pdfViewer.Dock = DockStyle.Fill;
            this.Controls.Add(pdfViewer);
            pdfViewer.Document = PdfDocument.Load(pdfFile);
            return pdfFile;
        }
    }
}
