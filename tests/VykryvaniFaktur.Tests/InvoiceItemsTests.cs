using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Xunit;

namespace VykryvaniFaktur.Tests
{
    public class InvoiceItemsTests
    {
        private static MainForm LoggedIn()
        {
            MainForm main = new MainForm();
            main.Show();
            Ui.Run(() => Ui.Enter(main, "textBoxLogin", "novak"));
            return main;
        }

        [Fact]
        public void PickBooksAMovementFromTheLocationOntoThePallet()
        {
            Ui.Test(() =>
            {
                Db.Warehouse();
                Db.Run(@"INSERT INTO FA (ID, Cislo, RelCR) VALUES (1, 'FV1', 2)
                         INSERT INTO FApol (ID, RefAg, Kod, MJ, Mnozstvi, RefSkz0, RelSkTyp) VALUES (1, 1, 'ZBOZI-A', 'ks', 5, 1, 1)
                         INSERT INTO FApol (ID, RefAg, Kod, MJ, Mnozstvi, RefSkz0, RelSkTyp) VALUES (2, 1, 'ZBOZI-B', 'ks', 1, 2, 1)
                         INSERT INTO CYBEREL_WMS.dbo.LocationItems (RefLocation, RefPhSkz, Amount) VALUES (1, 1, 20)");
                MainForm main = LoggedIn();
                decimal offered = 0;
                DataTable shown = null;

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
                Assert.Equal(18m, Convert.ToDecimal(Db.Value("SELECT Amount FROM CYBEREL_WMS.dbo.LocationItems WHERE ID = 1")));
                Assert.Equal(2m, Convert.ToDecimal(Db.Value("SELECT VPrKontrolPoc FROM FApol WHERE ID = 1")));
                Assert.Equal(2m, Convert.ToDecimal(shown.Select("Kod = 'ZBOZI-A'")[0]["VPrKontrolPoc"]));
            });
        }
    }
}
