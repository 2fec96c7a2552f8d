namespace TypeMock.Productivity.Intellifake.View
{
    partial class ToolTipForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.isolatorPicture = new System.Windows.Forms.PictureBox();
            this.textPanel = new System.Windows.Forms.Panel();
            this.label_ShortcutKey = new System.Windows.Forms.Label();
            this.label_ShortcutPrefix = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.isolatorPicture)).BeginInit();
            this.textPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // isolatorPicture
            // 
            this.isolatorPicture.Dock = System.Windows.Forms.DockStyle.Left;
            this.isolatorPicture.Location = new System.Drawing.Point(0, 0);
            this.isolatorPicture.Margin = new System.Windows.Forms.Padding(2);
            this.isolatorPicture.Name = "isolatorPicture";
            this.isolatorPicture.Size = new System.Drawing.Size(22, 24);
            this.isolatorPicture.TabIndex = 3;
            this.isolatorPicture.TabStop = false;
            this.isolatorPicture.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnTooltipClicked);
            // 
            // textPanel
            // 
            this.textPanel.Controls.Add(this.label_ShortcutKey);
            this.textPanel.Controls.Add(this.label_ShortcutPrefix);
            this.textPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textPanel.Location = new System.Drawing.Point(22, 0);
            this.textPanel.Margin = new System.Windows.Forms.Padding(2);
            this.textPanel.Name = "textPanel";
            this.textPanel.Size = new System.Drawing.Size(176, 24);
            this.textPanel.TabIndex = 4;
            this.textPanel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnTooltipClicked);
            // 
            // label_ShortcutKey
            // 
            this.label_ShortcutKey.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label_ShortcutKey.AutoSize = true;
            this.label_ShortcutKey.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.label_ShortcutKey.Location = new System.Drawing.Point(137, 5);
            this.label_ShortcutKey.Name = "label_ShortcutKey";
            this.label_ShortcutKey.Size = new System.Drawing.Size(33, 13);
            this.label_ShortcutKey.TabIndex = 1;
            this.label_ShortcutKey.Text = "Alt +/";
            this.label_ShortcutKey.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label_ShortcutKey.Click += new System.EventHandler(this.label_ShortcutKey_Click);
            this.label_ShortcutKey.SizeChanged += new System.EventHandler(this.label_ShortcutKey_SizeChanged);
            // 
            // label_ShortcutPrefix
            // 
            this.label_ShortcutPrefix.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_ShortcutPrefix.AutoSize = true;
            this.label_ShortcutPrefix.Location = new System.Drawing.Point(-2, 5);
            this.label_ShortcutPrefix.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.label_ShortcutPrefix.Name = "label_ShortcutPrefix";
            this.label_ShortcutPrefix.Size = new System.Drawing.Size(99, 13);
            this.label_ShortcutPrefix.TabIndex = 0;
            this.label_ShortcutPrefix.Text = "Generate Argument";
            this.label_ShortcutPrefix.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label_ShortcutPrefix.Click += new System.EventHandler(this.label_ShortcutPrefix_Click);
            // 
            // ToolTipForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(198, 24);
            this.ControlBox = false;
            this.Controls.Add(this.textPanel);
            this.Controls.Add(this.isolatorPicture);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ToolTipForm";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.isolatorPicture)).EndInit();
            this.textPanel.ResumeLayout(false);
            this.textPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox isolatorPicture;
        private System.Windows.Forms.Panel textPanel;
        private System.Windows.Forms.Label label_ShortcutPrefix;
        private System.Windows.Forms.Label label_ShortcutKey;
    }
}
