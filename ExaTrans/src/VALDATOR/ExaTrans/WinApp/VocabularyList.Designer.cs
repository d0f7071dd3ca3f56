using System.Windows.Forms;

namespace VALDATOR.ExaTrans.WinApp
{
    partial class VocabularyList
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.DataGridView dgvVocabulary;
        private RadioButton rdbOrganization;
        private RadioButton rdbAccount;
        private Label lblLevel;
        private TextBox txtSoundsLike;
        private Label lblSoundsLike;
        private TextBox txtWritten;
        private Label lblWritten;
        private Button btnClear;
        private Button btnSave;
        private Button btnExport;
        private Button btnImport;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.dgvVocabulary = new System.Windows.Forms.DataGridView();
            this.rdbOrganization = new System.Windows.Forms.RadioButton();
            this.rdbAccount = new System.Windows.Forms.RadioButton();
            this.lblLevel = new System.Windows.Forms.Label();
            this.txtSoundsLike = new System.Windows.Forms.TextBox();
            this.lblSoundsLike = new System.Windows.Forms.Label();
            this.txtWritten = new System.Windows.Forms.TextBox();
            this.lblWritten = new System.Windows.Forms.Label();
            this.btnClear = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnImport = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvVocabulary)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvVocabulary
            // 
            this.dgvVocabulary.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvVocabulary.Location = new System.Drawing.Point(25, 63);
            this.dgvVocabulary.Name = "dgvVocabulary";
            this.dgvVocabulary.Size = new System.Drawing.Size(504, 284);
            this.dgvVocabulary.TabIndex = 19;
            this.dgvVocabulary.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvVocabulary_CellContentClick);
            this.dgvVocabulary.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvVocabulary_CellFormatting);
            // 
            // rdbOrganization
            // 
            this.rdbOrganization.AutoSize = true;
            this.rdbOrganization.Location = new System.Drawing.Point(162, 26);
            this.rdbOrganization.Name = "rdbOrganization";
            this.rdbOrganization.Size = new System.Drawing.Size(84, 17);
            this.rdbOrganization.TabIndex = 22;
            this.rdbOrganization.Text = "Organization";
            this.rdbOrganization.UseVisualStyleBackColor = true;
            this.rdbOrganization.Click += new System.EventHandler(this.rdbOrganization_Click);
            // 
            // rdbAccount
            // 
            this.rdbAccount.AutoSize = true;
            this.rdbAccount.Checked = true;
            this.rdbAccount.Location = new System.Drawing.Point(81, 26);
            this.rdbAccount.Name = "rdbAccount";
            this.rdbAccount.Size = new System.Drawing.Size(65, 17);
            this.rdbAccount.TabIndex = 21;
            this.rdbAccount.TabStop = true;
            this.rdbAccount.Text = "Account";
            this.rdbAccount.UseVisualStyleBackColor = true;
            this.rdbAccount.Click += new System.EventHandler(this.rdbAccount_Click);
            // 
            // lblLevel
            // 
            this.lblLevel.AutoSize = true;
            this.lblLevel.Location = new System.Drawing.Point(22, 28);
            this.lblLevel.Name = "lblLevel";
            this.lblLevel.Size = new System.Drawing.Size(33, 13);
            this.lblLevel.TabIndex = 20;
            this.lblLevel.Text = "Level";
            // 
            // txtSoundsLike
            // 
            this.txtSoundsLike.Location = new System.Drawing.Point(638, 133);
            this.txtSoundsLike.MaxLength = 60;
            this.txtSoundsLike.Name = "txtSoundsLike";
            this.txtSoundsLike.Size = new System.Drawing.Size(238, 20);
            this.txtSoundsLike.TabIndex = 26;
            // 
            // lblSoundsLike
            // 
            this.lblSoundsLike.AutoSize = true;
            this.lblSoundsLike.Location = new System.Drawing.Point(555, 136);
            this.lblSoundsLike.Name = "lblSoundsLike";
            this.lblSoundsLike.Size = new System.Drawing.Size(66, 13);
            this.lblSoundsLike.TabIndex = 25;
            this.lblSoundsLike.Text = "Sounds Like";
            // 
            // txtWritten
            // 
            this.txtWritten.Location = new System.Drawing.Point(638, 95);
            this.txtWritten.MaxLength = 60;
            this.txtWritten.Name = "txtWritten";
            this.txtWritten.Size = new System.Drawing.Size(238, 20);
            this.txtWritten.TabIndex = 24;
            // 
            // lblWritten
            // 
            this.lblWritten.AutoSize = true;
            this.lblWritten.Location = new System.Drawing.Point(580, 98);
            this.lblWritten.Name = "lblWritten";
            this.lblWritten.Size = new System.Drawing.Size(41, 13);
            this.lblWritten.TabIndex = 23;
            this.lblWritten.Text = "Written";
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(719, 205);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(75, 23);
            this.btnClear.TabIndex = 28;
            this.btnClear.Text = "Clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(638, 205);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 27;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnExport
            // 
            this.btnExport.Location = new System.Drawing.Point(454, 23);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(75, 23);
            this.btnExport.TabIndex = 30;
            this.btnExport.Text = "Export";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnImport
            // 
            this.btnImport.Location = new System.Drawing.Point(373, 23);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(75, 23);
            this.btnImport.TabIndex = 29;
            this.btnImport.Text = "Import";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // VocabularyList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(974, 382);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.txtSoundsLike);
            this.Controls.Add(this.lblSoundsLike);
            this.Controls.Add(this.txtWritten);
            this.Controls.Add(this.lblWritten);
            this.Controls.Add(this.rdbOrganization);
            this.Controls.Add(this.rdbAccount);
            this.Controls.Add(this.lblLevel);
            this.Controls.Add(this.dgvVocabulary);
            this.Name = "VocabularyList";
            this.Text = "Vocabulary";
            ((System.ComponentModel.ISupportInitialize)(this.dgvVocabulary)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
