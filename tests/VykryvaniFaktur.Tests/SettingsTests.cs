/*
 * Checks that halls saved in the settings dialog are stored, read back through ConfigInfo, and
 * limit which stock location the invoice and multi-document item lists show. The test seeds the
 * warehouse tables, saves the halls, drops the cached configuration, then opens both item lists
 * and asserts on the locations they show and on any messages raised.
 */
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace VykryvaniFaktur.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SavedHallsAreReadBackAndFilterTheItemListsLocations()
        {
            Ui.Test(() =>
            {
                Db.Warehouse();
                // The item has stock at locations 1 and 6, so the location each list shows reveals
                // which one the hall filter kept.
                Db.Run(@"INSERT INTO CYBEREL_WMS.dbo.Halls (ShortCut) VALUES ('B')
                         INSERT INTO CYBEREL_WMS.dbo.Locations (RefHall, Aisle, Rack, Floor, Window, [Order], ToExpedition, Blocked) VALUES (2, '07', '01', '001', '1', 9, 1, 0)
                         INSERT INTO FA (ID, Cislo, RelCR) VALUES (1, 'FV1', 2)
                         INSERT INTO FApol (ID, RefAg, Kod, MJ, Mnozstvi, RefSkz0, RelSkTyp) VALUES (1, 1, 'ZBOZI-A', 'ks', 2, 1, 1)
                         INSERT INTO CYBEREL_WMS.dbo.LocationItems (RefLocation, RefPhSkz, Amount) VALUES (1, 1, 20)
                         INSERT INTO CYBEREL_WMS.dbo.LocationItems (RefLocation, RefPhSkz, Amount) VALUES (6, 1, 20)
                         INSERT INTO CYBEREL_WMS.dbo.NumRanges (IDS, [Type], Counter) VALUES ('PR', 601, 0)");
                MainForm main = Ui.Start();
                string location = null, cartLocation = null;

                Ui.Run(() => Ui.Click(main, "buttonSettings"),
                    settings =>
                    {
                        // The trailing semicolon must still produce exactly one hall, as the Halls
                        // assertion requires.
                        Ui.Get<TextBox>(settings, "TextBoxHalls").Text = "B;";
                        Ui.Click(settings, "buttonSave");
                    });
                // Clearing the cached singleton makes the next GetInstance read the saved
                // settings; otherwise both lists would use the configuration loaded before saving.
                typeof(ConfigInfo).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                Ui.Run(() => Ui.Enter(main, "textBoxDoc", "FV1_1"),
                    invoice =>
                    {
                        // The single-invoice grid is bound to a DataTable and shows the location
                        // without the hall shortcut.
                        location = (string)((DataTable)Ui.Get<DataGrid>(invoice, "itemsDataGrid").DataSource).Rows[0]["Location"];
                        Ui.Click(invoice, "closeBtn");
                    });
                // Ui.Run collects every message shown during these dialogs, and the test expects
                // none.
                List<string> messages = Ui.Run(() => Ui.Click(main, "buttonMultiDoc"),
                    multi =>
                    {
                        Ui.Enter(multi, "kodTextBox", "FV1_1");
                        Ui.Enter(multi, "textBoxCartLoc", "A/99/01/001/1");
                        Ui.Click(multi, "backBtn");
                    },
                    items =>
                    {
                        // The multi-document grid is bound to a DataView, and its location starts
                        // with the hall shortcut.
                        cartLocation = (string)((DataView)Ui.Get<DataGrid>(items, "itemsDataGrid").DataSource)[0]["Location"];
                        Ui.Click(items, "closeBtn");
                    });

                Assert.Empty(messages);
                Assert.Equal("B-07-01-001-1", cartLocation);
                Assert.Equal(new[] { "B" }, ConfigInfo.GetInstance().Halls);
                // Saving only the halls must leave LoadAllCode at VSECHNO.
                Assert.Equal("VSECHNO", ConfigInfo.GetInstance().LoadAllCode);
                Assert.Equal("07-01-001-1", location);
            });
        }
    }
}
