using System.Windows.Forms;

namespace VALDATOR.ExaTrans.WinApp
{
    partial class Substitutions
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.DataGridView dgvSubstitutions;
        private RadioButton rdbOrganization;
        private RadioButton rdbAccount;
        private Label lblLevel;
        private TextBox txtReplacement;
        private Label lblReplacement;
        private TextBox txtOriginal;
        private Label lblOriginal;
        private Button btnClear;
        private Button btnSave;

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
            this.dgvSubstitutions = new System.Windows.Forms.DataGridView();
            this.rdbOrganization = new System.Windows.Forms.RadioButton();
            this.rdbAccount = new System.Windows.Forms.RadioButton();
            this.lblLevel = new System.Windows.Forms.Label();
            this.txtReplacement = new System.Windows.Forms.TextBox();
            this.lblReplacement = new System.Windows.Forms.Label();
            this.txtOriginal = new System.Windows.Forms.TextBox();
            this.lblOriginal = new System.Windows.Forms.Label();
            this.btnClear = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSubstitutions)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvSubstitutions
            // 
            this.dgvSubstitutions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvSubstitutions.Location = new System.Drawing.Point(25, 63);
            this.dgvSubstitutions.Name = "dgvSubstitutions";
            this.dgvSubstitutions.Size = new System.Drawing.Size(504, 284);
            this.dgvSubstitutions.TabIndex = 19;
            this.dgvSubstitutions.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvSubstitutions_CellContentClick);
            this.dgvSubstitutions.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvSubstitutions_CellFormatting);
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
            // txtReplacement
            // 
            this.txtReplacement.Location = new System.Drawing.Point(638, 133);
            this.txtReplacement.MaxLength = 60;
            this.txtReplacement.Name = "txtReplacement";
            this.txtReplacement.Size = new System.Drawing.Size(238, 20);
            this.txtReplacement.TabIndex = 26;
            // 
            // lblReplacement
            // 
            this.lblReplacement.AutoSize = true;
            this.lblReplacement.Location = new System.Drawing.Point(551, 136);
            this.lblReplacement.Name = "lblReplacement";
            this.lblReplacement.Size = new System.Drawing.Size(70, 13);
            this.lblReplacement.TabIndex = 25;
            this.lblReplacement.Text = "Replacement";
            // 
            // txtOriginal
            // 
            this.txtOriginal.Location = new System.Drawing.Point(638, 95);
            this.txtOriginal.MaxLength = 60;
            this.txtOriginal.Name = "txtOriginal";
            this.txtOriginal.Size = new System.Drawing.Size(238, 20);
            this.txtOriginal.TabIndex = 24;
            // 
            // lblOriginal
            // 
            this.lblOriginal.AutoSize = true;
            this.lblOriginal.Location = new System.Drawing.Point(579, 98);
            this.lblOriginal.Name = "lblOriginal";
            this.lblOriginal.Size = new System.Drawing.Size(42, 13);
            this.lblOriginal.TabIndex = 23;
            this.lblOriginal.Text = "Original";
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
            // Substitutions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(974, 382);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.txtReplacement);
            this.Controls.Add(this.lblReplacement);
            this.Controls.Add(this.txtOriginal);
            this.Controls.Add(this.lblOriginal);
            this.Controls.Add(this.rdbOrganization);
            this.Controls.Add(this.rdbAccount);
            this.Controls.Add(this.lblLevel);
            this.Controls.Add(this.dgvSubstitutions);
            this.Name = "Substitutions";
            this.Text = "Substitutions";
            ((System.ComponentModel.ISupportInitialize)(this.dgvSubstitutions)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
