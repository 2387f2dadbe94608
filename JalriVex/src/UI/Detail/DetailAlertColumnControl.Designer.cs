namespace JalriVex.UI.Detail
{
    partial class DetailAlertColumnControl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.browseTableAlert = new JalriVex.UI.Browse.BrowseTableAlert();
            ((System.ComponentModel.ISupportInitialize)(this.browseTableAlert)).BeginInit();
            this.SuspendLayout();
            // 
            // browseTableAlert
            // 
            this.browseTableAlert.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browseTableAlert.Location = new System.Drawing.Point(0, 0);
            this.browseTableAlert.Name = "browseTableAlert";
            this.browseTableAlert.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.browseTableAlert.Size = new System.Drawing.Size(250, 233);
            this.browseTableAlert.TabIndex = 0;
            // 
            // DetailAlertColumnControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.browseTableAlert);
            this.Name = "DetailAlertColumnControl";
            this.Size = new System.Drawing.Size(250, 233);
            ((System.ComponentModel.ISupportInitialize)(this.browseTableAlert)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private JalriVex.UI.Browse.BrowseTableAlert browseTableAlert;
    }
}
