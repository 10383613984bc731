using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace DordaVik.Tests
{
    /// <summary>
    /// Plays the cashier: waits for the dialog of type T, sets what the cashier would set, and
    /// presses its AcceptButton (or CancelButton) on the dialog's own thread.
    /// </summary>
    static class Cashier
    {
        static int generation;

        public static void Answers<T>(Action<T> set = null, bool confirm = true) where T : Form
        {
            Operates<T>(form =>
            {
                set?.Invoke(form);
                (confirm ? form.AcceptButton : form.CancelButton).PerformClick();
            });
        }

        /// <summary>Answers the next message box with the given button.</summary>
        public static void AnswersMessageBox(DialogResult result)
        {
            Operates<Form>(form => form.DialogResult = result, f => f.GetType().Name.Contains("MessageBox"));
        }

        /// <summary>Does what the cashier does on the dialog of type T (and that matches).</summary>
        public static void Operates<T>(Action<T> answer, Func<T, bool> match = null) where T : Form
        {
            int mine = generation;
            Thread thread = new Thread(() =>
            {
                for (int i = 0; i < 300 && mine == generation; i++)
                {
                    Thread.Sleep(100);
                    T form;
                    try
                    {
                        form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (match == null || match(f)));
                    }
                    catch (InvalidOperationException)
                    {
                        continue; // a form opened or closed meanwhile
                    }
                    if (form == null) continue;
                    form.BeginInvoke(new Action(() => answer(form)));
                    return;
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>Answers not yet given when a call ends are dropped.</summary>
        public static void CallEnded()
        {
            Interlocked.Increment(ref generation);
        }
    }
}
