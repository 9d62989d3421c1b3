/*
 * Drives the document picking screens end to end. Each test rebuilds the warehouse with
 * Db.Warehouse, inserts a document header and its rows, starts the main form and enters a document
 * code into textBoxDoc. The handlers given to Ui.Run then feed scans and clicks, in turn, to each
 * form that opens. Afterwards the test checks the collected messages and the rows left in
 * Movements, LocationItems, Palettes, the document tables and ADhist. FA, SKPV and SKMP documents
 * are all driven through the same control names, and the sCRady series decides whether load-all is
 * allowed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace VykryvaniFaktur.Tests
{
    public class InvoiceItemsTests
    {
        [Fact]
        public void PickBooksAMovementFromTheLocationOntoThePallet()
        {
            Ui.Test(() =>
            {
                Db.Warehouse();
                // FV1 uses series 2, so load-all is off. Row 1 asks for 5 of item 1, and location
                // 1 holds 20 of it.
                Db.Run(@"INSERT INTO FA (ID, Cislo, RelCR) VALUES (1, 'FV1', 2)
                         INSERT INTO FApol (ID, RefAg, Kod, MJ, Mnozstvi, RefSkz0, RelSkTyp) VALUES (1, 1, 'ZBOZI-A', 'ks', 5, 1, 1)
                         INSERT INTO FApol (ID, RefAg, Kod, MJ, Mnozstvi, RefSkz0, RelSkTyp) VALUES (2, 1, 'ZBOZI-B', 'ks', 1, 2, 1)
                         INSERT INTO CYBEREL_WMS.dbo.LocationItems (RefLocation, RefPhSkz, Amount) VALUES (1, 1, 20)");
                MainForm main = Ui.Start();
                decimal offered = 0;
                DataTable shown = null;

                // The first handler gets the item form and the second gets the amount dialog
                // opened by the location scan. No pallet P1 exists yet, so scanning #P1 must
                // create it, or the Palettes lookup below fails.
                List<string> messages = Ui.Run(() => Ui.Enter(main, "textBoxDoc", "FV1_1"),
                    invoice =>
                    {
                        Ui.Enter(invoice, "textBoxPaleta", "#P1");
                        Ui.Enter(invoice, "textBoxEAN", "1001");
                        Ui.Enter(invoice, "textBoxLocation", "A/01/02/003/1");
                        shown = (DataTable)Ui.Get<DataGrid>(invoice, "itemsDataGrid").DataSource;
                        Ui.Click(invoice, "closeBtn");
                    },
                    amount =>
                    {
                        NumericUpDown box = Ui.Get<NumericUpDown>(amount, "numericUpDownAmount");
                        // The dialog offers the 5 still to pick; lowering it to 2 books a partial
                        // pick.
                        offered = box.Value;
                        box.Value = 2;
                        Ui.Click(amount, "buttonOK");
                    });

                Assert.Empty(messages);
                Assert.Equal(5, offered);
                DataRow movement = Db.Query("SELECT * FROM CYBEREL_WMS.dbo.Movements").Rows[0];
                Assert.Equal(2m, Convert.ToDecimal(movement["Amount"]));
                Assert.Equal(101, movement["PhType"]);
                Assert.Equal(1, movement["RefSrcLocation"]);
                Assert.Equal(Db.Value("SELECT ID FROM CYBEREL_WMS.dbo.Palettes WHERE Number = 'P1'"), movement["RefPalette"]);
                // Stock at location 1 drops from 20 to 20 - 2 = 18. The row's picked count becomes
                // 2, and so does the grid captured before closing, so the grid reflects the pick
                // at once.
                Assert.Equal(18m, Convert.ToDecimal(Db.Value("SELECT Amount FROM CYBEREL_WMS.dbo.LocationItems WHERE ID = 1")));
                Assert.Equal(2m, Convert.ToDecimal(Db.Value("SELECT VPrKontrolPoc FROM FApol WHERE ID = 1")));
                Assert.Equal(2m, Convert.ToDecimal(shown.Select("Kod = 'ZBOZI-A'")[0]["VPrKontrolPoc"]));
            });
        }

        [Fact]
        public void PicksThatCannotBeBookedAreRefused()
        {
            Ui.Test(() =>
            {
                Db.Warehouse();
                Db.Run(@"INSERT INTO FA (ID, Cislo, RelCR) VALUES (1, 'FV1', 2)
                         INSERT INTO FApol (ID, RefAg, Kod, MJ, Mnozstvi, RefSkz0, RelSkTyp) VALUES (1, 1, 'ZBOZI-A', 'ks', 5, 1, 1)
                         INSERT INTO FApol (ID, RefAg, Kod, MJ, Mnozstvi, RefSkz0, RelSkTyp) VALUES (2, 1, 'ZBOZI-B', 'ks', 1, 2, 1)
                         INSERT INTO CYBEREL_WMS.dbo.LocationItems (RefLocation, RefPhSkz, Amount) VALUES (1, 1, 20)
                         INSERT INTO CYBEREL_WMS.dbo.LocationItems (RefLocation, RefPhSkz, Amount) VALUES (1, 2, 10)
                         INSERT INTO CYBEREL_WMS.dbo.LocationItems (RefLocation, RefPhSkz, Amount) VALUES (3, 1, 5)
                         INSERT INTO CYBEREL_WMS.dbo.LocationItems (RefLocation, RefPhSkz, Amount) VALUES (4, 1, 5)
                         INSERT INTO CYBEREL_WMS.dbo.Palettes (Number, RefType) VALUES ('P1', 1)");
                MainForm main = Ui.Start();
                // Stands for a pick booked elsewhere. {0} fills both RefPhSkz and RefPhItem, so it
                // counts against the row whose ID equals the item ID, and {1} is the amount.
                string otherTerminal = "INSERT INTO CYBEREL_WMS.dbo.Movements ([Type], RefPhSkz, Amount, RefPhItem, PhType) VALUES (101, {0}, {1}, {0}, 101)";

                List<string> messages = Ui.Run(() => Ui.Enter(main, "textBoxDoc", "FV1_1"),
                    invoice =>
                    {
                        // Scans pair with the expected messages in order: a location before any
                        // EAN; 9999, which is not in the document; 1001, accepted silently; a
                        // location with no pallet yet; P1, which already exists, so the Palettes
                        // count stays 1; location 2, which has no item 1; location 3, not for
                        // expedition; location 4, blocked.
                        Ui.Enter(invoice, "textBoxLocation", "A/01/02/003/1");
                        Ui.Enter(invoice, "textBoxEAN", "9999");
                        Ui.Enter(invoice, "textBoxEAN", "1001");
                        Ui.Enter(invoice, "textBoxLocation", "A/01/02/003/1");
                        Ui.Enter(invoice, "textBoxPaleta", "#P1");
                        Ui.Enter(invoice, "textBoxLocation", "A/01/03/001/1");
                        Ui.Enter(invoice, "textBoxLocation", "A/02/01/001/1");
                        Ui.Enter(invoice, "textBoxLocation", "A/02/01/002/1");
                        // Row 1 needs 5 and 2 are now booked elsewhere, so the 4 entered in the
                        // dialog exceeds the 3 left and is refused.
                        Db.Run(string.Format(otherTerminal, 1, 2));
                        Ui.Enter(invoice, "textBoxLocation", "A/01/02/003/1");
                        Ui.Enter(invoice, "textBoxEAN", "1002");
                        // Row 2 needs 1, and this booking covers it, so the next location scan
                        // reports that every piece is already picked.
                        Db.Run(string.Format(otherTerminal, 2, 1));
                        Ui.Enter(invoice, "textBoxLocation", "A/01/02/003/1");
                        Ui.Click(invoice, "closeBtn");
                    },
                    amount =>
                    {
                        Ui.Get<NumericUpDown>(amount, "numericUpDownAmount").Value = 4;
                        Ui.Click(amount, "buttonOK");
                    });

                Assert.Equal(new[]
                {
                    "Načtěte nejprve EAN kód položky!",
                    "Položka nepatří do dokladu, nebo již byla načtena!",
                    "Načtěte paletu!",
                    "Položka nebyla na daném umístění nalezena!",
                    "Lokace není expediční!",
                    "Lokace je blokovaná!",
                    "Zbývá vychystat pouze 3 ks této položky!",
                    "Už byly vychystány všechny kusy této položky!"
                }, messages);
                // Only the two inserted bookings exist, and stock still sums to 20 + 10 + 5 + 5 =
                // 40, so no refused scan booked anything.
                Assert.Equal(1, Db.Value("SELECT COUNT(*) FROM CYBEREL_WMS.dbo.Palettes"));
                Assert.Equal(2, Db.Value("SELECT COUNT(*) FROM CYBEREL_WMS.dbo.Movements"));
                Assert.Equal(40m, Convert.ToDecimal(Db.Value("SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.LocationItems")));
            });
        }

        [Fact]
        public void LoadAllBooksEveryLineAtTheLocationAndConfirmsTheLabel()
        {
            Ui.Test(() =>
            {
                Db.Warehouse();
                // Series 1 allows load-all. Row 2 asks for 4 of item 2, but location 1 holds only
                // 2 of it.
                Db.Run(@"INSERT INTO SKPV (ID, Cislo, RelCR, VprNDStitekCislo) VALUES (1, 'SKPV1', 1, 'ND1')
                         INSERT INTO SKPVpol (ID, RefAg, Kod, MJ, Mnozstvi, RefSkz0, RelSkTyp) VALUES (1, 1, 'ZBOZI-A', 'ks', 3, 1, 1)
                         INSERT INTO SKPVpol (ID, RefAg, Kod, MJ, Mnozstvi, RefSkz0, RelSkTyp) VALUES (2, 1, 'ZBOZI-B', 'ks', 4, 2, 1)
                         INSERT INTO CYBEREL_WMS.dbo.LocationItems (RefLocation, RefPhSkz, Amount) VALUES (1, 1, 20)
                         INSERT INTO CYBEREL_WMS.dbo.LocationItems (RefLocation, RefPhSkz, Amount) VALUES (1, 2, 2)");
                MainForm main = Ui.Start();

                List<string> messages = Ui.Run(() => Ui.Enter(main, "textBoxDoc", "SKPV1_1"),
                    invoice =>
                    {
                        Ui.Enter(invoice, "textBoxPaleta", "#P1");
                        // VSECHNO goes into the EAN field as the load-all code. The location scan
                        // after it asks for confirmation, which is the only message expected.
                        Ui.Enter(invoice, "textBoxEAN", "VSECHNO");
                        Ui.Enter(invoice, "textBoxLocation", "A/01/02/003/1");
                        Ui.Click(invoice, "closeBtn");
                    });

                Assert.Equal(new[] { "Opravdu chcete načíst všechny položky z dané lokace?" }, messages);
                // Each row is booked with PhType 201: item 1 for its full 3 and item 2 only for
                // the 2 in stock. That leaves 17 and 0 at the location and picked counts of 3 and
                // 2.
                Assert.Equal("3 201,2 201", string.Join(",", Db.Query("SELECT Amount, PhType FROM CYBEREL_WMS.dbo.Movements ORDER BY RefPhItem").Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r[0]) + " " + r[1])));
                Assert.Equal("17,0", string.Join(",", Db.Query("SELECT Amount FROM CYBEREL_WMS.dbo.LocationItems ORDER BY ID").Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r[0]))));
                Assert.Equal("3,2", string.Join(",", Db.Query("SELECT VPrKontrolPoc FROM SKPVpol ORDER BY ID").Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r[0]))));
                // Load-all also stamps the ND label date and writes a history entry naming ND1,
                // without the label being scanned.
                Assert.NotEqual(DBNull.Value, Db.Value("SELECT VPrNDStitekDat FROM SKPV"));
                Assert.Equal("Načten ND štítek ND1", Db.Value("SELECT Akce FROM ADhist"));
            });
        }

        [Fact]
        public void LoadAllIsRefusedWithoutTheSeriesAllowingItAndAtABlockedOrNonExpeditionLocation()
        {
            Ui.Test(() =>
            {
                Db.Warehouse();
                // FV1 uses series 2 and FV2 uses series 1. Item 1 is stocked only at blocked
                // location 4 and at non-expedition location 3.
                Db.Run(@"INSERT INTO FA (ID, Cislo, RelCR) VALUES (1, 'FV1', 2)
                         INSERT INTO FA (ID, Cislo, RelCR) VALUES (2, 'FV2', 1)
                         INSERT INTO FApol (ID, RefAg, Kod, MJ, Mnozstvi, RefSkz0, RelSkTyp) VALUES (1, 1, 'ZBOZI-A', 'ks', 3, 1, 1)
                         INSERT INTO FApol (ID, RefAg, Kod, MJ, Mnozstvi, RefSkz0, RelSkTyp) VALUES (2, 2, 'ZBOZI-A', 'ks', 3, 1, 1)
                         INSERT INTO CYBEREL_WMS.dbo.LocationItems (RefLocation, RefPhSkz, Amount) VALUES (4, 1, 5)
                         INSERT INTO CYBEREL_WMS.dbo.LocationItems (RefLocation, RefPhSkz, Amount) VALUES (3, 1, 5)");
                MainForm main = Ui.Start();
                Action<Form> loadAll = invoice =>
                {
                    Ui.Enter(invoice, "textBoxPaleta", "#P1");
                    Ui.Enter(invoice, "textBoxEAN", "VSECHNO");
                    Ui.Enter(invoice, "textBoxLocation", "A/02/01/002/1");
                    Ui.Enter(invoice, "textBoxLocation", "A/02/01/001/1");
                    Ui.Click(invoice, "closeBtn");
                };

                // The same scan sequence runs against both documents, and the messages of both
                // runs are joined in order.
                List<string> messages = Ui.Run(() => Ui.Enter(main, "textBoxDoc", "FV1_1"), loadAll);
                messages.AddRange(Ui.Run(() => Ui.Enter(main, "textBoxDoc", "FV2_1"), loadAll));

                // For FV1 the load-all code is refused, so both location scans ask for an EAN
                // first. For FV2 each location scan first asks for confirmation and only then
                // reports the blocked or non-expedition location.
                Assert.Equal(new[]
                {
                    "Načítání všech položek není povolené pro tento doklad!",
                    "Načtěte nejprve EAN kód položky!",
                    "Načtěte nejprve EAN kód položky!",
                    "Opravdu chcete načíst všechny položky z dané lokace?",
                    "Lokace je blokovaná!",
                    "Opravdu chcete načíst všechny položky z dané lokace?",
                    "Lokace není expediční!"
                }, messages);
                // No movement is booked and the 5 + 5 stock is untouched.
                Assert.Equal(0, Db.Value("SELECT COUNT(*) FROM CYBEREL_WMS.dbo.Movements"));
                Assert.Equal(10m, Convert.ToDecimal(Db.Value("SELECT SUM(Amount) FROM CYBEREL_WMS.dbo.LocationItems")));
            });
        }

        [Fact]
        public void NdLabelOfAnIssueNoteIsConfirmedByItsNumber()
        {
            Ui.Test(() =>
            {
                Db.Warehouse();
                // Series 2 here, so the label is confirmed by scanning its number ND7 into the EAN
                // field rather than through load-all.
                Db.Run(@"INSERT INTO SKPV (ID, Cislo, RelCR, VprNDStitekCislo) VALUES (1, 'SKPV1', 2, 'ND7')
                         INSERT INTO SKPVpol (ID, RefAg, Kod, MJ, Mnozstvi, RefSkz0, RelSkTyp) VALUES (1, 1, 'ZBOZI-A', 'ks', 2, 1, 1)");
                MainForm main = Ui.Start();
                string before = null, after = null;

                Ui.Run(() => Ui.Enter(main, "textBoxDoc", "SKPV1_1"),
                    invoice =>
                    {
                        // Before the scan the grid lists a bal row ahead of the single ks document
                        // row; scanning ND7 removes the bal row.
                        before = Units(invoice);
                        Ui.Enter(invoice, "textBoxEAN", "ND7");
                        after = Units(invoice);
                        Ui.Click(invoice, "closeBtn");
                    });

                Assert.Equal("bal,ks", before);
                Assert.Equal("ks", after);
                Assert.NotEqual(DBNull.Value, Db.Value("SELECT VPrNDStitekDat FROM SKPV"));
                DataRow history = Db.Query("SELECT Akce, Text2, RelAgID FROM ADhist").Rows[0];
                // The history row holds the label action, the user's full name from Users.Text and
                // 7 in RelAgID.
                Assert.Equal("Načten ND štítek ND7 Jan Novák 7", history[0] + " " + history[1] + " " + history[2]);
            });
        }

        /// <summary>
        /// Reads the MJ column of the grid's DataTable in row order, so the expected strings depend
        /// on that order.
        /// </summary>
        private static string Units(Form invoice)
        {
            return string.Join(",", ((DataTable)Ui.Get<DataGrid>(invoice, "itemsDataGrid").DataSource).Rows.Cast<DataRow>().Select(r => r["MJ"]));
        }

        [Fact]
        public void LastPickAsksForThePackagesAndSavesThemOnTheDocument()
        {
            Ui.Test(() =>
            {
                Db.Warehouse();
                // SKMP rows reference stock through RefSkz rather than RefSkz0. The single row
                // asks for one piece.
                Db.Run(@"INSERT INTO SKMP (ID, Cislo, RelCR) VALUES (1, 'SKMP1', 2)
                         INSERT INTO SKMPpol (ID, RefAg, Kod, MJ, Mnozstvi, RefSkz, RelSkTyp) VALUES (1, 1, 'ZBOZI-A', 'ks', 1, 1, 1)
                         INSERT INTO CYBEREL_WMS.dbo.LocationItems (RefLocation, RefPhSkz, Amount) VALUES (1, 1, 20)");
                MainForm main = Ui.Start();
                Form picked = null;

                // Only the item form and a package-count dialog are handled, and the item form is
                // never closed by a click.
                List<string> messages = Ui.Run(() => Ui.Enter(main, "textBoxDoc", "SKMP1_1"),
                    invoice =>
                    {
                        picked = invoice;
                        Ui.Enter(invoice, "textBoxPaleta", "#P1");
                        Ui.Enter(invoice, "textBoxEAN", "1001");
                        Ui.Enter(invoice, "textBoxLocation", "A/01/02/003/1");
                    },
                    packages =>
                    {
                        Ui.Get<NumericUpDown>(packages, "numericUpDownCount").Value = 3;
                        Ui.Click(packages, "buttonOK");
                    });

                Assert.Empty(messages);
                // The pick that completes the document asks for the package count, stores 3 in
                // VPrPocetBaliku and hides the item form itself. The movement carries PhType 401.
                Assert.False(picked.Visible);
                Assert.Equal(401, Db.Value("SELECT PhType FROM CYBEREL_WMS.dbo.Movements"));
                Assert.Equal(1m, Convert.ToDecimal(Db.Value("SELECT VPrKontrolPoc FROM SKMPpol")));
                Assert.Equal(3, Db.Value("SELECT VPrPocetBaliku FROM SKMP"));
            });
        }
    }
}
