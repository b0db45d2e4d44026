namespace CNISClient.Forms.Report.Common
{
    partial class ReportPreviewForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( ReportPreviewForm ) );
            this.pnlPdfViewer = new System.Windows.Forms.Panel();
            this.lblMsg = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblTotalPageRight = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.cmbDuplex = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnPrint = new System.Windows.Forms.Button();
            this.label17 = new System.Windows.Forms.Label();
            this.txtMarginRight = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.txtMarginBottom = new System.Windows.Forms.TextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.txtMarginLeft = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.txtMarginTop = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.numPaperHeight = new System.Windows.Forms.NumericUpDown();
            this.label12 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.numPaperWidth = new System.Windows.Forms.NumericUpDown();
            this.label9 = new System.Windows.Forms.Label();
            this.cmbPaper = new System.Windows.Forms.ComboBox();
            this.panel4 = new System.Windows.Forms.Panel();
            this.rdLandscape = new System.Windows.Forms.RadioButton();
            this.rdVertical = new System.Windows.Forms.RadioButton();
            this.panel3 = new System.Windows.Forms.Panel();
            this.rdCurrentPage = new System.Windows.Forms.RadioButton();
            this.txtAppointPage = new CNISClient.Controls.PlaceHolderTextBox();
            this.cmbParity = new System.Windows.Forms.ComboBox();
            this.rdParityPage = new System.Windows.Forms.RadioButton();
            this.rdAppointPage = new System.Windows.Forms.RadioButton();
            this.rdAllPage = new System.Windows.Forms.RadioButton();
            this.numPrintCount = new System.Windows.Forms.NumericUpDown();
            this.cmbPrinter = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.pnlToolbarWrapper = new System.Windows.Forms.Panel();
            this.pnlToolbar = new System.Windows.Forms.Panel();
            this.lblLast = new System.Windows.Forms.Label();
            this.lblFirst = new System.Windows.Forms.Label();
            this.lblNext = new System.Windows.Forms.Label();
            this.lblPre = new System.Windows.Forms.Label();
            this.lblZoomIn = new System.Windows.Forms.Label();
            this.lblZoomOut = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.lblTotalPage = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.txtZoom = new System.Windows.Forms.TextBox();
            this.txtCurrentPage = new System.Windows.Forms.TextBox();
            this.pnlPdfViewer.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.numPaperHeight ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.numPaperWidth ) ).BeginInit();
            this.panel4.SuspendLayout();
            this.panel3.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.numPrintCount ) ).BeginInit();
            this.pnlToolbarWrapper.SuspendLayout();
            this.pnlToolbar.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlPdfViewer
            // 
            this.pnlPdfViewer.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
            | System.Windows.Forms.AnchorStyles.Left )
            | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.pnlPdfViewer.BackColor = System.Drawing.Color.FromArgb( 96, 99, 103 );
            this.pnlPdfViewer.Controls.Add( this.lblMsg );
            this.pnlPdfViewer.Location = new System.Drawing.Point( 0, 32 );
            this.pnlPdfViewer.Name = "pnlPdfViewer";
            this.pnlPdfViewer.Size = new System.Drawing.Size( 554, 568 );
            this.pnlPdfViewer.TabIndex = 0;
            // 
            // lblMsg
            // 
            this.lblMsg.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
            | System.Windows.Forms.AnchorStyles.Left )
            | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.lblMsg.Font = new System.Drawing.Font( "宋体", 22F, System.Drawing.FontStyle.Bold );
            this.lblMsg.ForeColor = System.Drawing.Color.White;
            this.lblMsg.Location = new System.Drawing.Point( 0, 217 );
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new System.Drawing.Size( 551, 55 );
            this.lblMsg.TabIndex = 0;
            this.lblMsg.Text = "正在加载数据中，请稍等...";
            this.lblMsg.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel1
            // 
            this.panel1.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
            | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.panel1.BackColor = System.Drawing.Color.FromArgb( 41, 42, 45 );
            this.panel1.Controls.Add( this.lblTotalPageRight );
            this.panel1.Controls.Add( this.label1 );
            this.panel1.Controls.Add( this.panel2 );
            this.panel1.Location = new System.Drawing.Point( 554, 0 );
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size( 340, 597 );
            this.panel1.TabIndex = 1;
            // 
            // lblTotalPageRight
            // 
            this.lblTotalPageRight.AutoSize = true;
            this.lblTotalPageRight.Font = new System.Drawing.Font( "宋体", 12F );
            this.lblTotalPageRight.ForeColor = System.Drawing.Color.White;
            this.lblTotalPageRight.Location = new System.Drawing.Point( 67, 29 );
            this.lblTotalPageRight.Name = "lblTotalPageRight";
            this.lblTotalPageRight.Size = new System.Drawing.Size( 32, 16 );
            this.lblTotalPageRight.TabIndex = 2;
            this.lblTotalPageRight.Text = "0页";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font( "宋体", 12F );
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point( 13, 29 );
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size( 56, 16 );
            this.label1.TabIndex = 1;
            this.label1.Text = "总计：";
            // 
            // panel2
            // 
            this.panel2.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
            | System.Windows.Forms.AnchorStyles.Left )
            | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.panel2.BackColor = System.Drawing.Color.FromArgb( 51, 52, 55 );
            this.panel2.Controls.Add( this.cmbDuplex );
            this.panel2.Controls.Add( this.label2 );
            this.panel2.Controls.Add( this.btnPrint );
            this.panel2.Controls.Add( this.label17 );
            this.panel2.Controls.Add( this.txtMarginRight );
            this.panel2.Controls.Add( this.label18 );
            this.panel2.Controls.Add( this.label19 );
            this.panel2.Controls.Add( this.txtMarginBottom );
            this.panel2.Controls.Add( this.label20 );
            this.panel2.Controls.Add( this.label13 );
            this.panel2.Controls.Add( this.txtMarginLeft );
            this.panel2.Controls.Add( this.label14 );
            this.panel2.Controls.Add( this.label15 );
            this.panel2.Controls.Add( this.txtMarginTop );
            this.panel2.Controls.Add( this.label16 );
            this.panel2.Controls.Add( this.label11 );
            this.panel2.Controls.Add( this.numPaperHeight );
            this.panel2.Controls.Add( this.label12 );
            this.panel2.Controls.Add( this.label10 );
            this.panel2.Controls.Add( this.numPaperWidth );
            this.panel2.Controls.Add( this.label9 );
            this.panel2.Controls.Add( this.cmbPaper );
            this.panel2.Controls.Add( this.panel4 );
            this.panel2.Controls.Add( this.panel3 );
            this.panel2.Controls.Add( this.numPrintCount );
            this.panel2.Controls.Add( this.cmbPrinter );
            this.panel2.Controls.Add( this.label8 );
            this.panel2.Controls.Add( this.label7 );
            this.panel2.Controls.Add( this.label6 );
            this.panel2.Controls.Add( this.label5 );
            this.panel2.Controls.Add( this.label4 );
            this.panel2.Controls.Add( this.label3 );
            this.panel2.ForeColor = System.Drawing.Color.White;
            this.panel2.Location = new System.Drawing.Point( 0, 70 );
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size( 340, 527 );
            this.panel2.TabIndex = 0;
            // 
            // cmbDuplex
            // 
            this.cmbDuplex.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDuplex.FormattingEnabled = true;
            this.cmbDuplex.Items.AddRange( new object[] {
            "关闭",
            "开启"} );
            this.cmbDuplex.Location = new System.Drawing.Point( 84, 204 );
            this.cmbDuplex.Name = "cmbDuplex";
            this.cmbDuplex.Size = new System.Drawing.Size( 242, 20 );
            this.cmbDuplex.TabIndex = 30;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point( 13, 209 );
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size( 65, 12 );
            this.label2.TabIndex = 29;
            this.label2.Text = "双面打印：";
            // 
            // btnPrint
            // 
            this.btnPrint.BackColor = System.Drawing.Color.FromArgb( 81, 142, 239 );
            this.btnPrint.Font = new System.Drawing.Font( "宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 134 ) ) );
            this.btnPrint.ForeColor = System.Drawing.Color.White;
            this.btnPrint.Location = new System.Drawing.Point( 84, 434 );
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size( 182, 40 );
            this.btnPrint.TabIndex = 3;
            this.btnPrint.Text = "打印";
            this.btnPrint.UseVisualStyleBackColor = false;
            this.btnPrint.Click += new System.EventHandler( this.btnPrint_Click );
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.ForeColor = System.Drawing.Color.White;
            this.label17.Location = new System.Drawing.Point( 301, 376 );
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size( 29, 12 );
            this.label17.TabIndex = 28;
            this.label17.Text = "毫米";
            // 
            // txtMarginRight
            // 
            this.txtMarginRight.Location = new System.Drawing.Point( 251, 373 );
            this.txtMarginRight.Name = "txtMarginRight";
            this.txtMarginRight.Size = new System.Drawing.Size( 50, 21 );
            this.txtMarginRight.TabIndex = 27;
            this.txtMarginRight.Text = "0";
            this.txtMarginRight.Enter += new System.EventHandler( this.txtMarginRight_Enter );
            this.txtMarginRight.Leave += new System.EventHandler( this.txtMarginRight_Leave );
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.ForeColor = System.Drawing.Color.White;
            this.label18.Location = new System.Drawing.Point( 222, 376 );
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size( 17, 12 );
            this.label18.TabIndex = 26;
            this.label18.Text = "右";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.ForeColor = System.Drawing.Color.White;
            this.label19.Location = new System.Drawing.Point( 161, 376 );
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size( 29, 12 );
            this.label19.TabIndex = 25;
            this.label19.Text = "毫米";
            // 
            // txtMarginBottom
            // 
            this.txtMarginBottom.Location = new System.Drawing.Point( 111, 373 );
            this.txtMarginBottom.Name = "txtMarginBottom";
            this.txtMarginBottom.Size = new System.Drawing.Size( 50, 21 );
            this.txtMarginBottom.TabIndex = 24;
            this.txtMarginBottom.Text = "0";
            this.txtMarginBottom.Enter += new System.EventHandler( this.txtMarginBottom_Enter );
            this.txtMarginBottom.Leave += new System.EventHandler( this.txtMarginBottom_Leave );
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.ForeColor = System.Drawing.Color.White;
            this.label20.Location = new System.Drawing.Point( 82, 376 );
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size( 17, 12 );
            this.label20.TabIndex = 23;
            this.label20.Text = "下";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.ForeColor = System.Drawing.Color.White;
            this.label13.Location = new System.Drawing.Point( 301, 343 );
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size( 29, 12 );
            this.label13.TabIndex = 22;
            this.label13.Text = "毫米";
            // 
            // txtMarginLeft
            // 
            this.txtMarginLeft.Location = new System.Drawing.Point( 251, 340 );
            this.txtMarginLeft.Name = "txtMarginLeft";
            this.txtMarginLeft.Size = new System.Drawing.Size( 50, 21 );
            this.txtMarginLeft.TabIndex = 21;
            this.txtMarginLeft.Text = "0";
            this.txtMarginLeft.Enter += new System.EventHandler( this.txtMarginLeft_Enter );
            this.txtMarginLeft.Leave += new System.EventHandler( this.txtMarginLeft_Leave );
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.ForeColor = System.Drawing.Color.White;
            this.label14.Location = new System.Drawing.Point( 222, 343 );
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size( 17, 12 );
            this.label14.TabIndex = 20;
            this.label14.Text = "左";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.ForeColor = System.Drawing.Color.White;
            this.label15.Location = new System.Drawing.Point( 161, 343 );
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size( 29, 12 );
            this.label15.TabIndex = 19;
            this.label15.Text = "毫米";
            // 
            // txtMarginTop
            // 
            this.txtMarginTop.Location = new System.Drawing.Point( 111, 340 );
            this.txtMarginTop.Name = "txtMarginTop";
            this.txtMarginTop.Size = new System.Drawing.Size( 50, 21 );
            this.txtMarginTop.TabIndex = 18;
            this.txtMarginTop.Text = "0";
            this.txtMarginTop.Enter += new System.EventHandler( this.txtMarginTop_Enter );
            this.txtMarginTop.Leave += new System.EventHandler( this.txtMarginTop_Leave );
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.ForeColor = System.Drawing.Color.White;
            this.label16.Location = new System.Drawing.Point( 82, 343 );
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size( 17, 12 );
            this.label16.TabIndex = 17;
            this.label16.Text = "上";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.ForeColor = System.Drawing.Color.White;
            this.label11.Location = new System.Drawing.Point( 301, 310 );
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size( 29, 12 );
            this.label11.TabIndex = 16;
            this.label11.Text = "毫米";
            // 
            // numPaperHeight
            // 
            this.numPaperHeight.Enabled = false;
            this.numPaperHeight.Location = new System.Drawing.Point( 251, 307 );
            this.numPaperHeight.Maximum = new decimal( new int[] {
            100000,
            0,
            0,
            0} );
            this.numPaperHeight.Name = "numPaperHeight";
            this.numPaperHeight.Size = new System.Drawing.Size( 50, 21 );
            this.numPaperHeight.TabIndex = 15;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.ForeColor = System.Drawing.Color.White;
            this.label12.Location = new System.Drawing.Point( 222, 310 );
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size( 17, 12 );
            this.label12.TabIndex = 14;
            this.label12.Text = "高";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.ForeColor = System.Drawing.Color.White;
            this.label10.Location = new System.Drawing.Point( 161, 310 );
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size( 29, 12 );
            this.label10.TabIndex = 13;
            this.label10.Text = "毫米";
            // 
            // numPaperWidth
            // 
            this.numPaperWidth.Enabled = false;
            this.numPaperWidth.Location = new System.Drawing.Point( 111, 307 );
            this.numPaperWidth.Maximum = new decimal( new int[] {
            10000,
            0,
            0,
            0} );
            this.numPaperWidth.Name = "numPaperWidth";
            this.numPaperWidth.Size = new System.Drawing.Size( 50, 21 );
            this.numPaperWidth.TabIndex = 12;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.ForeColor = System.Drawing.Color.White;
            this.label9.Location = new System.Drawing.Point( 82, 310 );
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size( 17, 12 );
            this.label9.TabIndex = 11;
            this.label9.Text = "宽";
            // 
            // cmbPaper
            // 
            this.cmbPaper.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPaper.ForeColor = System.Drawing.Color.Black;
            this.cmbPaper.FormattingEnabled = true;
            this.cmbPaper.Location = new System.Drawing.Point( 84, 274 );
            this.cmbPaper.Name = "cmbPaper";
            this.cmbPaper.Size = new System.Drawing.Size( 242, 20 );
            this.cmbPaper.TabIndex = 10;
            this.cmbPaper.SelectedIndexChanged += new System.EventHandler( this.cmbPaper_SelectedIndexChanged );
            // 
            // panel4
            // 
            this.panel4.Controls.Add( this.rdLandscape );
            this.panel4.Controls.Add( this.rdVertical );
            this.panel4.ForeColor = System.Drawing.Color.White;
            this.panel4.Location = new System.Drawing.Point( 84, 236 );
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size( 242, 28 );
            this.panel4.TabIndex = 9;
            // 
            // rdLandscape
            // 
            this.rdLandscape.AutoSize = true;
            this.rdLandscape.Location = new System.Drawing.Point( 97, 6 );
            this.rdLandscape.Name = "rdLandscape";
            this.rdLandscape.Size = new System.Drawing.Size( 47, 16 );
            this.rdLandscape.TabIndex = 1;
            this.rdLandscape.Text = "横向";
            this.rdLandscape.UseVisualStyleBackColor = true;
            // 
            // rdVertical
            // 
            this.rdVertical.AutoSize = true;
            this.rdVertical.Checked = true;
            this.rdVertical.Location = new System.Drawing.Point( 0, 6 );
            this.rdVertical.Name = "rdVertical";
            this.rdVertical.Size = new System.Drawing.Size( 47, 16 );
            this.rdVertical.TabIndex = 0;
            this.rdVertical.TabStop = true;
            this.rdVertical.Text = "纵向";
            this.rdVertical.UseVisualStyleBackColor = true;
            // 
            // panel3
            // 
            this.panel3.Controls.Add( this.rdCurrentPage );
            this.panel3.Controls.Add( this.txtAppointPage );
            this.panel3.Controls.Add( this.cmbParity );
            this.panel3.Controls.Add( this.rdParityPage );
            this.panel3.Controls.Add( this.rdAppointPage );
            this.panel3.Controls.Add( this.rdAllPage );
            this.panel3.ForeColor = System.Drawing.Color.White;
            this.panel3.Location = new System.Drawing.Point( 84, 81 );
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size( 242, 114 );
            this.panel3.TabIndex = 8;
            // 
            // rdCurrentPage
            // 
            this.rdCurrentPage.AutoSize = true;
            this.rdCurrentPage.Location = new System.Drawing.Point( 0, 33 );
            this.rdCurrentPage.Name = "rdCurrentPage";
            this.rdCurrentPage.Size = new System.Drawing.Size( 59, 16 );
            this.rdCurrentPage.TabIndex = 6;
            this.rdCurrentPage.Text = "当前页";
            this.rdCurrentPage.UseVisualStyleBackColor = true;
            // 
            // txtAppointPage
            // 
            this.txtAppointPage.Font = new System.Drawing.Font( "宋体", 9F, System.Drawing.FontStyle.Italic );
            this.txtAppointPage.ForeColor = System.Drawing.Color.Gray;
            this.txtAppointPage.Location = new System.Drawing.Point( 97, 55 );
            this.txtAppointPage.Name = "txtAppointPage";
            this.txtAppointPage.PlaceHolderText = "(例如：'2','7-10')";
            this.txtAppointPage.Size = new System.Drawing.Size( 145, 21 );
            this.txtAppointPage.TabIndex = 5;
            this.txtAppointPage.Text = "(例如：'2','7-10')";
            this.txtAppointPage.Enter += new System.EventHandler( this.txtAppointPage_Enter );
            this.txtAppointPage.Leave += new System.EventHandler( this.txtAppointPage_Leave );
            // 
            // cmbParity
            // 
            this.cmbParity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbParity.ForeColor = System.Drawing.Color.Black;
            this.cmbParity.FormattingEnabled = true;
            this.cmbParity.Items.AddRange( new object[] {
            "奇数页",
            "偶数页"} );
            this.cmbParity.Location = new System.Drawing.Point( 97, 86 );
            this.cmbParity.Name = "cmbParity";
            this.cmbParity.Size = new System.Drawing.Size( 145, 20 );
            this.cmbParity.TabIndex = 4;
            // 
            // rdParityPage
            // 
            this.rdParityPage.AutoSize = true;
            this.rdParityPage.Location = new System.Drawing.Point( 0, 87 );
            this.rdParityPage.Name = "rdParityPage";
            this.rdParityPage.Size = new System.Drawing.Size( 59, 16 );
            this.rdParityPage.TabIndex = 2;
            this.rdParityPage.Text = "奇偶页";
            this.rdParityPage.UseVisualStyleBackColor = true;
            // 
            // rdAppointPage
            // 
            this.rdAppointPage.AutoSize = true;
            this.rdAppointPage.Location = new System.Drawing.Point( 0, 60 );
            this.rdAppointPage.Name = "rdAppointPage";
            this.rdAppointPage.Size = new System.Drawing.Size( 59, 16 );
            this.rdAppointPage.TabIndex = 1;
            this.rdAppointPage.Text = "指定页";
            this.rdAppointPage.UseVisualStyleBackColor = true;
            // 
            // rdAllPage
            // 
            this.rdAllPage.AutoSize = true;
            this.rdAllPage.Checked = true;
            this.rdAllPage.Location = new System.Drawing.Point( 0, 6 );
            this.rdAllPage.Name = "rdAllPage";
            this.rdAllPage.Size = new System.Drawing.Size( 59, 16 );
            this.rdAllPage.TabIndex = 0;
            this.rdAllPage.TabStop = true;
            this.rdAllPage.Text = "所有页";
            this.rdAllPage.UseVisualStyleBackColor = true;
            // 
            // numPrintCount
            // 
            this.numPrintCount.ForeColor = System.Drawing.Color.Black;
            this.numPrintCount.Location = new System.Drawing.Point( 84, 54 );
            this.numPrintCount.Maximum = new decimal( new int[] {
            99999,
            0,
            0,
            0} );
            this.numPrintCount.Minimum = new decimal( new int[] {
            1,
            0,
            0,
            0} );
            this.numPrintCount.Name = "numPrintCount";
            this.numPrintCount.Size = new System.Drawing.Size( 242, 21 );
            this.numPrintCount.TabIndex = 7;
            this.numPrintCount.Value = new decimal( new int[] {
            1,
            0,
            0,
            0} );
            // 
            // cmbPrinter
            // 
            this.cmbPrinter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPrinter.ForeColor = System.Drawing.Color.Black;
            this.cmbPrinter.FormattingEnabled = true;
            this.cmbPrinter.Location = new System.Drawing.Point( 84, 20 );
            this.cmbPrinter.Name = "cmbPrinter";
            this.cmbPrinter.Size = new System.Drawing.Size( 242, 20 );
            this.cmbPrinter.TabIndex = 6;
            this.cmbPrinter.SelectedIndexChanged += new System.EventHandler( this.cmbPrinter_SelectedIndexChanged );
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.ForeColor = System.Drawing.Color.White;
            this.label8.Location = new System.Drawing.Point( 13, 343 );
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size( 65, 12 );
            this.label8.TabIndex = 5;
            this.label8.Text = "打印边距：";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.ForeColor = System.Drawing.Color.White;
            this.label7.Location = new System.Drawing.Point( 13, 277 );
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size( 41, 12 );
            this.label7.TabIndex = 4;
            this.label7.Text = "纸张：";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.ForeColor = System.Drawing.Color.White;
            this.label6.Location = new System.Drawing.Point( 13, 244 );
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size( 41, 12 );
            this.label6.TabIndex = 3;
            this.label6.Text = "布局：";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.ForeColor = System.Drawing.Color.White;
            this.label5.Location = new System.Drawing.Point( 13, 89 );
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size( 41, 12 );
            this.label5.TabIndex = 2;
            this.label5.Text = "页码：";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.White;
            this.label4.Location = new System.Drawing.Point( 13, 56 );
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size( 65, 12 );
            this.label4.TabIndex = 1;
            this.label4.Text = "打印份数：";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point( 13, 23 );
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size( 53, 12 );
            this.label3.TabIndex = 0;
            this.label3.Text = "打印机：";
            // 
            // pnlToolbarWrapper
            // 
            this.pnlToolbarWrapper.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
            | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.pnlToolbarWrapper.AutoScroll = true;
            this.pnlToolbarWrapper.BackColor = System.Drawing.Color.FromArgb( 41, 42, 45 );
            this.pnlToolbarWrapper.Controls.Add( this.pnlToolbar );
            this.pnlToolbarWrapper.Location = new System.Drawing.Point( 0, 0 );
            this.pnlToolbarWrapper.Name = "pnlToolbarWrapper";
            this.pnlToolbarWrapper.Size = new System.Drawing.Size( 554, 30 );
            this.pnlToolbarWrapper.TabIndex = 2;
            // 
            // pnlToolbar
            // 
            this.pnlToolbar.Controls.Add( this.lblLast );
            this.pnlToolbar.Controls.Add( this.lblFirst );
            this.pnlToolbar.Controls.Add( this.lblNext );
            this.pnlToolbar.Controls.Add( this.lblPre );
            this.pnlToolbar.Controls.Add( this.lblZoomIn );
            this.pnlToolbar.Controls.Add( this.lblZoomOut );
            this.pnlToolbar.Controls.Add( this.label24 );
            this.pnlToolbar.Controls.Add( this.label23 );
            this.pnlToolbar.Controls.Add( this.lblTotalPage );
            this.pnlToolbar.Controls.Add( this.label21 );
            this.pnlToolbar.Controls.Add( this.txtZoom );
            this.pnlToolbar.Controls.Add( this.txtCurrentPage );
            this.pnlToolbar.Location = new System.Drawing.Point( 24, 1 );
            this.pnlToolbar.Name = "pnlToolbar";
            this.pnlToolbar.Size = new System.Drawing.Size( 478, 30 );
            this.pnlToolbar.TabIndex = 0;
            // 
            // lblLast
            // 
            this.lblLast.AutoSize = true;
            this.lblLast.Font = new System.Drawing.Font( "黑体", 12F, System.Drawing.FontStyle.Bold );
            this.lblLast.ForeColor = System.Drawing.Color.White;
            this.lblLast.Location = new System.Drawing.Point( 250, 8 );
            this.lblLast.Name = "lblLast";
            this.lblLast.Size = new System.Drawing.Size( 26, 16 );
            this.lblLast.TabIndex = 30;
            this.lblLast.Text = ">|";
            this.lblLast.Click += new System.EventHandler( this.lblLast_Click );
            // 
            // lblFirst
            // 
            this.lblFirst.AutoSize = true;
            this.lblFirst.Font = new System.Drawing.Font( "黑体", 12F, System.Drawing.FontStyle.Bold );
            this.lblFirst.ForeColor = System.Drawing.Color.White;
            this.lblFirst.Location = new System.Drawing.Point( 40, 8 );
            this.lblFirst.Name = "lblFirst";
            this.lblFirst.Size = new System.Drawing.Size( 26, 16 );
            this.lblFirst.TabIndex = 29;
            this.lblFirst.Text = "|<";
            this.lblFirst.Click += new System.EventHandler( this.lblFirst_Click );
            // 
            // lblNext
            // 
            this.lblNext.AutoSize = true;
            this.lblNext.Font = new System.Drawing.Font( "黑体", 14F, System.Drawing.FontStyle.Bold );
            this.lblNext.ForeColor = System.Drawing.Color.White;
            this.lblNext.Location = new System.Drawing.Point( 213, 7 );
            this.lblNext.Name = "lblNext";
            this.lblNext.Size = new System.Drawing.Size( 20, 19 );
            this.lblNext.TabIndex = 28;
            this.lblNext.Text = ">";
            this.lblNext.Click += new System.EventHandler( this.lblNext_Click );
            // 
            // lblPre
            // 
            this.lblPre.AutoSize = true;
            this.lblPre.Font = new System.Drawing.Font( "黑体", 14F, System.Drawing.FontStyle.Bold );
            this.lblPre.ForeColor = System.Drawing.Color.White;
            this.lblPre.Location = new System.Drawing.Point( 84, 7 );
            this.lblPre.Name = "lblPre";
            this.lblPre.Size = new System.Drawing.Size( 20, 19 );
            this.lblPre.TabIndex = 27;
            this.lblPre.Text = "<";
            this.lblPre.Click += new System.EventHandler( this.lblPre_Click );
            // 
            // lblZoomIn
            // 
            this.lblZoomIn.AutoSize = true;
            this.lblZoomIn.Font = new System.Drawing.Font( "黑体", 20F, System.Drawing.FontStyle.Bold );
            this.lblZoomIn.ForeColor = System.Drawing.Color.White;
            this.lblZoomIn.Location = new System.Drawing.Point( 418, 3 );
            this.lblZoomIn.Name = "lblZoomIn";
            this.lblZoomIn.Size = new System.Drawing.Size( 27, 27 );
            this.lblZoomIn.TabIndex = 26;
            this.lblZoomIn.Text = "+";
            this.lblZoomIn.Click += new System.EventHandler( this.lblZoomIn_Click );
            // 
            // lblZoomOut
            // 
            this.lblZoomOut.AutoSize = true;
            this.lblZoomOut.Font = new System.Drawing.Font( "黑体", 20F, System.Drawing.FontStyle.Bold );
            this.lblZoomOut.ForeColor = System.Drawing.Color.White;
            this.lblZoomOut.Location = new System.Drawing.Point( 329, 3 );
            this.lblZoomOut.Name = "lblZoomOut";
            this.lblZoomOut.Size = new System.Drawing.Size( 27, 27 );
            this.lblZoomOut.TabIndex = 25;
            this.lblZoomOut.Text = "-";
            this.lblZoomOut.Click += new System.EventHandler( this.lblZoomOut_Click );
            // 
            // label24
            // 
            this.label24.Font = new System.Drawing.Font( "宋体", 10F );
            this.label24.ForeColor = System.Drawing.Color.White;
            this.label24.Location = new System.Drawing.Point( 402, 7 );
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size( 10, 18 );
            this.label24.TabIndex = 24;
            this.label24.Text = "%";
            this.label24.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Font = new System.Drawing.Font( "宋体", 12F );
            this.label23.ForeColor = System.Drawing.Color.Silver;
            this.label23.Location = new System.Drawing.Point( 298, 8 );
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size( 16, 16 );
            this.label23.TabIndex = 23;
            this.label23.Text = "|";
            // 
            // lblTotalPage
            // 
            this.lblTotalPage.Font = new System.Drawing.Font( "宋体", 10F );
            this.lblTotalPage.ForeColor = System.Drawing.Color.White;
            this.lblTotalPage.Location = new System.Drawing.Point( 174, 8 );
            this.lblTotalPage.Name = "lblTotalPage";
            this.lblTotalPage.Size = new System.Drawing.Size( 36, 18 );
            this.lblTotalPage.TabIndex = 22;
            this.lblTotalPage.Text = "0";
            this.lblTotalPage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Font = new System.Drawing.Font( "宋体", 12F, System.Drawing.FontStyle.Bold );
            this.label21.ForeColor = System.Drawing.Color.White;
            this.label21.Location = new System.Drawing.Point( 158, 9 );
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size( 17, 16 );
            this.label21.TabIndex = 21;
            this.label21.Text = "/";
            // 
            // txtZoom
            // 
            this.txtZoom.BackColor = System.Drawing.Color.Black;
            this.txtZoom.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtZoom.Font = new System.Drawing.Font( "宋体", 10F );
            this.txtZoom.ForeColor = System.Drawing.Color.White;
            this.txtZoom.Location = new System.Drawing.Point( 363, 8 );
            this.txtZoom.Name = "txtZoom";
            this.txtZoom.Size = new System.Drawing.Size( 36, 16 );
            this.txtZoom.TabIndex = 20;
            this.txtZoom.Text = "100";
            this.txtZoom.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtZoom.KeyUp += new System.Windows.Forms.KeyEventHandler( this.txtZoom_KeyUp );
            this.txtZoom.Leave += new System.EventHandler( this.txtZoom_Leave );
            // 
            // txtCurrentPage
            // 
            this.txtCurrentPage.BackColor = System.Drawing.Color.Black;
            this.txtCurrentPage.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtCurrentPage.Font = new System.Drawing.Font( "宋体", 10F );
            this.txtCurrentPage.ForeColor = System.Drawing.Color.White;
            this.txtCurrentPage.Location = new System.Drawing.Point( 122, 10 );
            this.txtCurrentPage.Name = "txtCurrentPage";
            this.txtCurrentPage.Size = new System.Drawing.Size( 36, 16 );
            this.txtCurrentPage.TabIndex = 19;
            this.txtCurrentPage.Text = "0";
            this.txtCurrentPage.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtCurrentPage.KeyUp += new System.Windows.Forms.KeyEventHandler( this.txtCurrentPage_KeyUp );
            this.txtCurrentPage.Leave += new System.EventHandler( this.txtCurrentPage_Leave );
            // 
            // ReportPreviewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 12F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb( 41, 42, 45 );
            this.ClientSize = new System.Drawing.Size( 892, 597 );
            this.Controls.Add( this.pnlToolbarWrapper );
            this.Controls.Add( this.panel1 );
            this.Controls.Add( this.pnlPdfViewer );
            this.Icon = ( (System.Drawing.Icon)( resources.GetObject( "$this.Icon" ) ) );
            this.Name = "ReportPreviewForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "临床护理智慧服务系统 - 报表预览";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler( this.报表预览_Load );
            this.Shown += new System.EventHandler( this.ReportPreviewForm_Shown );
            this.SizeChanged += new System.EventHandler( this.ReportPreviewForm_SizeChanged );
            this.pnlPdfViewer.ResumeLayout( false );
            this.panel1.ResumeLayout( false );
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout( false );
            this.panel2.PerformLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.numPaperHeight ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.numPaperWidth ) ).EndInit();
            this.panel4.ResumeLayout( false );
            this.panel4.PerformLayout();
            this.panel3.ResumeLayout( false );
            this.panel3.PerformLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.numPrintCount ) ).EndInit();
            this.pnlToolbarWrapper.ResumeLayout( false );
            this.pnlToolbar.ResumeLayout( false );
            this.pnlToolbar.PerformLayout();
            this.ResumeLayout( false );
        }

        #endregion

        private System.Windows.Forms.Panel pnlPdfViewer;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.Label lblTotalPageRight;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown numPrintCount;
        private System.Windows.Forms.ComboBox cmbPrinter;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.RadioButton rdAppointPage;
        private System.Windows.Forms.RadioButton rdAllPage;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.RadioButton rdLandscape;
        private System.Windows.Forms.RadioButton rdVertical;
        private System.Windows.Forms.RadioButton rdParityPage;
        private System.Windows.Forms.ComboBox cmbParity;
        private CNISClient.Controls.PlaceHolderTextBox txtAppointPage;
        private System.Windows.Forms.Panel pnlToolbarWrapper;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox cmbPaper;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.NumericUpDown numPaperWidth;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.TextBox txtMarginRight;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.TextBox txtMarginBottom;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox txtMarginLeft;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox txtMarginTop;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.NumericUpDown numPaperHeight;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Panel pnlToolbar;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Label lblTotalPage;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.TextBox txtZoom;
        private System.Windows.Forms.TextBox txtCurrentPage;
        private System.Windows.Forms.Label lblZoomIn;
        private System.Windows.Forms.Label lblZoomOut;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.RadioButton rdCurrentPage;
        private System.Windows.Forms.Label lblMsg;
        private System.Windows.Forms.Label lblLast;
        private System.Windows.Forms.Label lblFirst;
        private System.Windows.Forms.Label lblNext;
        private System.Windows.Forms.Label lblPre;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cmbDuplex;
    }
}
