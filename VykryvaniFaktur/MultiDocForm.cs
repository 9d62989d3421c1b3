/*
 * Collects a batch of scanned documents of types FV, SKPV or SKMP, then resolves a scanned cart
 * location and builds a transfer of their lines onto that cart. Enter in the code box calls
 * loadDoc(), which uses the static loadDoc lookup and appends the result to _docs and listBoxDocs
 * together. Enter in the cart box, or the Položky button, calls loadCart(), which validates the
 * batch and the location and then hands the location ID to loadItems. loadItems sums the
 * documents' lines per stock card and can subtract what the cart already holds. It then draws a
 * new transfer number, inserts the transfer records and opens MultiDocItemsForm, after which the
 * batch is cleared.
 */
using CYBEREL.WMS.Database.Client;
using CYBEREL.WMS.Database;
using CYBEREL.WMS.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace VykryvaniFaktur
{
    /// <summary>
    /// Full-screen, borderless form laid out for a 320-pixel-wide display, with all work driven
    /// from the keyboard handler and the two buttons.
    /// </summary>
    public class MultiDocForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox kodTextBox;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.Button backBtn;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button loadItemsBtn;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ListBox listBoxDocs;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TextBox textBoxCartLoc;
        private System.Windows.Forms.Label label3;

        /// <summary>
        /// Documents collected so far, in scan order, one entry per listBoxDocs item. An entry is
        /// unique by ID together with Type. The list is replaced with a new empty one after a
        /// transfer is created or when the cart already covers everything.
        /// </summary>
        private List<DocItem> _docs;

        /// <summary>
        /// Releases the designer container if one was created, then lets the base form release its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// KeyPreview is set to true here, so the form's KeyDown handler sees Enter and Escape
        /// before the focused text box does; the whole scan workflow depends on that. The TabIndex
        /// values put the document code box first and the cart box second.
        /// </summary>
        private void InitializeComponent()
        {
            this.kodTextBox = new System.Windows.Forms.TextBox();
            this.statusLabel = new System.Windows.Forms.Label();
            this.backBtn = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.loadItemsBtn = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.listBoxDocs = new System.Windows.Forms.ListBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.textBoxCartLoc = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // kodTextBox
            // 
            this.kodTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.kodTextBox.Font = new System.Drawing.Font("Tahoma", 15F, System.Drawing.FontStyle.Regular);
            this.kodTextBox.Location = new System.Drawing.Point(73, 7);
            this.kodTextBox.Name = "kodTextBox";
            this.kodTextBox.Size = new System.Drawing.Size(224, 31);
            this.kodTextBox.TabIndex = 0;
            // 
            // statusLabel
            // 
            this.statusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.statusLabel.BackColor = System.Drawing.Color.Black;
            this.statusLabel.Font = new System.Drawing.Font("Tahoma", 15F, System.Drawing.FontStyle.Regular);
            this.statusLabel.ForeColor = System.Drawing.Color.White;
            this.statusLabel.Location = new System.Drawing.Point(0, 267);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(320, 28);
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // backBtn
            // 
            this.backBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.backBtn.Font = new System.Drawing.Font("Tahoma", 15F, System.Drawing.FontStyle.Regular);
            this.backBtn.Location = new System.Drawing.Point(3, 225);
            this.backBtn.Name = "backBtn";
            this.backBtn.Size = new System.Drawing.Size(89, 39);
            this.backBtn.TabIndex = 13;
            this.backBtn.Text = "Zpět";
            this.backBtn.Click += new System.EventHandler(this.backBtn_Click);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.BackColor = System.Drawing.Color.Black;
            this.label2.Font = new System.Drawing.Font("Tahoma", 15F, System.Drawing.FontStyle.Regular);
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(320, 28);
            this.label2.Text = "Načtení dokladů";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 15F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 29);
            this.label1.Text = "Kód";
            // 
            // loadItemsBtn
            // 
            this.loadItemsBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.loadItemsBtn.Font = new System.Drawing.Font("Tahoma", 15F, System.Drawing.FontStyle.Regular);
            this.loadItemsBtn.Location = new System.Drawing.Point(226, 225);
            this.loadItemsBtn.Name = "loadItemsBtn";
            this.loadItemsBtn.Size = new System.Drawing.Size(89, 39);
            this.loadItemsBtn.TabIndex = 12;
            this.loadItemsBtn.Text = "Položky";
            this.loadItemsBtn.Click += new System.EventHandler(this.loadItemsBtn_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.listBoxDocs);
            this.panel1.Controls.Add(this.kodTextBox);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new System.Drawing.Point(3, 31);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(312, 142);
            // 
            // listBoxDocs
            // 
            this.listBoxDocs.Location = new System.Drawing.Point(12, 39);
            this.listBoxDocs.Name = "listBoxDocs";
            this.listBoxDocs.Size = new System.Drawing.Size(285, 98);
            this.listBoxDocs.TabIndex = 20;
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.Controls.Add(this.textBoxCartLoc);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Location = new System.Drawing.Point(3, 174);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(312, 45);
            // 
            // textBoxCartLoc
            // 
            this.textBoxCartLoc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxCartLoc.Font = new System.Drawing.Font("Tahoma", 15F, System.Drawing.FontStyle.Regular);
            this.textBoxCartLoc.Location = new System.Drawing.Point(85, 7);
            this.textBoxCartLoc.Name = "textBoxCartLoc";
            this.textBoxCartLoc.Size = new System.Drawing.Size(212, 31);
            this.textBoxCartLoc.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Tahoma", 15F, System.Drawing.FontStyle.Bold);
            this.label3.Location = new System.Drawing.Point(12, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(77, 29);
            this.label3.Text = "Vozík";
            // 
            // MultiDocForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.ClientSize = new System.Drawing.Size(318, 295);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.backBtn);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.loadItemsBtn);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "MultiDocForm";
            this.Text = "Vykrývání faktur";
            this.Load += new System.EventHandler(this.MultiDocForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyboardKeyDown);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// _docs is created before the controls so that no handler can run against a null list.
        /// UserObject.Instance must already hold the logged-in user when the form is constructed,
        /// because the status line reads its UserName here.
        /// </summary>
        public MultiDocForm()
        {
            _docs = new List<DocItem>();
            InitializeComponent();
            this.statusLabel.Text = "Přihlášen: " + UserObject.Instance.UserName;
        }

        #region KeyPress
        /// <summary>
        /// Because of KeyPreview this runs for every key pressed anywhere on the form. Keys other
        /// than Enter and Escape pass through untouched, and Enter does nothing while neither text
        /// box has focus, for example when the list box is focused.
        /// </summary>
        private void KeyboardKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Enter acts on whichever box has focus: the document box adds a document, the cart
            // box starts loading.
            if (e.KeyCode == Keys.Enter)
            {
                if (this.kodTextBox.Focused)
                {
                    loadDoc();
                }
                else if (this.textBoxCartLoc.Focused)
                {
                    loadCart();
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Escape closes the form whichever control has focus, and any documents collected
                // so far are discarded with it.
                back();
            }
        }
        #endregion

        /// <summary>
        /// Shared by the Escape key and the Zpět button, so both leave the form the same way.
        /// </summary>
        private void back()
        {
            this.Close();
        }

        /// <summary>
        /// Tries FV, then SKPV, then SKMP, and stops at the first type that returns lines. A number
        /// present in several types therefore always resolves to the earliest one. docTyp ends up
        /// SKMP when nothing is found, so callers must check the row count rather than the type.
        /// </summary>
        internal static DataTable loadDoc(string cisloDoc, string sklad, out PackCountForm.DocType docTyp)
        {
            // The empty table is only a placeholder; the first query's result always replaces it.
            DataTable loaded = new DataTable();
            docTyp = PackCountForm.DocType.FV;
            // Returns one row per qualifying line, not one per document, so callers read only the
            // first row's ID and Cislo. A document that exists but has no line with RelSkTyp 1 and
            // a non-empty EAN in the given store counts as not found and falls through to the next
            // type.
            loaded = DatabaseClient.ExecuteQuery("SELECT FA.ID, FA.Cislo FROM FApol " +
                                                     "INNER JOIN FA ON FA.ID = FApol.RefAg " +
                                                     "INNER JOIN Skz ON SKz.ID = FApol.RefSkz0 " +
                                                     "WHERE Fa.Cislo = @Cislo AND Skz.RefSklad = @Sklad " +
                                                     "AND RelSkTyp = 1 AND ISNULL(Skz.EAN, '') <> ''", new SQLParameter("@Cislo", cisloDoc), new SQLParameter("@Sklad", sklad)).Tables[0];

            if (loaded == null || loaded.Rows.Count < 1)
            {
                // This query uses a LEFT JOIN to Skz, but the WHERE conditions on Skz columns
                // still drop unmatched rows.
                loaded = DatabaseClient.ExecuteQuery("SELECT SKPV.ID, SKPV.Cislo FROM SKPVpol " +
                                                     "INNER JOIN SKPV ON SKPV.ID = SKPVpol.RefAg " +
                                                     "LEFT JOIN Skz ON SKz.ID = SKPVpol.RefSkz0 " +
                                                     "WHERE SKPV.Cislo = @Cislo AND Skz.RefSklad = @Sklad " +
                                                     "AND RelSkTyp = 1 AND ISNULL(Skz.EAN, '') <> ''", new SQLParameter("@Cislo", cisloDoc), new SQLParameter("@Sklad", sklad)).Tables[0];
                // The type is set even when this query also finds nothing; the next check then
                // overwrites it.
                docTyp = PackCountForm.DocType.SKPV;
            }

            if (loaded == null || loaded.Rows.Count < 1)
            {
                // SKMP lines link to Skz through RefSkz rather than RefSkz0, unlike the other two
                // types.
                loaded = DatabaseClient.ExecuteQuery("SELECT SKMP.ID, SKMP.Cislo FROM SKMPpol " +
                                                     "INNER JOIN SKMP ON SKMP.ID = SKMPpol.RefAg " +
                                                     "INNER JOIN Skz ON SKz.ID = SKMPpol.RefSkz " +
                                                     "WHERE SKMP.Cislo = @Cislo AND Skz.RefSklad = @Sklad " +
                                                     "AND RelSkTyp = 1 AND ISNULL(Skz.EAN, '') <> ''", new SQLParameter("@Cislo", cisloDoc), new SQLParameter("@Sklad", sklad)).Tables[0];
                docTyp = PackCountForm.DocType.SKMP;
            }

            // May return a table with no rows; the caller treats that as "not found".
            return loaded;
        }

        /// <summary>
        /// Handles a scanned document code, adding at most one new entry to the batch per scan.
        /// </summary>
        private void loadDoc()
        {
            try
            {
                // The scanned code must be exactly two parts, number_store. "123_5" yields number
                // "123" and store "5"; "123" or "1_2_3" is rejected.
                string[] codeParts = kodTextBox.Text.Split('_');
                if (codeParts.Count() == 2)
                {
                    PackCountForm.DocType docType = PackCountForm.DocType.FV;
                    // The store part goes into the query exactly as scanned, as the @Sklad
                    // parameter.
                    DataTable loaded = loadDoc(codeParts[0], codeParts[1], out docType);

                    // A well-formed code that matches no document gives no message and keeps the
                    // text in the box.
                    if(loaded != null && loaded.Rows.Count > 0)
                    {
                        // Duplicates are detected by ID together with type, so rescanning the same
                        // document is silently ignored but still clears the box.
                        if(!_docs.Exists(p => p.ID == (int)loaded.Rows[0]["ID"] && p.Type == docType))
                        {
                            // The list box and _docs are appended in the same step, so their
                            // indexes stay aligned.
                            listBoxDocs.Items.Add(loaded.Rows[0]["Cislo"].ToString());
                            // Store is kept from the scan because loadItems filters each
                            // document's lines by its own store.
                            DocItem d = new DocItem() { ID = (int)loaded.Rows[0]["ID"], Number = loaded.Rows[0]["Cislo"].ToString(), Type = docType, Store = codeParts[1] };
                            _docs.Add(d);
                        }
                        // The box is cleared for the next scan only when a document was found,
                        // whether or not it was new.
                        kodTextBox.Text = String.Empty;
                        kodTextBox.Focus();
                    }
                }
                else
                {
                    // This message appears only for a code that does not split into exactly two
                    // parts.
                    MessageBox.Show("Doklad se nepodařilo načíst!");
                    kodTextBox.Focus();
                    kodTextBox.SelectAll();
                }
            }
            catch (Exception ex)
            {
                // Database errors or a failing cast of ID to int end up here; the batch is left
                // unchanged.
                MessageBox.Show(ex.Message);
            }
        }

        private void backBtn_Click(object sender, EventArgs e)
        {
            back();
        }

        private void MultiDocForm_Load(object sender, EventArgs e)
        {
            // On Windows CE the form is sized to the screen by hand; elsewhere it is maximized.
            if (Environment.OSVersion.Platform.ToString() == "WinCE")
            {
                // The form takes the full screen bounds, not just the working area.
                Height = Screen.PrimaryScreen.Bounds.Height;
                Width = Screen.PrimaryScreen.Bounds.Width;
            }
            else
            {
                WindowState = FormWindowState.Maximized;
            }

            // Focus starts in the code box so the first scan lands there.
            kodTextBox.Focus();
        }

        /// <summary>
        /// Same path as Enter in the cart box, so the button works from any focus.
        /// </summary>
        private void loadItemsBtn_Click(object sender, EventArgs e)
        {
            loadCart();
        }

        /// <summary>
        /// Takes a Locations.ID from loadCart. allItems gets the columns SkzID, EAN, Kod, MJ,
        /// summed Mnozstvi, VPrKontrolPoc starting at 0.0, and placeholders Location '----' and
        /// LocationOrder 1. VPrKontrolPoc is then raised by the cart's contents before the table is
        /// passed on.
        /// </summary>
        private void loadItems(int cartLocation)
        {
            try
            {
                // A non-positive ID is treated as no cart, and focus goes back to the cart box.
                if (cartLocation > 0)
                {
                    // Starts with no columns; it only gains a schema from the FV query.
                    DataTable allItems = new DataTable();
                    string halls = string.Empty;
                    foreach (string hall in ConfigInfo.GetInstance().Halls)
                    {
                        // Builds an OR group over hall shortcuts from configuration. The resulting
                        // string is not used by any query in this method.
                        halls += (string.IsNullOrEmpty(halls) ? " AND (Halls.ShortCut = '" + hall + "'" : " OR Halls.ShortCut = '" + hall + "'");
                    }
                    halls = halls + (string.IsNullOrEmpty(halls) ? string.Empty : ")");
                    // One query covers all FV documents in the batch, with each document
                    // restricted to its own store.
                    if (_docs.Where(p => p.Type == PackCountForm.DocType.FV).Count() > 0)
                    {
                        string filter = string.Empty;
                        List<SQLParameter> filterParams = new List<SQLParameter>();
                        foreach(DocItem doc in _docs.Where(p => p.Type == PackCountForm.DocType.FV))
                        {
                            string storeParam = "@Store" + filterParams.Count;
                            // The document ID is an int read from the database and written into
                            // the SQL; the store comes from the scan and goes in as a numbered
                            // parameter. Parameter names are numbered from filterParams.Count, so
                            // each document gets a unique name within its own query.
                            filter += (string.IsNullOrEmpty(filter) ? string.Empty : " OR ") + "(FA.ID = " + doc.ID + " AND Skz.RefSklad = " + storeParam + ")";
                            filterParams.Add(new SQLParameter(storeParam, doc.Store));
                        }

                        if (filter != string.Empty)
                        {
                            // Two FV documents, ID 10 from store "5" and ID 12 from store "7",
                            // give ((FA.ID = 10 AND Skz.RefSklad = @Store0) OR (FA.ID = 12 AND
                            // Skz.RefSklad = @Store1)) with @Store0 = "5" and @Store1 = "7".
                            filter = "(" + filter + ")";
                            // The first query assigns allItems, and later document types are
                            // merged into it. FV must stay first, or the merge would target an
                            // empty table with no schema.
                            allItems = DatabaseClient.ExecuteQuery("SELECT Skz.ID as SkzID, Skz.EAN, FApol.Kod, FApol.MJ, SUM(ISNULL(FApol.Mnozstvi, 0)) as Mnozstvi, " +
                                                                "0.0 as VPrKontrolPoc,\r\n" +
                                                        "'----' as Location, 1 as LocationOrder\r\n" +
                                                                "FROM FApol " +
                                                                "INNER JOIN FA ON FA.ID = FApol.RefAg " +
                                                                "INNER JOIN SKz ON SKz.ID = FApol.RefSkz0 " +
                                                                "WHERE " + filter + "\r\n" +
                                                                "AND RelSkTyp = 1 AND ISNULL(SKz.EAN, '') <> '' GROUP BY Skz.ID, Skz.EAN, FApol.Kod, FApol.MJ", filterParams.ToArray()).Tables[0];
                        }
                    }

                    // SKPV documents get their own query with the same filter pattern; parameter
                    // numbering restarts at @Store0 because the list is new.
                    if (_docs.Where(p => p.Type == PackCountForm.DocType.SKPV).Count() > 0)
                    {
                        string filter = string.Empty;
                        List<SQLParameter> filterParams = new List<SQLParameter>();
                        foreach (DocItem doc in _docs.Where(p => p.Type == PackCountForm.DocType.SKPV))
                        {
                            string storeParam = "@Store" + filterParams.Count;
                            filter += (string.IsNullOrEmpty(filter) ? string.Empty : " OR ") + "(SKPV.ID = " + doc.ID + " AND Skz.RefSklad = " + storeParam + ")";
                            filterParams.Add(new SQLParameter(storeParam, doc.Store));
                        }

                        if (filter != string.Empty)
                        {
                            filter = "(" + filter + ")";
                            // allItems has no primary key, so Merge appends these rows instead of
                            // adding their quantities to the FV rows for the same SkzID.
                            allItems.Merge(DatabaseClient.ExecuteQuery("SELECT SKz.ID as SkzID, Skz.EAN, SKPVpol.Kod, SKPVpol.MJ, SUM(ISNULL(SKPVpol.Mnozstvi, 0)) as Mnozstvi, " +
                                                                "0.0 as VPrKontrolPoc,\r\n" +
                                                        "'----' as Location, 1 as LocationOrder\r\n" +
                                                                "FROM SKPVpol " +
                                                                "INNER JOIN SKPV ON SKPV.ID = SKPVpol.RefAg " +
                                                                "INNER JOIN SKz ON SKz.ID = SKPVpol.RefSkz0 " +
                                                                "WHERE " + filter + "\r\n" +
                                                                "AND RelSkTyp = 1 AND ISNULL(SKz.EAN, '') <> '' GROUP BY Skz.ID, Skz.EAN, SKPVpol.Kod, SKPVpol.MJ", filterParams.ToArray()).Tables[0]);
                        }
                    }
                    

                    // SKMP documents follow the same pattern and are appended last.
                    if (_docs.Where(p => p.Type == PackCountForm.DocType.SKMP).Count() > 0)
                    {
                        string filter = string.Empty;
                        List<SQLParameter> filterParams = new List<SQLParameter>();
                        foreach (DocItem doc in _docs.Where(p => p.Type == PackCountForm.DocType.SKMP))
                        {
                            string storeParam = "@Store" + filterParams.Count;
                            filter += (string.IsNullOrEmpty(filter) ? string.Empty : " OR ") + "(SKMP.ID = " + doc.ID + " AND Skz.RefSklad = " + storeParam + ")";
                            filterParams.Add(new SQLParameter(storeParam, doc.Store));
                        }

                        if (filter != string.Empty)
                        {
                            filter = "(" + filter + ")";
                            // The unit is the literal 'Ks' here, while the grouping is still by
                            // SKMPpol.MJ, so different MJ values give separate rows that carry the
                            // same unit.
                            allItems.Merge(DatabaseClient.ExecuteQuery("SELECT Skz.ID as SkzID, Skz.EAN, SKMPpol.Kod, 'Ks' as MJ, SUM(ISNULL(SKMPpol.Mnozstvi, 0)) as Mnozstvi, " +
                                                                "0.0 as VPrKontrolPoc,\r\n" +
                                                        "'----' as Location, 1 as LocationOrder\r\n" +
                                                                "FROM SKMPpol " +
                                                                "INNER JOIN SKMP ON SKMP.ID = SKMPpol.RefAg " +
                                                                "INNER JOIN SKz ON SKz.ID = SKMPpol.RefSkz " +
                                                                "WHERE " + filter + "\r\n" +
                                                                "AND RelSkTyp = 1 AND ISNULL(SKz.EAN, '') <> '' GROUP BY Skz.ID, Skz.EAN, SKMPpol.Kod, SKMPpol.MJ", filterParams.ToArray()).Tables[0]);
                        }
                    }

                    // allItems is never null at this point, but it may have no rows if none of the
                    // documents had lines with an EAN in their store.
                    if (allItems != null && allItems.Rows.Count > 0)
                    {
                        // The cart's current stock: one row per positive Amount, keyed by
                        // RefPhSkz, which is compared with SkzID. Amount is later reduced only in
                        // this in-memory table, and that is what the check for leftovers reads.
                        DataTable locationItems = DatabaseClient.ExecuteQuery("SELECT LocationItems.RefPhSkz, LocationItems.Amount FROM CYBEREL_WMS.dbo.LocationItems WHERE RefLocation = @LocationID AND Amount > 0", new SQLParameter("@LocationID", cartLocation)).Tables[0];
                        if (locationItems != null && locationItems.Rows.Count > 0)
                        {
                            // Answering No skips the deduction and the leftover check, so every
                            // VPrKontrolPoc stays 0.
                            if (System.Windows.Forms.MessageBox.Show("Košík obsahuje položky. Chcete je odpočíst od položek dokladů?", "Upozornění", MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
                            {
                                foreach (DataRow row in locationItems.Rows)
                                {
                                    // RefPhSkz is matched against SkzID. The same SkzID can appear
                                    // in several rows, one per Kod/MJ group and per document type
                                    // after merging, so the deduction has to be spread over all of
                                    // them.
                                    DataRow[] docItemRows = allItems.Select("SkzID = " + row["RefPhSkz"]);
                                    // A cart row with no matching SkzID keeps its full Amount and
                                    // so counts as a leftover below.
                                    if (docItemRows.Count() > 0)
                                    {
                                        // Walks the matching document rows in order and spends
                                        // this cart row's Amount on each row's still-open
                                        // quantity, Mnozstvi minus VPrKontrolPoc. The loop stops
                                        // as soon as Amount reaches zero. Example: Amount 7
                                        // against open quantities 5 and 4 fills the first row
                                        // (VPrKontrolPoc becomes 5, Amount drops to 2), then the
                                        // second row gets VPrKontrolPoc 2 and Amount ends at 0.
                                        for (int i = 0; (Convert.ToDecimal(row["Amount"]) > decimal.Zero) && i < docItemRows.Length; i++)
                                        {
                                            if (Convert.ToDecimal(row["Amount"]) < (Convert.ToDecimal(docItemRows[i]["Mnozstvi"]) - Convert.ToDecimal(docItemRows[i]["VPrKontrolPoc"])))
                                            {
                                                // Amount is strictly less than the open quantity
                                                // here, so it is used up entirely and the row stays
                                                // partly open.
                                                docItemRows[i]["VPrKontrolPoc"] = Convert.ToDecimal(docItemRows[i]["VPrKontrolPoc"]) + Convert.ToDecimal(row["Amount"]);
                                                row["Amount"] = 0;
                                            }
                                            else
                                            {
                                                // When Amount equals or exceeds the open quantity,
                                                // the row is marked fully covered and only the
                                                // remainder carries over. With Amount 5 and open 5,
                                                // Amount becomes 0 and VPrKontrolPoc becomes
                                                // Mnozstvi.
                                                row["Amount"] = Convert.ToDecimal(row["Amount"]) - (Convert.ToDecimal(docItemRows[i]["Mnozstvi"]) - Convert.ToDecimal(docItemRows[i]["VPrKontrolPoc"]));
                                                docItemRows[i]["VPrKontrolPoc"] = Convert.ToDecimal(docItemRows[i]["Mnozstvi"]);
                                            }

                                        }
                                    }
                                }

                                // Any cart amount still above zero after deduction matched no
                                // document line, or exceeded what the documents ask for. The user
                                // must confirm before a transfer is created for such a cart.
                                if (locationItems.Select("Amount > 0").Count() > 0)
                                {
                                    // No aborts before any number is drawn or record inserted,
                                    // leaving the batch intact for another cart; Yes continues
                                    // with the extra stock ignored.
                                    if(System.Windows.Forms.MessageBox.Show("Košík obsahuje položky, které se nenacházejí na žádném dokladu! Chcete pokračovat?", "Upozornění", MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.No)
                                    {
                                        this.textBoxCartLoc.Focus();
                                        this.textBoxCartLoc.SelectAll();
                                        return;
                                    }
                                }
                            }
                        }

                        // Every row is fully covered only if the deduction ran. If the user
                        // declined it, VPrKontrolPoc stays 0 and this check fails for any row with
                        // a nonzero quantity. Rows whose summed Mnozstvi is 0 always count as
                        // covered.
                        if (allItems.Select("VPrKontrolPoc <> Mnozstvi").Count() == 0)
                        {
                            // Nothing is created in this case; the batch and both boxes are reset
                            // just as after a successful transfer.
                            MessageBox.Show("Všechny položky jsou již v košíku.");
                            _docs = new List<DocItem>();
                            this.textBoxCartLoc.Text = string.Empty;
                            this.kodTextBox.Text = String.Empty;
                            listBoxDocs.Items.Clear();
                            this.kodTextBox.Focus();
                            return;
                        }

                        //Get new number for document
                        DataTable numRangeTable = DatabaseClient.ExecuteQuery("DECLARE @noveCislo varchar(20);\r\n" +
                                            "DECLARE @Prefix varchar(20);\r\n" +
                                            "SET @Prefix = (SELECT TOP 1 IDS FROM CYBEREL_WMS.dbo.NumRanges WHERE Type = " + (int)SystemTypes.DocTypes.TRANSFERS + ");\r\n" +
                                            "EXEC CYBEREL_WMS.dbo.PROC_NumRangeIncrease @Prefix, @noveCislo output,  Inventaries;\r\n" +
                                            "SELECT @noveCislo;"
                                            ).Tables[0];
                        // The single cell holds the new number, which is stored on the Inventaries
                        // row and also passed to the items form.
                        if (numRangeTable == null || numRangeTable.Rows.Count < 1)
                        {
                            // No transfer is created, and the batch stays loaded for a retry.
                            System.Windows.Forms.MessageBox.Show("Číselná řada pro převod nebyla nalezena!", "Chyba", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            return;
                        }

                        //Insert tranfer table
                        DataTable transferTable = DatabaseClient.ExecuteQuery("declare @ID table (ID int);\r\n" +
                                                                    "insert into CYBEREL_WMS.dbo.Inventaries ([Date],Text,ToImport,Number,DateCreate,Creator, [Type]) output inserted.ID INTO @ID values (GETDATE(),@text,0,@number,GETDATE(),@user, " + (int)SystemTypes.DocTypes.TRANSFERS + "); \r\n" +
                                                                    "INSERT INTO CYBEREL_WMS.dbo.Transfers (RefInventary, RefSrcLocation, RefDestLocation) SELECT ID, null,@RefDestLocation FROM @ID\r\n" +
                                                                    "SELECT ID FROM @ID",
                                                                        new SQLParameter("text", "Převod na košík"),
                                                                        new SQLParameter("number", numRangeTable.Rows[0][0].ToString()),
                                                                        new SQLParameter("@user", UserObject.Instance.ID),
                                                                        new SQLParameter("@RefDestLocation", cartLocation)).Tables[0];

                        // transferTable holds the new Inventaries ID. The same batch linked that
                        // ID to a Transfers row with no source location and the cart as
                        // destination, so both records exist before the items form opens.
                        if (transferTable != null && transferTable.Rows.Count > 0)
                        {
                            // allItems is passed with VPrKontrolPoc already holding the quantities
                            // found in the cart. The form state is reset only after the dialog
                            // closes.
                            MultiDocItemsForm itemsForm = new MultiDocItemsForm(numRangeTable.Rows[0][0].ToString(), (int)transferTable.Rows[0][0], cartLocation, allItems);
                            // ShowDialog blocks, so the reset below runs only after the items form
                            // is closed.
                            itemsForm.ShowDialog();

                            // Clears the collected documents so the next scan starts a new batch;
                            // this must stay in step with the list box contents.
                            _docs = new List<DocItem>();
                            this.textBoxCartLoc.Text = string.Empty;
                            this.kodTextBox.Text = String.Empty;
                            listBoxDocs.Items.Clear();
                            this.kodTextBox.Focus();
                        }
                        else
                        {
                            // The batch is kept, but the number drawn above has already been
                            // consumed.
                            System.Windows.Forms.MessageBox.Show("Nepodařilo se vytvořit převod!");
                        }
                    }
                    else
                    {
                        // Reached when no document in the batch has qualifying lines in its store;
                        // focus returns to the code box.
                        MessageBox.Show("Nepodařilo se načíst žádné položky");
                        kodTextBox.Focus();
                        kodTextBox.SelectAll();
                    }
                }
                else
                {
                    MessageBox.Show("Načtěte lokaci košíku");
                    textBoxCartLoc.Focus();
                    textBoxCartLoc.SelectAll();
                }
            }
            catch (Exception ex)
            {
                // Any database or conversion error in the steps above is shown as its message.
                // Records already inserted before the failure stay in place.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Validates the batch and the scanned cart location, then passes the location's ID to
        /// loadItems. Every failure shows a message and refocuses the box that needs new input.
        /// </summary>
        private void loadCart()
        {
            try
            {
                // At least one document is required before the cart is resolved. The check inside
                // the found-cart branch repeats it and cannot trigger there.
                if (_docs.Count > 0)
                {
                    // An empty cart box is rejected before any parsing or query.
                    if (!string.IsNullOrEmpty(this.textBoxCartLoc.Text))
                    {
                        // The scanned text is split by Location into hall, aisle, rack, floor and
                        // window; only an exact match on all five finds the cart. Only the first
                        // matching row is used.
                        Location location = new Location(this.textBoxCartLoc.Text);
                        DataTable cart = DatabaseClient.ExecuteQuery("SELECT Locations.ID as LocationsID, Blocked\r\n" +
                                                            "FROM CYBEREL_WMS.dbo.Locations\r\n" +
                                                            "LEFT JOIN CYBEREL_WMS.dbo.Halls ON Halls.ID = Locations.RefHall\r\n" +
                                                            "WHERE Halls.ShortCut = @Hall AND Locations.Aisle = @Aisle AND Locations.Rack = @Rack AND Locations.Floor = @Floor AND Locations.Window = @Window"
                                                            , new SQLParameter("@Hall", location.Hall), new SQLParameter("@Aisle", location.Aisle)
                                                            , new SQLParameter("@Rack", location.Rack), new SQLParameter("@Floor", location.Floor)
                                                            , new SQLParameter("@Window", location.Window)).Tables[0];

                        // A location code that parses but names no existing location is reported
                        // by the else branch below.
                        if (cart != null && cart.Rows.Count > 0)
                        {
                            if (_docs.Count == 0)
                            {
                                MessageBox.Show("Načtěte doklady!");
                                this.kodTextBox.Focus();
                                this.kodTextBox.SelectAll();
                            }
                            else if (Convert.ToBoolean(cart.Rows[0]["Blocked"]))
                            {
                                MessageBox.Show("Lokace košíku je blokovaná!");
                                textBoxCartLoc.Focus();
                                textBoxCartLoc.SelectAll();
                            }
                            else
                            {
                                // Blocked must be false here; the ID is converted to int for
                                // loadItems.
                                loadItems(Convert.ToInt32(cart.Rows[0]["LocationsID"]));
                            }
                        }
                        else
                        {
                            // The cart box text is selected so the next scan replaces it.
                            MessageBox.Show("Lokaci košíku se nepodařilo načíst!");
                            textBoxCartLoc.Focus();
                            textBoxCartLoc.SelectAll();
                        }
                    }
                    else
                    {
                        MessageBox.Show("Zadejte lokaci košíku!");
                        this.textBoxCartLoc.Focus();
                        this.textBoxCartLoc.SelectAll();
                    }
                }
                else
                {
                    // Focus goes to the code box, since a document must be scanned first.
                    MessageBox.Show("Načtěte alespoň jeden doklad!");
                    this.kodTextBox.Focus();
                    this.kodTextBox.SelectAll();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
