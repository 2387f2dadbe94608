using JalriVex.UI.Browse;

namespace JalriVex.UI.UserControls
{
    partial class DetailControl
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
            if (disposing && (components != null)) {
                components.Dispose();
            }
            // The results event is static: a disposed control leaves it.
            Analyse.FilteringFactory.NewResultsReady -= newResultsReady;
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPageSettings;
        private System.Windows.Forms.TabPage tabPageAlarms;
        private System.Windows.Forms.TabPage tabPageInterventions;
        private System.Windows.Forms.GroupBox groupBoxDetailMain;
        private BrowseTableIntervenc browseTableIntervenc;
        private System.Windows.Forms.TabPage tabPageGraph;
        private System.Windows.Forms.GroupBox groupBoxDetails;
        private System.Windows.Forms.ListBox listBoxDetails;
        private UI.UserControls.Graph.GraphControl graphControl1;
        private Detail.DetailProcessControl detailProcessControl1;
        private System.Windows.Forms.TabPage tabPageBilance;
        private Detail.DetailBilanceControl detailBilanceControl1;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageSettings = new System.Windows.Forms.TabPage();
            this.detailProcessControl1 = new UI.Detail.DetailProcessControl();
            this.tabPageAlarms = new System.Windows.Forms.TabPage();
            this.detailAlertControl1 = new UI.Detail.DetailAlertControl();
            this.tabPageInterventions = new System.Windows.Forms.TabPage();
            this.browseTableIntervenc = new UI.Browse.BrowseTableIntervenc();
            this.tabPageGraph = new System.Windows.Forms.TabPage();
            this.graphControl1 = new UI.UserControls.Graph.GraphControl();
            this.tabPageBilance = new System.Windows.Forms.TabPage();
            this.detailBilanceControl1 = new UI.Detail.DetailBilanceControl();
            this.groupBoxDetailMain = new System.Windows.Forms.GroupBox();
            this.detailHeaderControl1 = new UI.Detail.DetailHeaderControl();
            this.groupBoxDetails = new System.Windows.Forms.GroupBox();
            this.listBoxDetails = new System.Windows.Forms.ListBox();
            this.tabControl1.SuspendLayout();
            this.tabPageSettings.SuspendLayout();
            this.tabPageAlarms.SuspendLayout();
            this.tabPageInterventions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.browseTableIntervenc)).BeginInit();
            this.tabPageGraph.SuspendLayout();
            this.tabPageBilance.SuspendLayout();
            this.groupBoxDetailMain.SuspendLayout();
            this.groupBoxDetails.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPageSettings);
            this.tabControl1.Controls.Add(this.tabPageAlarms);
            this.tabControl1.Controls.Add(this.tabPageInterventions);
            this.tabControl1.Controls.Add(this.tabPageGraph);
            this.tabControl1.Controls.Add(this.tabPageBilance);
            this.tabControl1.Location = new System.Drawing.Point(3, 203);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(1144, 385);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPageSettings
            // 
            this.tabPageSettings.Controls.Add(this.detailProcessControl1);
            this.tabPageSettings.Location = new System.Drawing.Point(4, 22);
            this.tabPageSettings.Name = "tabPageSettings";
            this.tabPageSettings.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSettings.Size = new System.Drawing.Size(1136, 359);
            this.tabPageSettings.TabIndex = 0;
            this.tabPageSettings.Text = "Nastavení";
            this.tabPageSettings.UseVisualStyleBackColor = true;
            // 
            // detailProcessControl1
            // 
            this.detailProcessControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.detailProcessControl1.Location = new System.Drawing.Point(3, 3);
            this.detailProcessControl1.Name = "detailProcessControl1";
            this.detailProcessControl1.Size = new System.Drawing.Size(1130, 353);
            this.detailProcessControl1.TabIndex = 0;
            // 
            // tabPageAlarms
            // 
            this.tabPageAlarms.Controls.Add(this.detailAlertControl1);
            this.tabPageAlarms.Location = new System.Drawing.Point(4, 22);
            this.tabPageAlarms.Name = "tabPageAlarms";
            this.tabPageAlarms.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageAlarms.Size = new System.Drawing.Size(1136, 359);
            this.tabPageAlarms.TabIndex = 1;
            this.tabPageAlarms.Text = "Alarmy";
            this.tabPageAlarms.UseVisualStyleBackColor = true;
            // 
            // detailAlertControl1
            // 
            this.detailAlertControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.detailAlertControl1.Location = new System.Drawing.Point(3, 3);
            this.detailAlertControl1.Name = "detailAlertControl1";
            this.detailAlertControl1.Size = new System.Drawing.Size(1130, 353);
            this.detailAlertControl1.TabIndex = 0;
            // 
            // tabPageInterventions
            // 
            this.tabPageInterventions.Controls.Add(this.browseTableIntervenc);
            this.tabPageInterventions.Location = new System.Drawing.Point(4, 22);
            this.tabPageInterventions.Name = "tabPageInterventions";
            this.tabPageInterventions.Size = new System.Drawing.Size(1136, 359);
            this.tabPageInterventions.TabIndex = 2;
            this.tabPageInterventions.Text = "Intervence";
            this.tabPageInterventions.UseVisualStyleBackColor = true;
            // 
            // browseTableIntervenc
            // 
            this.browseTableIntervenc.ActionColumn = "";
            this.browseTableIntervenc.AllowUserToAddRows = false;
            this.browseTableIntervenc.AllowUserToDeleteRows = false;
            this.browseTableIntervenc.AllowUserToOrderColumns = true;
            this.browseTableIntervenc.AllowUserToResizeRows = false;
            this.browseTableIntervenc.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.browseTableIntervenc.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.ControlDark;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.browseTableIntervenc.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.browseTableIntervenc.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.ControlDarkDark;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.browseTableIntervenc.DefaultCellStyle = dataGridViewCellStyle2;
            this.browseTableIntervenc.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browseTableIntervenc.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.browseTableIntervenc.EnableHeadersVisualStyles = false;
            this.browseTableIntervenc.HideColumns = new string[] {
        "ROWID",
        "FOLDERID"};
            this.browseTableIntervenc.Location = new System.Drawing.Point(0, 0);
            this.browseTableIntervenc.MultiSelect = false;
            this.browseTableIntervenc.Name = "browseTableIntervenc";
            this.browseTableIntervenc.ReadOnly = true;
            this.browseTableIntervenc.RowHeadersVisible = false;
            this.browseTableIntervenc.Selectable = false;
            this.browseTableIntervenc.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.browseTableIntervenc.Size = new System.Drawing.Size(1136, 359);
            this.browseTableIntervenc.Sortable = false;
            this.browseTableIntervenc.TabIndex = 0;
            // 
            // tabPageGraph
            // 
            this.tabPageGraph.Controls.Add(this.graphControl1);
            this.tabPageGraph.Location = new System.Drawing.Point(4, 22);
            this.tabPageGraph.Name = "tabPageGraph";
            this.tabPageGraph.Size = new System.Drawing.Size(1136, 359);
            this.tabPageGraph.TabIndex = 4;
            this.tabPageGraph.Text = "Graf";
            this.tabPageGraph.UseVisualStyleBackColor = true;
            // 
            // graphControl1
            // 
            this.graphControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.graphControl1.Location = new System.Drawing.Point(0, 0);
            this.graphControl1.Name = "graphControl1";
            this.graphControl1.Size = new System.Drawing.Size(1136, 359);
            this.graphControl1.TabIndex = 0;
            this.graphControl1.Translations = null;
            // 
            // tabPageBilance
            // 
            this.tabPageBilance.Controls.Add(this.detailBilanceControl1);
            this.tabPageBilance.Location = new System.Drawing.Point(4, 22);
            this.tabPageBilance.Name = "tabPageBilance";
            this.tabPageBilance.Size = new System.Drawing.Size(1136, 359);
            this.tabPageBilance.TabIndex = 5;
            this.tabPageBilance.Text = "Energetická bilance";
            this.tabPageBilance.UseVisualStyleBackColor = true;
            // 
            // detailBilanceControl1
            // 
            this.detailBilanceControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.detailBilanceControl1.Location = new System.Drawing.Point(0, 0);
            this.detailBilanceControl1.Name = "detailBilanceControl1";
            this.detailBilanceControl1.Size = new System.Drawing.Size(1136, 359);
            this.detailBilanceControl1.TabIndex = 0;
            // 
            // groupBoxDetailMain
            // 
            this.groupBoxDetailMain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxDetailMain.Controls.Add(this.detailHeaderControl1);
            this.groupBoxDetailMain.Location = new System.Drawing.Point(294, 3);
            this.groupBoxDetailMain.Name = "groupBoxDetailMain";
            this.groupBoxDetailMain.Size = new System.Drawing.Size(849, 203);
            this.groupBoxDetailMain.TabIndex = 0;
            this.groupBoxDetailMain.TabStop = false;
            this.groupBoxDetailMain.Text = "Detail procesu";
            // 
            // detailHeaderControl1
            // 
            this.detailHeaderControl1.BackColor = System.Drawing.SystemColors.HighlightText;
            this.detailHeaderControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.detailHeaderControl1.Location = new System.Drawing.Point(3, 16);
            this.detailHeaderControl1.Name = "detailHeaderControl1";
            this.detailHeaderControl1.Size = new System.Drawing.Size(843, 184);
            this.detailHeaderControl1.TabIndex = 0;
            // 
            // groupBoxDetails
            // 
            this.groupBoxDetails.Controls.Add(this.listBoxDetails);
            this.groupBoxDetails.Location = new System.Drawing.Point(3, 3);
            this.groupBoxDetails.Name = "groupBoxDetails";
            this.groupBoxDetails.Size = new System.Drawing.Size(285, 194);
            this.groupBoxDetails.TabIndex = 1;
            this.groupBoxDetails.TabStop = false;
            this.groupBoxDetails.Text = "Seznam procesů";
            // 
            // listBoxDetails
            // 
            this.listBoxDetails.FormattingEnabled = true;
            this.listBoxDetails.Location = new System.Drawing.Point(3, 16);
            this.listBoxDetails.Name = "listBoxDetails";
            this.listBoxDetails.Size = new System.Drawing.Size(276, 186);
            this.listBoxDetails.TabIndex = 0;
            // 
            // DetailControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxDetails);
            this.Controls.Add(this.groupBoxDetailMain);
            this.Controls.Add(this.tabControl1);
            this.Name = "DetailControl";
            this.Size = new System.Drawing.Size(1150, 608);
            this.tabControl1.ResumeLayout(false);
            this.tabPageSettings.ResumeLayout(false);
            this.tabPageAlarms.ResumeLayout(false);
            this.tabPageInterventions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.browseTableIntervenc)).EndInit();
            this.tabPageGraph.ResumeLayout(false);
            this.tabPageBilance.ResumeLayout(false);
            this.groupBoxDetailMain.ResumeLayout(false);
            this.groupBoxDetails.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private UI.Detail.DetailAlertControl detailAlertControl1;

        #endregion
        private UI.Detail.DetailHeaderControl detailHeaderControl1;
    }
}
