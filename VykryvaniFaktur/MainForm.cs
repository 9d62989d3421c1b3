/*
 * Start screen of the handheld app: the user logs in by typing a login and pressing Enter, then
 * scans a document code or opens the multi-document, pallet or settings screens. Login state lives
 * in the shared UserObject.Instance, and every action other than login first checks LoggedIn. Each
 * further screen runs as a modal dialog that is created and disposed here, so control returns to
 * this form when it closes.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CYBEREL.WMS.Common;

namespace VykryvaniFaktur
{
    /// <summary>
    /// Úvodní formulář: přihlášení, načtení dokladu a spuštění ostatních obrazovek
    /// </summary>
    public class MainForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label statusLabel;
        private Label headerLabel;
        private Panel panel1;
        private Label label1;
        private TextBox textBoxLogin;
        private Label label2;
        private TextBox textBoxDoc;
        private Button buttonMultiDoc;
        private Button buttonPalettes;
        private Button buttonSettings;
        private Button closeBtn;

        public MainForm()
        {
            InitializeComponent();
            // Shows whichever user UserObject.Instance already holds when the form is built.
            statusLabel.Text = "Přihlášen: " + UserObject.Instance.UserName;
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
        /// KeyPreview, set near the end, lets KeyboardKeyDown see Enter and Escape before the
        /// focused text box does.
        /// </summary>
        private void InitializeComponent()
        {
            this.statusLabel = new Label();
            this.headerLabel = new Label();
            this.panel1 = new Panel();
            this.label1 = new Label();
            this.textBoxLogin = new TextBox();
            this.label2 = new Label();
            this.textBoxDoc = new TextBox();
            this.buttonMultiDoc = new Button();
            this.buttonPalettes = new Button();
            this.buttonSettings = new Button();
            this.closeBtn = new Button();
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
            // headerLabel
            // 
            this.headerLabel.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.headerLabel.BackColor = Color.Black;
            this.headerLabel.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            this.headerLabel.ForeColor = Color.White;
            this.headerLabel.Location = new Point(0, 0);
            this.headerLabel.Name = "headerLabel";
            this.headerLabel.Size = new Size(320, 28);
            this.headerLabel.Text = "Vykrývání faktur";
            this.headerLabel.TextAlign = ContentAlignment.TopCenter;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.panel1.Controls.Add(this.textBoxDoc);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.textBoxLogin);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new Point(3, 31);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(312, 80);
            // 
            // label1
            // 
            this.label1.Font = new Font("Tahoma", 15F, FontStyle.Bold);
            this.label1.Location = new Point(3, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(90, 28);
            this.label1.Text = "Login";
            // 
            // textBoxLogin
            // 
            this.textBoxLogin.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.textBoxLogin.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            this.textBoxLogin.Location = new Point(96, 6);
            this.textBoxLogin.Name = "textBoxLogin";
            this.textBoxLogin.Size = new Size(211, 31);
            this.textBoxLogin.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.Font = new Font("Tahoma", 15F, FontStyle.Bold);
            this.label2.Location = new Point(3, 45);
            this.label2.Name = "label2";
            this.label2.Size = new Size(90, 28);
            this.label2.Text = "Doklad";
            // 
            // textBoxDoc
            // 
            this.textBoxDoc.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.textBoxDoc.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            this.textBoxDoc.Location = new Point(96, 42);
            this.textBoxDoc.Name = "textBoxDoc";
            this.textBoxDoc.Size = new Size(211, 31);
            this.textBoxDoc.TabIndex = 1;
            // 
            // buttonMultiDoc
            // 
            this.buttonMultiDoc.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            this.buttonMultiDoc.Location = new Point(3, 117);
            this.buttonMultiDoc.Name = "buttonMultiDoc";
            this.buttonMultiDoc.Size = new Size(150, 39);
            this.buttonMultiDoc.TabIndex = 2;
            this.buttonMultiDoc.Text = "Více dokladů";
            this.buttonMultiDoc.Click += new EventHandler(this.buttonMultiDoc_Click);
            // 
            // buttonPalettes
            // 
            this.buttonPalettes.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            this.buttonPalettes.Location = new Point(165, 117);
            this.buttonPalettes.Name = "buttonPalettes";
            this.buttonPalettes.Size = new Size(150, 39);
            this.buttonPalettes.TabIndex = 3;
            this.buttonPalettes.Text = "Palety";
            this.buttonPalettes.Click += new EventHandler(this.buttonPalettes_Click);
            // 
            // buttonSettings
            // 
            this.buttonSettings.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            this.buttonSettings.Location = new Point(3, 162);
            this.buttonSettings.Name = "buttonSettings";
            this.buttonSettings.Size = new Size(150, 39);
            this.buttonSettings.TabIndex = 4;
            this.buttonSettings.Text = "Nastavení";
            this.buttonSettings.Click += new EventHandler(this.buttonSettings_Click);
            // 
            // closeBtn
            // 
            this.closeBtn.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.closeBtn.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            this.closeBtn.Location = new Point(3, 225);
            this.closeBtn.Name = "closeBtn";
            this.closeBtn.Size = new Size(89, 39);
            this.closeBtn.TabIndex = 13;
            this.closeBtn.Text = "Konec";
            this.closeBtn.Click += new EventHandler(this.closeBtn_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = SystemColors.AppWorkspace;
            this.ClientSize = new Size(318, 295);
            this.Controls.Add(this.buttonSettings);
            this.Controls.Add(this.buttonPalettes);
            this.Controls.Add(this.buttonMultiDoc);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.closeBtn);
            this.Controls.Add(this.headerLabel);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "MainForm";
            this.Text = "Vykrývání faktur";
            this.Load += new EventHandler(this.MainForm_Load);
            this.KeyDown += new KeyEventHandler(this.KeyboardKeyDown);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Enter acts on the focused box: the login box logs in, the document box opens the document.
        /// </summary>
        private void KeyboardKeyDown(object sender, KeyEventArgs e)
        {
            // When neither text box has focus, for example when a button has it, Enter does
            // nothing here.
            if (e.KeyCode == Keys.Enter)
            {
                if (this.textBoxLogin.Focused)
                {
                    Login();
                }
                else if (this.textBoxDoc.Focused)
                {
                    LoadDoc();
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                this.Close();
            }
        }

        private void MainForm_Load(object sender, EventArgs e)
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

            textBoxLogin.Focus();
        }

        private void Login()
        {
            try
            {
                // Passes the typed login together with the application's product version.
                UserObject.Instance.Login(textBoxLogin.Text, Application.ProductVersion);
                statusLabel.Text = "Přihlášen: " + UserObject.Instance.UserName;
                textBoxDoc.Focus();
            }
            catch (Exception ex)
            {
                // The status line is refreshed on failure too, so it shows whoever UserObject
                // holds after the failed attempt.
                statusLabel.Text = "Přihlášen: " + UserObject.Instance.UserName;
                MessageBox.Show(ex.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                textBoxLogin.Focus();
                textBoxLogin.SelectAll();
            }
        }

        /// <summary>
        /// Nobody is logged in while the user ID is -1.
        /// </summary>
        private bool LoggedIn()
        {
            if (UserObject.Instance.ID == -1)
            {
                MessageBox.Show("Přihlaste se!", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                textBoxLogin.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Opens the document scanned as number_store, its type found as MultiDocForm finds it.
        /// </summary>
        private void LoadDoc()
        {
            if (!LoggedIn())
                return;

            try
            {
                // Example: "12345_2" splits into document "12345" and store 2, while "12345" alone
                // or "1_2_3" has the wrong part count and "12345_x" fails the parse; all three
                // show the load error.
                string[] codeParts = textBoxDoc.Text.Split('_');
                int sklad;
                PackCountForm.DocType docType;
                // The && order means MultiDocForm.loadDoc runs only for a well-formed code; it
                // also supplies docType for InvoiceItemsForm, and zero returned rows counts as a
                // failed load.
                if (codeParts.Length == 2 && int.TryParse(codeParts[1], out sklad)
                    && MultiDocForm.loadDoc(codeParts[0], codeParts[1], out docType).Rows.Count > 0)
                {
                    using (InvoiceItemsForm frm = new InvoiceItemsForm(codeParts[0], sklad, docType))
                    {
                        frm.ShowDialog();
                    }
                    // The box is cleared only after the items dialog closes, ready for the next
                    // scan.
                    textBoxDoc.Text = string.Empty;
                    textBoxDoc.Focus();
                }
                else
                {
                    MessageBox.Show("Doklad se nepodařilo načíst!", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    textBoxDoc.Focus();
                    textBoxDoc.SelectAll();
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the lookup or from the items form land here and leave the box
                // text as it was.
                MessageBox.Show(ex.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Takes a factory rather than a form so nothing is built before the login check, and
        /// constructor errors are caught by the same try.
        /// </summary>
        private void ShowScreen(Func<Form> create)
        {
            if (!LoggedIn())
                return;

            try
            {
                // The using block disposes the screen once its modal dialog returns.
                using (Form frm = create())
                {
                    frm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        private void buttonMultiDoc_Click(object sender, EventArgs e)
        {
            ShowScreen(() => new MultiDocForm());
        }

        private void buttonPalettes_Click(object sender, EventArgs e)
        {
            ShowScreen(() => new CheckPalettesForm());
        }

        private void buttonSettings_Click(object sender, EventArgs e)
        {
            ShowScreen(() => new FormSettings());
        }

        private void closeBtn_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
