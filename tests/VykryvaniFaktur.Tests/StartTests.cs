/*
 * Checks that a known login shows the user's name in the status label, and that an unknown one
 * raises one message box, sets UserObject.Instance.ID to -1 and empties the name. It then checks
 * that palettes and document entry each ask to log in again.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CYBEREL.WMS.Common;
using Xunit;

namespace VykryvaniFaktur.Tests
{
    public class StartTests
    {
        [Fact]
        public void LoginShowsTheUserAndAnUnknownOneLogsOut()
        {
            Ui.Test(() =>
            {
                Db.Warehouse();
                MainForm main = new MainForm();
                main.Show();
                // Ui.Run returns the texts of message boxes opened meanwhile, so an empty list
                // means login raised none.
                List<string> messages = Ui.Run(() => Ui.Enter(main, "textBoxLogin", "novak"));
                Assert.Empty(messages);
                Assert.Equal("Přihlášen: Jan Novák", Ui.Get<Label>(main, "statusLabel").Text);

                messages = Ui.Run(() => Ui.Enter(main, "textBoxLogin", "nikdo"));
                Assert.Equal(new[] { "Uživatel nenalezen!" }, messages);
                Assert.Equal(-1, UserObject.Instance.ID);
                Assert.Equal("Přihlášen: ", Ui.Get<Label>(main, "statusLabel").Text);

                messages = Ui.Run(() => Ui.Click(main, "buttonPalettes"));
                // AddRange keeps both prompts in order, the button's first and the document box's
                // second.
                messages.AddRange(Ui.Run(() => Ui.Enter(main, "textBoxDoc", "FV1_1")));
                Assert.Equal(new[] { "Přihlaste se!", "Přihlaste se!" }, messages);
            });
        }
    }
}
