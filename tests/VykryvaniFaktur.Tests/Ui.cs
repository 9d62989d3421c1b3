using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace VykryvaniFaktur.Tests
{
    /// <summary>
    /// Drives the program's forms as a user would, on one thread for every test.
    /// </summary>
    internal static class Ui
    {
        private static readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();

        static Ui()
        {
            Thread thread = new Thread(() => { foreach (Action action in _work.GetConsumingEnumerable()) action(); });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Runs a test's body on the forms' thread and rethrows what it throws.
        /// </summary>
        public static void Test(Action body)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                _work.Add(() =>
                {
                    try { body(); }
                    catch (Exception ex) { error = ex; }
                    finally
                    {
                        foreach (Form form in new List<Form>(Application.OpenForms.Cast()))
                            form.Dispose();
                        done.Set();
                    }
                });
                if (!done.Wait(TimeSpan.FromMinutes(1)))
                    throw new TimeoutException("The test's forms did not close.");
            }
            if (error != null)
                throw new Exception(error.Message, error);
        }

        private static IEnumerable<Form> Cast(this FormCollection forms)
        {
            foreach (Form form in forms)
                yield return form;
        }

        /// <summary>
        /// Runs the action; each modal form that opens meanwhile goes, in the order they open, to
        /// the next answer, which works in it and closes it. Message boxes are answered OK or Yes;
        /// their texts are returned, with the names of forms that no answer was left for.
        /// </summary>
        public static List<string> Run(Action action, params Action<Form>[] answers)
        {
            List<string> messages = new List<string>();
            HashSet<Form> seen = new HashSet<Form>();
            int next = 0;
            Exception failure = null;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in new List<Form>(Application.OpenForms.Cast()))
                {
                    if (!form.Modal || !form.Visible || !seen.Add(form))
                        continue;
                    string text = Message(form);
                    if (text != null)
                    {
                        messages.Add(text);
                        form.DialogResult = Get<MessageBoxButtons>(form, "msgbox_buttons") == MessageBoxButtons.YesNo ? DialogResult.Yes : DialogResult.OK;
                    }
                    else if (next < answers.Length)
                    {
                        // Answered after the tick: a timer does not tick again while its Tick runs.
                        // An answer that fails closes its form and fails the test.
                        Action<Form> answer = answers[next++];
                        form.BeginInvoke((Action)(() =>
                        {
                            try { answer(form); }
                            catch (Exception ex) { failure = failure ?? ex; form.Close(); }
                        }));
                    }
                    else
                    {
                        // A form the test did not expect is named among the messages and closed.
                        messages.Add(form.Name);
                        form.BeginInvoke((Action)form.Close);
                    }
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
            if (failure != null)
                throw failure;
            return messages;
        }

        /// <summary>
        /// The start form, shown, with novak logged in.
        /// </summary>
        public static MainForm Start()
        {
            MainForm main = new MainForm();
            main.Show();
            Run(() => Enter(main, "textBoxLogin", "novak"));
            return main;
        }

        /// <summary>
        /// The text of a message box, or null for another form.
        /// </summary>
        public static string Message(Form form)
        {
            FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return text == null ? null : (string)text.GetValue(form);
        }

        public static T Get<T>(Form form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        public static void Click(Form form, string button)
        {
            Get<Button>(form, button).PerformClick();
        }

        /// <summary>
        /// Types into a box and presses Enter there.
        /// </summary>
        public static void Enter(Form form, string box, string text)
        {
            TextBox textBox = Get<TextBox>(form, box);
            textBox.Text = text;
            textBox.Focus();
            Application.DoEvents();
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { new KeyEventArgs(Keys.Enter) });
        }
    }
}
