/*
 * Modal dialog that asks for a quantity between 1 and a caller-given maximum using a spinner. The
 * constructor fixes the range and preselects the maximum. Enter or OK copies the spinner value
 * into Amount and closes, while Escape or Zpět sets Cancel and closes. The caller reads Cancel and
 * Amount after ShowDialog returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CYBEREL.WMS.Common;

namespace VykryvaniFaktur
{
    /// <summary>
    /// Zadání množství načítané položky
    /// </summary>
    public class FormLoadAmount : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label statusLabel;
        private Button closeBtn;
        private Label headerLabel;
        private Panel panel1;
        private Label label1;
        private NumericUpDown numericUpDownAmount;
        private Button buttonOK;

        /// <summary>
        /// Zadané množství, 1 až max
        /// </summary>
        public decimal Amount { get; private set; }

        /// <summary>
        /// Zadání bylo zrušeno tlačítkem "Zpět" nebo klávesou Escape
        /// </summary>
        public bool Cancel { get; private set; }

        public FormLoadAmount(int max)
        {
            InitializeComponent();
            statusLabel.Text = "Přihlášen: " + UserObject.Instance.UserName;

            // Minimum and Maximum are set before Value because NumericUpDown rejects a Value
            // outside its current range; for example, max 5 gives the range 1..5 with 5 shown.
            numericUpDownAmount.Minimum = 1;
            numericUpDownAmount.Maximum = max;
            numericUpDownAmount.Value = max;
            // Amount starts at max, so after a cancel it still holds max; callers must check
            // Cancel first.
            Amount = max;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// KeyPreview, set near the end, routes Enter and Escape to KeyboardKeyDown before the
        /// focused spinner handles them.
        /// </summary>
        private void InitializeComponent()
        {
            this.statusLabel = new Label();
            this.closeBtn = new Button();
            this.headerLabel = new Label();
            this.panel1 = new Panel();
            this.label1 = new Label();
            this.numericUpDownAmount = new NumericUpDown();
            this.buttonOK = new Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusLabel
            // 
            this.statusLabel.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            this.statusLabel.BackColor = Color.Black;
            this.statusLabel.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            this.statusLabel.ForeColor = Color.White;
            this.statusLabel.Location = new Point(0, 267);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new Size(320, 28);
            this.statusLabel.TextAlign = ContentAlignment.TopCenter;
            // 
            // closeBtn
            // 
            this.closeBtn.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.closeBtn.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            this.closeBtn.Location = new Point(3, 225);
            this.closeBtn.Name = "closeBtn";
            this.closeBtn.Size = new Size(89, 39);
            this.closeBtn.TabIndex = 13;
            this.closeBtn.Text = "Zpět";
            this.closeBtn.Click += new EventHandler(this.closeBtn_Click);
            // 
            // headerLabel
            // 
            this.headerLabel.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.headerLabel.BackColor = Color.Black;
            this.headerLabel.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            this.headerLabel.ForeColor = Color.White;
            this.headerLabel.Location = new Point(0, 0);
            this.headerLabel.Name = "headerLabel";
            this.headerLabel.Size = new Size(320, 28);
            this.headerLabel.Text = "Zadejte množství";
            this.headerLabel.TextAlign = ContentAlignment.TopCenter;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.panel1.Controls.Add(this.numericUpDownAmount);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new Point(3, 31);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(312, 45);
            // 
            // label1
            // 
            this.label1.Font = new Font("Tahoma", 15F, FontStyle.Bold);
            this.label1.Location = new Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(113, 29);
            this.label1.Text = "Množství";
            // 
            // numericUpDownAmount
            // 
            this.numericUpDownAmount.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.numericUpDownAmount.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            this.numericUpDownAmount.Location = new Point(131, 7);
            this.numericUpDownAmount.Name = "numericUpDownAmount";
            this.numericUpDownAmount.Size = new Size(166, 31);
            this.numericUpDownAmount.TabIndex = 0;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonOK.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            this.buttonOK.Location = new Point(226, 225);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(89, 39);
            this.buttonOK.TabIndex = 12;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // FormLoadAmount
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
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "FormLoadAmount";
            this.Text = "Vykrývání faktur";
            this.Load += new EventHandler(this.FormLoadAmount_Load);
            this.KeyDown += new KeyEventHandler(this.KeyboardKeyDown);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void KeyboardKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                Confirm();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                Back();
            }
        }

        private void FormLoadAmount_Load(object sender, EventArgs e)
        {
            // Je formulář spuštěn na WinCE zařízení? Pokud ano, tak formulář roztáhne na celou plochu
            if (Environment.OSVersion.Platform.ToString() == DisplayEvSet.PLATFORM_WINCE)
            {
                this.Height = Screen.PrimaryScreen.Bounds.Height;
                this.Width = Screen.PrimaryScreen.Bounds.Width;
            }
            else
            {
                this.WindowState = FormWindowState.Maximized;
            }

            // Only on WinCE is the spinner handed to FormsHelpers.NumericUpDownSelectAll, and this
            // happens before it takes focus.
            if (Environment.OSVersion.Platform.ToString() == DisplayEvSet.PLATFORM_WINCE) FormsHelpers.NumericUpDownSelectAll(this.numericUpDownAmount);
            numericUpDownAmount.Focus();
        }

        private void Confirm()
        {
            Amount = numericUpDownAmount.Value;
            Close();
        }

        private void Back()
        {
            // Amount is left untouched here.
            Cancel = true;
            Close();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            Confirm();
        }

        private void closeBtn_Click(object sender, EventArgs e)
        {
            Back();
        }
    }
}
