/*
 * Runs the picking of one document's open lines. A pallet is loaded or created first, then an item
 * EAN is scanned, then a source location. Each accepted pick becomes a Movements row, lowers the
 * stock at that location and raises the line's picked count. The constructor's document number,
 * warehouse and kind choose the line table (FApol, SKPVpol or SKMPpol) and the PhType that the
 * document queries use. LoadEANCode leaves the matched line in _actItem for LoadLocationCode, and
 * a configured load-all code lets one location scan pick every matching line. After each write
 * loadDataToGridView re-reads the open lines; once none remain it opens PackCountForm and closes
 * this form.
 */
using System;
using System.Data;
using System.Windows.Forms;
using CYBEREL.WMS.Common;
using CYBEREL.WMS.Database.Client;
using System.Drawing.Text;
using CYBEREL.WMS.Database;
using System.Collections.Generic;
using System.Linq;

namespace VykryvaniFaktur
{
    /// <summary>
    /// Formulář pro zobrazení položek faktury.
    /// </summary>
    public partial class InvoiceItemsForm : Form
    {
        #region Konstanty

        /// <summary>
        /// A scanned text starting with this character is a pallet number, not an EAN or a
        /// location. The handlers move such text into the pallet box, and the prefix is stripped
        /// before the number is looked up or stored, so "#123" becomes pallet number "123".
        /// </summary>
        private const char PALETA_PREFIX = '#';

        #endregion

        #region Promenne

        private string _cisloFA;

        /// <summary>
        /// Warehouse ID, compared with SKz.RefSklad, so only lines whose card belongs to this
        /// warehouse are listed, matched or picked.
        /// </summary>
        private int _sklad;

        /// <summary>
        /// ID of the current Palettes row, or -1 when none is loaded. Both pick paths refuse to run
        /// while it is below 1, and it is written as RefPalette on every movement.
        /// </summary>
        private int _paletteID;

        /// <summary>
        /// Open lines from the last loadDataToGridView call; this is the table bound to the grid.
        /// </summary>
        private DataTable _items;

        /// <summary>
        /// Line matched by the last EAN scan, holding ID, MJ, KNacteni (quantity still to pick) and
        /// RefSkz0. The single-item path of LoadLocationCode reads all but MJ and refuses to run
        /// while this is null.
        /// </summary>
        private DataRow _actItem;

        /// <summary>
        /// Document kind. FV and SKPV have their own branches and every other kind falls to the
        /// SKMP branches; their movement sums filter on PhType 101, 201 and 401.
        /// </summary>
        private PackCountForm.DocType _typ;

        /// <summary>
        /// Set by LoadEANCode when the load-all code is scanned, and true only if the document's
        /// series allows bulk picking. The bulk branch of LoadLocationCode checks it before doing
        /// anything.
        /// </summary>
        private bool LoadAll;

        /// <summary>
        /// Pallet type codes keyed by type ID. This is the combo box's data, and the selected key
        /// becomes RefType of a newly created pallet.
        /// </summary>
        private Dictionary<int, string> _typeDict = new Dictionary<int,string>();

        #endregion

        /// <summary>
        /// Konstruktor třídy.
        /// </summary>
        /// <param name="cisloFA">Číslo faktu/Výdejky podle typu.</param>
        /// <param name="sklad">Skladové.</param>
        /// <param name="typ">FV/SKPV.</param>
        public InvoiceItemsForm(string cisloFA, int sklad, PackCountForm.DocType typ)
        {
            // InitializeComponent runs first because the lines below fill controls that it
            // creates.
            InitializeComponent();

            this._cisloFA = cisloFA;
            this._sklad = sklad;
            this._typ = typ;
            // -1 means no pallet is loaded, so the first pick attempt asks for one.
            this._paletteID = -1;

            // Reads every pallet type into the dictionary. The (int) cast needs an integer ID
            // column, and ToDictionary throws if an ID repeats.
            _typeDict = DatabaseClient.ExecuteQuery("SELECT ID, Code FROM CYBEREL_WMS.dbo.PaletteTypes")
                                      .Tables[0]
                                      .AsEnumerable()
                                      .Select(x => new KeyValuePair<int, string>((int)x["ID"], x["Code"].ToString()))
                                      .ToDictionary(p => p.Key, p => p.Value);

            // The combo binds to the dictionary's KeyValuePair entries. It shows Value (the code),
            // and SelectedValue yields Key (the ID), which loadPalette casts to int.
            comboBoxType.DataSource = new BindingSource(_typeDict, null);
            comboBoxType.DisplayMember = "Value";
            comboBoxType.ValueMember = "Key";
            // Preselects the first type. First throws on an empty PaletteTypes table, so the form
            // cannot be built unless at least one type exists.
            comboBoxType.SelectedItem = _typeDict.First();

            // The status bar shows the logged-in user's name from UserObject for the life of the
            // form.
            this.statusLabel.Text = "Přihlášen: " + UserObject.Instance.UserName;

            // The header wording follows the document kind; every kind other than FV and SKPV gets
            // the third wording.
            if (_typ == PackCountForm.DocType.FV)
                this.headerLabel.Text = "Faktura č. " + cisloFA;
            else if (_typ == PackCountForm.DocType.SKPV)
                this.headerLabel.Text = "Výdejka č. " + cisloFA;
            else
                this.headerLabel.Text = "Převodka č. " + cisloFA;
        }

        #region Eventy

        /// <summary>
        /// Událost při stisknutí klávesové zkratky.
        /// </summary>
        /// <param name="sender">Odesílatel události.</param>
        /// <param name="e">Event arguments.</param>
        void KeyboardKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // enter
            if (e.KeyCode == Keys.Enter)
            {
                //Palety
                if (textBoxPaleta.Focused == true)
                {
                    // Enter in the pallet box loads or creates that pallet and then moves to the
                    // EAN box. InitializeComponent sets KeyPreview, so the form sees the key
                    // before the focused box does.
                    try
                    {
                        loadPalette(this.textBoxPaleta.Text);
                        this.textBoxEAN.SelectAll();
                        this.textBoxEAN.Focus();
                    }
                    catch (Exception ex)
                    {
                        // loadPalette has already reset _paletteID to -1 here. The pallet text is
                        // reselected before the message shows, so a rescan replaces it.
                        this.textBoxPaleta.SelectAll();
                        this.textBoxPaleta.Focus();
                        MessageBox.Show(ex.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    }
                }
                else if (textBoxEAN.Focused == true)
                {
                    // A pallet code scanned into the EAN box is redirected. It replaces the pallet
                    // box text, the EAN box is emptied and the pallet is loaded, so "#123" here
                    // loads pallet "123" and leaves _actItem untouched.
                    if (this.textBoxEAN.Text.Length > 0 && this.textBoxEAN.Text[0] == PALETA_PREFIX)
                    {
                        try
                        {
                            // The text is copied before the EAN box is cleared, because
                            // loadPalette reads it back from the pallet box.
                            this.textBoxPaleta.Text = this.textBoxEAN.Text;
                            this.textBoxEAN.Text = string.Empty;
                            loadPalette(this.textBoxPaleta.Text);
                        }
                        catch (Exception ex)
                        {
                            // On failure focus goes back to the pallet box, where the prefixed
                            // text now sits.
                            MessageBox.Show(ex.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            this.textBoxPaleta.SelectAll();
                            this.textBoxPaleta.Focus();
                        }
                    }
                    else
                    {
                        // Any other text, including an empty box, goes to the EAN lookup.
                        LoadEANCode(this.textBoxEAN.Text);
                    }
                }
                else if (textBoxLocation.Focused == true)
                {
                    //Palety
                    if (this.textBoxLocation.Text.Length > 0 && this.textBoxLocation.Text[0] == PALETA_PREFIX)
                    {
                        // Same redirect for a pallet code scanned into the location box, so the
                        // pallet can be switched while an item is still waiting for its location.
                        try
                        {
                            this.textBoxPaleta.Text = this.textBoxLocation.Text;
                            this.textBoxLocation.Text = string.Empty;
                            loadPalette(this.textBoxPaleta.Text);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            this.textBoxPaleta.SelectAll();
                            this.textBoxPaleta.Focus();
                        }
                    }
                    else
                    {
                        // Otherwise the text is taken as a location code and a pick is attempted.
                        LoadLocationCode(this.textBoxLocation.Text);
                    }
                }
            }
            else
            {
                // Escape closes the form from any box. Keys other than Enter and Escape are left
                // to the focused control.
                if (e.KeyCode == Keys.Escape)
                {
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Načte položky dokladu do tabulky.
        /// </summary>
        /// <param name="first">Zda jde o první načtení.</param>
        private void loadDataToGridView(bool first)
        {
            // Any failure, including a failing query, ends in the catch below, which shows the
            // message and leaves the grid as it was.
            try
            {
                // haly is an SQL fragment appended to the location subquery. It restricts the
                // suggested location to the halls configured in ConfigInfo.
                string haly = string.Empty;
                List<SQLParameter> parameters = new List<SQLParameter>();
                int hallIndex = 0;

                // Builds one OR-ed filter, with each hall as its own parameter. For halls A and B,
                // haly becomes " AND (Halls.ShortCut = @Hall0 OR Halls.ShortCut = @Hall1)". The
                // first hall opens the bracket because haly is still empty at that point.
                foreach (var item in ConfigInfo.GetInstance().Halls)
                {
                    string hallParam = "@Hall" + hallIndex++;
                    haly += string.IsNullOrEmpty(haly) ? " AND (Halls.ShortCut = " + hallParam : " OR Halls.ShortCut = " + hallParam;
                    parameters.Add(new SQLParameter(hallParam, item));
                }
               
                // The bracket is closed only if one was opened. With no halls configured haly
                // stays empty, and the location lookup covers every hall.
                haly += string.IsNullOrEmpty(haly) ? string.Empty : ")";

                // @Cislo and @Sklad are added after the hall parameters and are shared by all
                // three queries.
                parameters.Add(new SQLParameter("@Cislo", _cisloFA));
                parameters.Add(new SQLParameter("@Sklad", _sklad));

                // Lists the FApol lines of the invoice that are still open: Mnozstvi exceeds the
                // sum of PhType 101 movements, the card is in this warehouse, RelSkTyp is 1 and
                // the card has an EAN. The VPrKontrolPoc shown is that movement sum, not the
                // stored column. Each line gets one suggested location: the first expedition
                // location in the configured halls, by Locations.[Order], that holds stock of the
                // card. Without one, ItemsOrder is 0 and Location reads "---", because each
                // missing part becomes an empty string.
                if (_typ == PackCountForm.DocType.FV)
                {
                    _items = DatabaseClient.ExecuteQuery("SELECT FApol.ID, FApol.Kod, FApol.MJ, ISNULL(FApol.Mnozstvi, 0) as Mnozstvi, " +
                                                            "ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 101 AND Movements.RefPhItem = FApol.ID), 0) as VPrKontrolPoc," +
		                                                    "ISNULL(Locations.[Order], 0) as ItemsOrder, ISNULL(Locations.Aisle, '') + '-' + ISNULL(Locations.Rack, '') + '-' + ISNULL(Locations.Floor, '') + '-' + ISNULL(Locations.Window, '') as Location " +
                                                        "FROM FApol " +
                                                        "INNER JOIN FA ON FA.ID = FApol.RefAg " +
                                                        "INNER JOIN SKz ON SKz.ID = FApol.RefSkz0 " +
                                                        "LEFT JOIN CYBEREL_WMS.dbo.Locations ON Locations.ID = (SELECT TOP 1 Locations.ID FROM CYBEREL_WMS.dbo.Locations " +
                                                                                                            "INNER JOIN CYBEREL_WMS.dbo.Halls ON Halls.ID = Locations.RefHall " +
                                                                                                            "INNER JOIN CYBEREL_WMS.dbo.LocationItems ON Locations.ID = LocationItems.RefLocation " +
                                                                                                            "WHERE LocationItems.RefPhSKz = SKz.ID AND LocationItems.Amount > 0 AND Locations.ToExpedition = 1 " + haly +
                                                                                                            " ORDER BY Locations.[Order] ASC)" +
                                                        "WHERE FA.Cislo = @Cislo AND Skz.RefSklad = @Sklad AND " +
                                                        "ISNULL(FApol.Mnozstvi, 0) > ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 101 AND Movements.RefPhItem = FApol.ID), 0) AND RelSkTyp = 1 AND ISNULL(SKz.EAN, '') <> '' ORDER BY ItemsOrder",
                                                        parameters.ToArray()).Tables[0];
                }
                else if (_typ == PackCountForm.DocType.SKPV)
                {
                    // Same listing for SKPVpol, with PhType 201. UNION adds one more row when the
                    // document has a VprNDStitekCislo whose VPrNDStitekDat is still null. That row
                    // shows the label number under Kod and has a null ID, MJ 'bal', Mnozstvi 1 and
                    // ItemsOrder 0. It stays listed until a label scan or a bulk pick stamps the
                    // date. The final ORDER BY sorts the combined rows.
                    _items = DatabaseClient.ExecuteQuery("SELECT SKPVpol.ID, SKPVpol.Kod, SKPVpol.MJ, ISNULL(SKPVpol.Mnozstvi, 0) as Mnozstvi, " +
                                                            "ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 201 AND Movements.RefPhItem = SKPVpol.ID), 0) as VPrKontrolPoc," +
                                                        "ISNULL(Locations.[Order], 0) as ItemsOrder, ISNULL(Locations.Aisle, '') + '-' + ISNULL(Locations.Rack, '') + '-' + ISNULL(Locations.Floor, '') + '-' + ISNULL(Locations.Window, '') as Location " +
                                                        "FROM SKPVpol " +
                                                        "INNER JOIN SKPV ON SKPV.ID = SKPVpol.RefAg " +
                                                        "INNER JOIN SKz ON SKz.ID = SKPVpol.RefSkz0 " +
                                                        "LEFT JOIN CYBEREL_WMS.dbo.Locations On Locations.ID =(SELECT TOP 1 Locations.ID FROM CYBEREL_WMS.dbo.Locations " +
                                                                                                            "INNER JOIN CYBEREL_WMS.dbo.Halls ON Halls.ID = Locations.RefHall " +
                                                                                                            "INNER JOIN CYBEREL_WMS.dbo.LocationItems ON Locations.ID = LocationItems.RefLocation " +
                                                                                                            "WHERE LocationItems.RefPhSKz = SKz.ID AND LocationItems.Amount > 0 AND Locations.ToExpedition = 1 " + haly +
                                                                                                            " ORDER BY Locations.[Order] ASC)" +
                                                        "WHERE SKPV.Cislo = @Cislo AND Skz.RefSklad = @Sklad AND " +
                                                        "ISNULL(SKPVpol.Mnozstvi, 0) > ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 201 AND Movements.RefPhItem = SKPVpol.ID), 0) AND RelSkTyp = 1 AND ISNULL(SKz.EAN, '') <> '' " +
                                                        "UNION SELECT null as ID, SKPV.VprNDStitekCislo, 'bal' as MJ, 1 as Mnozstvi, 0 as VPrKontrolPoc, 0 as ItemsOrder, NULL as Location FROM SKPV WHERE SKPV.Cislo = @Cislo AND VprNDStitekCislo is not null AND VPrNDStitekDat is null ORDER BY ItemsOrder",
                                                        parameters.ToArray()).Tables[0];
                }
                else
                {
                    // Branch for every other kind, reading SKMPpol with PhType 401. MJ is fixed to
                    // 'ks' and the card link is RefSkz instead of RefSkz0. The label row is added
                    // as in the SKPV branch.
                    _items = DatabaseClient.ExecuteQuery("SELECT SKMPpol.ID, SKMPpol.Kod, 'ks' as MJ, ISNULL(SKMPpol.Mnozstvi, 0) as Mnozstvi, " +
                                        "ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 401 AND Movements.RefPhItem = SKMPpol.ID), 0) as VPrKontrolPoc," +
                                        "ISNULL(Locations.[Order], 0) as ItemsOrder, ISNULL(Locations.Aisle, '') + '-' + ISNULL(Locations.Rack, '') + '-' + ISNULL(Locations.Floor, '') + '-' + ISNULL(Locations.Window, '') as Location " +
                                        "FROM SKMPpol " +
                                        "INNER JOIN SKMP ON SKMP.ID = SKMPpol.RefAg " +
                                        "INNER JOIN SKz ON SKz.ID = SKMPpol.RefSkz " +
                                        "LEFT JOIN CYBEREL_WMS.dbo.Locations On Locations.ID =(SELECT TOP 1 Locations.ID FROM CYBEREL_WMS.dbo.Locations " +
                                                                                            "INNER JOIN CYBEREL_WMS.dbo.Halls ON Halls.ID = Locations.RefHall " +
                                                                                            "INNER JOIN CYBEREL_WMS.dbo.LocationItems ON Locations.ID = LocationItems.RefLocation " +
                                                                                            "WHERE LocationItems.RefPhSKz = SKz.ID AND LocationItems.Amount > 0 AND Locations.ToExpedition = 1 " + haly +
                                                                                            " ORDER BY Locations.[Order] ASC)" +
                                        "WHERE SKMP.Cislo = @Cislo AND Skz.RefSklad = @Sklad AND " +
                                        "ISNULL(SKMPpol.Mnozstvi, 0) > ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 401 AND Movements.RefPhItem = SKMPpol.ID), 0) AND RelSkTyp = 1 AND ISNULL(SKz.EAN, '') <> '' " +
                                        "UNION SELECT null as ID, SKMP.VprNDStitekCislo, 'bal' as MJ, 1 as Mnozstvi, 0 as VPrKontrolPoc, 0 as ItemsOrder, NULL as Location FROM SKMP WHERE SKMP.Cislo = @Cislo AND VprNDStitekCislo is not null AND VPrNDStitekDat is null ORDER BY ItemsOrder",
                                        parameters.ToArray()).Tables[0];
                }

                // No open rows are left. On the first load the grid is simply cleared and the form
                // stays open. After a pick it means the document is finished, so PackCountForm is
                // shown modally and this form closes when it returns.
                if (this._items == null || this._items.Rows.Count < 1)
                {
                    //Všechno se mohlo načíst
                    if (first)
                        itemsDataGrid.DataSource = null;
                    else
                    {
                        // PackCountForm gets the same document number, warehouse and kind that
                        // this form was built with.
                        PackCountForm frm = new PackCountForm(_cisloFA, _sklad, _typ);
                        frm.ShowDialog();
                        this.Close();
                    }
                }
                else
                {
                    // Setting null first drops the old binding before the new table is attached,
                    // so the grid redraws from the fresh rows.
                    this.itemsDataGrid.DataSource = null;
                    this.itemsDataGrid.DataSource = this._items;
                    this.itemsDataGrid.Refresh();

                    // Column styles are built only on the first load. Later binds keep this style
                    // in TableStyles, and the grid applies it by MappingName.
                    if (first)
                    {
                        //Budeme generovat sloupce
                        DataGridTableStyle myGridStyle = new DataGridTableStyle();
                        // The style applies only to a bound table whose TableName equals this
                        // MappingName.
                        myGridStyle.MappingName = this._items.TableName;

                        DataGridTextBoxColumn tb1 = new DataGridTextBoxColumn();
                        tb1.Width = -1;
                        tb1.MappingName = "ID";
                        tb1.HeaderText = "ID";
                        myGridStyle.GridColumnStyles.Add(tb1);

                        DataGridTextBoxColumn tb2 = new DataGridTextBoxColumn();
                        // Widths are tenths of the grid width less 25, using integer division. At
                        // the designer width of 312, a tenth is (312 - 25) / 10 = 28, so Kod gets
                        // 112, the three count and unit columns 28 each and Lokace 84, 280 in all.
                        // The grid's width at this moment is what counts, and Load calls this only
                        // after sizing the form.
                        tb2.Width = 4 * ((itemsDataGrid.Width - 25) / 10);
                        tb2.MappingName = "Kod";
                        tb2.HeaderText = "Kod";
                        myGridStyle.GridColumnStyles.Add(tb2);

                        DataGridTextBoxColumn tb3 = new DataGridTextBoxColumn();
                        tb3.Width = (itemsDataGrid.Width - 25) / 10;
                        // Načteno shows the movement sum computed by the query, and Celkem shows
                        // the ordered quantity.
                        tb3.MappingName = "VPrKontrolPoc";
                        tb3.HeaderText = "Načteno";
                        myGridStyle.GridColumnStyles.Add(tb3);

                        DataGridTextBoxColumn tb4 = new DataGridTextBoxColumn();
                        tb4.Width = (itemsDataGrid.Width - 25) / 10;
                        tb4.MappingName = "Mnozstvi";
                        tb4.HeaderText = "Celkem";
                        myGridStyle.GridColumnStyles.Add(tb4);

                        DataGridTextBoxColumn tb5 = new DataGridTextBoxColumn();
                        tb5.Width = (itemsDataGrid.Width - 25) / 10;
                        tb5.MappingName = "MJ";
                        tb5.HeaderText = "MJ";
                        myGridStyle.GridColumnStyles.Add(tb5);

                        DataGridTextBoxColumn tb6 = new DataGridTextBoxColumn();
                        tb6.Width = 3 * ((itemsDataGrid.Width - 25) / 10);
                        tb6.MappingName = "Location";
                        tb6.HeaderText = "Lokace";
                        myGridStyle.GridColumnStyles.Add(tb6);

                        // Clearing first leaves exactly one table style on the grid.
                        itemsDataGrid.TableStyles.Clear();
                        itemsDataGrid.TableStyles.Add(myGridStyle);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the queries and from the PackCountForm hand-off surface only as this
                // message.
                MessageBox.Show(ex.Message);
            }
        }


        #endregion

        #region Metody

        /// <summary>
        /// Handles a scanned EAN. The configured load-all code only sets LoadAll and hands over to
        /// the location box. Any other code is matched to an open line of this document, or, for
        /// SKPV and SKMP, to the document's pending label number. A line match is stored in
        /// _actItem for LoadLocationCode; a label match is recorded at once. Database errors end in
        /// a message box.
        /// </summary>
        private void LoadEANCode(string code)
        {
            try 
            {
                // The scan must equal ConfigInfo's LoadAllCode exactly, as an ordinary string
                // comparison.
                if (code == ConfigInfo.GetInstance().LoadAllCode)
                {
                    string query = string.Empty;

                    if (_typ == PackCountForm.DocType.FV)
                    {
                        // Bulk picking is allowed only when the document's series row in sCRady
                        // has VPrWMSDovolVse = 1; getting any row back from this query means it
                        // has.
                        query = "SELECT FA.ID FROM FA INNER JOIN sCRady ON sCRady.ID = FA.RelCR WHERE FA.Cislo = @Cislo AND sCRady.VPrWMSDovolVse = 1";
                    }
                    else if (_typ == PackCountForm.DocType.SKPV)
                    {
                        query = "SELECT SKPV.ID FROM SKPV INNER JOIN sCRady ON sCRady.ID = SKPV.RelCR WHERE SKPV.Cislo = @Cislo AND sCRady.VPrWMSDovolVse = 1";
                    }
                    else
                    {
                        query = "SELECT SKMP.ID FROM SKMP INNER JOIN sCRady ON sCRady.ID = SKMP.RelCR WHERE SKMP.Cislo = @Cislo AND sCRady.VPrWMSDovolVse = 1";
                    }

                    DataTable dt = DatabaseClient.ExecuteQuery(query, new SQLParameter("@Cislo", _cisloFA)).Tables[0];

                    // Refused: LoadAll is cleared, so an earlier permission in this form does not
                    // carry over, and the EAN box is emptied.
                    if(dt == null || dt.Rows.Count < 1)
                    {
                        LoadAll = false;
                        MessageBox.Show("Načítání všech položek není povolené pro tento doklad!", "Chyba",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        this.textBoxEAN.Text = string.Empty;
                        this.textBoxEAN.Focus();
                    }
                    else
                    {
                        // Allowed: the next location scan goes to the bulk branch of
                        // LoadLocationCode, which also checks that the EAN box still holds the
                        // load-all code.
                        LoadAll = true;
                        this.textBoxLocation.Focus();
                        this.textBoxLocation.SelectAll();
                    }
                }
                else
                {
                    // Filled by one of the branches below; a null or empty result means the scan
                    // matched nothing.
                    DataTable skzTable = new DataTable();

                    if (_typ == PackCountForm.DocType.FV)
                    {
                        // KNacteni is the quantity still to pick: Mnozstvi less the line's PhType
                        // 101 movements, so Mnozstvi 10 with 4 picked gives 6. The query returns
                        // only open lines in this warehouse with RelSkTyp 1 whose card EAN equals
                        // the scan.
                        skzTable = DatabaseClient.ExecuteQuery("SELECT FApol.ID, FApol.MJ, " +
                                "(ISNULL(FApol.Mnozstvi, 0) - ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 101 AND Movements.RefPhItem = FApol.ID), 0)) as KNacteni, " +
                                "FApol.RefSkz0 " +
                                "FROM FApol " +
                                "INNER JOIN FA ON FA.ID = FApol.RefAg " +
                                "INNER JOIN SKz ON SKz.ID = FApol.RefSkz0 " +
                                "WHERE FA.Cislo = @Cislo AND Skz.RefSklad = @Sklad AND ISNULL(FApol.Mnozstvi, 0) > ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 101 AND Movements.RefPhItem = FApol.ID), 0) " +
                                "AND Skz.EAN = @Kod AND RelSkTyp = 1",
                                new SQLParameter("@Kod", code), 
                                new SQLParameter("@Cislo", _cisloFA), 
                                new SQLParameter("@Sklad", _sklad)).Tables[0];
                    }
                    else if (_typ == PackCountForm.DocType.SKPV)
                    {
                        // Same lookup for SKPVpol, where the movement sums use PhType 201.
                        skzTable = DatabaseClient.ExecuteQuery("SELECT SKPVpol.ID, SKPVpol.MJ, " +
                                "(ISNULL(SKPVpol.Mnozstvi, 0) - ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 201 AND Movements.RefPhItem = SKPVpol.ID), 0)) as KNacteni, " +
                                "SKPVpol.RefSkz0 " +
                                "FROM SKPVpol " +
                                "INNER JOIN SKPV ON SKPV.ID = SKPVpol.RefAg " +
                                "INNER JOIN SKz ON SKz.ID = SKPVpol.RefSkz0 " +
                                "WHERE SKPV.Cislo = @Cislo AND Skz.RefSklad = @Sklad AND ISNULL(SKPVpol.Mnozstvi, 0) > ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 201 AND Movements.RefPhItem = SKPVpol.ID), 0) " +
                                "AND Skz.EAN = @Kod AND RelSkTyp = 1",
                                new SQLParameter("@Kod", code), 
                                new SQLParameter("@Cislo", _cisloFA), 
                                new SQLParameter("@Sklad", _sklad)).Tables[0];

                        // No open line carries this EAN, so the scan is tried as the document's
                        // label number, which must be set and not yet dated. The result then has
                        // only a VprNDStitekCislo column, and the check below uses that to tell a
                        // label from an item.
                        if (skzTable == null || skzTable.Rows.Count < 1)
                        {
                            skzTable = DatabaseClient.ExecuteQuery("SELECT SKPV.VprNDStitekCislo FROM SKPV WHERE SKPV.Cislo = @Cislo AND VprNDStitekCislo is not null AND VPrNDStitekDat is null AND VPrNDStitekCislo = @Kod",
                                                                    new SQLParameter("@Kod", code),
                                                                    new SQLParameter("@Cislo", _cisloFA)).Tables[0];
                        }
                    }
                    else
                    {
                        // The SKMP query aliases RefSkz as RefSkz0 and fixes MJ to 'ks', so
                        // _actItem has the same columns as in the other branches.
                        skzTable = DatabaseClient.ExecuteQuery("SELECT SKMPpol.ID, 'ks' as MJ, " +
                                "(ISNULL(SKMPpol.Mnozstvi, 0) - ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 401 AND Movements.RefPhItem = SKMPpol.ID), 0)) as KNacteni, " +
                                "SKMPpol.RefSkz as RefSkz0 " +
                                "FROM SKMPpol " +
                                "INNER JOIN SKMP ON SKMP.ID = SKMPpol.RefAg " +
                                "INNER JOIN SKz ON SKz.ID = SKMPpol.RefSkz " +
                                "WHERE SKMP.Cislo = @Cislo AND Skz.RefSklad = @Sklad AND ISNULL(SKMPpol.Mnozstvi, 0) > ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 401 AND Movements.RefPhItem = SKMPpol.ID), 0) " +
                                "AND Skz.EAN = @Kod AND RelSkTyp = 1", 
                                new SQLParameter("@Kod", code),
                                new SQLParameter("@Cislo", _cisloFA),
                                new SQLParameter("@Sklad", _sklad)).Tables[0];

                        // Label fallback, as in the SKPV branch.
                        if (skzTable == null || skzTable.Rows.Count < 1)
                        {
                            skzTable = DatabaseClient.ExecuteQuery("SELECT SKMP.VprNDStitekCislo FROM SKMP WHERE SKMP.Cislo = @Cislo AND VprNDStitekCislo is not null AND VPrNDStitekDat is null AND VPrNDStitekCislo = @Kod",
                                                                    new SQLParameter("@Kod", code),
                                                                    new SQLParameter("@Cislo", _cisloFA)).Tables[0];
                        }
                    }

                    // There are three outcomes: a label row for SKPV, a label row for SKMP, or an
                    // item line.
                    if (skzTable != null && skzTable.Rows.Count > 0)
                    {
                        // A label scan stamps VprNDStitekDat on the SKPV document and logs an
                        // ADhist row with the user name in Text2 and RelAgID 7. The grid reload
                        // then drops the label row, and if it was the last open row the form moves
                        // on to PackCountForm.
                        if (skzTable.Columns.Contains("VprNDStitekCislo") && _typ == PackCountForm.DocType.SKPV)
                        {
                            DatabaseClient.ExecuteNonQuery(@"UPDATE SKPV SET VprNDStitekDat = GETDATE() WHERE Cislo = @Cislo
                                                        INSERT INTO ADhist (RefAg, RefAD, Datum, Termin, Akce, Text1, Text2, RelAgID)
						                                SELECT ID, 1203, GETDATE(), GETDATE(), 'Načten ND štítek ' + VPrNDStitekCislo, 'Načten ND štítek ' + VPrNDStitekCislo, @user, 7 FROM SKPV WHERE Cislo = @cislo",
                                                            new SQLParameter("@Cislo", _cisloFA),
                                                            new SQLParameter("@user", UserObject.Instance.UserName));

                            loadDataToGridView(false);
                            this.textBoxLocation.Text = string.Empty;
                            this.textBoxEAN.Text = string.Empty;
                            this.textBoxEAN.Focus();
                        }
                        else if (skzTable.Columns.Contains("VprNDStitekCislo") && _typ == PackCountForm.DocType.SKMP)
                        {
                            // Same for SKMP; the ADhist row gets RelAgID 8 instead of 7.
                            DatabaseClient.ExecuteNonQuery(@"UPDATE SKMP SET VprNDStitekDat = GETDATE() WHERE Cislo = @Cislo
                                                        INSERT INTO ADhist (RefAg, RefAD, Datum, Termin, Akce, Text1, Text2, RelAgID)
						                                SELECT ID, 1203, GETDATE(), GETDATE(), 'Načten ND štítek ' + VPrNDStitekCislo, 'Načten ND štítek ' + VPrNDStitekCislo, @user, 8 FROM SKMP WHERE Cislo = @cislo",
                                                            new SQLParameter("@Cislo", _cisloFA),
                                                            new SQLParameter("@user", UserObject.Instance.UserName));

                            loadDataToGridView(false);
                            this.textBoxLocation.Text = string.Empty;
                            this.textBoxEAN.Text = string.Empty;
                            this.textBoxEAN.Focus();
                        }
                        else
                        {
                            // When several open lines share the EAN, the first returned row is
                            // taken. The form then waits for that line's location.
                            _actItem = skzTable.Rows[0];
                            this.textBoxLocation.Focus();
                            this.textBoxLocation.SelectAll();
                        }
                    }
                    else
                    {
                        // Neither an open line nor a pending label matched: the item is not on the
                        // document, or it has already been picked in full.
                        MessageBox.Show("Položka nepatří do dokladu, nebo již byla načtena!", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        this.textBoxEAN.Focus();
                        this.textBoxEAN.SelectAll();
                    }
                }
            }
            catch (Exception ex) 
            {
                // Database errors in any branch end here, and the boxes keep their text.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Handles a scanned location. If the EAN box still holds the load-all code, every open
        /// line whose card has stock at that location is picked in one batch. Otherwise the single
        /// line in _actItem is picked from it, in a quantity the user may choose. Both paths need a
        /// loaded pallet, and a successful pick ends with a grid reload and empty EAN and location
        /// boxes.
        /// </summary>
        private void LoadLocationCode(string code)
        {
            try
            {
                // The branch is chosen by the EAN box text, not by LoadAll, so LoadAll is checked
                // separately next.
                if (this.textBoxEAN.Text == ConfigInfo.GetInstance().LoadAllCode)
                {
                    if (!LoadAll)
                    {
                        MessageBox.Show("Načítání všech položek není povolené pro tento doklad!", "Chyba",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        this.textBoxLocation.Text = string.Empty;
                        this.textBoxEAN.Text = string.Empty;
                        this.textBoxEAN.Focus();
                        return;
                    }

                    // A pallet must be loaded first; a _paletteID below 1 means loadPalette has
                    // not succeeded.
                    if (this._paletteID < 1)
                    {
                        MessageBox.Show("Načtěte paletu!", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        this.textBoxPaleta.SelectAll();
                        this.textBoxPaleta.Focus();
                        return;
                    }

                    // Answering No empties both boxes and leaves LoadAll as it is.
                    if (MessageBox.Show("Opravdu chcete načíst všechny položky z dané lokace?", "Upozornění", MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.No)
                    {
                        this.textBoxLocation.Text = string.Empty;
                        this.textBoxEAN.Text = string.Empty;
                        this.textBoxEAN.Focus();
                        return;
                    }

                    // Location supplies the Hall, Aisle, Rack, Floor and Window values that the
                    // lookup below matches exactly.
                    Location lo = new Location(code);
                    string query = string.Empty;

                    // A blocked or non-expedition location is refused by the Blocked and
                    // ToExpedition columns of the row read here.
                    DataTable dt1 = DatabaseClient.ExecuteQuery("SELECT Locations.ID as LocationsID, ToExpedition, Blocked " +
                                                                "FROM CYBEREL_WMS.dbo.Locations " +
                                                                "LEFT JOIN CYBEREL_WMS.dbo.Halls ON Halls.ID = Locations.RefHall " +
                                                                "WHERE Halls.ShortCut = @Hall AND Locations.Aisle = @Aisle AND Locations.Rack = @Rack AND Locations.Floor = @Floor AND Locations.Window = @Window",
                                                                new SQLParameter("@Hall", lo.Hall),
                                                                new SQLParameter("@Aisle", lo.Aisle),
                                                                new SQLParameter("@Rack", lo.Rack),
                                                                new SQLParameter("@Floor", lo.Floor),
                                                                new SQLParameter("@Window", lo.Window)).Tables[0];

                    // Blocked is tested before ToExpedition, so a location that is both blocked
                    // and non-expedition reports only the block.
                    if (dt1 != null && dt1.Rows.Count > 0 && Convert.ToBoolean(dt1.Rows[0]["Blocked"]))
                    {
                        MessageBox.Show("Lokace je blokovaná!", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        this.textBoxLocation.Focus();
                        this.textBoxLocation.SelectAll();
                        return;
                    }

                    if (dt1 != null && dt1.Rows.Count > 0 && !Convert.ToBoolean(dt1.Rows[0]["ToExpedition"]))
                    {
                        MessageBox.Show("Lokace není expediční!", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        this.textBoxLocation.Focus();
                        this.textBoxLocation.SelectAll();
                        return;
                    }

                    // When no location matches, no query runs, no message is shown and both boxes
                    // keep their text.
                    if (dt1 != null && dt1.Rows.Count > 0)
                    {
                        if (_typ == PackCountForm.DocType.FV)
                        {
                            // For each open FApol line whose card has a LocationItems row at this
                            // location, one movement is inserted for the smaller of the remaining
                            // quantity and the stock there. Remaining 10 with 4 in stock gives 4;
                            // remaining 3 with 8 gives 3. OUTPUT collects the new IDs in @IDS. The
                            // stock is then lowered by the summed amounts per card, and each
                            // touched line gets VPrKontroloval and a VPrKontrolPoc recomputed from
                            // all its movements.
                            query = "DECLARE @IDS TABLE (ID uniqueidentifier);" +
                                    "INSERT INTO CYBEREL_WMS.dbo.Movements(RefInventaryItem,[Type],RefPhSkz,RefSrcLocation,RefDestLocation," +
                                                                        "Amount," +
                                                                        "Creator,[Date],DateCreate,Terminal,Text," +
                                                                        "RefPhItem,PhType," +
                                                                        "Note,RefPalette)" +
                                    "OUTPUT INSERTED.ID INTO @IDS(ID)" +
                                                        "SELECT null,101,FApol.RefSkz0,@LocationID,null," +
                                                        "CASE WHEN (ISNULL(FApol.Mnozstvi, 0) - ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 101 AND Movements.RefPhItem = FApol.ID), 0)) > LocationItems.Amount " +
                                                                "THEN LocationItems.Amount ELSE ISNULL(FApol.Mnozstvi, 0) - ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 101 AND Movements.RefPhItem = FApol.ID), 0) END," +
                                                        "@UserID,GETDATE(),GETDATE(),@Terminal,@Cislo," +
                                                        "FApol.ID,101," +
                                                        "@Note,@RefPalette " +
                                    "FROM FApol " +
                                    "INNER JOIN FA ON Fa.ID = FApol.RefAg " +
                                    "INNER JOIN SKz ON Skz.ID = FApol.RefSKz0 " +
                                    "INNER JOIN CYBEREL_WMS.dbo.LocationItems ON LocationItems.RefPhSkz = FApol.RefSkz0 AND LocationItems.RefLocation = @LocationID " +
                                    "WHERE FA.Cislo = @Cislo AND Skz.RefSklad = @Sklad AND ISNULL(FApol.Mnozstvi, 0) > ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 101 AND Movements.RefPhItem = FApol.ID), 0) AND RelSkTyp = 1 AND ISNULL(SKz.EAN, '') <> '';" +
                                    "UPDATE CYBEREL_WMS.dbo.LocationItems SET Amount = ISNULL(LocationItems.Amount, 0) - Movements.Amount " +
                                    "FROM (SELECT SUM(ISNULL(Movements.Amount, 0)) as Amount, Movements.RefPhSkz FROM @IDS as IDTable " +
                                    "INNER JOIN CYBEREL_WMS.dbo.Movements ON Movements.ID = IDTable.ID GROUP BY Movements.RefPhSkz) as Movements " +
                                    "WHERE LocationItems.RefPhSkz = Movements.RefPhSkz AND LocationItems.RefLocation = @LocationID;" +
                                    "UPDATE FApol SET VPrKontroloval = @user, " +
                                    "VPrKontrolPoc = ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 101 AND Movements.RefPhItem = FApol.ID), 0) " +
                                    "FROM @IDS as IDTable " +
                                    "INNER JOIN CYBEREL_WMS.dbo.Movements ON Movements.ID = IDTable.ID " +
                                    "WHERE FApol.ID = Movements.RefPhItem";
                        }
                        else if (_typ == PackCountForm.DocType.SKPV)
                        {
                            // The same three steps for SKPVpol with PhType 201, while the Type
                            // column stays 101. The document's VprNDStitekDat is then stamped and
                            // an ADhist row logged, as a label scan in LoadEANCode would do.
                            query = "DECLARE @IDS TABLE (ID uniqueidentifier);" +
                                    "INSERT INTO CYBEREL_WMS.dbo.Movements(RefInventaryItem,[Type],RefPhSkz,RefSrcLocation,RefDestLocation," +
                                                                        "Amount," +
                                                                        "Creator,[Date],DateCreate,Terminal,Text," +
                                                                        "RefPhItem,PhType," +
                                                                        "Note,RefPalette)" +
                                    "OUTPUT INSERTED.ID INTO @IDS(ID)" +
                                                        "SELECT null,101,SKPVpol.RefSkz0,@LocationID,null," +
                                                        "CASE WHEN (ISNULL(SKPVpol.Mnozstvi, 0) - ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 201 AND Movements.RefPhItem = SKPVpol.ID), 0)) > LocationItems.Amount " +
                                                            "THEN LocationItems.Amount ELSE ISNULL(SKPVpol.Mnozstvi, 0) - ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 201 AND Movements.RefPhItem = SKPVpol.ID), 0) END," +
                                                        "@UserID,GETDATE(),GETDATE(),@Terminal,@Cislo," +
                                                        "SKPVpol.ID,201," +
                                                        "@Note,@RefPalette " +
                                    "FROM SKPVpol " +
                                    "INNER JOIN SKPV ON SKPV.ID = SKPVpol.RefAg " +
                                    "INNER JOIN SKz ON Skz.ID = SKPVpol.RefSKz0 " +
                                    "INNER JOIN CYBEREL_WMS.dbo.LocationItems ON LocationItems.RefPhSkz = SKPVpol.RefSkz0 AND LocationItems.RefLocation = @LocationID " +
                                    "WHERE SKPV.Cislo = @Cislo AND Skz.RefSklad = @Sklad AND ISNULL(SKPVpol.Mnozstvi, 0) > ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 201 AND Movements.RefPhItem = SKPVpol.ID), 0) AND RelSkTyp = 1 AND ISNULL(SKz.EAN, '') <> '';" +
                                    "UPDATE CYBEREL_WMS.dbo.LocationItems SET Amount = ISNULL(LocationItems.Amount, 0) - Movements.Amount " +
                                    "FROM (SELECT SUM(ISNULL(Movements.Amount, 0)) as Amount, Movements.RefPhSkz FROM @IDS as IDTable " +
                                    "INNER JOIN CYBEREL_WMS.dbo.Movements ON Movements.ID = IDTable.ID GROUP BY Movements.RefPhSkz) as Movements " +
                                    "WHERE LocationItems.RefPhSkz = Movements.RefPhSkz AND LocationItems.RefLocation = @LocationID;" +
                                    "UPDATE SKPVpol SET VPrKontroloval = @user, VPrKontrolPoc = ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 201 AND Movements.RefPhItem = SKPVpol.ID), 0) " +
                                    "FROM @IDS as IDTable " +
                                    "INNER JOIN CYBEREL_WMS.dbo.Movements ON Movements.ID = IDTable.ID " +
                                    "WHERE SKPVpol.ID = Movements.RefPhItem;" +
                                    "UPDATE SKPV SET VprNDStitekDat = GETDATE() WHERE Cislo = @Cislo " +
                                    "INSERT INTO ADhist (RefAg, RefAD, Datum, Termin, Akce, Text1, Text2, RelAgID) " +
                                    "SELECT ID, 1203, GETDATE(), GETDATE(), 'Načten ND štítek ' + VPrNDStitekCislo, 'Načten ND štítek ' + VPrNDStitekCislo, @user, 7 FROM SKPV WHERE Cislo = @Cislo";
                        }
                        else
                        {
                            // The same for SKMPpol with PhType 401, and RelAgID 8 in the ADhist
                            // row.
                            query = "DECLARE @IDS TABLE (ID uniqueidentifier);" +
                                    "INSERT INTO CYBEREL_WMS.dbo.Movements(RefInventaryItem,[Type],RefPhSkz,RefSrcLocation,RefDestLocation," +
                                                                        "Amount,Creator,[Date],DateCreate,Terminal,Text," +
                                                                        "RefPhItem,PhType," +
                                                                        "Note,Refpalette)" +
                                    "OUTPUT INSERTED.ID INTO @IDS(ID)" +
                                                        "SELECT null,101,SKMPpol.RefSkz,@LocationID,null," +
                                                        "CASE WHEN (ISNULL(SKMPpol.Mnozstvi, 0) - ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 401 AND Movements.RefPhItem = SKMPpol.ID), 0)) > LocationItems.Amount " +
                                                            "THEN LocationItems.Amount ELSE ISNULL(SKMPpol.Mnozstvi, 0) - ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 401 AND Movements.RefPhItem = SKMPpol.ID), 0) END," +
                                                        "@UserID,GETDATE(),GETDATE(),@Terminal,@Cislo," +
                                                        "SKMPpol.ID,401,@Note,@RefPalette " +
                                    "FROM SKMPpol " +
                                    "INNER JOIN SKMP ON SKMP.ID = SKMPpol.RefAg " +
                                    "INNER JOIN SKz ON Skz.ID = SKMPpol.RefSkz " +
                                    "INNER JOIN CYBEREL_WMS.dbo.LocationItems ON LocationItems.RefPhSkz = SKMPpol.RefSkz AND LocationItems.RefLocation = @LocationID " +
                                    "WHERE SKMP.Cislo = @Cislo AND Skz.RefSklad = @Sklad AND ISNULL(SKMPpol.Mnozstvi, 0) > ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 401 AND Movements.RefPhItem = SKMPpol.ID), 0) AND RelSkTyp = 1 AND ISNULL(SKz.EAN, '') <> '';" +
                                    "UPDATE CYBEREL_WMS.dbo.LocationItems SET Amount = ISNULL(LocationItems.Amount, 0) - Movements.Amount " +
                                    "FROM (SELECT SUM(ISNULL(Movements.Amount, 0)) as Amount, Movements.RefPhSkz FROM @IDS as IDTable " +
                                    "INNER JOIN CYBEREL_WMS.dbo.Movements ON Movements.ID = IDTable.ID GROUP BY Movements.RefPhSkz) as Movements " +
                                    "WHERE LocationItems.RefPhSkz = Movements.RefPhSkz AND LocationItems.RefLocation = @LocationID;" +
                                    "UPDATE SKMPpol SET VPrKontroloval = @user, VPrKontrolPoc = ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 401 AND Movements.RefPhItem = SKMPpol.ID), 0) " +
                                    "FROM @IDS as IDTable " +
                                    "INNER JOIN CYBEREL_WMS.dbo.Movements ON Movements.ID = IDTable.ID " +
                                    "WHERE SKMPpol.ID = Movements.RefPhItem;" +
                                    "UPDATE SKMP SET VprNDStitekDat = GETDATE() WHERE Cislo = @Cislo " +
                                    "INSERT INTO ADhist (RefAg, RefAD, Datum, Termin, Akce, Text1, Text2, RelAgID) " +
						            "SELECT ID, 1203, GETDATE(), GETDATE(), 'Načten ND štítek ' + VPrNDStitekCislo, 'Načten ND štítek ' + VPrNDStitekCislo, @user, 8 FROM SKMP WHERE Cislo = @Cislo";
                        }

                        // The @Note parameter is the pallet number as loadPalette stores it: the
                        // pallet text without its prefix. An empty pallet box gives an empty note.
                        DatabaseClient.ExecuteNonQuery(query,
                            new SQLParameter("LocationID", dt1.Rows[0]["LocationsID"]),
                            new SQLParameter("Cislo", _cisloFA), 
                            new SQLParameter("Sklad", _sklad),
                            new SQLParameter("@user", UserObject.Instance.UserName),
                            new SQLParameter("@UserID", UserObject.Instance.ID),
                            new SQLParameter("@Terminal", UserObject.Instance.Terminal),
                            new SQLParameter("@Note", this.textBoxPaleta.Text.Length > 0 && this.textBoxPaleta.Text[0] == PALETA_PREFIX ? this.textBoxPaleta.Text.Substring(1) : this.textBoxPaleta.Text),
                            new SQLParameter("@RefPalette", this._paletteID));

                        // The reload can close the form when nothing is open any more. Because the
                        // EAN box is emptied, another bulk pick needs the load-all code scanned
                        // again.
                        loadDataToGridView(false);
                        this.textBoxLocation.Text = string.Empty;
                        this.textBoxEAN.Text = string.Empty;
                        this.textBoxEAN.Focus();
                    }
                }
                else
                {
                    // _actItem comes from the last EAN scan that matched an item line.
                    if (this._actItem != null)
                    {
                        if (this._paletteID < 1)
                        {
                            MessageBox.Show("Načtěte paletu!", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            this.textBoxPaleta.SelectAll();
                            this.textBoxPaleta.Focus();
                            return;
                        }

                        // The same location parts are matched as in the bulk path, but here only
                        // together with this item's card.
                        Location lo = new Location(code);
                        string query = string.Empty;
                        
                        // Looks up the stock row of this item's card at the scanned location and
                        // returns its amount, both IDs and the location's flags. A location that
                        // exists but has no row for the card counts as not found.
                        DataTable dt1 = DatabaseClient.ExecuteQuery("SELECT LocationItems.Amount, Locations.ID as LocationsID, LocationItems.ID as LocationItemsID, ToExpedition, Blocked " +
                                                                    "FROM CYBEREL_WMS.dbo.LocationItems " +
                                                                    "INNER JOIN CYBEREL_WMS.dbo.Locations ON LocationItems.RefLocation = Locations.ID " +
                                                                    "INNER JOIN CYBEREL_WMS.dbo.Halls ON Halls.ID = Locations.RefHall " +
                                                                    "WHERE LocationItems.RefPhSKz = @RefPhSkz AND Halls.ShortCut = @Hall " +
                                                                    "AND Locations.Aisle = @Aisle AND Locations.Rack = @Rack AND Locations.Floor = @Floor AND Locations.Window = @Window",
                                                                    new SQLParameter("@RefPhSkz", _actItem["RefSkz0"]),
                                                                    new SQLParameter("@Hall", lo.Hall),
                                                                    new SQLParameter("@Aisle", lo.Aisle),
                                                                    new SQLParameter("@Rack", lo.Rack),
                                                                    new SQLParameter("@Floor", lo.Floor),
                                                                    new SQLParameter("@Window", lo.Window)).Tables[0];

                        if (dt1 != null && dt1.Rows.Count > 0)
                        {
                            // toWork is the quantity to pick; it stays 1 unless the amount dialog
                            // below is shown.
                            decimal toWork = 1;

                            // In this path ToExpedition is tested before Blocked.
                            if (Convert.ToBoolean(dt1.Rows[0]["ToExpedition"]) == false)
                            {
                                MessageBox.Show("Lokace není expediční!");
                                this.textBoxLocation.Focus();
                                this.textBoxLocation.SelectAll();
                                return;
                            }

                            if (Convert.ToBoolean(dt1.Rows[0]["Blocked"]) == true)
                            {
                                MessageBox.Show("Lokace je blokovaná!");
                                this.textBoxLocation.Focus();
                                this.textBoxLocation.SelectAll();
                                return;
                            }

                            // Stock of zero or less at this location is refused, and the message
                            // shows the recorded amount.
                            if (Convert.ToDecimal(dt1.Rows[0]["Amount"]) > decimal.Zero)
                            {
                                // The cap is the smaller of the stock here and KNacteni from the
                                // EAN scan: 5 in stock with 8 still to pick gives 5.
                                decimal maxAmount = Convert.ToDecimal(dt1.Rows[0]["Amount"]) < Convert.ToDecimal(_actItem["KNacteni"]) ? Convert.ToDecimal(dt1.Rows[0]["Amount"]) : Convert.ToDecimal(_actItem["KNacteni"]);

                                // Only a cap above 3 opens FormLoadAmount; a cap up to 3 picks a
                                // single piece without asking. The (int) cast drops any fraction,
                                // so a cap of 7.5 offers 7.
                                if (maxAmount > decimal.Zero && maxAmount > 3)
                                {
                                    using (FormLoadAmount frm = new FormLoadAmount((int)maxAmount))
                                    {
                                        frm.ShowDialog();

                                        // Cancel drops the item and empties both boxes; otherwise
                                        // frm.Amount becomes the quantity.
                                        if (!frm.Cancel)
                                        {
                                            toWork = frm.Amount;
                                        }
                                        else
                                        {
                                            _actItem = null;
                                            this.textBoxLocation.Text = string.Empty;
                                            this.textBoxEAN.Text = string.Empty;
                                            this.textBoxEAN.Focus();
                                            return;
                                        }
                                    }
                                }

                                // query2 runs first and on its own. It rewrites the line's
                                // VPrKontrolPoc from its movements and returns the quantity still
                                // open, read from the database now rather than from _actItem, so
                                // movements written since the EAN scan are counted.
                                string query2 = string.Empty;

                                if (_typ == PackCountForm.DocType.FV)
                                {
                                    query2 = "UPDATE FApol SET VPrKontrolPoc = ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 101 AND Movements.RefPhItem = FApol.ID), 0) WHERE FApol.ID = @RefID;" +
                                             "SELECT ISNULL(FApol.Mnozstvi, 0) - ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 101 AND Movements.RefPhItem = FApol.ID), 0) as maxAmount FROM FApol WHERE FApol.ID = @RefID";

                                    // The pick itself. VPrKontrolPoc is raised by @Amount only
                                    // while the line is still short (Mnozstvi above
                                    // VPrKontrolPoc). One movement with Type and PhType 101 is
                                    // inserted, and the same amount is taken off the stock row
                                    // found above, by its ID.
                                    query = "UPDATE FApol SET VPrKontroloval = @user, VPrKontrolPoc = ISNULL(VPrKontrolPoc, 0) + @Amount WHERE ID = @RefID  AND ISNULL(FApol.Mnozstvi, 0) > ISNULL(Fapol.VPrKontrolPoc, 0);" +
                                             "INSERT INTO CYBEREL_WMS.dbo.Movements(RefInventaryItem,[Type],RefPhSkz,RefSrcLocation,RefDestLocation," +
									                                                "Amount,Creator,[Date],DateCreate,Terminal,Text," +
									                                                "RefPhItem,PhType," +
									                                                "Note, RefPalette) " +
									                        "VALUES (null,101,@RefPhSkz,@LocationID,null," +
									                                    "@Amount,@UserID,GETDATE(),GETDATE(),@Terminal,@Cislo," +
									                                    "@RefID,101,@Note,@RefPalette) " +
                                             "UPDATE CYBEREL_WMS.dbo.LocationItems SET Amount = ISNULL(LocationItems.Amount, 0) - @Amount " +
		                                                "FROM CYBEREL_WMS.dbo.LocationItems " +
		                                                "WHERE LocationItems.ID = @LocationItemID";
                                }
                                else if (_typ == PackCountForm.DocType.SKPV)
                                {
                                    // PhType 201 is used both in the recount and in the inserted
                                    // movement.
                                    query2 = "UPDATE SKPVpol SET VPrKontrolPoc = ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 201 AND Movements.RefPhItem = SKPVpol.ID), 0) WHERE SKPVpol.ID = @RefID;" +
                                             "SELECT ISNULL(SKPVpol.Mnozstvi, 0) - ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 201 AND Movements.RefPhItem = SKPVpol.ID), 0) as maxAmount FROM SKPVpol WHERE SKPVpol.ID = @RefID";

                                    // The SKPVpol pick has the same three statements as the FV
                                    // one, with PhType 201 and Type 101 on the movement.
                                    query = "UPDATE SKPVpol SET VPrKontroloval = @user, VPrKontrolPoc = ISNULL(VPrKontrolPoc, 0) + @Amount WHERE ID = @RefID  AND ISNULL(SKPVpol.Mnozstvi, 0) > ISNULL(SKPVpol.VPrKontrolPoc, 0);" +
                                             "INSERT INTO CYBEREL_WMS.dbo.Movements(RefInventaryItem,[Type],RefPhSkz,RefSrcLocation,RefDestLocation," +
                                                                                "Amount,Creator,[Date],DateCreate,Terminal,Text," +
                                                                                "RefPhItem,PhType," +
                                                                                "Note,RefPalette) " +
                                                                "VALUES (null,101,@RefPhSkz,@LocationID,null,@Amount,@UserID,GETDATE(),GETDATE()," +
                                    "@Terminal,@Cislo,@RefID,201," +
                                    "@Note,@RefPalette) " +
                                             "UPDATE CYBEREL_WMS.dbo.LocationItems SET Amount = ISNULL(LocationItems.Amount, 0) - @Amount " +
		                                                "FROM CYBEREL_WMS.dbo.LocationItems " +
		                                                "WHERE LocationItems.ID = @LocationItemID";
                                }
                                else
                                {
                                    // The SKMP branch uses PhType 401 in the recount and in the
                                    // inserted movement.
                                    query2 = "UPDATE SKMPpol SET VPrKontrolPoc = ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 401 AND Movements.RefPhItem = SKMPpol.ID), 0) WHERE SKMPpol.ID = @RefID;" +
                                             "SELECT ISNULL(SKMPpol.Mnozstvi, 0) - ISNULL((SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.Movements WITH(NOLOCK) WHERE Movements.PhType = 401 AND Movements.RefPhItem = SKMPpol.ID), 0) as maxAmount FROM SKMPpol WHERE SKMPpol.ID = @RefID";

                                    query = "UPDATE SKMPpol SET VPrKontroloval = @user, VPrKontrolPoc = ISNULL(VPrKontrolPoc, 0) + @Amount WHERE ID = @RefID  AND ISNULL(SKMPpol.Mnozstvi, 0) > ISNULL(SKMPpol.VPrKontrolPoc, 0);" +
                                             "INSERT INTO CYBEREL_WMS.dbo.Movements(RefInventaryItem,[Type],RefPhSkz,RefSrcLocation,RefDestLocation," +
                                                                                "Amount,Creator,[Date],DateCreate,Terminal,Text," +
                                                                                "RefPhItem,PhType," +
                                                                                "Note,RefPalette) " +
                                                                "VALUES (null,101,@RefPhSkz,@LocationID,null,@Amount,@UserID,GETDATE(),GETDATE()," +
                                                                "@Terminal,@Cislo,@RefID,401," +
                                                                "@Note,@RefPalette) " +
                                             "UPDATE CYBEREL_WMS.dbo.LocationItems SET Amount = ISNULL(LocationItems.Amount, 0) - @Amount " +
		                                                "FROM CYBEREL_WMS.dbo.LocationItems " +
		                                                "WHERE LocationItems.ID = @LocationItemID";
                                }

                                // Only @RefID is needed; this read runs before any stock or
                                // movement is written.
                                DataTable dt3 = DatabaseClient.ExecuteQuery(query2,
                                    new SQLParameter("@RefID", _actItem["ID"])).Tables[0];

                                if (dt3 != null && dt3.Rows.Count > 0)
                                {
                                    // The fresh remaining quantity replaces the cap and decides
                                    // whether the pick may go ahead.
                                    maxAmount = Convert.ToDecimal(dt3.Rows[0]["maxAmount"]);

                                    // Nothing is left to pick: the item is dropped and the grid
                                    // reloaded, which can close the form.
                                    if (maxAmount < 1)
                                    {
                                        MessageBox.Show("Už byly vychystány všechny kusy této položky!", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                        loadDataToGridView(false);
                                        this._actItem = null;
                                        this.textBoxLocation.Text = string.Empty;
                                        this.textBoxEAN.Text = string.Empty;
                                        this.textBoxEAN.Focus();
                                        return;
                                    }

                                    // Less is left than was chosen, e.g. 2 left and 5 entered. The
                                    // grid is reloaded but _actItem is kept, so the location can
                                    // be rescanned for the same item.
                                    if (maxAmount < toWork)
                                    {
                                        MessageBox.Show("Zbývá vychystat pouze " + maxAmount + " ks této položky!", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                        loadDataToGridView(false);
                                        this.textBoxLocation.Focus();
                                        return;
                                    }
                                }
                                else
                                {
                                    // No row came back for the line ID, so the line no longer
                                    // exists and the item is dropped.
                                    MessageBox.Show("Položka neexistuje!", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                    loadDataToGridView(false);
                                    this._actItem = null;
                                    this.textBoxLocation.Text = string.Empty;
                                    this.textBoxEAN.Text = string.Empty;
                                    this.textBoxEAN.Focus();
                                    return;
                                }

                                // @RefID and @RefPhSkz come from _actItem, @LocationID and
                                // @LocationItemID from the stock row found above, and @Amount is
                                // toWork. @Note is derived from the pallet box as in the bulk
                                // path.
                                DatabaseClient.ExecuteNonQuery(query,
                                    new SQLParameter("@RefPalette", this._paletteID),
                                    new SQLParameter("@user", UserObject.Instance.UserName),
                                    new SQLParameter("@UserID", UserObject.Instance.ID),
                                    new SQLParameter("@Terminal", UserObject.Instance.Terminal),
                                    new SQLParameter("@Cislo", _cisloFA),
                                    new SQLParameter("@Note", this.textBoxPaleta.Text.Length > 0 && this.textBoxPaleta.Text[0] == PALETA_PREFIX ? this.textBoxPaleta.Text.Substring(1) : this.textBoxPaleta.Text),
                                    new SQLParameter("@RefID", _actItem["ID"]),
                                    new SQLParameter("@RefPhSkz", _actItem["RefSkz0"]),
                                    new SQLParameter("@LocationID", dt1.Rows[0]["LocationsID"]),
                                    new SQLParameter("@LocationItemID", dt1.Rows[0]["LocationItemsID"]),
                                    new SQLParameter("@Amount", toWork));

                                // _actItem stays set after a pick, so another location scan
                                // without a new EAN picks the same line again.
                                loadDataToGridView(false);
                                this.textBoxLocation.Text = string.Empty;
                                this.textBoxEAN.Text = string.Empty;
                                this.textBoxEAN.Focus();
                            }
                            else
                            {
                                // The stock row exists but holds nothing; focus stays on the
                                // location box for another scan.
                                MessageBox.Show("Na daném umístění je evidováno " + dt1.Rows[0]["Amount"].ToString() + " ks této položky!", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                this.textBoxLocation.Focus();
                                this.textBoxLocation.SelectAll();
                            }
                        }
                        else
                        {
                            // The card has no stock row at this location, or the location does not
                            // exist.
                            MessageBox.Show("Položka nebyla na daném umístění nalezena!", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            this.textBoxLocation.Focus();
                            this.textBoxLocation.SelectAll();
                        }
                    }
                    else
                    {
                        // No item is waiting: an EAN must be scanned before a location.
                        MessageBox.Show("Načtěte nejprve EAN kód položky!", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        this.textBoxEAN.Focus();
                        this.textBoxEAN.SelectAll();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any database error in either path ends here, and _actItem and the boxes keep
                // their state.
                MessageBox.Show(ex.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        #endregion

        #region Buttons

        /// <summary>
        /// Sizes the form, runs the first grid load, which builds the column styles, and puts focus
        /// in the pallet box so a pallet is scanned first. When the platform string equals
        /// DisplayEvSet.PLATFORM_WINCE, the form takes the primary screen's size; on any other
        /// platform it is maximized.
        /// </summary>
        private void InvoiceItemsForm_Load(object sender, EventArgs e)
        {
            if (Environment.OSVersion.Platform.ToString() == DisplayEvSet.PLATFORM_WINCE)
            {
                this.Height = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
                this.Width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            }
            else
            {
                this.WindowState = FormWindowState.Maximized;
            }

            // With first set to true, an empty document only clears the grid instead of moving on
            // to PackCountForm.
            loadDataToGridView(true);
            this.textBoxPaleta.Focus();
        }

        /// <summary>
        /// OK button beside the EAN box; it takes the same route as Enter there, including the
        /// pallet redirect.
        /// </summary>
        private void OKBtn_Click(object sender, EventArgs e)
        {
            if (this.textBoxEAN.Text.Length > 0 && this.textBoxEAN.Text[0] == PALETA_PREFIX)
            {
                try
                {
                    this.textBoxPaleta.Text = this.textBoxEAN.Text;
                    this.textBoxEAN.Text = string.Empty;
                    loadPalette(this.textBoxPaleta.Text);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    this.textBoxPaleta.SelectAll();
                    this.textBoxPaleta.Focus();
                }
            }
            else
            {
                LoadEANCode(this.textBoxEAN.Text);
            }
        }
                
        /// <summary>
        /// Zpět button; it closes the form the same way Escape does.
        /// </summary>
        private void closeBtn_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// OK button beside the location box; it takes the same route as Enter there, including the
        /// pallet redirect.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (this.textBoxLocation.Text.Length > 0 && this.textBoxLocation.Text[0] == PALETA_PREFIX)
            {
                try
                {
                    this.textBoxPaleta.Text = this.textBoxLocation.Text;
                    this.textBoxLocation.Text = string.Empty;
                    loadPalette(this.textBoxPaleta.Text);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    this.textBoxPaleta.SelectAll();
                    this.textBoxPaleta.Focus();
                }
            }
            else
            {
                LoadLocationCode(this.textBoxLocation.Text);
            }
        }

        #endregion 

        /// <summary>
        /// OK button beside the pallet box; it takes the same route as Enter there: load the
        /// pallet, then move to the EAN box.
        /// </summary>
        private void buttonOKPaleta_Click(object sender, EventArgs e)
        {
            try
            {
                loadPalette(this.textBoxPaleta.Text);
                this.textBoxEAN.SelectAll();
                this.textBoxEAN.Focus();
            }
            catch (Exception ex)
            {
                this.textBoxPaleta.SelectAll();
                this.textBoxPaleta.Focus();
                MessageBox.Show(ex.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Finds the pallet with the given number, or creates it, and stores its ID in _paletteID.
        /// The leading '#' is stripped first, so "#123" and "123" name the same pallet. An empty
        /// number and any failure leave _paletteID at -1 and end in an exception carrying only the
        /// original message, which every caller shows.
        /// </summary>
        private void loadPalette(string number)
        {
            try
            {
                if (!string.IsNullOrEmpty(number))
                {
                    // Runs as one batch. If no pallet has the number, one is inserted with the
                    // selected combo type, the user ID as creator and the current time, and its ID
                    // is captured through OUTPUT; otherwise the first existing row's ID is used.
                    // The final SELECT returns that ID either way. The combo type matters only on
                    // creation; an existing pallet keeps its own type.
                    DataTable table = DatabaseClient.ExecuteQuery(@"DECLARE @ID table(ID int)
                                                IF(NOT EXISTS(SELECT 1 FROM CYBEREL_WMS.dbo.Palettes WHERE Palettes.Number = @Number))
                                                BEGIN
                                                    INSERT INTO CYBEREL_WMS.dbo.Palettes (Number, RefType, Creator, DateCreated) OUTPUT inserted.ID INTO @ID
                                                    VALUES(@Number, @Type, @User, GETDATE())
                                                END
                                                ELSE
                                                BEGIN
                                                    INSERT INTO @ID (ID) SELECT TOP 1 ID FROM CYBEREL_WMS.dbo.Palettes WHERE Palettes.Number = @Number
                                                END
                                                SELECT ID FROM @ID", new SQLParameter("@Number", number.Length > 0 && number[0] == PALETA_PREFIX ? number.Substring(1) : number),
                                                                     new SQLParameter("@User", UserObject.Instance.ID), 
                                                                     new SQLParameter("@Type", (int)this.comboBoxType.SelectedValue)).Tables[0];

                    // _paletteID changes only when a non-null ID comes back.
                    if (table != null && table.Rows.Count > 0 && table.Rows[0][0] != DBNull.Value)
                    {
                        this._paletteID = (int)table.Rows[0][0];
                    }
                }
                else
                {
                    // Empty input counts as having no pallet.
                    this._paletteID = -1;
                    throw new Exception("Načtěte paletu!");
                }
            }
            catch (Exception ex)
            {
                // Any failure, including the empty input above, clears the pallet, so picks are
                // refused until a pallet loads.
                this._paletteID = -1;
                throw new Exception(ex.Message);
            }
        }
    }
}
