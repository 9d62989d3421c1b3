/*
 * A form for checking a palette's weight, with weight tolerance configured in the Commands table.
 * The operator enters a palette code and a weight, and Enter or the OK buttons move focus from the
 * code field to the weight field and then start the check. LoadPalette looks up the palette and
 * computes its expected weight in SQL. It compares that weight with the entered one, then opens a
 * confirmation dialog on either the inspection route or the ramp route. Palettes whose State is
 * already set are rejected, and after a dialog closes both inputs are cleared for the next
 * palette.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CYBEREL.WMS.Database.Client;
using CYBEREL.WMS.Common;
using CYBEREL.WMS.Database;

namespace VykryvaniFaktur
{
    public class CheckPalettesForm : Form
    {
        /// <summary>
        /// Each code is handed to the confirmation dialog along with its route.
        /// </summary>
        private const string KONTROLA_CODE = "#KONTROLA";
        private const string RAMPA_CODE = "#RAMPA";
        /// <summary>
        /// A leading prefix is stripped before lookup, so a scanned "#123" and a typed "123" both
        /// query Number = "123".
        /// </summary>
        private const char PALETA_PREFIX = '#';
        private System.ComponentModel.IContainer components;
        private Label statusLabel;
        private Button closeBtn;
        private Label headerLabel;
        private Label label1;
        private Panel panel1;
        private Button buttonOKWeight;
        private Button buttonOKPaleta;
        private TextBox textBoxPaleta;
        private Label label3;
        private NumericUpDown numericUpDown1;
        /// <summary>
        /// Half-width of the accepted band: with 5 kg and an entered weight of 100, stock weights
        /// from 95 to 105 inclusive count as a match. The constructor overwrites this when the
        /// config row exists.
        /// </summary>
        private decimal _weightToleranceKG = 5;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            statusLabel = new Label();
            closeBtn = new Button();
            headerLabel = new Label();
            label1 = new Label();
            panel1 = new Panel();
            numericUpDown1 = new NumericUpDown();
            buttonOKPaleta = new Button();
            textBoxPaleta = new TextBox();
            label3 = new Label();
            buttonOKWeight = new Button();
            panel1.SuspendLayout();
            SuspendLayout();

            statusLabel.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
            | AnchorStyles.Right)));
            statusLabel.BackColor = Color.Black;
            statusLabel.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            statusLabel.ForeColor = Color.White;
            statusLabel.Location = new Point(0, 267);
            statusLabel.Name = "statusLabel";
            statusLabel.Size = new Size(320, 28);
            statusLabel.TextAlign = ContentAlignment.TopCenter;

            closeBtn.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left);
            closeBtn.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            closeBtn.Location = new Point(3, 225);
            closeBtn.Name = "closeBtn";
            closeBtn.Size = new Size(70, 39);
            closeBtn.TabIndex = 13;
            closeBtn.Text = "Zpět";
            closeBtn.Click += new EventHandler(closeBtn_Click);

            headerLabel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right));
            headerLabel.BackColor = Color.Black;
            headerLabel.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            headerLabel.ForeColor = Color.White;
            headerLabel.Location = new Point(0, 0);
            headerLabel.Name = "headerLabel";
            headerLabel.Size = new Size(320, 28);
            headerLabel.Text = "Kontrola palet";
            headerLabel.TextAlign = ContentAlignment.TopCenter;

            label1.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            label1.Location = new Point(3, 36);
            label1.Name = "label1";
            label1.Size = new Size(139, 28);
            label1.Text = "Hmotnost [kg]";

            panel1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            panel1.Controls.Add(numericUpDown1);
            panel1.Controls.Add(buttonOKPaleta);
            panel1.Controls.Add(textBoxPaleta);
            panel1.Controls.Add(label3);
            panel1.Controls.Add(buttonOKWeight);
            panel1.Controls.Add(label1);
            panel1.Location = new Point(3, 31);
            panel1.Name = "panel1";
            panel1.Size = new Size(312, 65);

            numericUpDown1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            numericUpDown1.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            numericUpDown1.Location = new Point(130, 33);
            numericUpDown1.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            numericUpDown1.Name = "numericUpDown1";
            numericUpDown1.Size = new Size(132, 27);
            numericUpDown1.TabIndex = 16;

            buttonOKPaleta.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            buttonOKPaleta.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            buttonOKPaleta.Location = new Point(262, 3);
            buttonOKPaleta.Name = "buttonOKPaleta";
            buttonOKPaleta.Size = new Size(45, 27);
            buttonOKPaleta.TabIndex = 12;
            buttonOKPaleta.Text = "OK";
            buttonOKPaleta.Click += new EventHandler(buttonOKPaleta_Click);

            textBoxPaleta.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            textBoxPaleta.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            textBoxPaleta.Location = new Point(61, 3);
            textBoxPaleta.Name = "textBoxPaleta";
            textBoxPaleta.Size = new Size(201, 26);
            textBoxPaleta.TabIndex = 11;

            label3.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            label3.Location = new Point(3, 6);
            label3.Name = "label3";
            label3.Size = new Size(77, 28);
            label3.Text = "Paleta";

            buttonOKWeight.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            buttonOKWeight.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            buttonOKWeight.Location = new Point(262, 33);
            buttonOKWeight.Name = "buttonOKWeight";
            buttonOKWeight.Size = new Size(45, 27);
            buttonOKWeight.TabIndex = 2;
            buttonOKWeight.Text = "OK";
            buttonOKWeight.Click += new EventHandler(buttonOKWeight_Click);

            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoScroll = true;
            BackColor = SystemColors.AppWorkspace;
            ClientSize = new Size(318, 295);
            Controls.Add(statusLabel);
            Controls.Add(closeBtn);
            Controls.Add(headerLabel);
            Controls.Add(panel1);
            Font = new Font("Arial", 15F, FontStyle.Regular);
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Name = "CheckPalettesForm";
            Text = "Vykrývání faktur";
            Load += new EventHandler(CheckPalettesForm_Load);
            KeyDown += new KeyEventHandler(KeyboardKeyDown);
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }

        public CheckPalettesForm()
        {
            this.InitializeComponent();
            statusLabel.Text = "Přihlášen: " + UserObject.Instance.UserName;

            // This runs during construction and outside any try, so a failing query or a
            // non-numeric Value makes decimal.Parse throw out of the constructor.
            DataTable tbl = DatabaseClient.ExecuteQuery("SELECT Value FROM CYBEREL_WMS.dbo.Commands WHERE Code = 'PALETTE_WEIGHT_TOL'").Tables[0];
            if (tbl != null && tbl.Rows.Count > 0)
            {
                _weightToleranceKG = decimal.Parse(tbl.Rows[0]["Value"].ToString());
            }
        }

        /// <summary>
        /// KeyPreview is set, so the form sees Enter and Escape before the focused control handles
        /// them.
        /// </summary>
        private void KeyboardKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                if (this.textBoxPaleta.Focused)
                {
                    // The platform is detected by comparing the enum's name with "WinCE"; on other
                    // platforms only the focus moves.
                    if (Environment.OSVersion.Platform.ToString() == "WinCE") FormsHelpers.NumericUpDownSelectAll(this.numericUpDown1);
                    this.numericUpDown1.Focus();
                }
                else if (this.numericUpDown1.Focused)
                {
                    LoadPalette();
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                this.Close();
            }
        }

        private void CheckPalettesForm_Load(object sender, EventArgs e)
        {
            // On WinCE the form is sized to the whole primary screen; elsewhere it is simply
            // maximized.
            if (Environment.OSVersion.Platform.ToString() == "WinCE")
            {
                this.Height = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
                this.Width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            }
            else
            {
                this.WindowState = FormWindowState.Maximized;
            }
            this.textBoxPaleta.Focus();
        }

        /// <summary>
        /// Shows an error box and refocuses the palette field for an empty code, an unknown palette
        /// or an already checked one. Exceptions from the query or conversions are caught and shown
        /// as messages.
        /// </summary>
        private void LoadPalette()
        {
            try
            {
                if (!string.IsNullOrEmpty(textBoxPaleta.Text))
                {                    
                    // StockWeight is the palette type weight plus the sum of movement amount times
                    // item weight, with nulls read as 0. For example, a 20 kg type with movements
                    // 10 × 1.5 and 4 × 5 gives 20 + 15 + 20 = 55.
                    DataTable tbl = DatabaseClient.ExecuteQuery("SELECT *, ISNULL(PaletteTypes.Weight, 0) + ISNULL((SELECT SUM(ISNULL(Movements.Amount, 0) * ISNULL(StockExtend.Weight, 0)) \r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                                                        FROM CYBEREL_WMS.dbo.Movements \r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                                                        INNER JOIN CYBEREL_WMS.dbo.StockExtend ON StockExtend.RefPhSkz = Movements.RefPhSkz\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                                                        WHERE Movements.RefPalette = Palettes.ID), 0) as StockWeight\r\n                                                                    FROM CYBEREL_WMS.dbo.Palettes \r\n                                                                    LEFT JOIN CYBEREL_WMS.dbo.PaletteTypes ON PaletteTypes.ID = Palettes.RefType \r\n                                                                    WHERE Number = @Number",
                                                                    new SQLParameter("@Number", textBoxPaleta.Text.Length > 0 && textBoxPaleta.Text[0] == PALETA_PREFIX ? textBoxPaleta.Text.Substring(1) : textBoxPaleta.Text)).Tables[0];

                    if (tbl != null && tbl.Rows.Count > 0)
                    {
                        // A null State marks a palette not yet checked; any stored value blocks a
                        // second check.
                        if (tbl.Rows[0]["State"] == DBNull.Value)
                        {
                            // With stock 55, entered 48 and tolerance 5, 55 > 53 takes the
                            // mismatch route; entered 52 gives the band 47..57, which takes the
                            // match route.
                            if (Convert.ToDecimal(tbl.Rows[0]["StockWeight"]) > (this.numericUpDown1.Value + _weightToleranceKG) || Convert.ToDecimal(tbl.Rows[0]["StockWeight"]) < (this.numericUpDown1.Value - _weightToleranceKG))
                            {
                                // The mismatch route asks for the inspection code and passes the
                                // ERROR state.
                                using (CheckPalettesBarcodeForm frm = new CheckPalettesBarcodeForm("KONTROLA!\r\nNačtěte kód pro potvrzení.", KONTROLA_CODE, SystemTypes.States.ERROR, "Nesedící váha!", this.numericUpDown1.Value, (int)tbl.Rows[0]["ID"]))
                                    frm.ShowDialog();
                            }
                            else
                            {
                                // The match route asks for the ramp code, passes the OK state
                                // and sends no error text.
                                using (CheckPalettesBarcodeForm frm = new CheckPalettesBarcodeForm("RAMPA!\r\nNačtěte kód pro potvrzení.", RAMPA_CODE, SystemTypes.States.OK, string.Empty, this.numericUpDown1.Value, (int)tbl.Rows[0]["ID"]))
                                    frm.ShowDialog();
                            }
                            // The reset happens after the modal dialog returns, whatever was
                            // scanned in it, so the form is ready for the next palette.
                            textBoxPaleta.Text = string.Empty;
                            this.numericUpDown1.Value = 0;
                            this.textBoxPaleta.Focus();
                        }
                        else
                        {
                            MessageBox.Show("Paleta už byla zkontrolována!", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            this.textBoxPaleta.Focus();
                            this.textBoxPaleta.SelectAll();
                        }
                    }
                    else
                    {
                        MessageBox.Show("Paleta nebyla nalezena ve WMS!", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        this.textBoxPaleta.Focus();
                        this.textBoxPaleta.SelectAll();
                    }

                }
                else
                {
                    MessageBox.Show("Zadejte kód palety!", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    this.textBoxPaleta.Focus();
                    this.textBoxPaleta.SelectAll();
                }
            }
            catch (Exception ex)
            {
                // On an exception the inputs keep their values and focus is not moved.
                MessageBox.Show(ex.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        private void closeBtn_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Does the same as pressing Enter in the palette field: it moves on to weight entry
        /// without querying anything.
        /// </summary>
        private void buttonOKPaleta_Click(object sender, EventArgs e)
        {
            if (Environment.OSVersion.Platform.ToString() == "WinCE") FormsHelpers.NumericUpDownSelectAll(this.numericUpDown1);
            this.numericUpDown1.Focus();
        }

        /// <summary>
        /// Does the same as pressing Enter in the weight field.
        /// </summary>
        private void buttonOKWeight_Click(object sender, EventArgs e)
        {
            LoadPalette();
        }
    }
}
