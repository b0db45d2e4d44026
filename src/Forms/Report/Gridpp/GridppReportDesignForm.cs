/*
 * Hosts an ActiveX report designer in a window, loading a report from base64 text and handing it
 * back the same way. The constructor decodes the content into the shared report object, attaches
 * it to the designer and wires the designer's events. Saving, or closing with unsaved edits, posts
 * the designer's changes, re-encodes the report and raises OnReportChange. Data requests and
 * previews build one query per recordset from the report's master and detail SQL, substitute
 * parameter values for :NAME placeholders, POST the queries to the configured URL and load any
 * returned XML into the report.
 */
using Axgrdes6Lib;
using CNISClient.Common.Utils;
using CNISClient.Forms.Loading;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CNISClient.Forms.Report.Gridpp
{
    public class GridppReportDesignForm : Form
    {
        /// <summary>
        /// The one report instance shared by the designer and FireReportChangeEvent, which
        /// serializes it after posting the designer's pending edits.
        /// </summary>
        private gregn6Lib.GridppReport report = null;

        private IContainer components = null;
        private AxGRDesigner axGRDesigner1;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem 文件ToolStripMenuItem;
        private ToolStripMenuItem 帮助ToolStripMenuItem;
        private ToolStripMenuItem 帮助文档ToolStripMenuItem;

        /// <summary>
        /// 当前报表ID
        /// </summary>
        public String ReportId { get; set; }

        /// <summary>
        /// 当前报表名称
        /// </summary>
        public string ReportName { get; set; }

        /// <summary>
        /// 当前报表文件内容
        /// </summary>
        public string ReportContent { get; set; }

        /// <summary>
        /// 当前报表对应的ocx client端请求ID
        /// </summary>
        public int RequestId { get; set; }
        /// <summary>
        /// 报表变更后通知
        /// 可通过 ReportId 判断是哪个报表被修改了
        /// </summary>
        public event EventHandler<ReportChangeEventArgs> OnReportChange;

        /// <summary>
        /// InitializeComponent must run first because every later step uses axGRDesigner1. Empty or
        /// whitespace content leaves a new, blank report.
        /// </summary>
        public GridppReportDesignForm(String reportId, string reportName, string reportContent, int requestId)
        {
            InitializeComponent();

            this.ReportId = reportId;
            this.ReportName = reportName;
            this.ReportContent = reportContent;
            this.RequestId = requestId;
            this.report = new gregn6Lib.GridppReportClass();

            // Content that is not valid base64 makes Convert.FromBase64String throw, and the
            // exception leaves the constructor.
            if (!string.IsNullOrWhiteSpace(reportContent))
            {
                // base64解码并构建报表设计时
                byte[] contentBytes = Convert.FromBase64String(reportContent);
                this.report.LoadFromVariant(contentBytes);
            }

            // 为ActiveX赋值报表实例
            this.axGRDesigner1.Report = this.report;

            // The title is set on the report after it is attached to the designer, and Reload then
            // refreshes the designer's view.
            this.report.Title = reportName;
            //加载界面
            //之前的赋值没有用还是调方法加载的
            this.axGRDesigner1.Reload();
            //不管是否保存，先进行一次Post，将报表Designer的修改操作写到内存
            this.axGRDesigner1.Post();
            // The handlers are attached only after the report is loaded, reloaded and posted.
            this.axGRDesigner1.OpenReport += this.AxGRDesigner1_OpenReport;
            this.axGRDesigner1.SaveReport += this.AxGRDesigner1_SaveReport;
            this.axGRDesigner1.RequestData += this.AxGRDesigner1_RequestData;
            this.axGRDesigner1.BeforeDoAction += this.AxGRDesigner1_BeforeDoAction;

            // For example, a report named Sales gives the caption "报表设计-Sales".
            this.Text = this.Text + "-" + reportName;
        }

        /// <summary>
        /// Nothing replaces the default, so opening a file from the designer has no effect here.
        /// </summary>
        private void AxGRDesigner1_OpenReport(Object sender, EventArgs e)
        {
            // 接管open action的行为
            this.axGRDesigner1.DefaultAction = false;
        }

        private void AxGRDesigner1_SaveReport(object sender, EventArgs e)
        {
            // Only a modified design is published; saving an unchanged design raises no event.
            if (this.axGRDesigner1.Dirty)
            {
                this.FireReportChangeEvent();
            }
            //接管保存的 action，点击保存按钮后不再执行设计器默认的保存
            this.axGRDesigner1.DefaultAction = false;
        }

        /// <summary>
        /// The report to fill comes from the event. If the query fails, LoadReportData shows the
        /// error and never calls the callback, so no data is loaded.
        /// </summary>
        private void AxGRDesigner1_RequestData(object sender, _IGRDesignerEvents_RequestDataEvent e)
        {
            //接管数据请求的行为
            this.axGRDesigner1.DefaultAction = false;
            LoadReportData(e.report, (report, loaded, data) => {
                if (loaded)
                {
                    // 将查询到的数据加载到报表中
                    report.LoadDataFromXML(data);
                }
            });
            
        }

        /// <summary>
        /// Actions other than 310, 302 and 203 keep the designer's default behavior.
        /// </summary>
        private void AxGRDesigner1_BeforeDoAction(object sender, _IGRDesignerEvents_BeforeDoActionEvent e)
        {
            if ((int)e.action == 310 || (int)e.action == 302)
                {
              //保存与另存为不考虑
            }
            else if ((int)e.action == 203)
            {
                this.axGRDesigner1.DefaultAction = false;
                // 预览操作
                gregn6Lib.GridppReport tempReport = ((AxGRDesigner)sender).Report;
                // A missing detail query only warns; the master query, if any, is still sent.
                if (String.IsNullOrWhiteSpace(tempReport.DetailGrid.Recordset.QuerySQL))
                {
                    MessageBox.Show("明细网格没有定义定义QuerySQL", "提示");
                }
                LoadReportData(tempReport, (currReport, loaded, data) => {
                });
            }
        }

        private void 帮助文档ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(AppDomain.CurrentDomain.BaseDirectory+@"\grhelp6.chm");
        }

        /// <summary>
        /// Yes publishes the change and closes, No closes and drops the edits, and Cancel keeps the
        /// form open. A design with no edits closes without a prompt.
        /// </summary>
        private void ReportDesignForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.axGRDesigner1.Dirty)
            {
                System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("报表文件已经被修改，是否同步到数据库", "提示", MessageBoxButtons.YesNoCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                if (result == System.Windows.Forms.DialogResult.Yes)
                {
                    this.FireReportChangeEvent();
                }
                else if (result == System.Windows.Forms.DialogResult.Cancel)
                {
                    // 取消退出操作
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Post must come first so the latest designer edits reach the report before SaveToStr.
        /// Otherwise they would be missing from the content.
        /// </summary>
        private void FireReportChangeEvent()
        {
            this.axGRDesigner1.Post();
            // 序列化并base64编码
            this.ReportContent = this.report.SaveToStr();
            // The result mirrors what the constructor expects: the serialized text as UTF-8 bytes,
            // encoded as base64.
            this.ReportContent = Convert.ToBase64String(Encoding.GetEncoding("UTF-8").GetBytes(this.ReportContent));
            // 向事件监听者触发报表变更事件
            this.OnReportChange(this, new ReportChangeEventArgs
            {
                ReportId = this.ReportId,
                ReportName = this.ReportName,
                ReportContent = this.ReportContent,
                RequestId = this.RequestId
            });
        }

        /// <summary>
        /// loaded is true only when the server reports success, and data then holds the returned
        /// XML.
        /// </summary>
        private delegate void LoadReportDataCallback(gregn6Lib.GridppReport report, bool loaded, string data);

        // 从服务端加载报表数据并在报表上加载
        private void LoadReportData(gregn6Lib.GridppReport report, LoadReportDataCallback callback)
        {
            
            // The finally block hides the loading indicator on every path, including exceptions.
            LoadingHelper.Show("正在加载报表数据...");
            try
            {
                    List<ReportQueryItem> queryItems = BuildFromSelfSQL(report);
                    // The query items go to the ReportQueryUrl app setting as the request body.
                    // Only a result code equal to SUCCESS_CODE counts as success.
                    Result<String> result = CNISClient.Common.Utils.HttpUtils.POST<string>(System.Configuration.ConfigurationManager.AppSettings["ReportQueryUrl"], queryItems, "application/json", "UTF-8");
                    if (result.code == Result<String>.SUCCESS_CODE)
                    {
                        callback(report, true, result.data);
                    }
                    else
                    {
                        MessageBox.Show(result.message, "加载报表失败");
                    }

            }
            catch (Exception ex)
            {
                // Exceptions are shown with message and stack trace and are not rethrown, so
                // callers see only that the callback never ran.
                MessageBox.Show(String.Format("{0}\n{1}", ex.Message, ex.StackTrace), "加载报表失败");
            }
            finally
            {
                
                LoadingHelper.Hide();
            }
        }

        private List<ReportQueryItem> BuildFromSelfSQL(gregn6Lib.GridppReport report)
        {
            Dictionary<String, String> paramDic = new Dictionary<String, String>();
            // Parameter values become strings keyed by name. A repeated name would make
            // Dictionary.Add throw.
            foreach (gregn6Lib.GRParameter parameter in report.Parameters)
            {
                paramDic.Add(parameter.Name, Convert.ToString(parameter.Value));
            }
            return BuildFromSelfSQL(report,paramDic);
        }

        /// <summary>
        /// 组装待查询SQL
        /// </summary>
        /// <param name="report"></param>
        /// <param name="param">传入参数，格式：ID=101;NUMBER=1;CLOB=3</param>
        /// <returns></returns>
        private List<ReportQueryItem> BuildFromSelfSQL(gregn6Lib.GridppReport report,string param)
        {
            // For example, "ID=101;NAME=" gives ID → "101" and NAME → "".
            Dictionary<String, String> paramPair = PrepareParams(param);
            return BuildFromSelfSQL(report, paramPair);
        }

        /// <summary>
        /// 组装待查询SQL
        /// </summary>
        /// <param name="report"></param>
        /// <returns></returns>
        private List<ReportQueryItem> BuildFromSelfSQL(gregn6Lib.GridppReport report, Dictionary<String,String> paramDic)
        {
            // Returns zero, one or two items, master before detail. If neither query is set, the
            // list is empty.
            List<ReportQueryItem> queryItems = new List<ReportQueryItem>();
            String querySQL = report.QuerySQL;
            // Without a detail grid there is no detail query, and no detail table name is needed.
            String querySQL_detail = report.DetailGrid == null ? null : report.DetailGrid.Recordset.QuerySQL;
            bool is_query = (querySQL != null && querySQL.Length > 0);
            bool is_query_detail = (querySQL_detail != null && querySQL_detail.Length > 0);
            // 有查询语句
            if (is_query || is_query_detail)
            {
                String xmlTableName_master = report.XmlTableName;
                if (xmlTableName_master == null || xmlTableName_master.Length == 0)
                {
                    // When the report gives no table name, "Master" and "Detail" are sent as
                    // recordset names.
                    xmlTableName_master = "Master";
                }
                String xmlTableName_detail = report.DetailGrid == null ? null : report.DetailGrid.Recordset.XmlTableName;
                if (xmlTableName_detail == null || xmlTableName_detail.Length == 0)
                {
                    xmlTableName_detail = "Detail";
                }
                // 主表查询
                if (is_query)
                {
                    queryItems.Add(new ReportQueryItem
                    {
                        querySQL = BlendQuerySQLWithParam(querySQL, paramDic),
                        recordsetName = xmlTableName_master
                    });
                }
                // 明细查询
                if (is_query_detail)
                {
                    queryItems.Add(new ReportQueryItem
                    {
                        querySQL = BlendQuerySQLWithParam(querySQL_detail, paramDic),
                        recordsetName = xmlTableName_detail
                    });
                }
                
            }
            return queryItems;
        }

        /// <summary>
        /// 准备sql中需要的入参
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private Dictionary<string,string> PrepareParams(String param)
        {
            Dictionary<String, String> paramPair = new Dictionary<string, String>();
            if (!String.IsNullOrEmpty(param))
            {
                // Split always yields at least one element, so every segment becomes a key. A
                // trailing ";" adds the empty key "", "A=b=c" keeps only "b", and a repeated key
                // throws.
                String[] paramArray = param.Split(';');
                foreach (String p in paramArray)
                {
                    String[] pair = p.Split('=');
                    if (pair.Length > 0)
                    {
                        paramPair.Add(pair[0], (pair.Length > 1) ? pair[1] : "");
                    }
                }
            }
            return paramPair;
        }

        private String BlendQuerySQLWithParam(String querySQL, Dictionary<String,String> param)
        {
            // Parameters are applied one at a time. Each value is wrapped in single quotes with
            // embedded quotes doubled, so :NAME with O'Brien becomes 'O''Brien' and a null value
            // becomes ''. Placeholders with no matching entry stay in the SQL. The lambda stops
            // "$" in a value being read as a regex substitution.
            foreach (KeyValuePair<String, String> entry in param)
            {
                // 参数名后不能再跟字母、数字或下划线，:WARD 不会替换 :WARD_NO 的开头
                querySQL = Regex.Replace(querySQL, ":" + Regex.Escape(entry.Key) + @"(?!\w)", m => "'" + (entry.Value ?? "").Replace("'", "''") + "'");
            }
            return querySQL;
        }

        /// <summary>
        /// Frees the designer-created components before the base form disposes itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout and wires the help click and FormClosing handlers. The
        /// ActiveX control's OcxState is restored between BeginInit and EndInit.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(GridppReportDesignForm));
            this.axGRDesigner1 = new AxGRDesigner();
            this.menuStrip1 = new MenuStrip();
            this.文件ToolStripMenuItem = new ToolStripMenuItem();
            this.帮助ToolStripMenuItem = new ToolStripMenuItem();
            this.帮助文档ToolStripMenuItem = new ToolStripMenuItem();
            ((ISupportInitialize)(this.axGRDesigner1)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // axGRDesigner1
            // 
            this.axGRDesigner1.Dock = DockStyle.Fill;
            this.axGRDesigner1.Enabled = true;
            this.axGRDesigner1.Location = new System.Drawing.Point(0, 25);
            this.axGRDesigner1.Name = "axGRDesigner1";
            this.axGRDesigner1.OcxState = ((AxHost.State)(resources.GetObject("axGRDesigner1.OcxState")));
            this.axGRDesigner1.Size = new System.Drawing.Size(611, 347);
            this.axGRDesigner1.TabIndex = 0;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
            this.文件ToolStripMenuItem,
            this.帮助ToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(611, 25);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // 文件ToolStripMenuItem
            // 
            this.文件ToolStripMenuItem.Name = "文件ToolStripMenuItem";
            this.文件ToolStripMenuItem.ShortcutKeys = ((Keys)((Keys.Alt | Keys.F)));
            this.文件ToolStripMenuItem.Size = new System.Drawing.Size(58, 21);
            this.文件ToolStripMenuItem.Text = "文件(F)";
            // 
            // 帮助ToolStripMenuItem
            // 
            this.帮助ToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.帮助文档ToolStripMenuItem});
            this.帮助ToolStripMenuItem.Name = "帮助ToolStripMenuItem";
            this.帮助ToolStripMenuItem.ShortcutKeys = ((Keys)((Keys.Alt | Keys.H)));
            this.帮助ToolStripMenuItem.Size = new System.Drawing.Size(61, 21);
            this.帮助ToolStripMenuItem.Text = "帮助(H)";
            // 
            // 帮助文档ToolStripMenuItem
            // 
            this.帮助文档ToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("帮助文档ToolStripMenuItem.Image")));
            this.帮助文档ToolStripMenuItem.Name = "帮助文档ToolStripMenuItem";
            this.帮助文档ToolStripMenuItem.ShortcutKeys = Keys.F1;
            this.帮助文档ToolStripMenuItem.Size = new System.Drawing.Size(145, 22);
            this.帮助文档ToolStripMenuItem.Text = "帮助文档";
            this.帮助文档ToolStripMenuItem.Click += new EventHandler(this.帮助文档ToolStripMenuItem_Click);
            // 
            // ReportDesignForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(611, 372);
            this.Controls.Add(this.axGRDesigner1);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "ReportDesignForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "报表设计";
            this.WindowState = FormWindowState.Maximized;
            this.FormClosing += new FormClosingEventHandler(this.ReportDesignForm_FormClosing);
            ((ISupportInitialize)(this.axGRDesigner1)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// Holds the values copied when the event fires; ReportContent is the base64 of the UTF-8
    /// serialized report.
    /// </summary>
    public class ReportChangeEventArgs : EventArgs
    {
        /// <summary>
        /// 当前报表ID
        /// </summary>
        public String ReportId { get; set; }
        /// <summary>
        /// 当前报表名称
        /// </summary>
        public string ReportName { get; set; }
        /// <summary>
        /// 当前报表文件内容
        /// </summary>
        public string ReportContent { get; set; }
        /// <summary>
        /// 当前报表对应的ocx client端请求ID
        /// </summary>
        public int RequestId { get; set; }
    }
    /// <summary>
    /// One query sent to the server, together with the recordset name used for its data.
    /// </summary>
    public class ReportQueryItem
    {
        // 查询语句
        public string querySQL { get; set; }

        // 查询语句设置的数据集的名称
        public string recordsetName { get; set; }
    }
}
