using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VykryvaniFaktur
{
    partial class FormSettings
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
            this.backBtn = new Button();
            this.TextBoxHalls = new TextBox();
            this.label2 = new Label();
            this.buttonSave = new Button();
            this.panel1 = new Panel();
            label1 = new Label();
            label3 = new Label();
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
            // backBtn
            // 
            this.backBtn.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
            this.backBtn.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            this.backBtn.Location = new Point(3, 225);
            this.backBtn.Name = "backBtn";
            this.backBtn.Size = new Size(89, 39);
            this.backBtn.TabIndex = 18;
            this.backBtn.Text = "Zpět";
            this.backBtn.Click += new System.EventHandler(this.backBtn_Click);
            // 
            // TextBoxHalls
            // 
            this.TextBoxHalls.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left
                        | AnchorStyles.Right));
            this.TextBoxHalls.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            this.TextBoxHalls.Location = new Point(131, 7);
            this.TextBoxHalls.Name = "TextBoxHalls";
            this.TextBoxHalls.Size = new Size(166, 31);
            this.TextBoxHalls.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left
                        | AnchorStyles.Right));
            this.label2.BackColor = Color.Black;
            this.label2.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            this.label2.ForeColor = Color.White;
            this.label2.Location = new Point(0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new Size(320, 28);
            this.label2.Text = "Nastavení";
            this.label2.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // buttonSave
            // 
            this.buttonSave.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
            this.buttonSave.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            this.buttonSave.Location = new Point(226, 225);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new Size(89, 39);
            this.buttonSave.TabIndex = 17;
            this.buttonSave.Text = "Uložit";
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left
                        | AnchorStyles.Right));
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.TextBoxHalls);
            this.panel1.Controls.Add(label1);
            this.panel1.Location = new Point(3, 31);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(312, 72);
            // 
            // label1
            // 
            label1.Font = new Font("Tahoma", 15F, FontStyle.Bold);
            label1.Location = new Point(12, 9);
            label1.Name = "label1";
            label1.Size = new Size(113, 29);
            label1.Text = "Haly";
            // 
            // label3
            // 
            label3.Font = new Font("Tahoma", 15F, FontStyle.Bold);
            label3.Location = new Point(12, 38);
            label3.Name = "label3";
            label3.Size = new Size(113, 29);
            label3.Text = "[oddělit ;]";
            // 
            // FormSettings
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = SystemColors.AppWorkspace;
            this.ClientSize = new Size(318, 295);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.backBtn);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "FormSettings";
            this.Text = "FormSettings";
            this.Load += new System.EventHandler(this.FormSettings_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormSettings_KeyDown);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private Label statusLabel;
        private Button backBtn;
        private Button buttonSave;
        private TextBox TextBoxHalls;
        private Label label2;
        private Panel panel1;
        private Label label3;
        private Label label1;
    }
}
