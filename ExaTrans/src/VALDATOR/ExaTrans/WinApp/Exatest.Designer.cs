namespace VALDATOR.ExaTrans.WinApp
{
    partial class ExaTest
    {
        private System.ComponentModel.IContainer components = null;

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
            this.SuspendLayout();
            // 
            // ExaTest
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Name = "ExaTest";
            this.Text = "ExaTest";
            this.Load += new System.EventHandler(this.ExaTest_Load);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.ExaTest_Layout);
            this.ResumeLayout(false);
        }
    }
}
