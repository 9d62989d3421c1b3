/*
 * Runs a two-scan transfer screen: the user scans an item's EAN, then the location it is taken
 * from, and each confirmed pair books an amount into the transfer through a stored procedure. The
 * constructor receives the transfer ids and a DataTable of items from the caller, and the form
 * changes that table in place: it fills Location and LocationOrder, raises VPrKontrolPoc and
 * removes rows once they are fully loaded. LoadEANCode stores the matched row in _actItem, and
 * LoadLocationCode needs that row to be set first. It clears the row again after each booking or
 * cancel. The grid is rebound after every booking, and the form closes itself once no rows remain.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CYBEREL.WMS.Common;
using CYBEREL.WMS.Database;
using CYBEREL.WMS.Database.Client;
using System.Linq;

namespace VykryvaniFaktur
{
    public class MultiDocItemsForm : Form
    {
        private IContainer components;
        private TextBox textBoxEAN;
        private Label statusLabel;
        private Button closeBtn;
        private Label headerLabel;
        private Label label1;
        private Panel panel1;
        private Button OKBtn;
        private DataGrid itemsDataGrid;
        private TextBox textBoxLocation;
        private Label label2;
        private Button button1;

        private int _transferID;
        private DataTable _items;
        /// <summary>
        /// Row chosen by the last accepted EAN scan. It is null until a scan is accepted and is
        /// reset after each booking or cancelled amount prompt, so a location scan without a
        /// preceding EAN is refused.
        /// </summary>
        private DataRow _actItem;
        private int _refDestLocation;
        /// <summary>
        /// SQL OR-filter over the items' SkzID values. It is built once on the first grid load from
        /// the rows present then, and reused later even after rows are removed.
        /// </summary>
        private string _SkzIDS;
        /// <summary>
        /// SQL fragment restricting the location lookup to the configured halls. It stays empty,
        /// meaning no hall restriction, when the configuration lists no halls.
        /// </summary>
        private string _halls;

        /// <summary>
        /// Only stores the arguments and sets the labels; the grid is filled in the Load handler.
        /// By then the items table must carry SkzID, EAN, Kod, Mnozstvi, VPrKontrolPoc, MJ,
        /// Location and LocationOrder columns, since the methods below read or write them.
        /// </summary>
        public MultiDocItemsForm(string transferNumber, int transferID, int refDestLocation, DataTable items)
        {
            InitializeComponent();

            _transferID = transferID;
            _items = items;
            _refDestLocation = refDestLocation;

            this.statusLabel.Text = "Přihlášen: " + UserObject.Instance.UserName;
            this.headerLabel.Text = "Převod č. " + transferNumber;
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
        /// KeyPreview set here lets KeyboardKeyDown receive Enter and Escape while a text box has
        /// focus, and the Load wiring here triggers the first grid fill.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBoxEAN = new TextBox();
            this.statusLabel = new Label();
            this.closeBtn = new Button();
            this.headerLabel = new Label();
            this.label1 = new Label();
            this.panel1 = new Panel();
            this.button1 = new Button();
            this.textBoxLocation = new TextBox();
            this.label2 = new Label();
            this.OKBtn = new Button();
            this.itemsDataGrid = new DataGrid();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxEAN
            // 
            this.textBoxEAN.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.textBoxEAN.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            this.textBoxEAN.Location = new Point(61, 6);
            this.textBoxEAN.Name = "textBoxEAN";
            this.textBoxEAN.Size = new Size(201, 31);
            this.textBoxEAN.TabIndex = 0;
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
            this.closeBtn.Size = new Size(70, 39);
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
            this.headerLabel.Text = "Faktura č.";
            this.headerLabel.TextAlign = ContentAlignment.TopCenter;
            // 
            // label1
            // 
            this.label1.Font = new Font("Tahoma", 15F, FontStyle.Bold);
            this.label1.Location = new Point(3, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(77, 28);
            this.label1.Text = "EAN";
            // 
            // panel1
            // 
            this.panel1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.panel1.Controls.Add(this.button1);
            this.panel1.Controls.Add(this.textBoxLocation);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.OKBtn);
            this.panel1.Controls.Add(this.textBoxEAN);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new Point(3, 31);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(312, 80);
            // 
            // button1
            // 
            this.button1.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.button1.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            this.button1.Location = new Point(262, 42);
            this.button1.Name = "button1";
            this.button1.Size = new Size(45, 31);
            this.button1.TabIndex = 7;
            this.button1.Text = "OK";
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // textBoxLocation
            // 
            this.textBoxLocation.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.textBoxLocation.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            this.textBoxLocation.Location = new Point(102, 42);
            this.textBoxLocation.Name = "textBoxLocation";
            this.textBoxLocation.Size = new Size(160, 31);
            this.textBoxLocation.TabIndex = 5;
            // 
            // label2
            // 
            this.label2.Font = new Font("Tahoma", 15F, FontStyle.Bold);
            this.label2.Location = new Point(3, 42);
            this.label2.Name = "label2";
            this.label2.Size = new Size(109, 28);
            this.label2.Text = "Umístění";
            // 
            // OKBtn
            // 
            this.OKBtn.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.OKBtn.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            this.OKBtn.Location = new Point(262, 6);
            this.OKBtn.Name = "OKBtn";
            this.OKBtn.Size = new Size(45, 31);
            this.OKBtn.TabIndex = 2;
            this.OKBtn.Text = "OK";
            this.OKBtn.Click += new EventHandler(this.OKBtn_Click);
            // 
            // itemsDataGrid
            // 
            this.itemsDataGrid.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.itemsDataGrid.BackgroundColor = Color.FromArgb(128, 128, 128);
            this.itemsDataGrid.GridLineColor = Color.Transparent;
            this.itemsDataGrid.Location = new Point(3, 115);
            this.itemsDataGrid.Name = "itemsDataGrid";
            this.itemsDataGrid.Size = new Size(312, 106);
            this.itemsDataGrid.TabIndex = 16;
            // 
            // MultiDocItemsForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = SystemColors.AppWorkspace;
            this.ClientSize = new Size(318, 295);
            this.Controls.Add(this.itemsDataGrid);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.closeBtn);
            this.Controls.Add(this.headerLabel);
            this.Controls.Add(this.panel1);
            this.Font = new Font("Arial", 15F, FontStyle.Regular);
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "MultiDocItemsForm";
            this.Text = "Vykrývání faktur";
            this.Load += new EventHandler(this.MultiDocItemsForm_Load);
            this.KeyDown += new KeyEventHandler(this.KeyboardKeyDown);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void KeyboardKeyDown(object sender, KeyEventArgs e)
        {
            // Enter acts like the OK button of whichever text box holds focus, so a scanner that
            // ends each code with Enter drives the EAN-then-location sequence without touching the
            // screen.
            if (e.KeyCode == Keys.Enter)
            {
                if (this.textBoxEAN.Focused)
                {
                    LoadEANCode(this.textBoxEAN.Text);
                }
                else if(this.textBoxLocation.Focused)
                {
                    LoadLocationCode(this.textBoxLocation.Text);
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Looks up a suggested pick location for every item, writes it into the items table, sorts
        /// by it and rebinds the grid. The flag first adds the column styles once, on the call from
        /// Load.
        /// </summary>
        private void loadDataToGridView(bool first)
        {
            try
            {
                if(String.IsNullOrEmpty(_halls))
                {
                    foreach(string hall in ConfigInfo.GetInstance().Halls)
                    {
                        // Doubling single quotes keeps a hall shortcut that contains an apostrophe
                        // inside its SQL string literal.
                        string safeHall = (hall ?? string.Empty).Replace("'", "''");
                        // The first hall opens the group and the rest are ORed in. For halls A and
                        // B the result is " AND (Halls.ShortCut = 'A' OR Halls.ShortCut = 'B')",
                        // which the query appends after the other WHERE conditions.
                        _halls += String.IsNullOrEmpty(_halls) ? " AND (Halls.ShortCut = '" + safeHall + "'" : " OR Halls.ShortCut = '" + safeHall + "'"; 
                    }
                    _halls += String.IsNullOrEmpty(_halls) ? String.Empty : ")";
                }

                if (String.IsNullOrEmpty(_SkzIDS))
                {
                    foreach (DataRow item in _items.Rows)
                    {
                        // For items with SkzID 5 and 9 this yields "Skz.ID = 5 OR Skz.ID = 9",
                        // wrapped in parentheses below.
                        _SkzIDS += (String.IsNullOrEmpty(_SkzIDS) ? string.Empty : " OR ") + "Skz.ID = " + item["SkzID"];
                    }
                    _SkzIDS = "(" + _SkzIDS + ")";
                }

                // For each item, the subquery takes the location with the lowest Order among
                // expedition locations in the allowed halls that hold a positive amount. The text
                // is built as Hall-Aisle-Rack-Floor-Window. When no such location exists, both
                // left joins give nulls, so the item shows "----" with LocationOrder 0 and sorts
                // first.
                DataTable locations = DatabaseClient.ExecuteQuery(@"SELECT SKz.ID, ISNULL(Locations.[Order], 0) as LocationOrder, ISNULL(Halls.ShortCut, '') + '-' + ISNULL(Locations.Aisle, '') + '-' + ISNULL(Locations.Rack, '') + '-' + ISNULL(Locations.Floor, '') + '-' + ISNULL(Locations.Window, '') as Location
                                                FROM SKz 
                                                LEFT JOIN CYBEREL_WMS.dbo.Locations ON Locations.ID = (SELECT TOP (1) Locations.ID 
																								                FROM CYBEREL_WMS.dbo.Locations  
																								                INNER JOIN CYBEREL_WMS.dbo.Halls ON Halls.ID = Locations.RefHall 
																								                INNER JOIN CYBEREL_WMS.dbo.LocationItems ON Locations.ID = LocationItems.RefLocation 
																								                WHERE LocationItems.RefPhSKz = Skz.ID AND LocationItems.Amount > 0 AND Locations.ToExpedition = 1 " + _halls + @" ORDER BY Locations.[Order] ASC)
                                                LEFT JOIN CYBEREL_WMS.dbo.Halls ON Halls.ID = Locations.RefHall
                                                WHERE " + _SkzIDS).Tables[0];

                if(locations != null && locations.Rows.Count > 0)
                {
                    foreach(DataRow item in _items.Rows)
                    {
                        // Only the first match per SkzID is used. Items without a match keep
                        // whatever Location and LocationOrder they already had.
                        DataRow[] lRows = locations.Select("ID = " + item["SkzID"].ToString());
                        
                        if(lRows != null && lRows.Count() > 0)
                        {
                            item["Location"] = lRows[0]["Location"];
                            item["LocationOrder"] = lRows[0]["LocationOrder"];
                        }
                    }
                }
                
                // Ascending LocationOrder lists the items in the warehouse's location order, so
                // the operator can walk them top to bottom.
                _items.DefaultView.Sort = "LocationOrder";

                // Clearing the source first makes the grid rebind after rows were removed or
                // changed, instead of keeping the same view object.
                this.itemsDataGrid.DataSource = null;
                this.itemsDataGrid.DataSource = _items.DefaultView;
                this.itemsDataGrid.Refresh();

                if (first)
                {
                    DataGridTableStyle tableStyle = new DataGridTableStyle();
                    // The DataGrid only applies a table style whose MappingName equals the bound
                    // table's name, so the columns below take effect only if _items has a matching
                    // TableName.
                    tableStyle.MappingName = _items.TableName;

                    DataGridTextBoxColumn column_SkzID = new DataGridTextBoxColumn();
                    // The ID column is given width -1 instead of a share of the grid, unlike the
                    // visible columns.
                    column_SkzID.Width = -1;
                    column_SkzID.MappingName = "SkzID";
                    column_SkzID.HeaderText = "ID";
                    tableStyle.GridColumnStyles.Add(column_SkzID);

                    DataGridTextBoxColumn column_Kod = new DataGridTextBoxColumn();
                    // Widths share the grid width minus 25 in tenths, using integer division. At
                    // the designer width of 312 one tenth is 28, giving Kod 84, the three numeric
                    // columns 28 each and Location 112. Load maximizes the form before this runs,
                    // so the anchored grid's resized width is what is measured.
                    column_Kod.Width = 3 * ((this.itemsDataGrid.Width - 25) / 10);
                    column_Kod.MappingName = "Kod";
                    column_Kod.HeaderText = "Kod";
                    tableStyle.GridColumnStyles.Add(column_Kod);

                    DataGridTextBoxColumn column_Nacteno = new DataGridTextBoxColumn();
                    column_Nacteno.Width = (this.itemsDataGrid.Width - 25) / 10;
                    column_Nacteno.MappingName = "VPrKontrolPoc";
                    column_Nacteno.HeaderText = "Načteno";
                    tableStyle.GridColumnStyles.Add(column_Nacteno);

                    DataGridTextBoxColumn column_Celkem = new DataGridTextBoxColumn();
                    column_Celkem.Width = (this.itemsDataGrid.Width - 25) / 10;
                    column_Celkem.MappingName = "Mnozstvi";
                    column_Celkem.HeaderText = "Celkem";
                    tableStyle.GridColumnStyles.Add(column_Celkem);

                    DataGridTextBoxColumn column_MJ = new DataGridTextBoxColumn();
                    column_MJ.Width = (this.itemsDataGrid.Width - 25) / 10;
                    column_MJ.MappingName = "MJ";
                    column_MJ.HeaderText = "MJ";
                    tableStyle.GridColumnStyles.Add(column_MJ);

                    DataGridTextBoxColumn column_Location = new DataGridTextBoxColumn();
                    column_Location.Width = 4 * ((this.itemsDataGrid.Width - 25) / 10);
                    column_Location.MappingName = "Location";
                    column_Location.HeaderText = "Lokace";
                    tableStyle.GridColumnStyles.Add(column_Location);

                    itemsDataGrid.TableStyles.Clear();
                    itemsDataGrid.TableStyles.Add(tableStyle);
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Accepts an EAN only if some item with that EAN still has an unloaded quantity. It then
        /// remembers that row and moves focus to the location box for the second scan.
        /// </summary>
        private void LoadEANCode(string code)
        {
            try
            {
                if (string.IsNullOrEmpty(code))
                {
                    MessageBox.Show("Zadejte EAN!", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    this.textBoxEAN.Focus();
                    return;
                }

                // For Mnozstvi 5 and VPrKontrolPoc 5 the row fails the remaining-quantity test, so
                // a fully loaded item is reported as not belonging or already loaded. With several
                // matching rows the first is taken.
                DataRow[] rows = _items.Select("EAN = '" + code + "' AND (Mnozstvi - VPrKontrolPoc) > 0");

                if (rows == null || rows.Length == 0)
                {
                    MessageBox.Show("Položka nepatří do dokladů nebo už byla načtena!", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    this.textBoxEAN.Focus();
                    this.textBoxEAN.SelectAll();
                    return;
                }

                _actItem = rows[0];

                this.textBoxLocation.Focus();
                this.textBoxLocation.SelectAll();
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Books the remembered item from the scanned location. It checks that the location holds
        /// the item, decides the amount, calls the stored procedure, then updates the local row and
        /// the grid.
        /// </summary>
        private void LoadLocationCode(string code)
        {
            try
            {
                if (_actItem != null)
                {
                    // The scanned code is read through Location, whose Hall, Aisle, Rack, Floor
                    // and Window are bound as parameters to find the stock record for this item at
                    // that exact place.
                    Location l = new Location(code);
                    DataTable locations = DatabaseClient.ExecuteQuery(@"SELECT LocationItems.Amount, Locations.ID as LocationsID, LocationItems.ID as LocationItemsID, ToExpedition, Blocked
                                                                FROM CYBEREL_WMS.dbo.LocationItems 
                                                                INNER JOIN CYBEREL_WMS.dbo.Locations ON LocationItems.RefLocation = Locations.ID 
                                                                INNER JOIN CYBEREL_WMS.dbo.Halls ON Halls.ID = Locations.RefHall 
                                                                WHERE LocationItems.RefPhSKz = @RefPhSkz AND Halls.ShortCut = @Hall 
                                                                AND Locations.Aisle = @Aisle AND Locations.Rack = @Rack AND Locations.Floor = @Floor AND Locations.Window = @Window",
                                                                        new SQLParameter("@RefPhSkz", _actItem["SkzID"]),
                                                                        new SQLParameter("@Hall", l.Hall),
                                                                        new SQLParameter("@Aisle", l.Aisle),
                                                                        new SQLParameter("@Rack", l.Rack),
                                                                        new SQLParameter("@Floor", l.Floor),
                                                                        new SQLParameter("@Window", l.Window)).Tables[0];

                    if (locations != null && locations.Rows.Count > 0)
                    {
                        // Defaults to one piece per scan; only larger available quantities prompt
                        // for a number.
                        decimal amount = 1;

                        if (Convert.ToDecimal(locations.Rows[0]["Amount"]) > 0)
                        {
                            // Available amount is the smaller of the stock at the location and the
                            // item's remaining quantity. For stock 10, Mnozstvi 8 and
                            // VPrKontrolPoc 3, the remaining quantity is 5, so avail is 5.
                            decimal avail = Convert.ToDecimal(locations.Rows[0]["Amount"]) < (Convert.ToDecimal(_actItem["Mnozstvi"]) - Convert.ToDecimal(_actItem["VPrKontrolPoc"])) ? Convert.ToDecimal(locations.Rows[0]["Amount"]) : (Convert.ToDecimal(_actItem["Mnozstvi"]) - Convert.ToDecimal(_actItem["VPrKontrolPoc"]));

                            // With avail 5 the amount dialog opens, limited by the integer part of
                            // avail. With avail 2 no dialog appears and exactly one piece is
                            // booked.
                            if(avail > 3)
                            {
                                using (FormLoadAmount form = new FormLoadAmount((int)avail))
                                {
                                    form.ShowDialog();

                                    if (!form.Cancel)
                                    {
                                        amount = form.Amount;
                                    }
                                    else
                                    {
                                        // Cancelling the amount discards both scans and returns to
                                        // the EAN box, so the next attempt starts from the
                                        // beginning.
                                        _actItem = null;
                                        this.textBoxLocation.Text = string.Empty;
                                        this.textBoxEAN.Text = string.Empty;
                                        this.textBoxEAN.Focus();
                                        return;
                                    }                                  
                                }
                            }

                            // Only the first stock record returned is used as the source of the
                            // move.
                            DatabaseClient.ExecuteNonQuery(
                               "EXEC PROC_InsertTransferItemToWMS @refInventary, @refLocationItem, @refDestLocation, @amount, @movementType, @user, @terminal", 
                            new SQLParameter[]{new SQLParameter{Name = "@refInventary", Value = _transferID}, 
                                                new SQLParameter{Name="@refLocationItem", Value = locations.Rows[0]["LocationItemsID"].ToString()}, 
                                                new SQLParameter{Name="@refDestLocation", Value = _refDestLocation}, 
                                                new SQLParameter{Name="@amount", Value = amount}, 
                                                new SQLParameter{Name="@movementType", Value = (int)SystemTypes.MovementTypes.TRANSFER}, 
                                                new SQLParameter{Name="@user", Value = UserObject.Instance.ID}, 
                                                new SQLParameter{Name="@terminal", Value = UserObject.Instance.Terminal}});  

                            // The local counter is raised by the booked amount. Once it equals
                            // Mnozstvi the row is removed, so it disappears from the grid and can
                            // no longer match an EAN scan.
                            _actItem["VPrKontrolPoc"] = Convert.ToDecimal(_actItem["VPrKontrolPoc"]) + amount;
                            if(Convert.ToDecimal(_actItem["VPrKontrolPoc"]) == Convert.ToDecimal(_actItem["Mnozstvi"]))
                            {
                                _items.Rows.Remove(_actItem);
                            }
                            _actItem = null;

                            loadDataToGridView(false);

                            this.textBoxLocation.Text = string.Empty;
                            this.textBoxEAN.Text = string.Empty;
                            this.textBoxEAN.Focus();

                            // When the last row is gone, the user is told that everything was
                            // transferred and the form closes.
                            if (_items.Rows.Count == 0)
                            {
                                MessageBox.Show("Všechny položky byly převedeny do košíku.", "Info", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);

                                this.Close();
                            }
                        }
                        else
                        {
                            // Reached when a stock record exists at the location but its amount is
                            // zero or less; the message shows that amount.
                            MessageBox.Show("Na daném umístění je evidováno " + locations.Rows[0]["Amount"].ToString() + " ks této položky!", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            this.textBoxLocation.Focus();
                            this.textBoxLocation.SelectAll();
                        }
                    }
                    else
                    {
                        MessageBox.Show("Položka nebyla na daném umístění nalezena!", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        this.textBoxLocation.Focus();
                        this.textBoxLocation.SelectAll();
                    }
                }
                else
                {
                    MessageBox.Show("Načtěte nejprve EAN kód položky!", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    this.textBoxEAN.Focus();
                    this.textBoxEAN.SelectAll();
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        private void MultiDocItemsForm_Load(object sender, EventArgs e)
        {
            // On Windows CE the form is sized to the whole screen by hand; elsewhere it is
            // maximized. This has to happen before the first grid load, because column widths are
            // computed from the grid's width.
            if (Environment.OSVersion.Platform.ToString() == "WinCE")
            {
                this.Height = Screen.PrimaryScreen.Bounds.Height;
                this.Width = Screen.PrimaryScreen.Bounds.Width;
            }
            else
            {
                this.WindowState = FormWindowState.Maximized;
            }

            loadDataToGridView(true);
            textBoxEAN.Focus();
        }

        private void OKBtn_Click(object sender, EventArgs e)
        {
            LoadEANCode(this.textBoxEAN.Text);
        }

        private void closeBtn_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// OK button next to the location box, the touch counterpart of pressing Enter there.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            LoadLocationCode(this.textBoxLocation.Text);
        }
    }
}
