namespace JalriVex.UI.Detail
{
    partial class DetailBilanceControl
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
            this.browseTableProcessValues = new JalriVex.UI.Browse.BrowseTableProcessValues();
            ((System.ComponentModel.ISupportInitialize)(this.browseTableProcessValues)).BeginInit();
            this.SuspendLayout();
            // 
            // browseTableProcessValues
            // 
            this.browseTableProcessValues.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browseTableProcessValues.Location = new System.Drawing.Point(0, 0);
            this.browseTableProcessValues.Name = "browseTableProcessValues";
            this.browseTableProcessValues.Size = new System.Drawing.Size(1136, 359);
            this.browseTableProcessValues.TabIndex = 0;
            // 
            // DetailBilanceControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.browseTableProcessValues);
            this.Name = "DetailBilanceControl";
            this.Size = new System.Drawing.Size(1136, 359);
            ((System.ComponentModel.ISupportInitialize)(this.browseTableProcessValues)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private JalriVex.UI.Browse.BrowseTableProcessValues browseTableProcessValues;
    }
}
