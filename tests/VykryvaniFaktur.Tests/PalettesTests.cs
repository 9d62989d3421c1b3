/*
 * Checks weighing of pallets. A pallet code and a measured weight are entered and compared with
 * the weight expected from the pallet type and the items booked onto it. Each accepted weighing
 * opens a confirmation form that wants the ramp or the inspection code. Results are read back from
 * Palettes through State.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Xunit;

namespace VykryvaniFaktur.Tests
{
    public class PalettesTests
    {
        /// <summary>
        /// Pallets P1 and P2, each of type EUR (25 kg) with 10 pieces of item 1 (2 kg each): 45 kg.
        /// </summary>
        private static MainForm Palettes()
        {
            Db.Warehouse();
            // PALETTE_WEIGHT_TOL is 5, so against the expected 45 kg the tests accept both 40 and
            // 50.
            Db.Run(@"INSERT INTO CYBEREL_WMS.dbo.Commands (Code, Value) VALUES ('PALETTE_WEIGHT_TOL', '5')
                     INSERT INTO CYBEREL_WMS.dbo.StockExtend (RefPhSkz, Weight) VALUES (1, 2)
                     INSERT INTO CYBEREL_WMS.dbo.Palettes (Number, RefType) VALUES ('P1', 1)
                     INSERT INTO CYBEREL_WMS.dbo.Palettes (Number, RefType) VALUES ('P2', 1)
                     INSERT INTO CYBEREL_WMS.dbo.Movements ([Type], RefPhSkz, Amount, RefPalette) VALUES (101, 1, 10, 1)
                     INSERT INTO CYBEREL_WMS.dbo.Movements ([Type], RefPhSkz, Amount, RefPalette) VALUES (101, 1, 10, 2)");
            return Ui.Start();
        }

        /// <summary>
        /// Scans the pallet code, sets the weight and confirms, as one weighing.
        /// </summary>
        private static void Weigh(Form check, string palette, decimal weight)
        {
            Ui.Enter(check, "textBoxPaleta", palette);
            Ui.Get<NumericUpDown>(check, "numericUpDown1").Value = weight;
            Ui.Click(check, "buttonOKWeight");
        }

        /// <summary>
        /// Joins State, Error, Weight and UserLoaded with spaces, so an empty or null Error leaves
        /// two spaces in a row.
        /// </summary>
        private static string State(string palette)
        {
            DataRow row = Db.Query("SELECT State, Error, Weight, UserLoaded FROM CYBEREL_WMS.dbo.Palettes WHERE Number = '" + palette + "'").Rows[0];
            return row["State"] + " " + row["Error"] + " " + row["Weight"] + " " + row["UserLoaded"];
        }

        [Fact]
        public void WeightWithinTheToleranceGoesToTheRampAndOutsideToInspection()
        {
            Ui.Test(() =>
            {
                MainForm main = Palettes();
                string ramp = null, inspection = null;

                List<string> messages = Ui.Run(() => Ui.Click(main, "buttonPalettes"),
                    check =>
                    {
                        // P1 is 5 kg over, within tolerance, so it goes to the ramp. P2 is 15 kg
                        // under, so it goes to inspection. Each weighing's confirmation form is
                        // handled in turn.
                        Weigh(check, "#P1", 50);
                        Weigh(check, "#P2", 30);
                        Ui.Click(check, "closeBtn");
                    },
                    confirm =>
                    {
                        ramp = Ui.Get<Label>(confirm, "labelText").Text;
                        Ui.Enter(confirm, "textBoxCode", "#RAMPA");
                    },
                    confirm =>
                    {
                        inspection = Ui.Get<Label>(confirm, "labelText").Text;
                        Ui.Enter(confirm, "textBoxCode", "#KONTROLA");
                    });

                Assert.Equal(new[] { "Paleta byla zkontrolována.", "Paleta byla zkontrolována." }, messages);
                Assert.StartsWith("RAMPA!", ramp);
                Assert.StartsWith("KONTROLA!", inspection);
                // Both pallets record their weight and UserLoaded 1; only P2 gets state 101 and a
                // weight error.
                Assert.Equal("1  50 1", State("P1"));
                Assert.Equal("101 Nesedící váha! 30 1", State("P2"));
            });
        }

        [Fact]
        public void CheckedUnknownAndEmptyPalletsAndAWrongCodeAreRefused()
        {
            Ui.Test(() =>
            {
                MainForm main = Palettes();

                List<string> messages = Ui.Run(() => Ui.Click(main, "buttonPalettes"),
                    check =>
                    {
                        // At 40 kg P1 is exactly 5 under and still passes. Its confirmation
                        // refuses the inspection code before it accepts the ramp code, and the
                        // repeat weighing at 45 is refused, so the weight stays 40.
                        Weigh(check, "#P1", 40);
                        Weigh(check, "#P1", 45);
                        Weigh(check, "#P9", 45);
                        Weigh(check, "", 45);
                        Ui.Click(check, "closeBtn");
                    },
                    confirm =>
                    {
                        Ui.Enter(confirm, "textBoxCode", "#KONTROLA");
                        Ui.Enter(confirm, "textBoxCode", "#RAMPA");
                    });

                Assert.Equal(new[]
                {
                    "Chybný kód!",
                    "Paleta byla zkontrolována.",
                    "Paleta už byla zkontrolována!",
                    "Paleta nebyla nalezena ve WMS!",
                    "Zadejte kód palety!"
                }, messages);
                Assert.Equal("1  40 1", State("P1"));
            });
        }
    }
}
