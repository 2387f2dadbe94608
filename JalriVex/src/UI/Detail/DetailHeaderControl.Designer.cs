namespace JalriVex.UI.Detail
{
    partial class DetailHeaderControl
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
            this.labelCaptionFolder = new System.Windows.Forms.Label();
            this.labelCaptionChamber = new System.Windows.Forms.Label();
            this.labelCaptionSpecie = new System.Windows.Forms.Label();
            this.labelCaptionDimension = new System.Windows.Forms.Label();
            this.labelCaptionStart = new System.Windows.Forms.Label();
            this.labelCaptionEnd = new System.Windows.Forms.Label();
            this.labelCaptionDuration = new System.Windows.Forms.Label();
            this.labelFolder = new System.Windows.Forms.Label();
            this.labelChamber = new System.Windows.Forms.Label();
            this.labelSpecie = new System.Windows.Forms.Label();
            this.labelDimension = new System.Windows.Forms.Label();
            this.labelStart = new System.Windows.Forms.Label();
            this.labelEnd = new System.Windows.Forms.Label();
            this.labelDuration = new System.Windows.Forms.Label();
            this.labelCaptionVolume = new System.Windows.Forms.Label();
            this.labelCaptionCategory = new System.Windows.Forms.Label();
            this.labelCaptionNote = new System.Windows.Forms.Label();
            this.textBoxVolume = new JalriVex.UI.Nastaveni.TextBoxNumeric();
            this.comboBoxCategory = new System.Windows.Forms.ComboBox();
            this.checkBoxExclude = new System.Windows.Forms.CheckBox();
            this.textBoxNote = new System.Windows.Forms.TextBox();
            this.buttonSave = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.tableLayoutPanel1.Controls.Add(this.labelCaptionFolder, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelFolder, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelCaptionChamber, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelChamber, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelCaptionSpecie, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.labelSpecie, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.labelCaptionDimension, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.labelDimension, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.labelCaptionStart, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.labelStart, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.labelCaptionEnd, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.labelEnd, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.labelCaptionDuration, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.labelDuration, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.labelCaptionVolume, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelCaptionCategory, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelCaptionNote, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.textBoxVolume, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.comboBoxCategory, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxExclude, 3, 2);
            this.tableLayoutPanel1.Controls.Add(this.textBoxNote, 3, 3);
            this.tableLayoutPanel1.SetRowSpan(this.textBoxNote, 3);
            this.tableLayoutPanel1.Controls.Add(this.buttonSave, 3, 6);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 7;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(843, 184);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // labelCaptionFolder
            // 
            this.labelCaptionFolder.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelCaptionFolder.AutoSize = true;
            this.labelCaptionFolder.Name = "labelCaptionFolder";
            this.labelCaptionFolder.Text = "Složka";
            // 
            // labelFolder
            // 
            this.labelFolder.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelFolder.AutoSize = true;
            this.labelFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelFolder.Name = "labelFolder";
            // 
            // labelCaptionChamber
            // 
            this.labelCaptionChamber.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelCaptionChamber.AutoSize = true;
            this.labelCaptionChamber.Name = "labelCaptionChamber";
            this.labelCaptionChamber.Text = "Komora";
            // 
            // labelChamber
            // 
            this.labelChamber.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelChamber.AutoSize = true;
            this.labelChamber.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelChamber.Name = "labelChamber";
            // 
            // labelCaptionSpecie
            // 
            this.labelCaptionSpecie.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelCaptionSpecie.AutoSize = true;
            this.labelCaptionSpecie.Name = "labelCaptionSpecie";
            this.labelCaptionSpecie.Text = "Dřevina";
            // 
            // labelSpecie
            // 
            this.labelSpecie.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelSpecie.AutoSize = true;
            this.labelSpecie.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelSpecie.Name = "labelSpecie";
            // 
            // labelCaptionDimension
            // 
            this.labelCaptionDimension.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelCaptionDimension.AutoSize = true;
            this.labelCaptionDimension.Name = "labelCaptionDimension";
            this.labelCaptionDimension.Text = "Tloušťka";
            // 
            // labelDimension
            // 
            this.labelDimension.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelDimension.AutoSize = true;
            this.labelDimension.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelDimension.Name = "labelDimension";
            // 
            // labelCaptionStart
            // 
            this.labelCaptionStart.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelCaptionStart.AutoSize = true;
            this.labelCaptionStart.Name = "labelCaptionStart";
            this.labelCaptionStart.Text = "Začátek";
            // 
            // labelStart
            // 
            this.labelStart.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelStart.AutoSize = true;
            this.labelStart.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelStart.Name = "labelStart";
            // 
            // labelCaptionEnd
            // 
            this.labelCaptionEnd.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelCaptionEnd.AutoSize = true;
            this.labelCaptionEnd.Name = "labelCaptionEnd";
            this.labelCaptionEnd.Text = "Konec";
            // 
            // labelEnd
            // 
            this.labelEnd.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelEnd.AutoSize = true;
            this.labelEnd.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelEnd.Name = "labelEnd";
            // 
            // labelCaptionDuration
            // 
            this.labelCaptionDuration.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelCaptionDuration.AutoSize = true;
            this.labelCaptionDuration.Name = "labelCaptionDuration";
            this.labelCaptionDuration.Text = "Doba trvání [h]";
            // 
            // labelDuration
            // 
            this.labelDuration.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelDuration.AutoSize = true;
            this.labelDuration.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelDuration.Name = "labelDuration";
            // 
            // labelCaptionVolume
            // 
            this.labelCaptionVolume.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelCaptionVolume.AutoSize = true;
            this.labelCaptionVolume.Name = "labelCaptionVolume";
            this.labelCaptionVolume.Text = "Objem [m³]";
            // 
            // labelCaptionCategory
            // 
            this.labelCaptionCategory.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelCaptionCategory.AutoSize = true;
            this.labelCaptionCategory.Name = "labelCaptionCategory";
            this.labelCaptionCategory.Text = "Kategorie";
            // 
            // labelCaptionNote
            // 
            this.labelCaptionNote.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelCaptionNote.AutoSize = true;
            this.labelCaptionNote.Name = "labelCaptionNote";
            this.labelCaptionNote.Text = "Poznámka";
            // 
            // textBoxVolume
            // 
            this.textBoxVolume.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.textBoxVolume.MinValue = 0D;
            this.textBoxVolume.Name = "textBoxVolume";
            this.textBoxVolume.Size = new System.Drawing.Size(100, 20);
            this.textBoxVolume.TabIndex = 1;
            // 
            // comboBoxCategory
            // 
            this.comboBoxCategory.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.comboBoxCategory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCategory.Name = "comboBoxCategory";
            this.comboBoxCategory.Size = new System.Drawing.Size(100, 21);
            this.comboBoxCategory.TabIndex = 2;
            // 
            // checkBoxExclude
            // 
            this.checkBoxExclude.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxExclude.AutoSize = true;
            this.checkBoxExclude.Name = "checkBoxExclude";
            this.checkBoxExclude.TabIndex = 3;
            this.checkBoxExclude.Text = "Vyloučit ze souhrnu";
            // 
            // textBoxNote
            // 
            this.textBoxNote.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxNote.MaxLength = 2000;
            this.textBoxNote.Multiline = true;
            this.textBoxNote.Name = "textBoxNote";
            this.textBoxNote.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxNote.TabIndex = 4;
            // 
            // buttonSave
            // 
            this.buttonSave.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.buttonSave.Enabled = false;
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(100, 23);
            this.buttonSave.TabIndex = 5;
            this.buttonSave.Text = "Uložit";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // DetailHeaderControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "DetailHeaderControl";
            this.Size = new System.Drawing.Size(843, 184);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label labelCaptionFolder;
        private System.Windows.Forms.Label labelCaptionChamber;
        private System.Windows.Forms.Label labelCaptionSpecie;
        private System.Windows.Forms.Label labelCaptionDimension;
        private System.Windows.Forms.Label labelCaptionStart;
        private System.Windows.Forms.Label labelCaptionEnd;
        private System.Windows.Forms.Label labelCaptionDuration;
        private System.Windows.Forms.Label labelFolder;
        private System.Windows.Forms.Label labelChamber;
        private System.Windows.Forms.Label labelSpecie;
        private System.Windows.Forms.Label labelDimension;
        private System.Windows.Forms.Label labelStart;
        private System.Windows.Forms.Label labelEnd;
        private System.Windows.Forms.Label labelDuration;
        private System.Windows.Forms.Label labelCaptionVolume;
        private System.Windows.Forms.Label labelCaptionCategory;
        private System.Windows.Forms.Label labelCaptionNote;
        private JalriVex.UI.Nastaveni.TextBoxNumeric textBoxVolume;
        private System.Windows.Forms.ComboBox comboBoxCategory;
        private System.Windows.Forms.CheckBox checkBoxExclude;
        private System.Windows.Forms.TextBox textBoxNote;
        private System.Windows.Forms.Button buttonSave;
    }
}
