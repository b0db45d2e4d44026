namespace CNISClient.Forms.Report.Gridpp
{
    partial class GridppReportPreviewForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GridppReportPreviewForm));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.打印任务PToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.打印PToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.直接打印ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.页面设置SToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.打印设置ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.打印机设置ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.数据导出EToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.excel文件ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rTF文件ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pDF文件ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hTML文件ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cSV文件ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.文本文件ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.图像文件ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.报表文档GRDToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.关闭窗口XToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.axGRPrintViewer1 = new Axgregn6Lib.AxGRPrintViewer();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.lblMsg = new System.Windows.Forms.Label();
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axGRPrintViewer1)).BeginInit();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.打印任务PToolStripMenuItem,
            this.数据导出EToolStripMenuItem,
            this.关闭窗口XToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(747, 25);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // 打印任务PToolStripMenuItem
            // 
            this.打印任务PToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.打印PToolStripMenuItem,
            this.直接打印ToolStripMenuItem,
            this.toolStripSeparator1,
            this.页面设置SToolStripMenuItem,
            this.打印设置ToolStripMenuItem,
            this.打印机设置ToolStripMenuItem});
            this.打印任务PToolStripMenuItem.Name = "打印任务PToolStripMenuItem";
            this.打印任务PToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.P | System.Windows.Forms.Keys.Alt)));
            this.打印任务PToolStripMenuItem.Size = new System.Drawing.Size(83, 21);
            this.打印任务PToolStripMenuItem.Text = "打印任务(P)";
            // 
            // 打印PToolStripMenuItem
            // 
            this.打印PToolStripMenuItem.Name = "打印PToolStripMenuItem";
            this.打印PToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P)));
            this.打印PToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
            this.打印PToolStripMenuItem.Text = "打印";
            this.打印PToolStripMenuItem.Click += new System.EventHandler(this.打印PToolStripMenuItem_Click);
            // 
            // 直接打印ToolStripMenuItem
            // 
            this.直接打印ToolStripMenuItem.Name = "直接打印ToolStripMenuItem";
            this.直接打印ToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
            this.直接打印ToolStripMenuItem.Text = "直接打印";
            this.直接打印ToolStripMenuItem.Click += new System.EventHandler(this.直接打印ToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(182, 6);
            // 
            // 页面设置SToolStripMenuItem
            // 
            this.页面设置SToolStripMenuItem.Name = "页面设置SToolStripMenuItem";
            this.页面设置SToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Control)));
            this.页面设置SToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
            this.页面设置SToolStripMenuItem.Text = "页面设置";
            this.页面设置SToolStripMenuItem.Click += new System.EventHandler(this.页面设置SToolStripMenuItem_Click);
            // 
            // 打印设置ToolStripMenuItem
            // 
            this.打印设置ToolStripMenuItem.Name = "打印设置ToolStripMenuItem";
            this.打印设置ToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
            this.打印设置ToolStripMenuItem.Text = "打印设置";
            this.打印设置ToolStripMenuItem.Click += new System.EventHandler(this.打印设置ToolStripMenuItem_Click);
            // 
            // 打印机设置ToolStripMenuItem
            // 
            this.打印机设置ToolStripMenuItem.Name = "打印机设置ToolStripMenuItem";
            this.打印机设置ToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.M)));
            this.打印机设置ToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
            this.打印机设置ToolStripMenuItem.Text = "打印机设置";
            this.打印机设置ToolStripMenuItem.Click += new System.EventHandler(this.打印机设置ToolStripMenuItem_Click);
            // 
            // 数据导出EToolStripMenuItem
            // 
            this.数据导出EToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.excel文件ToolStripMenuItem,
            this.rTF文件ToolStripMenuItem,
            this.pDF文件ToolStripMenuItem,
            this.hTML文件ToolStripMenuItem,
            this.cSV文件ToolStripMenuItem,
            this.文本文件ToolStripMenuItem,
            this.图像文件ToolStripMenuItem,
            this.toolStripSeparator2,
            this.报表文档GRDToolStripMenuItem});
            this.数据导出EToolStripMenuItem.Name = "数据导出EToolStripMenuItem";
            this.数据导出EToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.E | System.Windows.Forms.Keys.Alt)));
            this.数据导出EToolStripMenuItem.Size = new System.Drawing.Size(83, 21);
            this.数据导出EToolStripMenuItem.Text = "数据导出(E)";
            // 
            // excel文件ToolStripMenuItem
            // 
            this.excel文件ToolStripMenuItem.Name = "excel文件ToolStripMenuItem";
            this.excel文件ToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.E)));
            this.excel文件ToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.excel文件ToolStripMenuItem.Text = "Excel文件";
            this.excel文件ToolStripMenuItem.Click += new System.EventHandler(this.excel文件ToolStripMenuItem_Click);
            // 
            // rTF文件ToolStripMenuItem
            // 
            this.rTF文件ToolStripMenuItem.Name = "rTF文件ToolStripMenuItem";
            this.rTF文件ToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.R)));
            this.rTF文件ToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.rTF文件ToolStripMenuItem.Text = "RTF文件";
            this.rTF文件ToolStripMenuItem.Click += new System.EventHandler(this.rTF文件ToolStripMenuItem_Click);
            // 
            // pDF文件ToolStripMenuItem
            // 
            this.pDF文件ToolStripMenuItem.Name = "pDF文件ToolStripMenuItem";
            this.pDF文件ToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.pDF文件ToolStripMenuItem.Text = "PDF文件";
            this.pDF文件ToolStripMenuItem.Click += new System.EventHandler(this.pDF文件ToolStripMenuItem_Click);
            // 
            // hTML文件ToolStripMenuItem
            // 
            this.hTML文件ToolStripMenuItem.Name = "hTML文件ToolStripMenuItem";
            this.hTML文件ToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.hTML文件ToolStripMenuItem.Text = "HTML文件";
            this.hTML文件ToolStripMenuItem.Click += new System.EventHandler(this.hTML文件ToolStripMenuItem_Click);
            // 
            // cSV文件ToolStripMenuItem
            // 
            this.cSV文件ToolStripMenuItem.Name = "cSV文件ToolStripMenuItem";
            this.cSV文件ToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.cSV文件ToolStripMenuItem.Text = "CSV文件";
            this.cSV文件ToolStripMenuItem.Click += new System.EventHandler(this.cSV文件ToolStripMenuItem_Click);
            // 
            // 文本文件ToolStripMenuItem
            // 
            this.文本文件ToolStripMenuItem.Name = "文本文件ToolStripMenuItem";
            this.文本文件ToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.文本文件ToolStripMenuItem.Text = "文本文件";
            this.文本文件ToolStripMenuItem.Click += new System.EventHandler(this.文本文件ToolStripMenuItem_Click);
            // 
            // 图像文件ToolStripMenuItem
            // 
            this.图像文件ToolStripMenuItem.Name = "图像文件ToolStripMenuItem";
            this.图像文件ToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.图像文件ToolStripMenuItem.Text = "图像文件";
            this.图像文件ToolStripMenuItem.Click += new System.EventHandler(this.图像文件ToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(170, 6);
            // 
            // 报表文档GRDToolStripMenuItem
            // 
            this.报表文档GRDToolStripMenuItem.Name = "报表文档GRDToolStripMenuItem";
            this.报表文档GRDToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.报表文档GRDToolStripMenuItem.Text = "报表文档GRD";
            this.报表文档GRDToolStripMenuItem.Click += new System.EventHandler(this.报表文档GRDToolStripMenuItem_Click);
            // 
            // 关闭窗口XToolStripMenuItem
            // 
            this.关闭窗口XToolStripMenuItem.Name = "关闭窗口XToolStripMenuItem";
            this.关闭窗口XToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.X | System.Windows.Forms.Keys.Alt)));
            this.关闭窗口XToolStripMenuItem.Size = new System.Drawing.Size(84, 21);
            this.关闭窗口XToolStripMenuItem.Text = "关闭窗口(X)";
            this.关闭窗口XToolStripMenuItem.Click += new System.EventHandler(this.关闭窗口XToolStripMenuItem_Click);
            // 
            // axGRPrintViewer1
            // 
            this.axGRPrintViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axGRPrintViewer1.Enabled = true;
            this.axGRPrintViewer1.Location = new System.Drawing.Point(0, 25);
            this.axGRPrintViewer1.Name = "axGRPrintViewer1";
            this.axGRPrintViewer1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axGRPrintViewer1.OcxState")));
            this.axGRPrintViewer1.Size = new System.Drawing.Size(747, 517);
            this.axGRPrintViewer1.TabIndex = 1;
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "grd";
            this.saveFileDialog1.FileName = "export";
            this.saveFileDialog1.Filter = "grd files (*.grd)|*.grd|All files (*.*)|*.*";
            // 
            // lblMsg
            // 
            this.lblMsg.BackColor = System.Drawing.Color.Transparent;
            this.lblMsg.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMsg.Font = new System.Drawing.Font("宋体", 42F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblMsg.ForeColor = System.Drawing.Color.Red;
            this.lblMsg.Location = new System.Drawing.Point(0, 25);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new System.Drawing.Size(747, 517);
            this.lblMsg.TabIndex = 6;
            this.lblMsg.Text = "正在加载数据...";
            this.lblMsg.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GridppReportPreviewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(747, 542);
            this.Controls.Add(this.lblMsg);
            this.Controls.Add(this.axGRPrintViewer1);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "ReportPreviewForm";
            this.Text = "报表预览";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ReportPreviewForm_FormClosed);
            this.Load += new System.EventHandler(this.ReportPreviewForm_Load);
            this.Shown += new System.EventHandler(this.ReportPreviewForm_Shown);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axGRPrintViewer1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem 打印任务PToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 打印PToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 直接打印ToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem 页面设置SToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 打印机设置ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 数据导出EToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem excel文件ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rTF文件ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pDF文件ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem hTML文件ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cSV文件ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 关闭窗口XToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 文本文件ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 图像文件ToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem 报表文档GRDToolStripMenuItem;
        private Axgregn6Lib.AxGRPrintViewer axGRPrintViewer1;
        private System.Windows.Forms.ToolStripMenuItem 打印设置ToolStripMenuItem;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.Label lblMsg;
    }
}
