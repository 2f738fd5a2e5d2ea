using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Localize.Net.Dictionary;
using Xunit;

// Tests that open dialogs must not run beside each other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Localize.Tests
{
    /// <summary>
    /// Answers, in the test's own process, the dialogs that the next call opens: the file dialog gets
    /// the path, each question form after it a click on the button with the next of the given texts.
    /// </summary>
    internal static class Dialogs
    {
        public static Timer Answer(string path, params string[] answers)
        {
            Queue<string> buttons = new Queue<string>(answers);
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                if (form == null)
                    return;
                Control[] controls = AllControls(form);
                ComboBox fileName = controls.OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                Button button = null;
                if (fileName != null && path != null)
                {
                    fileName.Text = path;
                    path = null;
                    button = (Button)form.AcceptButton;
                }
                else if (fileName == null && buttons.Count > 0)
                {
                    button = controls.OfType<Button>().FirstOrDefault(b => b.Text == buttons.Peek());
                    if (button != null)
                        buttons.Dequeue();
                }
                if (button == null)
                    return;
                if (path == null && buttons.Count == 0)
                    timer.Stop();
                // Clicked after Tick returns, so the timer goes on ticking in the dialog that the click opens.
                form.BeginInvoke(new MethodInvoker(button.PerformClick));
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Opens the file at path for reading in the format and returns every entry that it reads.
        /// </summary>
        public static List<string> ReadAll(IDictExportImport exi, string path, string language)
        {
            List<string> results = new List<string>();
            using (Answer(path))
                Assert.True(exi.ExiReadOpen(language));
            ReadDataResult data;
            while ((data = exi.ExiReadData()) != null)
                results.Add(string.Join("|", data.OrigString, data.OrigLang, data.TranslString, data.Lock, data.Default));
            return results;
        }

        private static Control[] AllControls(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c))).ToArray();
        }
    }
}
