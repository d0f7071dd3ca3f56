using VALDATOR.ExaTrans.WinApp.UserSettings;

namespace VALDATOR.ExaTrans.WinApp
{
    partial class ExaTx
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExaTx));
            this.lblVersion = new System.Windows.Forms.Label();
            this.btnAddAddendRad = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.lblStatus = new System.Windows.Forms.Label();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.btnAddendSaveRad = new System.Windows.Forms.Button();
            this.btnAddendTransSave = new System.Windows.Forms.Button();
            this.btnAddendSR = new System.Windows.Forms.Button();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.btnAddendApprove = new System.Windows.Forms.Button();
            this.DragonBW = new System.ComponentModel.BackgroundWorker();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.lblStudyDesc = new System.Windows.Forms.Label();
            this.lblChCount = new System.Windows.Forms.Label();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.lblWordCount = new System.Windows.Forms.Label();
            this.btnAddAddendTrans = new System.Windows.Forms.Button();
            this.tabControl2 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.chkEnableApprovals = new System.Windows.Forms.CheckBox();
            this.btnPrelimApprove = new System.Windows.Forms.Button();
            this.btnSkip = new System.Windows.Forms.Button();
            this.btnApproveNext = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnDoNotApprove = new System.Windows.Forms.Button();
            this.btnApprove = new System.Windows.Forms.Button();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.btnSkipTrans = new System.Windows.Forms.Button();
            this.btnSubmitForReviewNext = new System.Windows.Forms.Button();
            this.btnSubmitForReview = new System.Windows.Forms.Button();
            this.btnTranSave = new System.Windows.Forms.Button();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.cbAllTemplate = new System.Windows.Forms.CheckBox();
            this.metroStyleExtender1 = new MetroFramework.Components.MetroStyleExtender(this.components);
            this.tabControl1 = new VALDATOR.ExaTrans.WinApp.Controls.ColoredTabControl();
            this.tabTrans = new System.Windows.Forms.TabPage();
            this.btnAllCaps = new System.Windows.Forms.PictureBox();
            this.pnlRecord = new System.Windows.Forms.Panel();
            this.lblRecordStatus = new System.Windows.Forms.Label();
            this.picRecord = new System.Windows.Forms.PictureBox();
            this.btnTemplate = new System.Windows.Forms.PictureBox();
            this.cmbFindings = new MetroFramework.Controls.MetroComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnPageDown = new System.Windows.Forms.Button();
            this.btnPageUp = new System.Windows.Forms.Button();
            this.cmbReportCount = new MetroFramework.Controls.MetroComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.ccb = new VALDATOR.ExaTrans.WinApp.Common.CheckedComboBox();
            this.lblFlag = new System.Windows.Forms.Label();
            this.lblDgnMicStatus = new System.Windows.Forms.Label();
            this.pnlTemplate = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.picCancel = new System.Windows.Forms.PictureBox();
            this.picEdit = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tcTM = new System.Windows.Forms.TabControl();
            this.tabPage7 = new System.Windows.Forms.TabPage();
            this.lblRequiredModalityNew = new System.Windows.Forms.Label();
            this.lblRequiredNameNew = new System.Windows.Forms.Label();
            this.lblModalityNew = new System.Windows.Forms.Label();
            this.lblKeywordNew = new System.Windows.Forms.Label();
            this.lblNameNew = new System.Windows.Forms.Label();
            this.chkModalityAddList = new System.Windows.Forms.CheckedListBox();
            this.txtMacroKeyword = new System.Windows.Forms.TextBox();
            this.btnTemplateSave = new System.Windows.Forms.Button();
            this.txtTemplateName = new System.Windows.Forms.TextBox();
            this.tpTMUpdate = new System.Windows.Forms.TabPage();
            this.lblRequiredModalityUpdate = new System.Windows.Forms.Label();
            this.lblRequiredNameUpdate = new System.Windows.Forms.Label();
            this.chkModalityUpdateList = new System.Windows.Forms.CheckedListBox();
            this.lblModalityUpdate = new System.Windows.Forms.Label();
            this.txtMacroKeywordUpdate = new System.Windows.Forms.TextBox();
            this.lblKeywordUpdate = new System.Windows.Forms.Label();
            this.lblNameUpdate = new System.Windows.Forms.Label();
            this.btnTMUpdate = new System.Windows.Forms.Button();
            this.ddTMUpdate = new System.Windows.Forms.ComboBox();
            this.tpTMDelete = new System.Windows.Forms.TabPage();
            this.lblRequiredModalityDelete = new System.Windows.Forms.Label();
            this.lblRequiredNameDelete = new System.Windows.Forms.Label();
            this.lblModalityDelete = new System.Windows.Forms.Label();
            this.lblKeywordDelete = new System.Windows.Forms.Label();
            this.lblDeleteNew = new System.Windows.Forms.Label();
            this.txtMacroKeywordDelete = new System.Windows.Forms.TextBox();
            this.chkModalityDeleteList = new System.Windows.Forms.CheckedListBox();
            this.btnTMDelete = new System.Windows.Forms.Button();
            this.ddTMDelete = new System.Windows.Forms.ComboBox();
            this.picboxFind = new System.Windows.Forms.PictureBox();
            this.picboxRedo = new System.Windows.Forms.PictureBox();
            this.picboxUndo = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.btnPreviewReport = new System.Windows.Forms.PictureBox();
            this.cmbTemplate = new MetroFramework.Controls.MetroComboBox();
            this.cmbFacility = new MetroFramework.Controls.MetroComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.lblFacility = new System.Windows.Forms.Label();
            this.textControl1 = new TXTextControl.TextControl();
            this.txSpellChecker1 = new TXTextControl.Proofing.TXSpellChecker();
            this.rulerBar1 = new TXTextControl.RulerBar();
            this.buttonBar1 = new TXTextControl.ButtonBar();
            this.pnlPlayer = new System.Windows.Forms.Panel();
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.lblPlayerTimer = new System.Windows.Forms.Label();
            this.btnPlay = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.btnForward = new System.Windows.Forms.Button();
            this.btnRewind = new System.Windows.Forms.Button();
            this.tabDocuments = new System.Windows.Forms.TabPage();
            this.wbDocs = new Microsoft.Web.WebView2.WinForms.WebView2();
            this.tabPriorReports = new System.Windows.Forms.TabPage();
            this.wbPriors = new Microsoft.Web.WebView2.WinForms.WebView2();
            this.tabMonitorSettings = new System.Windows.Forms.TabPage();
            this.btnMonitor = new System.Windows.Forms.Button();
            this.tabOptions = new System.Windows.Forms.TabPage();
            this.userSettingsControl = new VALDATOR.ExaTrans.WinApp.UserSettings.UserSettingsControl();
            this.mailMerge1 = new TXTextControl.DocumentServer.MailMerge(this.components);
            this.shutdownTimer = new System.Windows.Forms.Timer(this.components);
            this.tabPage5.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.tabControl2.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabTrans.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnAllCaps)).BeginInit();
            this.pnlRecord.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picRecord)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnTemplate)).BeginInit();
            this.pnlTemplate.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picCancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picEdit)).BeginInit();
            this.tcTM.SuspendLayout();
            this.tabPage7.SuspendLayout();
            this.tpTMUpdate.SuspendLayout();
            this.tpTMDelete.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picboxFind)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picboxRedo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picboxUndo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPreviewReport)).BeginInit();
            this.pnlPlayer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.wbDocs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.wbPriors)).BeginInit();
            this.tabDocuments.SuspendLayout();
            this.tabPriorReports.SuspendLayout();
            this.tabMonitorSettings.SuspendLayout();
            this.tabOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblVersion
            // 
            this.lblVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblVersion.AutoSize = true;
            this.lblVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblVersion.ForeColor = System.Drawing.Color.DarkOrange;
            this.lblVersion.Location = new System.Drawing.Point(928, 674);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(27, 15);
            this.lblVersion.TabIndex = 60;
            this.lblVersion.Tag = "NoStyle";
            this.lblVersion.Text = "1.0";
            this.lblVersion.Click += new System.EventHandler(this.lblVersion_Click);
            // 
            // btnAddAddendRad
            // 
            this.btnAddAddendRad.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnAddAddendRad.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.btnAddAddendRad.FlatAppearance.BorderSize = 0;
            this.btnAddAddendRad.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddAddendRad.Font = new System.Drawing.Font("Arial Narrow", 11.25F, System.Drawing.FontStyle.Bold);
            this.btnAddAddendRad.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnAddAddendRad.Location = new System.Drawing.Point(233, 9);
            this.btnAddAddendRad.Name = "btnAddAddendRad";
            this.btnAddAddendRad.Size = new System.Drawing.Size(199, 58);
            this.btnAddAddendRad.TabIndex = 32;
            this.btnAddAddendRad.Tag = "NoStyle";
            this.btnAddAddendRad.Text = "Add Addendum";
            this.btnAddAddendRad.UseVisualStyleBackColor = false;
            this.btnAddAddendRad.Click += new System.EventHandler(this.btnAddAddendRad_Click);
            // 
            // button1
            // 
            this.button1.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.button1.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.button1.FlatAppearance.BorderSize = 0;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Font = new System.Drawing.Font("Arial Narrow", 11.25F, System.Drawing.FontStyle.Bold);
            this.button1.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.button1.Location = new System.Drawing.Point(244, 9);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(199, 58);
            this.button1.TabIndex = 32;
            this.button1.Tag = "NoStyle";
            this.button1.Text = "  Preliminary     Approve";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // lblStatus
            // 
            this.lblStatus.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.lblStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatus.ForeColor = System.Drawing.Color.DarkOrange;
            this.lblStatus.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblStatus.Location = new System.Drawing.Point(202, 574);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(600, 25);
            this.lblStatus.TabIndex = 74;
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // tabPage5
            // 
            this.tabPage5.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage5.Controls.Add(this.button1);
            this.tabPage5.Location = new System.Drawing.Point(4, 25);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage5.Size = new System.Drawing.Size(686, 91);
            this.tabPage5.TabIndex = 4;
            this.tabPage5.Text = "tbWetRead";
            // 
            // btnAddendSaveRad
            // 
            this.btnAddendSaveRad.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnAddendSaveRad.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.btnAddendSaveRad.FlatAppearance.BorderSize = 0;
            this.btnAddendSaveRad.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddendSaveRad.Font = new System.Drawing.Font("Arial Narrow", 11.25F, System.Drawing.FontStyle.Bold);
            this.btnAddendSaveRad.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnAddendSaveRad.Location = new System.Drawing.Point(340, 9);
            this.btnAddendSaveRad.Name = "btnAddendSaveRad";
            this.btnAddendSaveRad.Size = new System.Drawing.Size(199, 58);
            this.btnAddendSaveRad.TabIndex = 31;
            this.btnAddendSaveRad.Tag = "NoStyle";
            this.btnAddendSaveRad.Text = "Addendum  Save";
            this.btnAddendSaveRad.UseVisualStyleBackColor = false;
            this.btnAddendSaveRad.Click += new System.EventHandler(this.btnAddendSaveRad_Click);
            // 
            // btnAddendTransSave
            // 
            this.btnAddendTransSave.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnAddendTransSave.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.btnAddendTransSave.FlatAppearance.BorderSize = 0;
            this.btnAddendTransSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddendTransSave.Font = new System.Drawing.Font("Arial Narrow", 11.25F, System.Drawing.FontStyle.Bold);
            this.btnAddendTransSave.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnAddendTransSave.Location = new System.Drawing.Point(116, 9);
            this.btnAddendTransSave.Name = "btnAddendTransSave";
            this.btnAddendTransSave.Size = new System.Drawing.Size(199, 58);
            this.btnAddendTransSave.TabIndex = 30;
            this.btnAddendTransSave.Tag = "NoStyle";
            this.btnAddendTransSave.Text = "Addendum  Save";
            this.btnAddendTransSave.UseVisualStyleBackColor = false;
            this.btnAddendTransSave.Click += new System.EventHandler(this.btnAddendTransSave_Click);
            // 
            // btnAddendSR
            // 
            this.btnAddendSR.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnAddendSR.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.btnAddendSR.FlatAppearance.BorderSize = 0;
            this.btnAddendSR.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddendSR.Font = new System.Drawing.Font("Arial Narrow", 11.25F, System.Drawing.FontStyle.Bold);
            this.btnAddendSR.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnAddendSR.Location = new System.Drawing.Point(335, 9);
            this.btnAddendSR.Name = "btnAddendSR";
            this.btnAddendSR.Size = new System.Drawing.Size(199, 58);
            this.btnAddendSR.TabIndex = 29;
            this.btnAddendSR.Tag = "NoStyle";
            this.btnAddendSR.Text = "Addendum Submit for Review";
            this.btnAddendSR.UseVisualStyleBackColor = false;
            this.btnAddendSR.Click += new System.EventHandler(this.btnAddendSR_Click);
            // 
            // tabPage4
            // 
            this.tabPage4.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage4.Controls.Add(this.btnAddAddendRad);
            this.tabPage4.Controls.Add(this.btnAddendApprove);
            this.tabPage4.Controls.Add(this.btnAddendSaveRad);
            this.tabPage4.Location = new System.Drawing.Point(4, 25);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage4.Size = new System.Drawing.Size(686, 91);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Text = "tbAddendumRad";
            // 
            // btnAddendApprove
            // 
            this.btnAddendApprove.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnAddendApprove.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.btnAddendApprove.FlatAppearance.BorderSize = 0;
            this.btnAddendApprove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddendApprove.Font = new System.Drawing.Font("Arial Narrow", 11.25F, System.Drawing.FontStyle.Bold);
            this.btnAddendApprove.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnAddendApprove.Location = new System.Drawing.Point(120, 9);
            this.btnAddendApprove.Name = "btnAddendApprove";
            this.btnAddendApprove.Size = new System.Drawing.Size(199, 58);
            this.btnAddendApprove.TabIndex = 33;
            this.btnAddendApprove.Tag = "NoStyle";
            this.btnAddendApprove.Text = "Addendum  Approve";
            this.btnAddendApprove.UseVisualStyleBackColor = false;
            this.btnAddendApprove.Click += new System.EventHandler(this.btnAddendApprove_Click);
            // 
            // DragonBW
            // 
            this.DragonBW.DoWork += new System.ComponentModel.DoWorkEventHandler(this.DragonBW_DoWork);
            this.DragonBW.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.DragonBW_RunWorkerCompleted);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "NotesBg1.png");
            this.imageList1.Images.SetKeyName(1, "NotesBg2.png");
            // 
            // lblStudyDesc
            // 
            this.lblStudyDesc.AutoSize = true;
            this.lblStudyDesc.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStudyDesc.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.lblStudyDesc.Location = new System.Drawing.Point(378, 77);
            this.lblStudyDesc.Name = "lblStudyDesc";
            this.lblStudyDesc.Size = new System.Drawing.Size(0, 16);
            this.lblStudyDesc.TabIndex = 77;
            // 
            // lblChCount
            // 
            this.lblChCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblChCount.AutoSize = true;
            this.lblChCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblChCount.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lblChCount.Location = new System.Drawing.Point(928, 661);
            this.lblChCount.Name = "lblChCount";
            this.lblChCount.Size = new System.Drawing.Size(34, 13);
            this.lblChCount.TabIndex = 76;
            this.lblChCount.Text = "Ch  -";
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 90000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // lblWordCount
            // 
            this.lblWordCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblWordCount.AutoSize = true;
            this.lblWordCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWordCount.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lblWordCount.Location = new System.Drawing.Point(933, 648);
            this.lblWordCount.Name = "lblWordCount";
            this.lblWordCount.Size = new System.Drawing.Size(27, 13);
            this.lblWordCount.TabIndex = 75;
            this.lblWordCount.Text = "W -";
            // 
            // btnAddAddendTrans
            // 
            this.btnAddAddendTrans.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnAddAddendTrans.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.btnAddAddendTrans.FlatAppearance.BorderSize = 0;
            this.btnAddAddendTrans.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddAddendTrans.Font = new System.Drawing.Font("Arial Narrow", 11.25F, System.Drawing.FontStyle.Bold);
            this.btnAddAddendTrans.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnAddAddendTrans.Location = new System.Drawing.Point(226, 9);
            this.btnAddAddendTrans.Name = "btnAddAddendTrans";
            this.btnAddAddendTrans.Size = new System.Drawing.Size(199, 58);
            this.btnAddAddendTrans.TabIndex = 31;
            this.btnAddAddendTrans.Tag = "NoStyle";
            this.btnAddAddendTrans.Text = "Add Addendum";
            this.btnAddAddendTrans.UseVisualStyleBackColor = false;
            this.btnAddAddendTrans.Click += new System.EventHandler(this.btnAddAddendTrans_Click);
            // 
            // tabControl2
            // 
            this.tabControl2.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.tabControl2.Controls.Add(this.tabPage1);
            this.tabControl2.Controls.Add(this.tabPage2);
            this.tabControl2.Controls.Add(this.tabPage3);
            this.tabControl2.Controls.Add(this.tabPage4);
            this.tabControl2.Controls.Add(this.tabPage5);
            this.tabControl2.Location = new System.Drawing.Point(148, 574);
            this.tabControl2.Name = "tabControl2";
            this.tabControl2.SelectedIndex = 0;
            this.tabControl2.Size = new System.Drawing.Size(694, 120);
            this.tabControl2.TabIndex = 73;
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage1.Controls.Add(this.chkEnableApprovals);
            this.tabPage1.Controls.Add(this.btnPrelimApprove);
            this.tabPage1.Controls.Add(this.btnSkip);
            this.tabPage1.Controls.Add(this.btnApproveNext);
            this.tabPage1.Controls.Add(this.btnSave);
            this.tabPage1.Controls.Add(this.btnDoNotApprove);
            this.tabPage1.Controls.Add(this.btnApprove);
            this.tabPage1.Location = new System.Drawing.Point(4, 25);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(686, 91);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "tbRegRad";
            // 
            // chkEnableApprovals
            // 
            this.chkEnableApprovals.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.chkEnableApprovals.AutoSize = true;
            this.chkEnableApprovals.BackColor = System.Drawing.Color.Transparent;
            this.chkEnableApprovals.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkEnableApprovals.Font = new System.Drawing.Font("Arial", 8.75F);
            this.chkEnableApprovals.Location = new System.Drawing.Point(7, 0);
            this.chkEnableApprovals.Margin = new System.Windows.Forms.Padding(2);
            this.chkEnableApprovals.Name = "chkEnableApprovals";
            this.chkEnableApprovals.Size = new System.Drawing.Size(118, 19);
            this.chkEnableApprovals.TabIndex = 99;
            this.chkEnableApprovals.Text = "Enable Approvals";
            this.chkEnableApprovals.UseVisualStyleBackColor = false;
            this.chkEnableApprovals.Visible = false;
            this.chkEnableApprovals.CheckedChanged += new System.EventHandler(this.chkEnableApprovals_CheckedChanged);
            // 
            // btnPrelimApprove
            // 
            this.btnPrelimApprove.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnPrelimApprove.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.btnPrelimApprove.FlatAppearance.BorderColor = System.Drawing.SystemColors.WindowFrame;
            this.btnPrelimApprove.FlatAppearance.BorderSize = 0;
            this.btnPrelimApprove.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.WindowText;
            this.btnPrelimApprove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPrelimApprove.Font = new System.Drawing.Font("Arial Narrow", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPrelimApprove.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnPrelimApprove.Location = new System.Drawing.Point(570, 25);
            this.btnPrelimApprove.Name = "btnPrelimApprove";
            this.btnPrelimApprove.Size = new System.Drawing.Size(110, 58);
            this.btnPrelimApprove.TabIndex = 40;
            this.btnPrelimApprove.Tag = "NoStyle";
            this.btnPrelimApprove.Text = "Pre-Approve";
            this.btnPrelimApprove.UseVisualStyleBackColor = false;
            this.btnPrelimApprove.Click += new System.EventHandler(this.btnPrelimApprove_Click);
            // 
            // btnSkip
            // 
            this.btnSkip.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnSkip.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.btnSkip.FlatAppearance.BorderColor = System.Drawing.SystemColors.WindowFrame;
            this.btnSkip.FlatAppearance.BorderSize = 0;
            this.btnSkip.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.WindowText;
            this.btnSkip.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSkip.Font = new System.Drawing.Font("Arial Narrow", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSkip.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnSkip.Location = new System.Drawing.Point(457, 25);
            this.btnSkip.Name = "btnSkip";
            this.btnSkip.Size = new System.Drawing.Size(110, 58);
            this.btnSkip.TabIndex = 39;
            this.btnSkip.Tag = "NoStyle";
            this.btnSkip.Text = "Skip";
            this.btnSkip.UseVisualStyleBackColor = false;
            this.btnSkip.Click += new System.EventHandler(this.btnSkip_Click);
            // 
            // btnApproveNext
            // 
            this.btnApproveNext.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnApproveNext.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.btnApproveNext.FlatAppearance.BorderColor = System.Drawing.SystemColors.WindowFrame;
            this.btnApproveNext.FlatAppearance.BorderSize = 0;
            this.btnApproveNext.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.WindowText;
            this.btnApproveNext.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnApproveNext.Font = new System.Drawing.Font("Arial Narrow", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnApproveNext.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnApproveNext.Location = new System.Drawing.Point(118, 25);
            this.btnApproveNext.Name = "btnApproveNext";
            this.btnApproveNext.Size = new System.Drawing.Size(110, 58);
            this.btnApproveNext.TabIndex = 37;
            this.btnApproveNext.Tag = "NoStyle";
            this.btnApproveNext.Text = "Approve and Next";
            this.btnApproveNext.UseVisualStyleBackColor = false;
            this.btnApproveNext.Click += new System.EventHandler(this.btnApproveNext_Click);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnSave.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.btnSave.FlatAppearance.BorderColor = System.Drawing.SystemColors.WindowFrame;
            this.btnSave.FlatAppearance.BorderSize = 0;
            this.btnSave.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.WindowText;
            this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSave.Font = new System.Drawing.Font("Arial Narrow", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSave.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnSave.Location = new System.Drawing.Point(343, 25);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(110, 58);
            this.btnSave.TabIndex = 35;
            this.btnSave.Tag = "NoStyle";
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = false;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnDoNotApprove
            // 
            this.btnDoNotApprove.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnDoNotApprove.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.btnDoNotApprove.FlatAppearance.BorderColor = System.Drawing.SystemColors.WindowFrame;
            this.btnDoNotApprove.FlatAppearance.BorderSize = 0;
            this.btnDoNotApprove.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.WindowText;
            this.btnDoNotApprove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDoNotApprove.Font = new System.Drawing.Font("Arial Narrow", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDoNotApprove.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnDoNotApprove.Location = new System.Drawing.Point(230, 25);
            this.btnDoNotApprove.Name = "btnDoNotApprove";
            this.btnDoNotApprove.Size = new System.Drawing.Size(110, 58);
            this.btnDoNotApprove.TabIndex = 34;
            this.btnDoNotApprove.Tag = "NoStyle";
            this.btnDoNotApprove.Text = "Not Approve";
            this.btnDoNotApprove.UseVisualStyleBackColor = false;
            this.btnDoNotApprove.Click += new System.EventHandler(this.btnDoNotApprove_Click);
            // 
            // btnApprove
            // 
            this.btnApprove.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnApprove.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.btnApprove.FlatAppearance.BorderColor = System.Drawing.SystemColors.WindowFrame;
            this.btnApprove.FlatAppearance.BorderSize = 0;
            this.btnApprove.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.WindowText;
            this.btnApprove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnApprove.Font = new System.Drawing.Font("Arial Narrow", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnApprove.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnApprove.Location = new System.Drawing.Point(7, 25);
            this.btnApprove.Name = "btnApprove";
            this.btnApprove.Size = new System.Drawing.Size(110, 58);
            this.btnApprove.TabIndex = 33;
            this.btnApprove.Tag = "NoStyle";
            this.btnApprove.Text = "e-Sign && Approve";
            this.btnApprove.UseVisualStyleBackColor = false;
            this.btnApprove.Click += new System.EventHandler(this.btnApprove_Click);
            // 
            // tabPage2
            // 
            this.tabPage2.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage2.Controls.Add(this.btnSkipTrans);
            this.tabPage2.Controls.Add(this.btnSubmitForReviewNext);
            this.tabPage2.Controls.Add(this.btnSubmitForReview);
            this.tabPage2.Controls.Add(this.btnTranSave);
            this.tabPage2.Location = new System.Drawing.Point(4, 25);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(686, 91);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "tbRegTran";
            // 
            // btnSkipTrans
            // 
            this.btnSkipTrans.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnSkipTrans.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.btnSkipTrans.FlatAppearance.BorderSize = 0;
            this.btnSkipTrans.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSkipTrans.Font = new System.Drawing.Font("Arial Narrow", 11.25F, System.Drawing.FontStyle.Bold);
            this.btnSkipTrans.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnSkipTrans.Location = new System.Drawing.Point(516, 9);
            this.btnSkipTrans.Name = "btnSkipTrans";
            this.btnSkipTrans.Size = new System.Drawing.Size(157, 58);
            this.btnSkipTrans.TabIndex = 31;
            this.btnSkipTrans.Tag = "NoStyle";
            this.btnSkipTrans.Text = "Skip";
            this.btnSkipTrans.UseVisualStyleBackColor = false;
            this.btnSkipTrans.Click += new System.EventHandler(this.btnSkip_Click);
            // 
            // btnSubmitForReviewNext
            // 
            this.btnSubmitForReviewNext.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnSubmitForReviewNext.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.btnSubmitForReviewNext.FlatAppearance.BorderSize = 0;
            this.btnSubmitForReviewNext.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSubmitForReviewNext.Font = new System.Drawing.Font("Arial Narrow", 11.25F, System.Drawing.FontStyle.Bold);
            this.btnSubmitForReviewNext.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnSubmitForReviewNext.Location = new System.Drawing.Point(180, 9);
            this.btnSubmitForReviewNext.Name = "btnSubmitForReviewNext";
            this.btnSubmitForReviewNext.Size = new System.Drawing.Size(157, 58);
            this.btnSubmitForReviewNext.TabIndex = 30;
            this.btnSubmitForReviewNext.Tag = "NoStyle";
            this.btnSubmitForReviewNext.Text = "Submit for Review and Next";
            this.btnSubmitForReviewNext.UseVisualStyleBackColor = false;
            this.btnSubmitForReviewNext.Click += new System.EventHandler(this.btnSubmitForReviewNext_Click);
            // 
            // btnSubmitForReview
            // 
            this.btnSubmitForReview.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnSubmitForReview.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.btnSubmitForReview.FlatAppearance.BorderSize = 0;
            this.btnSubmitForReview.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSubmitForReview.Font = new System.Drawing.Font("Arial Narrow", 11.25F, System.Drawing.FontStyle.Bold);
            this.btnSubmitForReview.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnSubmitForReview.Location = new System.Drawing.Point(13, 9);
            this.btnSubmitForReview.Name = "btnSubmitForReview";
            this.btnSubmitForReview.Size = new System.Drawing.Size(157, 58);
            this.btnSubmitForReview.TabIndex = 28;
            this.btnSubmitForReview.Tag = "NoStyle";
            this.btnSubmitForReview.Text = "Submit for Review";
            this.btnSubmitForReview.UseVisualStyleBackColor = false;
            this.btnSubmitForReview.Click += new System.EventHandler(this.btnSubmitForReview_Click);
            // 
            // btnTranSave
            // 
            this.btnTranSave.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnTranSave.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.btnTranSave.FlatAppearance.BorderSize = 0;
            this.btnTranSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTranSave.Font = new System.Drawing.Font("Arial Narrow", 11.25F, System.Drawing.FontStyle.Bold);
            this.btnTranSave.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnTranSave.Location = new System.Drawing.Point(347, 9);
            this.btnTranSave.Name = "btnTranSave";
            this.btnTranSave.Size = new System.Drawing.Size(157, 58);
            this.btnTranSave.TabIndex = 29;
            this.btnTranSave.Tag = "NoStyle";
            this.btnTranSave.Text = "Save";
            this.btnTranSave.UseVisualStyleBackColor = false;
            this.btnTranSave.Click += new System.EventHandler(this.btnTranSave_Click);
            // 
            // tabPage3
            // 
            this.tabPage3.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage3.Controls.Add(this.btnAddAddendTrans);
            this.tabPage3.Controls.Add(this.btnAddendTransSave);
            this.tabPage3.Controls.Add(this.btnAddendSR);
            this.tabPage3.Location = new System.Drawing.Point(4, 25);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(686, 91);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "tbAddendumTran";
            // 
            // cbAllTemplate
            // 
            this.cbAllTemplate.AutoSize = true;
            this.cbAllTemplate.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbAllTemplate.Location = new System.Drawing.Point(298, 11);
            this.cbAllTemplate.Name = "cbAllTemplate";
            this.cbAllTemplate.Size = new System.Drawing.Size(38, 18);
            this.cbAllTemplate.TabIndex = 72;
            this.cbAllTemplate.Text = "All";
            this.cbAllTemplate.UseVisualStyleBackColor = true;
            this.cbAllTemplate.CheckedChanged += new System.EventHandler(this.cbAllTemplate_CheckedChanged);
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.tabControl1.Controls.Add(this.tabTrans);
            this.tabControl1.Controls.Add(this.tabDocuments);
            this.tabControl1.Controls.Add(this.tabPriorReports);
            this.tabControl1.Controls.Add(this.tabMonitorSettings);
            this.tabControl1.Controls.Add(this.tabOptions);
            this.tabControl1.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.tabControl1.Location = new System.Drawing.Point(5, 4);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(1004, 725);
            this.tabControl1.TabIndex = 59;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabTrans
            // 
            this.tabTrans.BackColor = System.Drawing.Color.Transparent;
            this.tabTrans.Controls.Add(this.btnAllCaps);
            this.tabTrans.Controls.Add(this.pnlRecord);
            this.tabTrans.Controls.Add(this.btnTemplate);
            this.tabTrans.Controls.Add(this.cmbFindings);
            this.tabTrans.Controls.Add(this.label3);
            this.tabTrans.Controls.Add(this.lblVersion);
            this.tabTrans.Controls.Add(this.btnPageDown);
            this.tabTrans.Controls.Add(this.btnPageUp);
            this.tabTrans.Controls.Add(this.cmbReportCount);
            this.tabTrans.Controls.Add(this.label1);
            this.tabTrans.Controls.Add(this.ccb);
            this.tabTrans.Controls.Add(this.lblFlag);
            this.tabTrans.Controls.Add(this.lblDgnMicStatus);
            this.tabTrans.Controls.Add(this.pnlTemplate);
            this.tabTrans.Controls.Add(this.lblStudyDesc);
            this.tabTrans.Controls.Add(this.lblChCount);
            this.tabTrans.Controls.Add(this.lblWordCount);
            this.tabTrans.Controls.Add(this.lblStatus);
            this.tabTrans.Controls.Add(this.cbAllTemplate);
            this.tabTrans.Controls.Add(this.picboxFind);
            this.tabTrans.Controls.Add(this.picboxRedo);
            this.tabTrans.Controls.Add(this.picboxUndo);
            this.tabTrans.Controls.Add(this.pictureBox1);
            this.tabTrans.Controls.Add(this.btnPreviewReport);
            this.tabTrans.Controls.Add(this.cmbTemplate);
            this.tabTrans.Controls.Add(this.cmbFacility);
            this.tabTrans.Controls.Add(this.label10);
            this.tabTrans.Controls.Add(this.lblFacility);
            this.tabTrans.Controls.Add(this.textControl1);
            this.tabTrans.Controls.Add(this.rulerBar1);
            this.tabTrans.Controls.Add(this.buttonBar1);
            this.tabTrans.Controls.Add(this.tabControl2);
            this.tabTrans.Controls.Add(this.pnlPlayer);
            this.tabTrans.Font = new System.Drawing.Font("Arial", 9.75F);
            this.tabTrans.Location = new System.Drawing.Point(4, 28);
            this.tabTrans.Name = "tabTrans";
            this.tabTrans.Size = new System.Drawing.Size(996, 693);
            this.tabTrans.TabIndex = 0;
            this.tabTrans.Text = "Transcription";
            // 
            // btnAllCaps
            // 
            this.btnAllCaps.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAllCaps.BackColor = System.Drawing.SystemColors.Window;
            this.btnAllCaps.Image = global::VALDATOR.ExaTrans.WinApp.Properties.Resources.all_caps;
            this.btnAllCaps.Location = new System.Drawing.Point(815, 9);
            this.btnAllCaps.Name = "btnAllCaps";
            this.btnAllCaps.Size = new System.Drawing.Size(22, 19);
            this.btnAllCaps.TabIndex = 99;
            this.btnAllCaps.TabStop = false;
            this.btnAllCaps.Click += new System.EventHandler(this.btnAllCaps_Click);
            // 
            // pnlRecord
            // 
            this.pnlRecord.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlRecord.Controls.Add(this.lblRecordStatus);
            this.pnlRecord.Controls.Add(this.picRecord);
            this.pnlRecord.Location = new System.Drawing.Point(835, 574);
            this.pnlRecord.Name = "pnlRecord";
            this.pnlRecord.Size = new System.Drawing.Size(136, 39);
            this.pnlRecord.TabIndex = 98;
            // 
            // lblRecordStatus
            // 
            this.lblRecordStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblRecordStatus.AutoSize = true;
            this.lblRecordStatus.ForeColor = System.Drawing.Color.Red;
            this.lblRecordStatus.Location = new System.Drawing.Point(5, 9);
            this.lblRecordStatus.Name = "lblRecordStatus";
            this.lblRecordStatus.Size = new System.Drawing.Size(45, 16);
            this.lblRecordStatus.TabIndex = 98;
            this.lblRecordStatus.Tag = "NoStyle";
            this.lblRecordStatus.Text = "Status";
            // 
            // picRecord
            // 
            this.picRecord.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.picRecord.Location = new System.Drawing.Point(101, 3);
            this.picRecord.Name = "picRecord";
            this.picRecord.Size = new System.Drawing.Size(34, 36);
            this.picRecord.TabIndex = 97;
            this.picRecord.TabStop = false;
            this.picRecord.Tag = "Start";
            this.picRecord.Click += new System.EventHandler(this.picRecord_Click);
            // 
            // btnTemplate
            // 
            this.btnTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTemplate.BackColor = System.Drawing.SystemColors.Window;
            this.btnTemplate.Image = global::VALDATOR.ExaTrans.WinApp.Properties.Resources.template;
            this.btnTemplate.Location = new System.Drawing.Point(843, 9);
            this.btnTemplate.Name = "btnTemplate";
            this.btnTemplate.Size = new System.Drawing.Size(22, 19);
            this.btnTemplate.TabIndex = 96;
            this.btnTemplate.TabStop = false;
            this.btnTemplate.Click += new System.EventHandler(this.btnTemplate_Click);
            // 
            // cmbFindings
            // 
            this.cmbFindings.DropDownWidth = 400;
            this.cmbFindings.FormattingEnabled = true;
            this.cmbFindings.ItemHeight = 23;
            this.cmbFindings.Location = new System.Drawing.Point(805, 4);
            this.cmbFindings.Name = "cmbFindings";
            this.cmbFindings.Size = new System.Drawing.Size(190, 29);
            this.cmbFindings.TabIndex = 95;
            this.cmbFindings.UseSelectable = true;
            this.cmbFindings.SelectedIndexChanged += new System.EventHandler(this.cmbFindings_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label3.Location = new System.Drawing.Point(746, 10);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 16);
            this.label3.TabIndex = 94;
            this.label3.Text = "Findings";
            // 
            // btnPageDown
            // 
            this.btnPageDown.Location = new System.Drawing.Point(909, 46);
            this.btnPageDown.Name = "btnPageDown";
            this.btnPageDown.Size = new System.Drawing.Size(86, 28);
            this.btnPageDown.TabIndex = 86;
            this.btnPageDown.Text = "Page Down";
            this.btnPageDown.UseVisualStyleBackColor = true;
            this.btnPageDown.Visible = false;
            this.btnPageDown.Click += new System.EventHandler(this.btnPageDown_Click);
            // 
            // btnPageUp
            // 
            this.btnPageUp.Location = new System.Drawing.Point(823, 46);
            this.btnPageUp.Name = "btnPageUp";
            this.btnPageUp.Size = new System.Drawing.Size(80, 28);
            this.btnPageUp.TabIndex = 85;
            this.btnPageUp.Text = "Page Up";
            this.btnPageUp.UseVisualStyleBackColor = true;
            this.btnPageUp.Visible = false;
            this.btnPageUp.Click += new System.EventHandler(this.btnPageUp_Click);
            // 
            // cmbReportCount
            // 
            this.cmbReportCount.FormattingEnabled = true;
            this.cmbReportCount.ItemHeight = 23;
            this.cmbReportCount.Location = new System.Drawing.Point(678, 4);
            this.cmbReportCount.Name = "cmbReportCount";
            this.cmbReportCount.Size = new System.Drawing.Size(49, 29);
            this.cmbReportCount.TabIndex = 84;
            this.cmbReportCount.UseSelectable = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label1.Location = new System.Drawing.Point(589, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(83, 16);
            this.label1.TabIndex = 83;
            this.label1.Text = "Report Count";
            // 
            // ccb
            // 
            this.ccb.CheckOnClick = true;
            this.ccb.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.ccb.DropDownHeight = 1;
            this.ccb.FormattingEnabled = true;
            this.ccb.IntegralHeight = false;
            this.ccb.Location = new System.Drawing.Point(393, 4);
            this.ccb.Name = "ccb";
            this.ccb.Size = new System.Drawing.Size(190, 23);
            this.ccb.TabIndex = 0;
            this.ccb.ValueSeparator = ", ";
            this.ccb.DropDownClosed += new System.EventHandler(this.ccb_DropDownClosed);
            // 
            // lblFlag
            // 
            this.lblFlag.AutoSize = true;
            this.lblFlag.BackColor = System.Drawing.Color.Transparent;
            this.lblFlag.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFlag.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblFlag.Location = new System.Drawing.Point(357, 10);
            this.lblFlag.Name = "lblFlag";
            this.lblFlag.Size = new System.Drawing.Size(32, 16);
            this.lblFlag.TabIndex = 81;
            this.lblFlag.Text = "Flag";
            // 
            // lblDgnMicStatus
            // 
            this.lblDgnMicStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblDgnMicStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDgnMicStatus.ForeColor = System.Drawing.Color.DarkOrange;
            this.lblDgnMicStatus.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblDgnMicStatus.Location = new System.Drawing.Point(3, 671);
            this.lblDgnMicStatus.Name = "lblDgnMicStatus";
            this.lblDgnMicStatus.Size = new System.Drawing.Size(143, 20);
            this.lblDgnMicStatus.TabIndex = 61;
            this.lblDgnMicStatus.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // pnlTemplate
            // 
            this.pnlTemplate.BackColor = System.Drawing.Color.DarkGray;
            this.pnlTemplate.Controls.Add(this.panel1);
            this.pnlTemplate.Controls.Add(this.tcTM);
            this.pnlTemplate.Location = new System.Drawing.Point(226, 162);
            this.pnlTemplate.Margin = new System.Windows.Forms.Padding(2);
            this.pnlTemplate.Name = "pnlTemplate";
            this.pnlTemplate.Size = new System.Drawing.Size(473, 339);
            this.pnlTemplate.TabIndex = 80;
            this.pnlTemplate.Visible = false;
            this.pnlTemplate.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlTemplate_Paint);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Gray;
            this.panel1.Controls.Add(this.picCancel);
            this.panel1.Controls.Add(this.picEdit);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Location = new System.Drawing.Point(0, 1);
            this.panel1.Margin = new System.Windows.Forms.Padding(2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(471, 38);
            this.panel1.TabIndex = 30;
            // 
            // picCancel
            // 
            this.picCancel.BackColor = System.Drawing.Color.Transparent;
            this.picCancel.BackgroundImage = global::VALDATOR.ExaTrans.WinApp.Properties.Resources.close;
            this.picCancel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picCancel.Location = new System.Drawing.Point(444, 8);
            this.picCancel.Margin = new System.Windows.Forms.Padding(2);
            this.picCancel.Name = "picCancel";
            this.picCancel.Size = new System.Drawing.Size(24, 24);
            this.picCancel.TabIndex = 31;
            this.picCancel.TabStop = false;
            this.picCancel.Click += new System.EventHandler(this.picCancel_Click);
            // 
            // picEdit
            // 
            this.picEdit.BackColor = System.Drawing.Color.Transparent;
            this.picEdit.BackgroundImage = global::VALDATOR.ExaTrans.WinApp.Properties.Resources.edit;
            this.picEdit.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picEdit.Location = new System.Drawing.Point(412, 8);
            this.picEdit.Margin = new System.Windows.Forms.Padding(2);
            this.picEdit.Name = "picEdit";
            this.picEdit.Size = new System.Drawing.Size(24, 24);
            this.picEdit.TabIndex = 30;
            this.picEdit.TabStop = false;
            this.picEdit.Click += new System.EventHandler(this.picEdit_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(9, 9);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(148, 19);
            this.label2.TabIndex = 29;
            this.label2.Text = "Template Manager";
            // 
            // tcTM
            // 
            this.tcTM.Controls.Add(this.tabPage7);
            this.tcTM.Controls.Add(this.tpTMUpdate);
            this.tcTM.Controls.Add(this.tpTMDelete);
            this.tcTM.Location = new System.Drawing.Point(21, 57);
            this.tcTM.Margin = new System.Windows.Forms.Padding(2);
            this.tcTM.Name = "tcTM";
            this.tcTM.SelectedIndex = 0;
            this.tcTM.Size = new System.Drawing.Size(434, 260);
            this.tcTM.TabIndex = 29;
            this.tcTM.Selected += new System.Windows.Forms.TabControlEventHandler(this.tcTM_Selected);
            // 
            // tabPage7
            // 
            this.tabPage7.BackColor = System.Drawing.Color.DarkGray;
            this.tabPage7.Controls.Add(this.lblRequiredModalityNew);
            this.tabPage7.Controls.Add(this.lblRequiredNameNew);
            this.tabPage7.Controls.Add(this.lblModalityNew);
            this.tabPage7.Controls.Add(this.lblKeywordNew);
            this.tabPage7.Controls.Add(this.lblNameNew);
            this.tabPage7.Controls.Add(this.chkModalityAddList);
            this.tabPage7.Controls.Add(this.txtMacroKeyword);
            this.tabPage7.Controls.Add(this.btnTemplateSave);
            this.tabPage7.Controls.Add(this.txtTemplateName);
            this.tabPage7.Location = new System.Drawing.Point(4, 25);
            this.tabPage7.Margin = new System.Windows.Forms.Padding(2);
            this.tabPage7.Name = "tabPage7";
            this.tabPage7.Padding = new System.Windows.Forms.Padding(2);
            this.tabPage7.Size = new System.Drawing.Size(426, 231);
            this.tabPage7.TabIndex = 0;
            this.tabPage7.Text = "New";
            // 
            // lblRequiredModalityNew
            // 
            this.lblRequiredModalityNew.AutoSize = true;
            this.lblRequiredModalityNew.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold);
            this.lblRequiredModalityNew.ForeColor = System.Drawing.Color.Red;
            this.lblRequiredModalityNew.Location = new System.Drawing.Point(103, 80);
            this.lblRequiredModalityNew.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblRequiredModalityNew.Name = "lblRequiredModalityNew";
            this.lblRequiredModalityNew.Size = new System.Drawing.Size(17, 21);
            this.lblRequiredModalityNew.TabIndex = 40;
            this.lblRequiredModalityNew.Text = "*";
            // 
            // lblRequiredNameNew
            // 
            this.lblRequiredNameNew.AutoSize = true;
            this.lblRequiredNameNew.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold);
            this.lblRequiredNameNew.ForeColor = System.Drawing.Color.Red;
            this.lblRequiredNameNew.Location = new System.Drawing.Point(102, 18);
            this.lblRequiredNameNew.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblRequiredNameNew.Name = "lblRequiredNameNew";
            this.lblRequiredNameNew.Size = new System.Drawing.Size(17, 21);
            this.lblRequiredNameNew.TabIndex = 39;
            this.lblRequiredNameNew.Text = "*";
            // 
            // lblModalityNew
            // 
            this.lblModalityNew.AutoSize = true;
            this.lblModalityNew.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblModalityNew.Location = new System.Drawing.Point(35, 78);
            this.lblModalityNew.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblModalityNew.Name = "lblModalityNew";
            this.lblModalityNew.Size = new System.Drawing.Size(66, 16);
            this.lblModalityNew.TabIndex = 38;
            this.lblModalityNew.Text = "Modalities";
            // 
            // lblKeywordNew
            // 
            this.lblKeywordNew.AutoSize = true;
            this.lblKeywordNew.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblKeywordNew.Location = new System.Drawing.Point(15, 48);
            this.lblKeywordNew.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblKeywordNew.Name = "lblKeywordNew";
            this.lblKeywordNew.Size = new System.Drawing.Size(97, 16);
            this.lblKeywordNew.TabIndex = 37;
            this.lblKeywordNew.Text = "Macro Keyword";
            // 
            // lblNameNew
            // 
            this.lblNameNew.AutoSize = true;
            this.lblNameNew.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNameNew.Location = new System.Drawing.Point(61, 18);
            this.lblNameNew.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblNameNew.Name = "lblNameNew";
            this.lblNameNew.Size = new System.Drawing.Size(41, 16);
            this.lblNameNew.TabIndex = 36;
            this.lblNameNew.Text = "Name";
            // 
            // chkModalityAddList
            // 
            this.chkModalityAddList.CheckOnClick = true;
            this.chkModalityAddList.FormattingEnabled = true;
            this.chkModalityAddList.Location = new System.Drawing.Point(133, 80);
            this.chkModalityAddList.Margin = new System.Windows.Forms.Padding(2);
            this.chkModalityAddList.Name = "chkModalityAddList";
            this.chkModalityAddList.Size = new System.Drawing.Size(252, 89);
            this.chkModalityAddList.TabIndex = 32;
            // 
            // txtMacroKeyword
            // 
            this.txtMacroKeyword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtMacroKeyword.Location = new System.Drawing.Point(133, 48);
            this.txtMacroKeyword.Margin = new System.Windows.Forms.Padding(2);
            this.txtMacroKeyword.Name = "txtMacroKeyword";
            this.txtMacroKeyword.Size = new System.Drawing.Size(252, 22);
            this.txtMacroKeyword.TabIndex = 29;
            // 
            // btnTemplateSave
            // 
            this.btnTemplateSave.BackColor = System.Drawing.Color.White;
            this.btnTemplateSave.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnTemplateSave.Location = new System.Drawing.Point(199, 182);
            this.btnTemplateSave.Margin = new System.Windows.Forms.Padding(2);
            this.btnTemplateSave.Name = "btnTemplateSave";
            this.btnTemplateSave.Size = new System.Drawing.Size(79, 32);
            this.btnTemplateSave.TabIndex = 27;
            this.btnTemplateSave.Text = "Save";
            this.btnTemplateSave.UseVisualStyleBackColor = false;
            this.btnTemplateSave.Click += new System.EventHandler(this.btnTemplateSave_Click);
            // 
            // txtTemplateName
            // 
            this.txtTemplateName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTemplateName.Location = new System.Drawing.Point(133, 15);
            this.txtTemplateName.Margin = new System.Windows.Forms.Padding(2);
            this.txtTemplateName.Name = "txtTemplateName";
            this.txtTemplateName.Size = new System.Drawing.Size(252, 22);
            this.txtTemplateName.TabIndex = 12;
            // 
            // tpTMUpdate
            // 
            this.tpTMUpdate.BackColor = System.Drawing.Color.DarkGray;
            this.tpTMUpdate.Controls.Add(this.lblRequiredModalityUpdate);
            this.tpTMUpdate.Controls.Add(this.lblRequiredNameUpdate);
            this.tpTMUpdate.Controls.Add(this.chkModalityUpdateList);
            this.tpTMUpdate.Controls.Add(this.lblModalityUpdate);
            this.tpTMUpdate.Controls.Add(this.txtMacroKeywordUpdate);
            this.tpTMUpdate.Controls.Add(this.lblKeywordUpdate);
            this.tpTMUpdate.Controls.Add(this.lblNameUpdate);
            this.tpTMUpdate.Controls.Add(this.btnTMUpdate);
            this.tpTMUpdate.Controls.Add(this.ddTMUpdate);
            this.tpTMUpdate.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tpTMUpdate.Location = new System.Drawing.Point(4, 25);
            this.tpTMUpdate.Margin = new System.Windows.Forms.Padding(2);
            this.tpTMUpdate.Name = "tpTMUpdate";
            this.tpTMUpdate.Padding = new System.Windows.Forms.Padding(2);
            this.tpTMUpdate.Size = new System.Drawing.Size(426, 231);
            this.tpTMUpdate.TabIndex = 1;
            this.tpTMUpdate.Text = "Update";
            // 
            // lblRequiredModalityUpdate
            // 
            this.lblRequiredModalityUpdate.AutoSize = true;
            this.lblRequiredModalityUpdate.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold);
            this.lblRequiredModalityUpdate.ForeColor = System.Drawing.Color.Red;
            this.lblRequiredModalityUpdate.Location = new System.Drawing.Point(101, 82);
            this.lblRequiredModalityUpdate.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblRequiredModalityUpdate.Name = "lblRequiredModalityUpdate";
            this.lblRequiredModalityUpdate.Size = new System.Drawing.Size(17, 21);
            this.lblRequiredModalityUpdate.TabIndex = 35;
            this.lblRequiredModalityUpdate.Text = "*";
            // 
            // lblRequiredNameUpdate
            // 
            this.lblRequiredNameUpdate.AutoSize = true;
            this.lblRequiredNameUpdate.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold);
            this.lblRequiredNameUpdate.ForeColor = System.Drawing.Color.Red;
            this.lblRequiredNameUpdate.Location = new System.Drawing.Point(100, 20);
            this.lblRequiredNameUpdate.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblRequiredNameUpdate.Name = "lblRequiredNameUpdate";
            this.lblRequiredNameUpdate.Size = new System.Drawing.Size(17, 21);
            this.lblRequiredNameUpdate.TabIndex = 34;
            this.lblRequiredNameUpdate.Text = "*";
            // 
            // chkModalityUpdateList
            // 
            this.chkModalityUpdateList.CheckOnClick = true;
            this.chkModalityUpdateList.FormattingEnabled = true;
            this.chkModalityUpdateList.Location = new System.Drawing.Point(134, 80);
            this.chkModalityUpdateList.Margin = new System.Windows.Forms.Padding(2);
            this.chkModalityUpdateList.Name = "chkModalityUpdateList";
            this.chkModalityUpdateList.Size = new System.Drawing.Size(244, 89);
            this.chkModalityUpdateList.TabIndex = 33;
            // 
            // lblModalityUpdate
            // 
            this.lblModalityUpdate.AutoSize = true;
            this.lblModalityUpdate.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblModalityUpdate.Location = new System.Drawing.Point(35, 80);
            this.lblModalityUpdate.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblModalityUpdate.Name = "lblModalityUpdate";
            this.lblModalityUpdate.Size = new System.Drawing.Size(66, 16);
            this.lblModalityUpdate.TabIndex = 32;
            this.lblModalityUpdate.Text = "Modalities";
            // 
            // txtMacroKeywordUpdate
            // 
            this.txtMacroKeywordUpdate.Location = new System.Drawing.Point(134, 47);
            this.txtMacroKeywordUpdate.Margin = new System.Windows.Forms.Padding(2);
            this.txtMacroKeywordUpdate.Name = "txtMacroKeywordUpdate";
            this.txtMacroKeywordUpdate.Size = new System.Drawing.Size(244, 22);
            this.txtMacroKeywordUpdate.TabIndex = 31;
            // 
            // lblKeywordUpdate
            // 
            this.lblKeywordUpdate.AutoSize = true;
            this.lblKeywordUpdate.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblKeywordUpdate.Location = new System.Drawing.Point(13, 50);
            this.lblKeywordUpdate.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblKeywordUpdate.Name = "lblKeywordUpdate";
            this.lblKeywordUpdate.Size = new System.Drawing.Size(97, 16);
            this.lblKeywordUpdate.TabIndex = 30;
            this.lblKeywordUpdate.Text = "Macro Keyword";
            // 
            // lblNameUpdate
            // 
            this.lblNameUpdate.AutoSize = true;
            this.lblNameUpdate.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNameUpdate.Location = new System.Drawing.Point(59, 20);
            this.lblNameUpdate.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblNameUpdate.Name = "lblNameUpdate";
            this.lblNameUpdate.Size = new System.Drawing.Size(41, 16);
            this.lblNameUpdate.TabIndex = 29;
            this.lblNameUpdate.Text = "Name";
            // 
            // btnTMUpdate
            // 
            this.btnTMUpdate.BackColor = System.Drawing.Color.White;
            this.btnTMUpdate.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnTMUpdate.Location = new System.Drawing.Point(187, 183);
            this.btnTMUpdate.Margin = new System.Windows.Forms.Padding(2);
            this.btnTMUpdate.Name = "btnTMUpdate";
            this.btnTMUpdate.Size = new System.Drawing.Size(95, 31);
            this.btnTMUpdate.TabIndex = 28;
            this.btnTMUpdate.Text = "Update";
            this.btnTMUpdate.UseVisualStyleBackColor = false;
            this.btnTMUpdate.Click += new System.EventHandler(this.btnTMUpdate_Click);
            // 
            // ddTMUpdate
            // 
            this.ddTMUpdate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddTMUpdate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ddTMUpdate.FormattingEnabled = true;
            this.ddTMUpdate.Location = new System.Drawing.Point(134, 16);
            this.ddTMUpdate.Margin = new System.Windows.Forms.Padding(2);
            this.ddTMUpdate.Name = "ddTMUpdate";
            this.ddTMUpdate.Size = new System.Drawing.Size(244, 21);
            this.ddTMUpdate.TabIndex = 21;
            this.ddTMUpdate.SelectedIndexChanged += new System.EventHandler(this.ddTMUpdate_SelectedIndexChanged);
            // 
            // tpTMDelete
            // 
            this.tpTMDelete.BackColor = System.Drawing.Color.DarkGray;
            this.tpTMDelete.Controls.Add(this.lblRequiredModalityDelete);
            this.tpTMDelete.Controls.Add(this.lblRequiredNameDelete);
            this.tpTMDelete.Controls.Add(this.lblModalityDelete);
            this.tpTMDelete.Controls.Add(this.lblKeywordDelete);
            this.tpTMDelete.Controls.Add(this.lblDeleteNew);
            this.tpTMDelete.Controls.Add(this.txtMacroKeywordDelete);
            this.tpTMDelete.Controls.Add(this.chkModalityDeleteList);
            this.tpTMDelete.Controls.Add(this.btnTMDelete);
            this.tpTMDelete.Controls.Add(this.ddTMDelete);
            this.tpTMDelete.Location = new System.Drawing.Point(4, 25);
            this.tpTMDelete.Margin = new System.Windows.Forms.Padding(2);
            this.tpTMDelete.Name = "tpTMDelete";
            this.tpTMDelete.Padding = new System.Windows.Forms.Padding(2);
            this.tpTMDelete.Size = new System.Drawing.Size(426, 231);
            this.tpTMDelete.TabIndex = 2;
            this.tpTMDelete.Text = "Delete";
            // 
            // lblRequiredModalityDelete
            // 
            this.lblRequiredModalityDelete.AutoSize = true;
            this.lblRequiredModalityDelete.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold);
            this.lblRequiredModalityDelete.ForeColor = System.Drawing.Color.Red;
            this.lblRequiredModalityDelete.Location = new System.Drawing.Point(104, 81);
            this.lblRequiredModalityDelete.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblRequiredModalityDelete.Name = "lblRequiredModalityDelete";
            this.lblRequiredModalityDelete.Size = new System.Drawing.Size(17, 21);
            this.lblRequiredModalityDelete.TabIndex = 40;
            this.lblRequiredModalityDelete.Text = "*";
            // 
            // lblRequiredNameDelete
            // 
            this.lblRequiredNameDelete.AutoSize = true;
            this.lblRequiredNameDelete.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold);
            this.lblRequiredNameDelete.ForeColor = System.Drawing.Color.Red;
            this.lblRequiredNameDelete.Location = new System.Drawing.Point(103, 19);
            this.lblRequiredNameDelete.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblRequiredNameDelete.Name = "lblRequiredNameDelete";
            this.lblRequiredNameDelete.Size = new System.Drawing.Size(17, 21);
            this.lblRequiredNameDelete.TabIndex = 39;
            this.lblRequiredNameDelete.Text = "*";
            // 
            // lblModalityDelete
            // 
            this.lblModalityDelete.AutoSize = true;
            this.lblModalityDelete.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblModalityDelete.Location = new System.Drawing.Point(35, 79);
            this.lblModalityDelete.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblModalityDelete.Name = "lblModalityDelete";
            this.lblModalityDelete.Size = new System.Drawing.Size(66, 16);
            this.lblModalityDelete.TabIndex = 38;
            this.lblModalityDelete.Text = "Modalities";
            // 
            // lblKeywordDelete
            // 
            this.lblKeywordDelete.AutoSize = true;
            this.lblKeywordDelete.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblKeywordDelete.Location = new System.Drawing.Point(16, 49);
            this.lblKeywordDelete.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblKeywordDelete.Name = "lblKeywordDelete";
            this.lblKeywordDelete.Size = new System.Drawing.Size(97, 16);
            this.lblKeywordDelete.TabIndex = 37;
            this.lblKeywordDelete.Text = "Macro Keyword";
            // 
            // lblDeleteNew
            // 
            this.lblDeleteNew.AutoSize = true;
            this.lblDeleteNew.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDeleteNew.Location = new System.Drawing.Point(62, 19);
            this.lblDeleteNew.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDeleteNew.Name = "lblDeleteNew";
            this.lblDeleteNew.Size = new System.Drawing.Size(41, 16);
            this.lblDeleteNew.TabIndex = 36;
            this.lblDeleteNew.Text = "Name";
            // 
            // txtMacroKeywordDelete
            // 
            this.txtMacroKeywordDelete.Enabled = false;
            this.txtMacroKeywordDelete.Location = new System.Drawing.Point(136, 49);
            this.txtMacroKeywordDelete.Margin = new System.Windows.Forms.Padding(2);
            this.txtMacroKeywordDelete.Name = "txtMacroKeywordDelete";
            this.txtMacroKeywordDelete.Size = new System.Drawing.Size(236, 22);
            this.txtMacroKeywordDelete.TabIndex = 32;
            // 
            // chkModalityDeleteList
            // 
            this.chkModalityDeleteList.CheckOnClick = true;
            this.chkModalityDeleteList.FormattingEnabled = true;
            this.chkModalityDeleteList.Location = new System.Drawing.Point(136, 81);
            this.chkModalityDeleteList.Margin = new System.Windows.Forms.Padding(2);
            this.chkModalityDeleteList.Name = "chkModalityDeleteList";
            this.chkModalityDeleteList.Size = new System.Drawing.Size(236, 89);
            this.chkModalityDeleteList.TabIndex = 30;
            // 
            // btnTMDelete
            // 
            this.btnTMDelete.BackColor = System.Drawing.Color.White;
            this.btnTMDelete.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnTMDelete.Location = new System.Drawing.Point(195, 184);
            this.btnTMDelete.Margin = new System.Windows.Forms.Padding(2);
            this.btnTMDelete.Name = "btnTMDelete";
            this.btnTMDelete.Size = new System.Drawing.Size(96, 33);
            this.btnTMDelete.TabIndex = 28;
            this.btnTMDelete.Text = "Delete";
            this.btnTMDelete.UseVisualStyleBackColor = false;
            this.btnTMDelete.Click += new System.EventHandler(this.btnTMDelete_Click);
            // 
            // ddTMDelete
            // 
            this.ddTMDelete.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddTMDelete.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ddTMDelete.FormattingEnabled = true;
            this.ddTMDelete.Location = new System.Drawing.Point(136, 17);
            this.ddTMDelete.Margin = new System.Windows.Forms.Padding(2);
            this.ddTMDelete.Name = "ddTMDelete";
            this.ddTMDelete.Size = new System.Drawing.Size(236, 21);
            this.ddTMDelete.TabIndex = 21;
            this.ddTMDelete.SelectedIndexChanged += new System.EventHandler(this.ddTMDelete_SelectedIndexChanged);
            // 
            // picboxFind
            // 
            this.picboxFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picboxFind.BackColor = System.Drawing.Color.White;
            this.picboxFind.Image = global::VALDATOR.ExaTrans.WinApp.Properties.Resources.view;
            this.picboxFind.Location = new System.Drawing.Point(974, 10);
            this.picboxFind.Name = "picboxFind";
            this.picboxFind.Size = new System.Drawing.Size(23, 18);
            this.picboxFind.TabIndex = 71;
            this.picboxFind.TabStop = false;
            this.picboxFind.Click += new System.EventHandler(this.picboxFind_Click);
            // 
            // picboxRedo
            // 
            this.picboxRedo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picboxRedo.BackColor = System.Drawing.Color.White;
            this.picboxRedo.Image = global::VALDATOR.ExaTrans.WinApp.Properties.Resources.redo;
            this.picboxRedo.Location = new System.Drawing.Point(948, 9);
            this.picboxRedo.Name = "picboxRedo";
            this.picboxRedo.Size = new System.Drawing.Size(23, 19);
            this.picboxRedo.TabIndex = 70;
            this.picboxRedo.TabStop = false;
            this.picboxRedo.Click += new System.EventHandler(this.picboxRedo_Click);
            // 
            // picboxUndo
            // 
            this.picboxUndo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picboxUndo.BackColor = System.Drawing.Color.White;
            this.picboxUndo.Image = global::VALDATOR.ExaTrans.WinApp.Properties.Resources.undo;
            this.picboxUndo.Location = new System.Drawing.Point(921, 9);
            this.picboxUndo.Name = "picboxUndo";
            this.picboxUndo.Size = new System.Drawing.Size(23, 19);
            this.picboxUndo.TabIndex = 69;
            this.picboxUndo.TabStop = false;
            this.picboxUndo.Click += new System.EventHandler(this.picboxUndo_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.BackColor = System.Drawing.SystemColors.Window;
            this.pictureBox1.Image = global::VALDATOR.ExaTrans.WinApp.Properties.Resources.spellcheck;
            this.pictureBox1.Location = new System.Drawing.Point(894, 9);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(23, 19);
            this.pictureBox1.TabIndex = 64;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // btnPreviewReport
            // 
            this.btnPreviewReport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPreviewReport.BackColor = System.Drawing.SystemColors.Window;
            this.btnPreviewReport.Image = global::VALDATOR.ExaTrans.WinApp.Properties.Resources.icon_R;
            this.btnPreviewReport.Location = new System.Drawing.Point(869, 9);
            this.btnPreviewReport.Name = "btnPreviewReport";
            this.btnPreviewReport.Size = new System.Drawing.Size(22, 19);
            this.btnPreviewReport.TabIndex = 63;
            this.btnPreviewReport.TabStop = false;
            this.btnPreviewReport.Click += new System.EventHandler(this.btnPreviewReport_Click);
            // 
            // cmbTemplate
            // 
            this.cmbTemplate.DropDownWidth = 400;
            this.cmbTemplate.FormattingEnabled = true;
            this.cmbTemplate.ItemHeight = 23;
            this.cmbTemplate.Location = new System.Drawing.Point(81, 4);
            this.cmbTemplate.Name = "cmbTemplate";
            this.cmbTemplate.Size = new System.Drawing.Size(214, 29);
            this.cmbTemplate.TabIndex = 38;
            this.cmbTemplate.UseSelectable = true;
            this.cmbTemplate.SelectedIndexChanged += new System.EventHandler(this.cmbTemplate_SelectedIndexChanged);
            // 
            // cmbFacility
            // 
            this.cmbFacility.FormattingEnabled = true;
            this.cmbFacility.ItemHeight = 23;
            this.cmbFacility.Location = new System.Drawing.Point(58, 4);
            this.cmbFacility.Name = "cmbFacility";
            this.cmbFacility.Size = new System.Drawing.Size(202, 29);
            this.cmbFacility.TabIndex = 37;
            this.cmbFacility.UseSelectable = true;
            this.cmbFacility.SelectedIndexChanged += new System.EventHandler(this.cmbFacility_SelectedIndexChanged);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.BackColor = System.Drawing.Color.Transparent;
            this.label10.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.Location = new System.Drawing.Point(8, 10);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(66, 16);
            this.label10.TabIndex = 30;
            this.label10.Text = "Templates";
            // 
            // lblFacility
            // 
            this.lblFacility.AutoSize = true;
            this.lblFacility.BackColor = System.Drawing.Color.Transparent;
            this.lblFacility.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFacility.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblFacility.Location = new System.Drawing.Point(5, 10);
            this.lblFacility.Name = "lblFacility";
            this.lblFacility.Size = new System.Drawing.Size(49, 16);
            this.lblFacility.TabIndex = 28;
            this.lblFacility.Text = "Facility";
            // 
            // textControl1
            // 
            this.textControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textControl1.Font = new System.Drawing.Font("Arial", 10F);
            this.textControl1.HideSelection = false;
            this.textControl1.IsSpellCheckingEnabled = true;
            this.textControl1.Location = new System.Drawing.Point(0, 96);
            this.textControl1.Name = "textControl1";
            this.textControl1.PageMargins.Bottom = 78.75D;
            this.textControl1.PageMargins.Left = 78.75D;
            this.textControl1.PageMargins.Right = 78.75D;
            this.textControl1.PageMargins.Top = 78.75D;
            this.textControl1.PageSize.Height = 1169.31D;
            this.textControl1.PageSize.Width = 826.81D;
            this.textControl1.Size = new System.Drawing.Size(996, 475);
            this.textControl1.SpellChecker = this.txSpellChecker1;
            this.textControl1.TabIndex = 2;
            this.textControl1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textControl1_KeyDown);
            this.textControl1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textControl1_KeyPress);
            this.textControl1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textControl1_KeyUp);
            this.textControl1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.textControl1_MouseDown);
            this.textControl1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.textControl1_MouseMove);
            this.textControl1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.textControl1_MouseUp);
            // 
            // txSpellChecker1
            // 
            this.txSpellChecker1.DetectableLanguageScopes = new System.Globalization.CultureInfo[] {
        new System.Globalization.CultureInfo("ar"),
        new System.Globalization.CultureInfo("de"),
        new System.Globalization.CultureInfo("en"),
        new System.Globalization.CultureInfo("es"),
        new System.Globalization.CultureInfo("fr"),
        new System.Globalization.CultureInfo("pt"),
        new System.Globalization.CultureInfo("ru")};
            // 
            // rulerBar1
            // 
            this.rulerBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rulerBar1.BackColor = System.Drawing.SystemColors.Control;
            this.rulerBar1.Location = new System.Drawing.Point(-4, 71);
            this.rulerBar1.Name = "rulerBar1";
            this.rulerBar1.Size = new System.Drawing.Size(1000, 25);
            this.rulerBar1.TabIndex = 5;
            this.rulerBar1.Text = "rulerBar1";
            // 
            // buttonBar1
            // 
            this.buttonBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBar1.BackColor = System.Drawing.SystemColors.Control;
            this.buttonBar1.Location = new System.Drawing.Point(3, 46);
            this.buttonBar1.Name = "buttonBar1";
            this.buttonBar1.Size = new System.Drawing.Size(849, 28);
            this.buttonBar1.TabIndex = 4;
            this.buttonBar1.Text = "buttonBar1";
            // 
            // pnlPlayer
            // 
            this.pnlPlayer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlPlayer.Controls.Add(this.trackBar1);
            this.pnlPlayer.Controls.Add(this.lblPlayerTimer);
            this.pnlPlayer.Controls.Add(this.btnPlay);
            this.pnlPlayer.Controls.Add(this.btnStop);
            this.pnlPlayer.Controls.Add(this.btnForward);
            this.pnlPlayer.Controls.Add(this.btnRewind);
            this.pnlPlayer.Location = new System.Drawing.Point(18, 574);
            this.pnlPlayer.Name = "pnlPlayer";
            this.pnlPlayer.Size = new System.Drawing.Size(249, 119);
            this.pnlPlayer.TabIndex = 92;
            this.pnlPlayer.Visible = false;
            // 
            // trackBar1
            // 
            this.trackBar1.Location = new System.Drawing.Point(5, 43);
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(123, 45);
            this.trackBar1.TabIndex = 92;
            this.trackBar1.Scroll += new System.EventHandler(this.trackBar1_Scroll);
            // 
            // lblPlayerTimer
            // 
            this.lblPlayerTimer.Location = new System.Drawing.Point(155, 54);
            this.lblPlayerTimer.Name = "lblPlayerTimer";
            this.lblPlayerTimer.Size = new System.Drawing.Size(61, 19);
            this.lblPlayerTimer.TabIndex = 91;
            this.lblPlayerTimer.Text = "00:00:00";
            // 
            // btnPlay
            // 
            this.btnPlay.Location = new System.Drawing.Point(3, 9);
            this.btnPlay.Name = "btnPlay";
            this.btnPlay.Size = new System.Drawing.Size(55, 30);
            this.btnPlay.TabIndex = 87;
            this.btnPlay.Text = "Play";
            this.btnPlay.UseVisualStyleBackColor = true;
            this.btnPlay.Click += new System.EventHandler(this.btnPlay_Click);
            // 
            // btnStop
            // 
            this.btnStop.Location = new System.Drawing.Point(70, 9);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(55, 30);
            this.btnStop.TabIndex = 88;
            this.btnStop.Text = "Stop";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // btnForward
            // 
            this.btnForward.Location = new System.Drawing.Point(195, 9);
            this.btnForward.Name = "btnForward";
            this.btnForward.Size = new System.Drawing.Size(55, 30);
            this.btnForward.TabIndex = 90;
            this.btnForward.Text = ">>";
            this.btnForward.UseVisualStyleBackColor = true;
            this.btnForward.Click += new System.EventHandler(this.btnForward_Click);
            // 
            // btnRewind
            // 
            this.btnRewind.Location = new System.Drawing.Point(131, 9);
            this.btnRewind.Name = "btnRewind";
            this.btnRewind.Size = new System.Drawing.Size(55, 30);
            this.btnRewind.TabIndex = 89;
            this.btnRewind.Text = "<<";
            this.btnRewind.UseVisualStyleBackColor = true;
            this.btnRewind.Click += new System.EventHandler(this.btnRewind_Click);
            // 
            // tabDocuments
            // 
            this.tabDocuments.Controls.Add(this.wbDocs);
            this.tabDocuments.Location = new System.Drawing.Point(4, 28);
            this.tabDocuments.Name = "tabDocuments";
            this.tabDocuments.Size = new System.Drawing.Size(996, 693);
            this.tabDocuments.TabIndex = 2;
            this.tabDocuments.Text = "Documents";
            this.tabDocuments.UseVisualStyleBackColor = true;
            // 
            // wbDocs
            // 
            this.wbDocs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wbDocs.Location = new System.Drawing.Point(0, 0);
            this.wbDocs.MinimumSize = new System.Drawing.Size(20, 20);
            this.wbDocs.Name = "wbDocs";
            this.wbDocs.Size = new System.Drawing.Size(996, 693);
            this.wbDocs.TabIndex = 0;
            // 
            // tabPriorReports
            // 
            this.tabPriorReports.Controls.Add(this.wbPriors);
            this.tabPriorReports.Location = new System.Drawing.Point(4, 28);
            this.tabPriorReports.Name = "tabPriorReports";
            this.tabPriorReports.Size = new System.Drawing.Size(996, 693);
            this.tabPriorReports.TabIndex = 3;
            this.tabPriorReports.Text = "Prior Reports";
            this.tabPriorReports.UseVisualStyleBackColor = true;
            // 
            // wbPriors
            // 
            this.wbPriors.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wbPriors.Location = new System.Drawing.Point(0, 0);
            this.wbPriors.MinimumSize = new System.Drawing.Size(20, 20);
            this.wbPriors.Name = "wbPriors";
            this.wbPriors.Size = new System.Drawing.Size(996, 693);
            this.wbPriors.TabIndex = 1;
            // 
            // tabMonitorSettings
            // 
            this.tabMonitorSettings.Controls.Add(this.btnMonitor);
            this.tabMonitorSettings.Location = new System.Drawing.Point(4, 28);
            this.tabMonitorSettings.Name = "tabMonitorSettings";
            this.tabMonitorSettings.Size = new System.Drawing.Size(996, 693);
            this.tabMonitorSettings.TabIndex = 4;
            this.tabMonitorSettings.Text = "Monitor";
            this.tabMonitorSettings.UseVisualStyleBackColor = true;
            // 
            // btnMonitor
            // 
            this.btnMonitor.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnMonitor.BackColor = System.Drawing.SystemColors.MenuHighlight;
            this.btnMonitor.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnMonitor.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.btnMonitor.Location = new System.Drawing.Point(-4783, 340);
            this.btnMonitor.Name = "btnMonitor";
            this.btnMonitor.Size = new System.Drawing.Size(252, 66);
            this.btnMonitor.TabIndex = 8;
            this.btnMonitor.Text = "Monitor";
            this.btnMonitor.UseVisualStyleBackColor = false;
            this.btnMonitor.Visible = false;
            // 
            // tabOptions
            // 
            this.tabOptions.Controls.Add(this.userSettingsControl);
            this.tabOptions.Location = new System.Drawing.Point(4, 28);
            this.tabOptions.Name = "tabOptions";
            this.tabOptions.Padding = new System.Windows.Forms.Padding(3);
            this.tabOptions.Size = new System.Drawing.Size(996, 693);
            this.tabOptions.TabIndex = 6;
            this.tabOptions.Text = "Options";
            this.tabOptions.UseVisualStyleBackColor = true;
            // 
            // userSettingsControl
            // 
            this.userSettingsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.userSettingsControl.Location = new System.Drawing.Point(3, 3);
            this.userSettingsControl.Name = "userSettingsControl";
            this.userSettingsControl.Size = new System.Drawing.Size(990, 687);
            this.userSettingsControl.TabIndex = 0;
            this.userSettingsControl.Theme = null;
            this.userSettingsControl.Type = null;
            this.userSettingsControl.UserSettings = null;
            this.userSettingsControl.ButtonClick += new System.EventHandler<UserSettings.UserSettingsButtonClickEventArgs>(this.userSettingsControl_ButtonClick);
            this.userSettingsControl.Change += new System.EventHandler<UserSettings.UserSettingsChangeEventArgs>(this.userSettingsControl_Change);
            // 
            // mailMerge1
            // 
            this.mailMerge1.TextComponent = this.textControl1;
            this.mailMerge1.FieldMerged += new TXTextControl.DocumentServer.MailMerge.FieldMergedHandler(this.mailMerge1_fieldMerged);
            // 
            // shutdownTimer
            // 
            this.shutdownTimer.Enabled = true;
            this.shutdownTimer.Interval = 10800000;
            this.shutdownTimer.Tick += new System.EventHandler(this.shutdownTimer_Tick);
            // 
            // ExaTx
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1012, 733);
            this.Controls.Add(this.tabControl1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ExaTx";
            this.Text = "ExaTrans";
            this.TopMost = true;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ExaTx_FormClosed);
            this.Load += new System.EventHandler(this.ExaTx_Load);
            this.LocationChanged += new System.EventHandler(this.ExaTx_LocationChanged);
            this.tabPage5.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.tabControl2.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabTrans.ResumeLayout(false);
            this.tabTrans.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnAllCaps)).EndInit();
            this.pnlRecord.ResumeLayout(false);
            this.pnlRecord.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picRecord)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnTemplate)).EndInit();
            this.pnlTemplate.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picCancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picEdit)).EndInit();
            this.tcTM.ResumeLayout(false);
            this.tabPage7.ResumeLayout(false);
            this.tabPage7.PerformLayout();
            this.tpTMUpdate.ResumeLayout(false);
            this.tpTMUpdate.PerformLayout();
            this.tpTMDelete.ResumeLayout(false);
            this.tpTMDelete.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picboxFind)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picboxRedo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picboxUndo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPreviewReport)).EndInit();
            this.pnlPlayer.ResumeLayout(false);
            this.pnlPlayer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.wbDocs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.wbPriors)).EndInit();
            this.tabDocuments.ResumeLayout(false);
            this.tabPriorReports.ResumeLayout(false);
            this.tabMonitorSettings.ResumeLayout(false);
            this.tabOptions.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.Button btnAddAddendRad;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.Button btnAddendSaveRad;
        private System.Windows.Forms.Button btnAddendTransSave;
        private System.Windows.Forms.Button btnAddendSR;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.Button btnAddendApprove;
        private System.ComponentModel.BackgroundWorker DragonBW;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Label lblStudyDesc;
        private System.Windows.Forms.Label lblChCount;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label lblWordCount;
        private System.Windows.Forms.Button btnAddAddendTrans;
        private System.Windows.Forms.TabControl tabControl2;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.CheckBox chkEnableApprovals;
        private System.Windows.Forms.Button btnPrelimApprove;
        private System.Windows.Forms.Button btnSkip;
        private System.Windows.Forms.Button btnApproveNext;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnDoNotApprove;
        private System.Windows.Forms.Button btnApprove;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Button btnSkipTrans;
        private System.Windows.Forms.Button btnSubmitForReviewNext;
        private System.Windows.Forms.Button btnSubmitForReview;
        private System.Windows.Forms.Button btnTranSave;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.CheckBox cbAllTemplate;
        private MetroFramework.Components.MetroStyleExtender metroStyleExtender1;
        private Controls.ColoredTabControl tabControl1;
        private System.Windows.Forms.TabPage tabTrans;
        private System.Windows.Forms.PictureBox btnAllCaps;
        private System.Windows.Forms.Panel pnlRecord;
        private System.Windows.Forms.Label lblRecordStatus;
        private System.Windows.Forms.PictureBox picRecord;
        private System.Windows.Forms.PictureBox btnTemplate;
        private MetroFramework.Controls.MetroComboBox cmbFindings;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnPageDown;
        private System.Windows.Forms.Button btnPageUp;
        private MetroFramework.Controls.MetroComboBox cmbReportCount;
        private System.Windows.Forms.Label label1;
        private Common.CheckedComboBox ccb;
        private System.Windows.Forms.Label lblFlag;
        private System.Windows.Forms.Label lblDgnMicStatus;
        private System.Windows.Forms.Panel pnlTemplate;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox picCancel;
        private System.Windows.Forms.PictureBox picEdit;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TabControl tcTM;
        private System.Windows.Forms.TabPage tabPage7;
        private System.Windows.Forms.Label lblRequiredModalityNew;
        private System.Windows.Forms.Label lblRequiredNameNew;
        private System.Windows.Forms.Label lblModalityNew;
        private System.Windows.Forms.Label lblKeywordNew;
        private System.Windows.Forms.Label lblNameNew;
        private System.Windows.Forms.CheckedListBox chkModalityAddList;
        private System.Windows.Forms.TextBox txtMacroKeyword;
        private System.Windows.Forms.Button btnTemplateSave;
        private System.Windows.Forms.TextBox txtTemplateName;
        private System.Windows.Forms.TabPage tpTMUpdate;
        private System.Windows.Forms.Label lblRequiredModalityUpdate;
        private System.Windows.Forms.Label lblRequiredNameUpdate;
        private System.Windows.Forms.CheckedListBox chkModalityUpdateList;
        private System.Windows.Forms.Label lblModalityUpdate;
        private System.Windows.Forms.TextBox txtMacroKeywordUpdate;
        private System.Windows.Forms.Label lblKeywordUpdate;
        private System.Windows.Forms.Label lblNameUpdate;
        private System.Windows.Forms.Button btnTMUpdate;
        private System.Windows.Forms.ComboBox ddTMUpdate;
        private System.Windows.Forms.TabPage tpTMDelete;
        private System.Windows.Forms.Label lblRequiredModalityDelete;
        private System.Windows.Forms.Label lblRequiredNameDelete;
        private System.Windows.Forms.Label lblModalityDelete;
        private System.Windows.Forms.Label lblKeywordDelete;
        private System.Windows.Forms.Label lblDeleteNew;
        private System.Windows.Forms.TextBox txtMacroKeywordDelete;
        private System.Windows.Forms.CheckedListBox chkModalityDeleteList;
        private System.Windows.Forms.Button btnTMDelete;
        private System.Windows.Forms.ComboBox ddTMDelete;
        private System.Windows.Forms.PictureBox picboxFind;
        private System.Windows.Forms.PictureBox picboxRedo;
        private System.Windows.Forms.PictureBox picboxUndo;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox btnPreviewReport;
        private MetroFramework.Controls.MetroComboBox cmbTemplate;
        private MetroFramework.Controls.MetroComboBox cmbFacility;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label lblFacility;
        private TXTextControl.TextControl textControl1;
        private TXTextControl.Proofing.TXSpellChecker txSpellChecker1;
        private TXTextControl.RulerBar rulerBar1;
        private TXTextControl.ButtonBar buttonBar1;
        private System.Windows.Forms.Panel pnlPlayer;
        private System.Windows.Forms.TrackBar trackBar1;
        private System.Windows.Forms.Label lblPlayerTimer;
        private System.Windows.Forms.Button btnPlay;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.Button btnForward;
        private System.Windows.Forms.Button btnRewind;
        private System.Windows.Forms.TabPage tabDocuments;
        private Microsoft.Web.WebView2.WinForms.WebView2 wbDocs;
        private System.Windows.Forms.TabPage tabPriorReports;
        private Microsoft.Web.WebView2.WinForms.WebView2 wbPriors;
        private System.Windows.Forms.TabPage tabMonitorSettings;
        private System.Windows.Forms.Button btnMonitor;
        private System.Windows.Forms.TabPage tabOptions;
        private UserSettingsControl userSettingsControl;
        private TXTextControl.DocumentServer.MailMerge mailMerge1;
        private System.Windows.Forms.Timer shutdownTimer;
    }
}
