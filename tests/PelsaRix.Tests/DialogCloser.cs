using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PelsaRix.Tests
{
    // Answers the modal windows that the program opens on the test's thread: each time its timer ticks, it notes the text of
    // every modal form but the progress window, then lets the given answer decide the form's result (null: leave it open).
    sealed class DialogCloser : IDisposable
    {
        private readonly Timer timer = new Timer();
        private readonly HashSet<Form> answered = new HashSet<Form>();
        public readonly List<string> Texts = new List<string>();

        public DialogCloser(Func<Form, DialogResult?> answer)
        {
            timer.Interval = 200;
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in new List<Form>(System.Linq.Enumerable.Cast<Form>(Application.OpenForms)))
                {
                    if (form.Modal && !(form is ProgressForm2) && !answered.Contains(form))
                    {
                        DialogResult? result = answer(form);
                        if (result != null)
                        {
                            answered.Add(form);
                            Texts.Add(TextOf(form));
                            form.DialogResult = result.Value;
                            form.Close();
                        }
                    }
                }
            };
            timer.Start();
        }

        // The form's title and the text of its controls, one line each (Mono's message box draws its message itself)
        public static string TextOf(Control control)
        {
            System.Reflection.FieldInfo message = control.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            string text = control.Text + (message == null ? "" : "\n" + message.GetValue(control));
            foreach (Control child in control.Controls)
            {
                text += "\n" + TextOf(child);
            }
            return text;
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
