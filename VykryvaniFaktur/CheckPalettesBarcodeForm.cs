/*
 * Confirms a palette check by having the user scan or type a code that must equal the one passed
 * in; only then is the palette's database row updated. The constructor stores the expected code
 * along with the state, state text, weight and palette ID to write, and shows the caller's text.
 * Enter in the code box and the OK button both run LoadCode, which either writes the row and
 * closes the form or reports an error and stays open for another try. Escape or the back button
 * close the form without writing anything.
 */
using System;
using System.Windows.Forms;
using CYBEREL.WMS.Common;
using static CYBEREL.WMS.Common.SystemTypes;
using CYBEREL.WMS.Database;
using CYBEREL.WMS.Database.Client;

namespace VykryvaniFaktur
{
    /// <summary>
    /// Kontrola obsahu palety
    /// </summary>
    public partial class CheckPalettesBarcodeForm : Form
    {
        /// <summary>
        /// Expected code and the values written to the palette row on a match; all are set once in
        /// the constructor and never changed afterwards.
        /// </summary>
        private string _code;
        private States _state;
        private string _stateTxt;
        private int _paletteID;
        private decimal _weight;

        public CheckPalettesBarcodeForm(string text, string code, States state, string stateTxt, decimal weight, int paletteID)
        {
            this.InitializeComponent();

            statusLabel.Text = "Přihlášen: " + UserObject.Instance.UserName;
            _code = code;
            _state = state;
            _stateTxt = stateTxt;

            _paletteID = paletteID;
            _weight = weight;

            labelText.Text = text;
        }

        #region Events

        /// <summary>
        /// Stisknutí klávesy
        /// </summary>
        private void KeyboardKeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so the form sees keys before its controls; Enter only triggers the
            // check while the code box has focus, so Enter anywhere else does nothing.
            if (e.KeyCode == Keys.Enter)
            {
                // Pokud je mám nahraný kód načteme položku
                if (textBoxCode.Focused)
                {
                    LoadCode();
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }

        /// <summary>
        /// Form načten
        /// </summary>   
        private void CheckPalettesBarcodeForm_Load(object sender, EventArgs e)
        {
            // Je formulář spuštěn na WinCE zařízení? Pokud ano, tak formulář roztáhne na celou plochu
            if (Environment.OSVersion.Platform.ToString() == "WinCE")
            {
                this.Height = Screen.PrimaryScreen.Bounds.Height;
                this.Width = Screen.PrimaryScreen.Bounds.Width;
            }
            else
            {
                this.WindowState = FormWindowState.Maximized;
            }

            textBoxCode.Focus();
        }

        /// <summary>
        /// Načtení kódu
        /// </summary>
        private void LoadCode()
        {
            try
            {
                // The comparison is exact and case-sensitive: "abc" does not match "ABC", and
                // leading or trailing spaces count as characters.
                if (!String.IsNullOrEmpty(textBoxCode.Text)) //Byl-li načten kód, zpracuje ho
                {
                    if (textBoxCode.Text == _code)
                    {
                        // Stamps the row with the server time from GETDATE(), the logged-in user's
                        // ID, the state as its integer value, the state text and the weight,
                        // choosing the row by palette ID.
                        string sqlCheck = @"UPDATE CYBEREL_WMS.dbo.Palettes SET DateLoaded = GETDATE(), UserLoaded = @User, State = @State, Error = @Error,
                                                                                          Weight = @Weight WHERE ID = @ID";

                        DatabaseClient.ExecuteNonQuery(sqlCheck,
                        new SQLParameter("@User", UserObject.Instance.ID),
                        new SQLParameter("@State", (int)_state),
                        new SQLParameter("@Error", _stateTxt),
                        new SQLParameter("@Weight", _weight),
                        new SQLParameter("@ID", _paletteID));

                        MessageBox.Show("Paleta byla zkontrolována.", "Info", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                        // Reached only when the update call returned without an exception.
                        this.Close();
                    }
                    else
                    {
                        MessageBox.Show("Chybný kód!", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        textBoxCode.Focus();
                        // Selecting the rejected text lets the next scan replace it instead of
                        // appending to it.
                        textBoxCode.SelectAll();
                    }
                }
                else //Nebyl-li načten kód, zobrazí chybu
                {
                    MessageBox.Show("Zadejte kód!", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    textBoxCode.Focus();
                    textBoxCode.SelectAll();
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the update, is only shown; the form stays open
                // so the user can retry.
                MessageBox.Show(ex.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Stisknutí tlačítka "Zpět"
        /// </summary>
        private void closeBtn_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            LoadCode();
        }

        #endregion Events
    }
}
