/*
 * Shows a report PDF in an embedded PdfiumViewer control and prints chosen pages with the printer,
 * paper, orientation, margins, copies and duplex mode picked in the side panel. On Load the print
 * controls are filled from the request JObject. The PDF is then downloaded (for an HTTP address)
 * or opened from a local path on a background task, where every page is scanned for a locating
 * keyword and for PK_..._PK markers; the document is then handed back to the UI thread. Once the
 * document is shown, renderer events keep the toolbar's page and zoom boxes in step with the
 * viewer. Printing builds a sorted page list from the radio choice, wraps the document in a
 * PdfPrintDocument, applies the form's settings to each page in QueryPageSettings, and relays
 * begin, page and end events to subscribers; at the end it passes the page-to-key map and the
 * printed pages to the handler, if one was given.
 */
using CNISClient.Common.Utils;
using CNISClient.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PdfiumViewer;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CNISClient.Forms.Report.Common
{
    /// <summary>
    /// 报表预览窗体（基于PdfiumViewer插件）
    /// </summary>
    public partial class ReportPreviewForm : Form
    {
        #region 字段区
        /// <summary>
        /// Pdf预览组件
        /// </summary>
        private PdfViewer pdfViewer;
        /// <summary>
        /// 报表请求参数
        /// </summary>
        private JObject param;
        /// <summary>
        /// Path the document is opened from: a temporary file for HTTP reports, otherwise the
        /// caller's own path. It is set on the background task in LoadDocument.
        /// </summary>
        private string tempPdfFile = null;
        private bool documentLoaded = false;
        private int locationIndex;
        /// <summary>
        /// Zero-based page shown first. It is read from the request only when no keyword is given,
        /// clamped to the document's range and possibly replaced by a keyword hit in LoadDocument,
        /// then applied in LoadSuccess.
        /// </summary>
        private int locationPage;
        /// <summary>
        /// Optional handler. When present, its three report methods receive the print events, and
        /// Pd_EndPrint gives it the key map and the printed pages.
        /// </summary>
        private CommonReportEventHandler handler;
        /// <summary>
        /// One-based page numbers of the last print job, in ascending order. btnPrint_Click fills
        /// it and Pd_EndPrint reads it.
        /// </summary>
        private int[] printedPages;
        #endregion

        #region 事件区
        /// <summary>
        /// 打印任务开始时进入
        /// </summary>
        public event EventHandler<PrintEventArgs> OnPrintBegin;

        /// <summary>
        /// 打印每一页数据实际所需的做法
        /// </summary>
        public event EventHandler<PrintPageEventArgs> OnPrintPage;

        /// <summary>
        /// 完成打印后会进入此处
        /// </summary>
        public event EventHandler<PrintEventArgs> OnPrintEnd;
        #endregion

        #region 构造方法区
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="param">报表请求参数</param>
        public ReportPreviewForm(JObject param) : this(param, null)
        {
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="param">报表请求参数</param>
        /// <param name="handler">通用的报表事件处理程序</param>
        public ReportPreviewForm(JObject param, CommonReportEventHandler handler)
        {
            this.param = param;
            this.handler = handler;
            // The handler's methods are attached before any print can start, so every later job
            // raises them through OnPrintBegin, OnPrintPage and OnPrintEnd.
            if (this.handler != null)
            {
                OnPrintBegin += handler.Report_PrintBegin;
                OnPrintPage += handler.Report_PrintPage;
                OnPrintEnd += handler.Report_PrintEnd;
            }
            InitializeComponent();

            // The viewer is built in code and docked to fill pnlPdfViewer. lblMsg was added to the
            // panel earlier, so it stays in front of the viewer until LoadDocumentResult hides it.
            pdfViewer = new PdfViewer();
            pdfViewer.ShowBookmarks = true;
            // The built-in toolbar is hidden because pnlToolbar supplies first, previous, next,
            // last, page and zoom controls.
            pdfViewer.ShowToolbar = false;
            pdfViewer.ZoomMode = PdfViewerZoomMode.FitWidth;
            pdfViewer.Dock = DockStyle.Fill;
            pdfViewer.Location = new System.Drawing.Point( 0, 0 );
            this.pnlPdfViewer.Controls.Add( pdfViewer );

            // Missing request keys fall back to an empty keyword and index 0.
            locationKeyword = this.param.ContainsKey("locationKeyword") ? (string)this.param["locationKeyword"] : "";
            locationIndex = this.param.ContainsKey("locationIndex") ? Convert.ToInt32( this.param["locationIndex"] ) : 0;
            // A non-blank keyword takes precedence, and locationPage then stays 0 until
            // LoadDocument finds the keyword. Example: {"locationPage":3} with no keyword gives
            // locationPage 3, shown to the user as page 4.
            if ( string.IsNullOrWhiteSpace( locationKeyword ) )
            {
                locationPage = this.param.ContainsKey("locationPage") ? Convert.ToInt32(this.param["locationPage"]) : 0;
            }
        }
        #endregion

        #region 事件处理区
        /// <summary>
        /// 初始化控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void 报表预览_Load( object sender, EventArgs e )
        {
            // Print settings are prepared first. Loading then runs in the background, so Load
            // returns at once while lblMsg shows the waiting text.
            InitPrintSetting();

            // The "report" entry holds either an address starting with HTTP (case-insensitive) or
            // a local file path.
            LoadDocument((string)param["report"]);
        }

        /// <summary>
        /// 加载文档
        /// </summary>
        /// <param name="pdfPath">报表地址</param>
        private void LoadDocument( string pdfPath )
        {
            // Download, parsing and text scanning run on a thread-pool task so the UI stays
            // responsive. Every exception is caught inside the task, and the result goes back to
            // the UI thread through BeginInvoke.
            Task.Factory.StartNew( () =>
            {
                // Stays null if loading fails. LoadDocumentResult treats null as a failed load and
                // shows the error text.
                PdfDocument document = null;
                try
                {
                    //如果报表地址为HTTP，则将报表下载了再预览
                    if ( pdfPath.ToUpper().StartsWith("HTTP") )
                    {
                        //下载文件
                        tempPdfFile = System.IO.Path.GetTempFileName();
                        // The temporary path is logged so the downloaded file can be found
                        // afterwards.
                        log.Info("下载的PDF临时文件为：" + tempPdfFile);
                        // GetTempFileName has already created an empty file, and FileMode.Create
                        // overwrites it. Both streams are closed even when the copy fails.
                        using ( Stream inputStream = HttpUtils.GetForStream( pdfPath, null, "application/json", "UTF-8" ) )
                        using ( FileStream outputStream = new FileStream( tempPdfFile, FileMode.Create ) )
                        {
                            // The whole response body is written to disk before PdfDocument.Load
                            // opens the file.
                            inputStream.CopyTo( outputStream );
                        }
                    }
                    else
                    {
                        //本地文件，直接预览
                        tempPdfFile = pdfPath;
                    }
                    // If Load throws, control goes to the catch with document still null.
                    document = PdfDocument.Load( tempPdfFile );
                    if ( document != null )
                    {
                        // Clamps the requested page into range. With 5 pages, 9 becomes 4 and -2
                        // becomes 0; a document with no pages gives -1, which the next check
                        // raises to 0.
                        if (locationPage >= document.PageCount - 1)
                        {
                            locationPage = document.PageCount - 1;
                        }
                        if (locationPage < 0)
                        {
                            locationPage = 0;
                        }
                        //搜索PDF
                        bool keywordFound = false;
                        // Each page's text is read once and serves both the keyword search and the
                        // key markers, so loading time grows with the page count.
                        for (int i = 0; i < document.PageCount; i++)
                        {
                            // Null text becomes empty, and CRLF pairs are removed so text broken
                            // across lines joins up before matching.
                            string text = document.GetPdfText(i);
                            text = text == null ? "" : text.Replace("\r\n", "");
                            // The first page that holds the keyword is the one shown, even when it is
                            // page one. The page number is read only when no keyword is given.
                            if (!keywordFound && !string.IsNullOrWhiteSpace(locationKeyword) && text.Contains(locationKeyword))
                            {
                                // i is zero-based, which matches Renderer.Page. Later pages that
                                // also contain the keyword are ignored.
                                locationPage = i;
                                keywordFound = true;
                            }
                            //搜索键值对
                            MatchCollection matchs = Regex.Matches(text, "PK_(\\w+?)_PK");
                            foreach (Match match in matchs)
                            {
                                // Keys are one-based page numbers, the same as in printedPages, so
                                // Pd_EndPrint can look them up directly. Only pages with at least
                                // one marker get an entry, and a key repeated on the same page is
                                // stored once. Example: "PK_A_PK PK_A_PK PK_B_PK" at index 2 gives
                                // 3 → [A, B].
                                if (!primaryKeysOfPage.ContainsKey(i + 1))
                                {
                                    primaryKeysOfPage.Add(i + 1, new List<string>());
                                }
                                if (!primaryKeysOfPage[i + 1].Contains(match.Groups[1].Value))
                                {
                                    primaryKeysOfPage[i + 1].Add(match.Groups[1].Value);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // If the exception happens during the text scan, document is already loaded
                    // and is still shown; only the keys found so far are kept.
                    log.Error("加载数据时发生异常", ex);
                    // When a file exists, it is copied into the process's current directory under
                    // its own file name. A failed copy, for example because that name already
                    // exists there, is only logged.
                    if (!string.IsNullOrWhiteSpace(tempPdfFile) && System.IO.File.Exists(tempPdfFile))
                    {
                        try
                        {
                            System.IO.File.Copy(tempPdfFile, System.IO.Path.GetFileName(tempPdfFile));
                        }
                        catch (Exception copyEx)
                        {
                            log.Error("复制PDF数据时发生异常, tempPdfFile=" + tempPdfFile, copyEx);
                        }
                    }
                    else
                    {
                        // Reached when no path was set or the file is absent.
                        log.Error("请求PDF返回为空，pdfPath=" + pdfPath);
                    }
                }

                // The form may have been closed while the file was loading; in that case the
                // document is never handed to the UI and is disposed here.
                if (IsDisposed)
                {
                    // If the form was closed during loading, the document is disposed here because
                    // it is never handed to the viewer.
                    if (document != null) document.Dispose();
                    return;
                }

                // Polls every 500 ms until the window handle exists. The wait gives up after more
                // than 60 whole seconds, or as soon as the form is disposed, and the document is
                // then never shown.
                DateTime dt = DateTime.Now;
                while (!IsHandleCreated)
                {
                    Thread.Sleep(TimeSpan.FromMilliseconds(500));
                    if (!IsDisposed)
                    {
                        // The cast truncates, so the wait ends on the first check after 61
                        // seconds.
                        if ((long)(DateTime.Now - dt).TotalSeconds > 60)
                        {
                            return;
                        }
                        continue;
                    }
                    return;
                }

                // On the worker thread InvokeRequired is true once the handle exists. BeginInvoke
                // queues LoadDocumentResult on the UI thread without waiting for it.
                if (InvokeRequired)
                {
                    // LoadDocumentInvoke has the signature LoadDocumentResult needs.
                    BeginInvoke( new LoadDocumentInvoke( LoadDocumentResult ), document );
                }
                else
                {
                    LoadDocumentResult(document);
                }
            } );
        }

        /// <summary>
        /// 加载文档后的最终处理
        /// </summary>
        /// <param name="pdfDocument">目标文档</param>
        private void LoadDocumentResult( PdfDocument pdfDocument )
        {
            // A document is shown, the waiting text is hidden and LoadSuccess wires up the page
            // and zoom controls.
            if (pdfDocument != null)
            {
                pdfViewer.Document = pdfDocument;
                lblMsg.Visible = false;
                LoadSuccess();
            }
            else
            {
                // On failure the message stays visible in red. The toolbar keeps its zero values,
                // and the navigation and print handlers check for a null Document.
                lblMsg.Text = "未能正确加载报表数据";
                lblMsg.ForeColor = Color.Red;
            }
        }

        /// <summary>
        /// 缩小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblZoomOut_Click( object sender, EventArgs e )
        {
            // Zoom drops by 0.10 per click, and only while the current value is above 0.2.
            // ZoomChanged then refreshes txtZoom.
            if ( pdfViewer.Renderer.Zoom > 0.2 )
            {
                pdfViewer.Renderer.Zoom -= 0.10;
            }
        }

        /// <summary>
        /// 放大
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblZoomIn_Click( object sender, EventArgs e )
        {
            // Zoom rises by 0.10 per click, and only while the current value is below 5.0.
            if ( pdfViewer.Renderer.Zoom < 5.0 )
            {
                pdfViewer.Renderer.Zoom += 0.10;
            }
        }

        /// <summary>
        /// 确认输入时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtZoom_KeyUp( object sender, KeyEventArgs e )
        {
            // Only the Enter key applies typed text; any other key leaves the text unconfirmed
            // until Leave restores it.
            if ( e.KeyCode == Keys.Return )
            {
                // Starts from the current zoom, so text that is not a number simply reapplies the
                // current zoom.
                double zoom = pdfViewer.Renderer.Zoom;
                try
                {
                    // The box holds a percentage, so "150" becomes 1.5.
                    zoom = Convert.ToDouble( txtZoom.Text ) / 100;
                }
                catch ( Exception ) { }
                // Limits zoom to 20%–500%: "900" becomes 5.0 and "5" becomes 0.2.
                if ( zoom > 5.0 )
                {
                    zoom = 5.0;
                }
                if ( zoom < 0.2 )
                {
                    zoom = 0.2;
                }
                //取整
                zoom = Math.Round( zoom * 100 ) / 100;
                // Rounded to two decimals before applying. Example: "123.456" gives 1.23456, which
                // rounds to 1.23.
                pdfViewer.Renderer.Zoom = zoom;
                // Writes back the zoom the renderer actually holds, shown as a percentage.
                txtZoom.Text = Convert.ToString( pdfViewer.Renderer.Zoom * 100 );
            }
        }

        /// <summary>
        /// 失去焦点时恢复
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtZoom_Leave( object sender, EventArgs e )
        {
            // Leaving the box drops any text not confirmed with Enter.
            txtZoom.Text = Convert.ToString( pdfViewer.Renderer.Zoom * 100 );
        }

        /// <summary>
        /// 确认输入时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtCurrentPage_KeyUp( object sender, KeyEventArgs e )
        {
            // Does nothing until a document is loaded.
            if ( e.KeyCode == Keys.Return && pdfViewer.Document != null )
            {
                // Defaults to the page now shown (one-based), which is kept when the text is not a
                // number.
                int currentPage = pdfViewer.Renderer.Page + 1;
                try
                {
                    currentPage = Convert.ToInt32( txtCurrentPage.Text );
                }
                catch ( Exception ) { }
                // Limits the page to 1..PageCount. With 10 pages, "15" becomes 10 and "0" becomes
                // 1.
                if ( currentPage > pdfViewer.Document.PageCount )
                {
                    currentPage = pdfViewer.Document.PageCount;
                }
                if ( currentPage < 1 )
                {
                    currentPage = 1;
                }
                // The box is one-based and Renderer.Page is zero-based.
                pdfViewer.Renderer.Page = currentPage - 1;
                txtCurrentPage.Text = currentPage.ToString();
            }
        }

        /// <summary>
        /// 失去焦点时恢复
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtCurrentPage_Leave( object sender, EventArgs e )
        {
            // Leaving the box restores the page actually shown.
            txtCurrentPage.Text = Convert.ToString( pdfViewer.Renderer.Page + 1 );
        }

        /// <summary>
        /// 选择纸张时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbPaper_SelectedIndexChanged( object sender, EventArgs e )
        {
            // LoadPapers sets DataSource to null before rebinding, and this guard skips any change
            // events raised in that window.
            if ( cmbPaper.DataSource != null )
            {
                // The combo is bound to this list, so the selected index is also the list index.
                PaperSize paper = ((List<PaperSize>)cmbPaper.DataSource)[cmbPaper.SelectedIndex];
                // PaperSize sizes are in hundredths of an inch, shown here as whole millimetres.
                // Example: A4 827 × 1169 becomes 210 × 297.
                numPaperWidth.Value = Convert.ToDecimal( Math.Round( PrinterUnitConvert.Convert( paper.Width, PrinterUnit.Display, PrinterUnit.HundredthsOfAMillimeter ) / 100.0 ) );
                numPaperHeight.Value = Convert.ToDecimal( Math.Round( PrinterUnitConvert.Convert( paper.Height, PrinterUnit.Display, PrinterUnit.HundredthsOfAMillimeter ) / 100.0 ) );
                // Only a Custom paper lets the size boxes be edited. Pd_QueryPageSettings reads
                // those boxes back when printing.
                if ( paper.Kind == PaperKind.Custom )
                {
                    numPaperWidth.Enabled = true;
                    numPaperHeight.Enabled = true;
                }
                else
                {
                    numPaperWidth.Enabled = false;
                    numPaperHeight.Enabled = false;
                }
            }
        }

        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click( object sender, EventArgs e )
        {
            try
            {
                // Document is null until the background load has finished, or when it failed.
                if ( pdfViewer.Document == null )
                {
                    MessageBox.Show( "PDF文档还没有加载完成", "提示" );
                    return;
                }
                int total = pdfViewer.Document.PageCount;
                if ( pdfViewer.Document == null )
                {
                    MessageBox.Show( "PDF为空文件，不需要打印", "提示" );
                    return;
                }
                //计算打印页码
                SortedSet<int> printPages = new SortedSet<int>();
                // The SortedSet removes duplicates and sorts, so "3-5,4,1" gives 1, 3, 4, 5.
                ComputePrintPages( total, printPages );
                // An empty set occurs, for example, with a range wholly beyond the page count:
                // "8-9" on 5 pages clamps to 8..5 and adds nothing.
                if ( printPages.Count == 0 )
                {
                    MessageBox.Show( "请输入正确的页码范围，如1,2,3-5,8", "提示" );
                    return;
                }
                // Saved in a field because Pd_EndPrint runs later and needs the same list.
                printedPages = new int[ printPages.Count ];
                printPages.CopyTo( printedPages );
                //建立打印文档
                PrintDocument pd = new PdfPrintDocument(pdfViewer.Document, new PdfPrintSettings(PdfPrintMode.AdjustDpi, null), printedPages);
                // FromPage is set to the lowest page in the job.
                pd.PrinterSettings.FromPage = printedPages[ 0 ];
                // The printer is chosen by the name shown in cmbPrinter.
                pd.PrinterSettings.PrinterName = cmbPrinter.Text;
                // The up-down allows values up to 99999, but Convert.ToInt16 throws above 32767;
                // the catch below reports that.
                pd.PrinterSettings.Copies = Convert.ToInt16(numPrintCount.Value);
                // Index 0 prints one-sided and index 1 uses Duplex.Horizontal. Any other index
                // leaves the printer's own setting.
                if ( cmbDuplex.SelectedIndex == 0 )
                {
                    pd.PrinterSettings.Duplex = Duplex.Simplex;
                }
                else if ( cmbDuplex.SelectedIndex == 1 )
                {
                    pd.PrinterSettings.Duplex = Duplex.Horizontal;
                }
                // With the origin at the margins, the margins set for each page in
                // Pd_QueryPageSettings move where the page content lands.
                pd.OriginAtMargins = true; //设置打印位置是否从页边距处开始
                //打印页面设置（仅对每一页生效，对于PrintDocument.DefaultPageSettings不生效）
                pd.QueryPageSettings += Pd_QueryPageSettings;
                //打印开始时进入
                pd.BeginPrint += Pd_BeginPrint;
                //打印结束时进入
                pd.EndPrint += Pd_EndPrint;
                //打印每一页数据实际所需的做法
                pd.PrintPage += Pd_PrintPage;
                // Print runs the whole job before returning. It raises BeginPrint, then
                // QueryPageSettings and PrintPage for each page, then EndPrint.
                pd.Print();
                // The form closes only after an all-pages print; the other modes keep it open for
                // further jobs.
                if ( rdAllPage.Checked )
                {
                    Close();
                }
            }
            catch ( Exception ex)
            {
                // Any parsing, conversion or printing exception raised above is logged here and
                // shown in a dialog.
                log.Error( "打印报表PDF时发生异常", ex );
                MessageBox.Show( "打印报表PDF时发生异常，" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error );
            }
        }

        /// <summary>
        /// Only relays each page event to OnPrintPage subscribers; this method draws nothing
        /// itself.
        /// </summary>
        private void Pd_PrintPage( object sender, PrintPageEventArgs e )
        {
            if ( OnPrintPage != null )
            {
                OnPrintPage( sender, e );
            }
        }

        private void Pd_EndPrint( object sender, PrintEventArgs e )
        {
            SortedDictionary<int, object> printPKPages = new SortedDictionary<int, object>();
            foreach (var page in printedPages)
            {
                printPKPages.Add(page, new
                {
                    primaryKey = primaryKeysOfPage.ContainsKey(page) ? primaryKeysOfPage[page] : new List<string>()
                });
            }
            // The handler gets the whole page-to-key map together with printedPages, and does so
            // before OnPrintEnd runs, so its end handler can pick the keys of the printed pages.
            if (handler != null)
            {
                handler.primaryKeysOfPage = primaryKeysOfPage;
                handler.printedPages = printedPages;
            }
            if ( OnPrintEnd != null )
            {
                OnPrintEnd( sender, e );
            }
        }

        /// <summary>
        /// Relays the job's start to OnPrintBegin subscribers.
        /// </summary>
        private void Pd_BeginPrint( object sender, PrintEventArgs e )
        {
            if ( OnPrintBegin != null )
            {
                OnPrintBegin( sender, e );
            }
        }

        /// <summary>
        /// Runs before every page, so each page takes orientation, paper and margins from the form
        /// as they are at that moment.
        /// </summary>
        private void Pd_QueryPageSettings( object sender, QueryPageSettingsEventArgs e )
        {
            //设置横向纸张
            e.PageSettings.Landscape = rdLandscape.Checked;
            if ( cmbPaper.DataSource != null )
            {
                //使用指定的纸张大小
                PaperSize paper = ( ( List<PaperSize> )cmbPaper.DataSource )[ cmbPaper.SelectedIndex ];
                // Only entries whose Kind and RawKind are both Custom take their size from the
                // numeric boxes; this includes the first entry LoadPapers builds. The values go
                // from millimetres to hundredths of an inch, so 100 mm becomes 394, and they are
                // written into the list item itself.
                if ( paper.Kind == PaperKind.Custom && paper.RawKind == (int)PaperKind.Custom )
                {
                    paper.Width = Convert.ToInt32( PrinterUnitConvert.Convert( Convert.ToDouble( numPaperWidth.Value ) * 100, PrinterUnit.HundredthsOfAMillimeter, PrinterUnit.Display ) );
                    paper.Height = Convert.ToInt32( PrinterUnitConvert.Convert( Convert.ToDouble( numPaperHeight.Value ) * 100, PrinterUnit.HundredthsOfAMillimeter, PrinterUnit.Display ) );
                }
                e.PageSettings.PaperSize = paper;
            }
            // Margins go from whole millimetres to hundredths of an inch, so 10 mm becomes 39. The
            // margin Leave handlers keep the four boxes holding integers.
            e.PageSettings.Margins = new System.Drawing.Printing.Margins
            {
                Top = PrinterUnitConvert.Convert( Convert.ToInt32( txtMarginTop.Text ) * 100, PrinterUnit.HundredthsOfAMillimeter, PrinterUnit.Display ),
                Bottom = PrinterUnitConvert.Convert( Convert.ToInt32( txtMarginBottom.Text ) * 100, PrinterUnit.HundredthsOfAMillimeter, PrinterUnit.Display ),
                Left = PrinterUnitConvert.Convert( Convert.ToInt32( txtMarginLeft.Text ) * 100, PrinterUnit.HundredthsOfAMillimeter, PrinterUnit.Display ),
                Right = PrinterUnitConvert.Convert( Convert.ToInt32( txtMarginRight.Text ) * 100, PrinterUnit.HundredthsOfAMillimeter, PrinterUnit.Display ),
            };
        }

        /// <summary>
        /// 计算打印页面
        /// </summary>
        /// <param name="total">总页数</param>
        /// <param name="printPages">需打印页面</param>
        private void ComputePrintPages( int total, SortedSet<int> printPages )
        {
            // Fills printPages with one-based numbers for the radio button that is checked. If
            // none is checked, the set stays empty.
            if ( this.rdAllPage.Checked )
            {
                for ( int i = 1; i <= total; i++ )
                {
                    printPages.Add( i );
                }
            }
            else if ( rdCurrentPage.Checked )
            {
                // Only the page the viewer shows now.
                printPages.Add( this.pdfViewer.Renderer.Page + 1 );
            }
            else if ( this.rdAppointPage.Checked )
            {
                // A blank page list prints every page.
                if ( !string.IsNullOrWhiteSpace( txtAppointPage.Text ) )
                {
                    //非空指定页码
                    string[] pages = txtAppointPage.Text.Split( new char[] { ',' } );
                    foreach ( var page in pages )
                    {
                        // Empty pieces from ",," or a trailing comma are skipped.
                        if ( !string.IsNullOrWhiteSpace( page ) )
                        {
                            // "3-5" gives 3..5 and "7" gives 7..7, clamped to 1..total. Example:
                            // on 6 pages, "0-2,5-9" gives 1, 2, 5, 6. A piece such as "-3" has an
                            // empty start that Convert.ToInt32 rejects, and btnPrint_Click reports
                            // the exception.
                            string[] range = page.Split( new char[] { '-' } );
                            int start = Convert.ToInt32( range[ 0 ] );
                            int end = Convert.ToInt32( range.Length == 1 ? range[ 0 ] : range[ 1 ] );
                            if ( start < 1 )
                            {
                                start = 1;
                            }
                            if ( end > total )
                            {
                                end = total;
                            }
                            // A start above the end adds nothing.
                            for ( int j = start; j <= end; j++ )
                            {
                                printPages.Add( j );
                            }
                        }
                    }
                }
                else
                {
                    //空指定页码
                    for ( int i = 1; i <= total; i++ )
                    {
                        printPages.Add( i );
                    }
                }
            }
            else if ( rdParityPage.Checked )
            {
                // Index 0 (odd pages) gives flag 1 and index 1 (even pages) gives flag 0. Example:
                // 5 pages with even pages selected gives 2 and 4; a single page with even pages
                // selected gives an empty set.
                int flag = ( cmbParity.SelectedIndex + 1 ) % 2;
                for ( int i = 1; i <= total; i++ )
                {
                    if ( i % 2 == flag )
                    {
                        printPages.Add( i );
                    }
                }
            }
        }

        /// <summary>
        /// 窗体大小调整时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReportPreviewForm_SizeChanged( object sender, EventArgs e )
        {
            //工具条
            this.pnlToolbar.Location = new Point( ( this.pnlToolbarWrapper.Width - this.pnlToolbar.Width ) / 2, this.pnlToolbar.Location.Y );
        }
        #endregion

        #region 私有方法区
        /// <summary>
        /// 初始化打印设置
        /// </summary>
        private void InitPrintSetting()
        {
            // Each request key is optional, and a missing key leaves the designer's default.
            // Printers are loaded before papers because LoadPapers reads cmbPrinter.Text.
            // Selecting a printer already triggers LoadPapers(null, 0, 0), and the call below then
            // rebuilds the list with the requested paper.
            string printer = null;
            if ( param[ "PrinterName" ] != null )
            {
                printer = (string)param[ "PrinterName" ];
            }
            //页面大小
            loadPrinters( printer );
            string paper = null;
            int width = 0;
            int height = 0;
            if ( param[ "PaperName" ] != null )
            {
                paper = (string)param[ "PaperName" ];
            }
            if ( param[ "PaperWidth" ] != null )
            {
                // PaperWidth and PaperLength are in millimetres, converted to hundredths of an
                // inch the same way as the A4 size in LoadPapers. That way 210 × 297 compares
                // equal and selects A4: 210 becomes 827.
                width = Convert.ToInt32( PrinterUnitConvert.Convert( (float)param[ "PaperWidth" ] * 100, PrinterUnit.HundredthsOfAMillimeter, PrinterUnit.Display ) );
            }
            if ( param[ "PaperLength" ] != null )
            {
                height = Convert.ToInt32( PrinterUnitConvert.Convert( (float)param[ "PaperLength" ] * 100, PrinterUnit.HundredthsOfAMillimeter, PrinterUnit.Display ) );
            }
            LoadPapers( paper, width, height );
            //页码
            this.cmbParity.SelectedIndex = 0;
            //双面打印
            this.cmbDuplex.SelectedIndex = 0;
            //布局
            if ( param[ "PaperOrientation" ] != null )
            {
                // Only the exact lowercase "landscape" switches orientation; any other value keeps
                // portrait.
                string pageOrientation = (string)param[ "PaperOrientation" ];
                if ( pageOrientation == "landscape" )
                {
                    this.rdLandscape.Checked = true;
                }
            }
            //打印份数
            if ( param[ "Copies" ] != null )
            {
                // A value outside the up-down's 1..99999 range makes the Value setter throw.
                this.numPrintCount.Value = Convert.ToInt32( param[ "Copies" ] );
            }
        }

        /// <summary>
        /// 加载纸张列表
        /// </summary>
        /// <param name="paperName">纸张名称</param>
        /// <param name="width">纸张宽度</param>
        /// <param name="height">纸张高度</param>
        private void LoadPapers( string paperName, int width, int height )
        {
            // Unbinding first means the change handler sees a null DataSource while the list is
            // rebuilt.
            this.cmbPaper.DataSource = null;
            int index = 0;
            int curIndex = 0;
            // A4 in hundredths of an inch: 827 × 1169.
            int a4Width = Convert.ToInt32( PrinterUnitConvert.Convert( 210 * 100, PrinterUnit.HundredthsOfAMillimeter, PrinterUnit.Display ) );
            int a4Height = Convert.ToInt32( PrinterUnitConvert.Convert( 297 * 100, PrinterUnit.HundredthsOfAMillimeter, PrinterUnit.Display ) );
            PaperKind kind = PaperKind.A4;
            // With no name, an unset size (0 × 0) or an exact A4 size chooses A4 and anything else
            // chooses Custom. With a name, parsing is case-insensitive ("letter" → Letter), and a
            // failed parse leaves kind as Custom, the enum's default value.
            if ( string.IsNullOrWhiteSpace( paperName ) )
            {
                if ( ( width == 0 && height == 0 ) || ( width == a4Width && height == a4Height ) )
                {
                    kind = PaperKind.A4;
                }
                else
                {
                    kind = PaperKind.Custom;
                }
            }
            else
            {
                PaperKind.TryParse( paperName, true, out kind );
            }

            // A throwaway PrintDocument reads the paper sizes of the chosen printer. An invalid
            // name falls back to the system default printer.
            PrintDocument pd = new PrintDocument();
            string defaultPrinter = pd.PrinterSettings.PrinterName;
            pd.PrinterSettings.PrinterName = this.cmbPrinter.Text;
            if ( pd.PrinterSettings.IsValid == false )
            {
                pd.PrinterSettings.PrinterName = defaultPrinter;
            }
            List<PaperSize> dataSource = new List<PaperSize>();
            //构建自定义纸张选项
            PaperSize customPaperSize = new PaperSize( "自定义", width, height );
            customPaperSize.RawKind = (int)PaperKind.Custom;
            dataSource.Add( customPaperSize );
            //构建打印机支持的页面大小
            foreach ( PaperSize p in pd.PrinterSettings.PaperSizes )
            {
                dataSource.Add( p );
                // Position 0 holds the custom entry, so a match at curIndex selects combo index
                // curIndex + 1. Standard kinds match by kind alone, Custom kinds only when the
                // size is also equal, and the last match wins. Example: printer sizes Letter, A4,
                // A5 with kind A4 select index 2. If nothing matches, the custom entry stays
                // selected.
                if ( p.Kind == kind )
                {
                    if ( p.Kind != PaperKind.Custom || p.Kind == PaperKind.Custom && p.Width == width && p.Height == height )
                    {
                        index = curIndex + 1;
                    }
                }
                curIndex++;
            }
            this.cmbPaper.DisplayMember = "PaperName";
            this.cmbPaper.ValueMember = "Kind";
            // Binding and then setting SelectedIndex raises cmbPaper_SelectedIndexChanged. That
            // fills the width and height boxes and enables them only for a Custom paper.
            this.cmbPaper.DataSource = dataSource;
            this.cmbPaper.SelectedIndex = index;
        }

        /// <summary>
        /// 加载系统支持的打印机列表
        /// </summary>
        /// <param name="printerName">打印机名称</param>
        private void loadPrinters( string printerName )
        {
            // Defaults to the first installed printer when no name matches.
            int index = 0;
            int curIndex = 0;

            this.cmbPrinter.Items.Clear();
            PrintDocument pd = new PrintDocument();
            // A blank name means the system default printer, read from a fresh PrintDocument.
            if ( string.IsNullOrWhiteSpace( printerName ) )
            {
                printerName = pd.PrinterSettings.PrinterName;
            }
            //构建打印机支持的仅供挑选项
            foreach ( string p in PrinterSettings.InstalledPrinters )
            {
                this.cmbPrinter.Items.Add( p );
                // The comparison is exact and case-sensitive; with duplicate names the last one
                // wins.
                if ( p == printerName )
                {
                    index = curIndex;
                }
                curIndex++;
            }
            // Setting the index raises cmbPrinter_SelectedIndexChanged, which rebuilds the paper
            // list for this printer.
            this.cmbPrinter.SelectedIndex = index;
        }

        /// <summary>
        /// PDF加载成功
        /// </summary>
        private void LoadSuccess()
        {
            //页码
            this.txtCurrentPage.Text = Convert.ToString( locationPage + 1 );
            // The page count is shown both in the toolbar and as "N页" in the side panel.
            this.lblTotalPage.Text = this.pdfViewer.Document.PageCount.ToString();
            this.lblTotalPageRight.Text = this.pdfViewer.Document.PageCount.ToString() + "页";
            //页码改变时
            this.pdfViewer.Renderer.Scroll += Renderer_Scroll;
            // The page can change by scrolling, wheel or mouse click, so each of these refreshes
            // txtCurrentPage.
            this.pdfViewer.Renderer.MouseWheel += Renderer_MouseWheel;
            this.pdfViewer.Renderer.MouseUp += Renderer_MouseUp;

            //缩放比例改变时
            this.pdfViewer.Renderer.ZoomChanged += Renderer_ZoomChanged;
            // Overrides the FitWidth mode with 80%. ZoomChanged is already subscribed, so txtZoom
            // is updated as well.
            this.pdfViewer.Renderer.Zoom = 0.8;
            // Jumps to the keyword page or requested page; txtCurrentPage was already set above to
            // match it.
            this.pdfViewer.Renderer.Page = locationPage;
        }

        /// <summary>
        /// Renderer.Page is zero-based, and the box shows it plus one.
        /// </summary>
        private void Renderer_MouseUp( object sender, MouseEventArgs e )
        {
            this.txtCurrentPage.Text = Convert.ToString( this.pdfViewer.Renderer.Page + 1 );
        }

        private void Renderer_Scroll( object sender, ScrollEventArgs e )
        {
            this.txtCurrentPage.Text = Convert.ToString( this.pdfViewer.Renderer.Page + 1 );
        }

        private void Renderer_MouseWheel( object sender, MouseEventArgs e )
        {
            this.txtCurrentPage.Text = Convert.ToString( this.pdfViewer.Renderer.Page + 1 );
        }

        private void Renderer_ZoomChanged( object sender, EventArgs e )
        {
            // Shows the current zoom factor as a percentage, so 0.8 appears as 80.
            this.txtZoom.Text = Convert.ToString( this.pdfViewer.Renderer.Zoom * 100 );
        }

        /// <summary>
        /// 进入页码输入框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtAppointPage_Enter( object sender, EventArgs e )
        {
            // Stores the text on entering so Leave can put it back.
            oldPageRange = txtAppointPage.Text;
        }

        /// <summary>
        /// 退出页码输入框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtAppointPage_Leave( object sender, EventArgs e )
        {
            string pageRange = txtAppointPage.Text;
            // Accepts numbers or number ranges separated by commas: "1,2,3-5,8" passes, while
            // letters or spaces ("2 3") fail. An empty string also passes, and ComputePrintPages
            // then prints every page.
            if ( !Regex.IsMatch( pageRange, @"^(?>\d*(-\d+)?,?)+$" ) )
            {
                MessageBox.Show( "请输入正确的页码范围，如1,2,3-5,8", "提示" );
                // Invalid input reverts to the text held on entering the box.
                txtAppointPage.Text = oldPageRange;
            }
        }

        /// <summary>
        /// 选中打印机时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbPrinter_SelectedIndexChanged( object sender, EventArgs e )
        {
            //刷新纸张列表以生效打印机的偏好设置
            LoadPapers( null, 0, 0 );
        }

        /// <summary>
        /// 进入上边距时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtMarginTop_Enter( object sender, EventArgs e )
        {
            // Stores the value on entering, so Leave can fall back to it.
            oldMarginTop = this.txtMarginTop.Text;
        }

        /// <summary>
        /// 离开上边距时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtMarginTop_Leave( object sender, EventArgs e )
        {
            // Keeps the typed text only if it parses as an integer; otherwise the value held on
            // entering returns. Example: "abc" reverts and " 12" becomes "12".
            int value = Convert.ToInt32( oldMarginTop );
            try
            {
                value = Convert.ToInt32( this.txtMarginTop.Text );
            }
            catch ( Exception ) { }
            this.txtMarginTop.Text = value.ToString();
        }

        /// <summary>
        /// 进入下边距时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtMarginBottom_Enter( object sender, EventArgs e )
        {
            oldMarginBottom = this.txtMarginBottom.Text;
        }

        /// <summary>
        /// 离开下边距时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtMarginBottom_Leave( object sender, EventArgs e )
        {
            // Same rule as the top margin, applied to the bottom margin.
            int value = Convert.ToInt32( oldMarginBottom );
            try
            {
                value = Convert.ToInt32( this.txtMarginBottom.Text );
            }
            catch ( Exception ) { }
            this.txtMarginBottom.Text = value.ToString();
        }

        /// <summary>
        /// 进入左边距时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtMarginLeft_Enter( object sender, EventArgs e )
        {
            oldMarginLeft = this.txtMarginLeft.Text;
        }

        /// <summary>
        /// 离开左边距时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtMarginLeft_Leave( object sender, EventArgs e )
        {
            // Same rule as the top margin, applied to the left margin.
            int value = Convert.ToInt32( oldMarginLeft );
            try
            {
                value = Convert.ToInt32( this.txtMarginLeft.Text );
            }
            catch ( Exception ) { }
            this.txtMarginLeft.Text = value.ToString();
        }

        /// <summary>
        /// 进入右边距时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtMarginRight_Enter( object sender, EventArgs e )
        {
            oldMarginRight = this.txtMarginRight.Text;
        }

        /// <summary>
        /// 离开右边距时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtMarginRight_Leave( object sender, EventArgs e )
        {
            // Same rule as the top margin, applied to the right margin.
            int value = Convert.ToInt32( oldMarginRight );
            try
            {
                value = Convert.ToInt32( this.txtMarginRight.Text );
            }
            catch ( Exception ) { }
            this.txtMarginRight.Text = value.ToString();
        }
        #endregion

        #region 弹出方法
        /// <summary>
        /// Win32 call that raises a window to the foreground, given its handle.
        /// </summary>
        [System.Runtime.InteropServices.DllImport( "user32.dll", EntryPoint = "SetForegroundWindow" )]
        public static extern bool SetForegroundWindow( int hWnd );

        /// <summary>
        /// Once the form is first shown, it asks Windows to bring its window to the front.
        /// </summary>
        private void ReportPreviewForm_Shown( object sender, EventArgs e )
        {
            //弹出显示
            SetForegroundWindow( Handle.ToInt32() );
        }

        /// <summary>
        /// 执行跳转到首页
        /// </summary>
        /// <param name="sender">事件的触发者</param>
        /// <param name="e">事件参数</param>
        private void lblFirst_Click( object sender, EventArgs e )
        {
            // Requires a loaded document with at least one page, then shows page 1.
            if ( this.pdfViewer.Document != null && this.pdfViewer.Document.PageCount > 0 )
            {
                this.pdfViewer.Renderer.Page = 0;
                this.txtCurrentPage.Text = Convert.ToString( this.pdfViewer.Renderer.Page + 1 );
            }
        }

        /// <summary>
        /// 跳转到上一页
        /// </summary>
        /// <param name="sender">事件的触发者</param>
        /// <param name="e">事件参数</param>
        private void lblPre_Click( object sender, EventArgs e )
        {
            // Stops at the first page; Renderer.Page is zero-based.
            if ( this.pdfViewer.Document != null && this.pdfViewer.Document.PageCount > 0 && this.pdfViewer.Renderer.Page > 0 )
            {
                this.pdfViewer.Renderer.Page--;
                this.txtCurrentPage.Text = Convert.ToString( this.pdfViewer.Renderer.Page + 1 );
            }
        }

        /// <summary>
        /// 跳转到下一页
        /// </summary>
        /// <param name="sender">事件的触发者</param>
        /// <param name="e">事件参数</param>
        private void lblNext_Click( object sender, EventArgs e )
        {
            // Stops at the last page, index PageCount - 1.
            if ( this.pdfViewer.Document != null && this.pdfViewer.Document.PageCount > 0 && this.pdfViewer.Renderer.Page < ( this.pdfViewer.Document.PageCount - 1 ) )
            {
                this.pdfViewer.Renderer.Page += 1;
                this.txtCurrentPage.Text = Convert.ToString( this.pdfViewer.Renderer.Page + 1 );
            }
        }

        /// <summary>
        /// 执行跳转到最后一页
        /// </summary>
        /// <param name="sender">事件的触发者</param>
        /// <param name="e">事件参数</param>
        private void lblLast_Click( object sender, EventArgs e )
        {
            // Shows the final page, index PageCount - 1, displayed as PageCount.
            if ( this.pdfViewer.Document != null && this.pdfViewer.Document.PageCount > 0 )
            {
                this.pdfViewer.Renderer.Page = ( this.pdfViewer.Document.PageCount - 1 );
                this.txtCurrentPage.Text = Convert.ToString( this.pdfViewer.Renderer.Page + 1 );
            }
        }
        #endregion

        private string oldPageRange = "";                                       //旧的页码范围值（临时变量，用于恢复页码范围）
        private string oldMarginTop = "";                                       //旧的顶部边距值（临时变量，用于恢复顶部边距）
        private string oldMarginBottom = "";                                    //旧的底部边距值（临时变量，用于恢复底部边距）
        private string oldMarginLeft = "";                                      //旧的左边距值（临时变量，用于恢复左边距）
        private string oldMarginRight = "";                                     //旧的右边距值（临时变量，用于恢复右边距）

        /// <summary>
        /// Set in the constructor from the request. When non-blank, LoadDocument picks the first
        /// page whose text contains it.
        /// </summary>
        private string locationKeyword = "";

        /// <summary>
        /// Filled on the background task and read only during printing. Printing needs a loaded
        /// Document, which is set only after the scan has finished, so the map is complete by then.
        /// </summary>
        private Dictionary<int, List<string>> primaryKeysOfPage = new Dictionary<int, List<string>>();

        /// <summary>
        /// 日志记录器
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger( typeof( ReportPreviewForm ) );

        /// <summary>
        /// 加载文档调用器
        /// </summary>
        /// <param name="pdfDocument">目标文档</param>
        private delegate void LoadDocumentInvoke( PdfDocument pdfDocument );
    }
}
