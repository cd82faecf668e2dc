namespace MelreRel.Revit.BuildingEnergy.Normatives
{
    internal partial class FormGroundFloorParameters
    {
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.Panel buttomnPanel;
        internal System.Windows.Forms.TableLayoutPanel contentTablePanel;
        internal System.Windows.Forms.Button buttonOK;
        internal System.Windows.Forms.Button buttonCancel;

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.buttomnPanel = new System.Windows.Forms.Panel();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.contentTablePanel = new System.Windows.Forms.TableLayoutPanel();
            this.buttomnPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttomnPanel
            // 
            this.buttomnPanel.Controls.Add(this.buttonOK);
            this.buttomnPanel.Controls.Add(this.buttonCancel);
            this.buttomnPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttomnPanel.Location = new System.Drawing.Point(0, 12);
            this.buttomnPanel.Name = "buttomnPanel";
            this.buttomnPanel.Size = new System.Drawing.Size(277, 40);
            this.buttomnPanel.TabIndex = 1;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(106, 10);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.Location = new System.Drawing.Point(187, 10);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 0;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // contentTablePanel
            // 
            this.contentTablePanel.AutoSize = true;
            this.contentTablePanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.contentTablePanel.ColumnCount = 3;
            this.contentTablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.contentTablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.contentTablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.contentTablePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contentTablePanel.Location = new System.Drawing.Point(0, 0);
            this.contentTablePanel.Name = "contentTablePanel";
            this.contentTablePanel.RowCount = 1;
            this.contentTablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.contentTablePanel.Size = new System.Drawing.Size(277, 12);
            this.contentTablePanel.TabIndex = 2;
            // 
            // FormGroundFloorParameters
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(277, 52);
            this.Controls.Add(this.contentTablePanel);
            this.Controls.Add(this.buttomnPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormGroundFloorParameters";
            this.ShowIcon = false;
            this.Text = "FormGroundFloorParameters";
            this.Load += new System.EventHandler(this.FormProjectParameters_Load);
            this.buttomnPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
