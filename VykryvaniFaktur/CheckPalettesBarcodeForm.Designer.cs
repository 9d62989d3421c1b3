using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VykryvaniFaktur
{
    partial class CheckPalettesBarcodeForm
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.statusLabel = new Label();
            this.closeBtn = new Button();
            this.headerLabel = new Label();
            this.panel1 = new Panel();
            this.labelText = new Label();
            this.textBoxCode = new TextBox();
            this.label3 = new Label();
            this.buttonOK = new Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusLabel
            // 
            this.statusLabel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)
                        | AnchorStyles.Right));
            this.statusLabel.BackColor = Color.Black;
            this.statusLabel.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            this.statusLabel.ForeColor = Color.White;
            this.statusLabel.Location = new Point(0, 267);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new Size(320, 28);
            this.statusLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // closeBtn
            // 
            this.closeBtn.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
            this.closeBtn.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            this.closeBtn.Location = new Point(3, 225);
            this.closeBtn.Name = "closeBtn";
            this.closeBtn.Size = new Size(70, 39);
            this.closeBtn.TabIndex = 13;
            this.closeBtn.Text = "Zpět";
            this.closeBtn.Click += new System.EventHandler(this.closeBtn_Click);
            // 
            // headerLabel
            // 
            this.headerLabel.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left
                        | AnchorStyles.Right));
            this.headerLabel.BackColor = Color.Black;
            this.headerLabel.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            this.headerLabel.ForeColor = Color.White;
            this.headerLabel.Location = new Point(0, 0);
            this.headerLabel.Name = "headerLabel";
            this.headerLabel.Size = new Size(320, 28);
            this.headerLabel.Text = "Kontrola palet";
            this.headerLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left
                        | AnchorStyles.Right));
            this.panel1.Controls.Add(this.labelText);
            this.panel1.Controls.Add(this.textBoxCode);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Location = new Point(3, 31);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(312, 188);
            // 
            // labelText
            // 
            this.labelText.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.labelText.Location = new Point(3, 45);
            this.labelText.Name = "labelText";
            this.labelText.Size = new Size(306, 133);
            this.labelText.Text = "label1";
            // 
            // textBoxCode
            // 
            this.textBoxCode.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left
                        | AnchorStyles.Right));
            this.textBoxCode.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            this.textBoxCode.Location = new Point(61, 3);
            this.textBoxCode.Name = "textBoxCode";
            this.textBoxCode.Size = new Size(248, 26);
            this.textBoxCode.TabIndex = 11;
            // 
            // label3
            // 
            this.label3.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.label3.Location = new Point(3, 6);
            this.label3.Name = "label3";
            this.label3.Size = new Size(77, 28);
            this.label3.Text = "Kód";
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
            this.buttonOK.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            this.buttonOK.Location = new Point(243, 225);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(70, 39);
            this.buttonOK.TabIndex = 16;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // CheckPalettesBarcodeForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = SystemColors.AppWorkspace;
            this.ClientSize = new Size(318, 295);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.closeBtn);
            this.Controls.Add(this.headerLabel);
            this.Controls.Add(this.panel1);
            this.Font = new Font("Arial", 15F, FontStyle.Regular);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "CheckPalettesBarcodeForm";
            this.Text = "Vykrývání faktur";
            this.Load += new System.EventHandler(this.CheckPalettesBarcodeForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyboardKeyDown);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private Label statusLabel;
        private Button closeBtn;
        private Label headerLabel;
        private Panel panel1;
        private TextBox textBoxCode;
        private Label label3;
        private Button buttonOK;
        private Label labelText;
    }
}
