/*
 * Exercises collecting several documents onto a cart. The multi-document form takes document codes
 * and a cart location, and the item form then shows all of their rows in one grid. The first test
 * checks that a transfer numbered from the PR range targets the cart and that a pick moves one
 * piece from the shelf to the cart. The second checks that stock already on the cart is offered
 * for deduction and spread over the rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace VykryvaniFaktur.Tests
{
    public class MultiDocTests
    {
        /// <summary>
        /// Here the grid is bound to a DataView. Rows are sorted by Kod and shown as code, unit and
        /// picked/ordered.
        /// </summary>
        private static string Rows(Form items)
        {
            return string.Join(",", ((DataView)Ui.Get<DataGrid>(items, "itemsDataGrid").DataSource).Cast<DataRowView>()
                .OrderBy(r => r["Kod"]).Select(r => r["Kod"] + " " + r["MJ"] + " " + r["VPrKontrolPoc"] + "/" + r["Mnozstvi"]));
        }

        [Fact]
        public void DocumentsGoOntoACartByATransfer()
        {
            Ui.Test(() =>
            {
                Db.Warehouse();
                // The PR range counter starts at 6, so the transfer is expected to be PR7.
                // Location 5 is the cart.
                Db.Run(@"INSERT INTO FA (ID, Cislo, RelCR) VALUES (1, 'FV1', 2)
                         INSERT INTO FApol (ID, RefAg, Kod, MJ, Mnozstvi, RefSkz0, RelSkTyp) VALUES (1, 1, 'ZBOZI-A', 'ks', 2, 1, 1)
                         INSERT INTO SKMP (ID, Cislo, RelCR) VALUES (1, 'SKMP1', 2)
                         INSERT INTO SKMPpol (ID, RefAg, Kod, MJ, Mnozstvi, RefSkz, RelSkTyp) VALUES (1, 1, 'ZBOZI-B', 'bal', 4, 2, 1)
                         INSERT INTO CYBEREL_WMS.dbo.LocationItems (RefLocation, RefPhSkz, Amount) VALUES (1, 1, 20)
                         INSERT INTO CYBEREL_WMS.dbo.NumRanges (IDS, [Type], Counter) VALUES ('PR', 601, 6)");
                MainForm main = Ui.Start();
                string before = null, after = null, header = null;

                List<string> messages = Ui.Run(() => Ui.Click(main, "buttonMultiDoc"),
                    multi =>
                    {
                        Ui.Enter(multi, "kodTextBox", "FV1_1");
                        Ui.Enter(multi, "kodTextBox", "SKMP1_1");
                        Ui.Enter(multi, "textBoxCartLoc", "A/99/01/001/1");
                        Ui.Click(multi, "backBtn");
                    },
                    items =>
                    {
                        header = Ui.Get<Label>(items, "headerLabel").Text;
                        before = Rows(items);
                        Ui.Enter(items, "textBoxEAN", "1001");
                        Ui.Enter(items, "textBoxLocation", "A/01/02/003/1");
                        // Scanning the location again without a new EAN is refused, so after a
                        // pick the EAN has to be scanned again.
                        Ui.Enter(items, "textBoxLocation", "A/01/02/003/1");
                        after = Rows(items);
                        Ui.Click(items, "closeBtn");
                    });

                Assert.Equal(new[] { "Načtěte nejprve EAN kód položky!" }, messages);
                Assert.Equal("Převod č. PR7", header);
                // The SKMP row stored with unit bal is expected to show as Ks.
                Assert.Equal("ZBOZI-A ks 0/2,ZBOZI-B Ks 0/4", before);
                Assert.Equal("ZBOZI-A ks 1/2,ZBOZI-B Ks 0/4", after);
                DataRow transfer = Db.Query(@"SELECT Inventaries.ID, Number, Inventaries.[Type], RefDestLocation FROM CYBEREL_WMS.dbo.Inventaries
                                              INNER JOIN CYBEREL_WMS.dbo.Transfers ON Transfers.RefInventary = Inventaries.ID").Rows[0];
                // Transfer PR7 of type 601 has the cart, location 5, as its destination.
                Assert.Equal("PR7 601 5", transfer["Number"] + " " + transfer["Type"] + " " + transfer["RefDestLocation"]);
                DataRow movement = Db.Query("SELECT * FROM CYBEREL_WMS.dbo.Movements").Rows.Cast<DataRow>().Single();
                // The single movement of type 201 takes 1 piece from location 1 to cart 5 and
                // points at the transfer's inventory item.
                Assert.Equal("201 1 5 1", movement["Type"] + " " + movement["RefSrcLocation"] + " " + movement["RefDestLocation"] + " " + Convert.ToDecimal(movement["Amount"]));
                Assert.Equal(Db.Value("SELECT ID FROM CYBEREL_WMS.dbo.InventaryItems WHERE RefInventary = " + transfer["ID"]), movement["RefInventaryItem"]);
                // The rows read 1 1 19 and 5 1 1, joined by a comma: the shelf drops from 20 to 19
                // and the cart gains a new row of 1.
                Assert.Equal("1 1 19,5 1 1", string.Join(",", Db.Query("SELECT RefLocation, RefPhSkz, Amount FROM CYBEREL_WMS.dbo.LocationItems ORDER BY ID").Rows.Cast<DataRow>()
                    .Select(r => r[0] + " " + r[1] + " " + Convert.ToDecimal(r[2]))));
            });
        }

        [Fact]
        public void WhatTheCartHoldsIsDeductedAcrossTheDocumentsRows()
        {
            Ui.Test(() =>
            {
                Db.Warehouse();
                // The cart already holds 7 of item 1, which both documents need.
                Db.Run(@"INSERT INTO FA (ID, Cislo, RelCR) VALUES (1, 'FV1', 2)
                         INSERT INTO FApol (ID, RefAg, Kod, MJ, Mnozstvi, RefSkz0, RelSkTyp) VALUES (1, 1, 'ZBOZI-A', 'ks', 5, 1, 1)
                         INSERT INTO SKPV (ID, Cislo, RelCR) VALUES (1, 'SKPV1', 2)
                         INSERT INTO SKPVpol (ID, RefAg, Kod, MJ, Mnozstvi, RefSkz0, RelSkTyp) VALUES (1, 1, 'ZBOZI-A', 'bal', 4, 1, 1)
                         INSERT INTO CYBEREL_WMS.dbo.LocationItems (RefLocation, RefPhSkz, Amount) VALUES (5, 1, 7)
                         INSERT INTO CYBEREL_WMS.dbo.NumRanges (IDS, [Type], Counter) VALUES ('PR', 601, 0)");
                MainForm main = Ui.Start();
                string shown = null;

                List<string> messages = Ui.Run(() => Ui.Click(main, "buttonMultiDoc"),
                    multi =>
                    {
                        Ui.Enter(multi, "kodTextBox", "FV1_1");
                        Ui.Enter(multi, "kodTextBox", "SKPV1_1");
                        Ui.Enter(multi, "textBoxCartLoc", "A/99/01/001/1");
                        Ui.Click(multi, "backBtn");
                    },
                    items =>
                    {
                        shown = Rows(items);
                        Ui.Click(items, "closeBtn");
                    });

                Assert.Equal(new[] { "Košík obsahuje položky. Chcete je odpočíst od položek dokladů?" }, messages);
                // The 7 on the cart are deducted after the question: one row takes all 5 it needs
                // and the other takes the remaining 2 of its 4.
                Assert.Equal("ZBOZI-A ks 5/5,ZBOZI-A bal 2/4", shown);
            });
        }
    }
}
