/*
 * Edits the list of halls kept in the shared configuration as one semicolon-separated text. The
 * constructor joins the current halls into the text box, and Save rebuilds the list from that
 * text, persists the configuration and closes the form.
 */
using System;
using System.Windows.Forms;
using CYBEREL.WMS.Common;
using CYBEREL.WMS.Database;
using CYBEREL.WMS.Database.Client;

namespace VykryvaniFaktur
{   
    /// <summary>
    /// Zobrazení a uložení nastavení formuláře
    /// </summary>
    public partial class FormSettings : Form
    {
        #region Constructors

        /// <summary>
        /// Konstruktor nastavení
        /// </summary>
        public FormSettings()
        {
            InitializeComponent();

            statusLabel.Text = "Přihlášen: " + UserObject.Instance.UserName;

            foreach (string hall in ConfigInfo.GetInstance().Halls)
            {
                // Each hall gets a trailing ';', so halls 01 and 02 show as "01;02;".
                TextBoxHalls.Text += hall + ';';
            }
        }

        #endregion Constructors

        #region Events

        private void backBtn_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            Save();
        }

        private void FormSettings_Load(object sender, EventArgs e)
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

            TextBoxHalls.Focus();
        }

        private void Save()
        {
            // The list is cleared first, so halls removed from the text disappear instead of being
            // merged with the old ones.
            ConfigInfo.GetInstance().Halls.Clear();
            string[] halls = TextBoxHalls.Text.Split(';');
            foreach (string hall in halls)
            {
                // Empty pieces are skipped: "01;02;" splits into "01", "02" and "", and only the
                // first two are added; spaces are not trimmed, so " 02" is kept as typed.
                if (!String.IsNullOrEmpty(hall))
                {
                    ConfigInfo.GetInstance().Halls.Add(hall);
                }
            }
            ConfigInfo.Save();
            Close();
        }

        private void FormSettings_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so Enter saves and closes from any control.
            if (e.KeyCode == Keys.Enter)
            {
                Save();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }
        #endregion Events
    }
}
