namespace JalriVex.UI.Detail
{
    partial class DetailProcessControl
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
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.browseTableRecipe1 = new JalriVex.UI.Browse.BrowseTableRecipe();
            this.browseTableRecipe2 = new JalriVex.UI.Browse.BrowseTableRecipe();
            this.browseTableRecipe3 = new JalriVex.UI.Browse.BrowseTableRecipe();
            this.browseTableRecipe4 = new JalriVex.UI.Browse.BrowseTableRecipe();
            this.browseTableRecipe5 = new JalriVex.UI.Browse.BrowseTableRecipe();
            this.browseTableFaze = new JalriVex.UI.Browse.BrowseTableFaze();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.browseTableRecipe1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.browseTableRecipe2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.browseTableRecipe3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.browseTableRecipe4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.browseTableRecipe5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.browseTableFaze)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 5;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel1.Controls.Add(this.browseTableRecipe1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.browseTableRecipe2, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.browseTableRecipe3, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.browseTableRecipe4, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.browseTableRecipe5, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.browseTableFaze, 0, 1);
            this.tableLayoutPanel1.SetColumnSpan(this.browseTableFaze, 5);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 55F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 45F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1130, 353);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // browseTableRecipe1
            // 
            this.browseTableRecipe1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browseTableRecipe1.Name = "browseTableRecipe1";
            this.browseTableRecipe1.TabIndex = 0;
            // 
            // browseTableRecipe2
            // 
            this.browseTableRecipe2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browseTableRecipe2.Name = "browseTableRecipe2";
            this.browseTableRecipe2.TabIndex = 1;
            // 
            // browseTableRecipe3
            // 
            this.browseTableRecipe3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browseTableRecipe3.Name = "browseTableRecipe3";
            this.browseTableRecipe3.TabIndex = 2;
            // 
            // browseTableRecipe4
            // 
            this.browseTableRecipe4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browseTableRecipe4.Name = "browseTableRecipe4";
            this.browseTableRecipe4.TabIndex = 3;
            // 
            // browseTableRecipe5
            // 
            this.browseTableRecipe5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browseTableRecipe5.Name = "browseTableRecipe5";
            this.browseTableRecipe5.TabIndex = 4;
            // 
            // browseTableFaze
            // 
            this.browseTableFaze.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browseTableFaze.Name = "browseTableFaze";
            this.browseTableFaze.TabIndex = 5;
            // 
            // DetailProcessControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "DetailProcessControl";
            this.Size = new System.Drawing.Size(1130, 353);
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.browseTableRecipe1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.browseTableRecipe2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.browseTableRecipe3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.browseTableRecipe4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.browseTableRecipe5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.browseTableFaze)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private JalriVex.UI.Browse.BrowseTableRecipe browseTableRecipe1;
        private JalriVex.UI.Browse.BrowseTableRecipe browseTableRecipe2;
        private JalriVex.UI.Browse.BrowseTableRecipe browseTableRecipe3;
        private JalriVex.UI.Browse.BrowseTableRecipe browseTableRecipe4;
        private JalriVex.UI.Browse.BrowseTableRecipe browseTableRecipe5;
        private JalriVex.UI.Browse.BrowseTableFaze browseTableFaze;
    }
}
