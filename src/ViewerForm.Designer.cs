namespace Calravo.CrystalViewer
{
    public partial class ViewerForm 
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewerForm));
            this.crystalReportViewer1 = new CrystalDecisions.Windows.Forms.CrystalReportViewer();
            this.chkUseOldViewer = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // crystalReportViewer1
            // 
            this.crystalReportViewer1.ActiveViewIndex = -1;
            this.crystalReportViewer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.crystalReportViewer1.Cursor = System.Windows.Forms.Cursors.Default;
            this.crystalReportViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.crystalReportViewer1.Location = new System.Drawing.Point(0, 0);
            this.crystalReportViewer1.Name = "crystalReportViewer1";
            this.crystalReportViewer1.Size = new System.Drawing.Size(1199, 650);
            this.crystalReportViewer1.TabIndex = 0;
            // 
            // chkUseOldViewer
            // 
            this.chkUseOldViewer.AutoSize = true;
            this.chkUseOldViewer.BackColor = System.Drawing.Color.Transparent;
            this.chkUseOldViewer.Location = new System.Drawing.Point(473, 7);
            this.chkUseOldViewer.Name = "chkUseOldViewer";
            this.chkUseOldViewer.Size = new System.Drawing.Size(96, 17);
            this.chkUseOldViewer.TabIndex = 1;
            this.chkUseOldViewer.Text = "Use old viewer";
            this.chkUseOldViewer.UseVisualStyleBackColor = false;
            this.chkUseOldViewer.CheckedChanged += new System.EventHandler(this.chkUseOldViewer_CheckedChanged);
            // 
            // ViewerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1199, 650);
            this.Controls.Add(this.chkUseOldViewer);
            this.Controls.Add(this.crystalReportViewer1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ViewerForm";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.ViewerForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private CrystalDecisions.Windows.Forms.CrystalReportViewer crystalReportViewer1;
        private System.Windows.Forms.CheckBox chkUseOldViewer;
    }
}
