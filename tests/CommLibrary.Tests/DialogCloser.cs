/*
 * While the test thread blocks in a modal call, the closer's own thread polls
 * Application.OpenForms and answers the newest form through Invoke. Wait joins that thread for at
 * most ten seconds.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace CommLibrary.Tests
{
    /// <summary>
    /// Answers the next modal window from another thread: clicks the button with the wanted
    /// result and records the window's caption.
    /// </summary>
    public sealed class DialogCloser
    {
        /// <summary>
        /// Set on the form's UI thread inside Invoke, and left null if no form appeared in time.
        /// </summary>
        public string Caption;
        private readonly Thread _thread;

        public DialogCloser(DialogResult answer)
        {
            // It runs in the background, so a thread still polling cannot keep the test process
            // alive.
            _thread = new Thread(() => Answer(answer)) { IsBackground = true };
            _thread.Start();
        }

        public bool Wait() { return _thread.Join(10000); }

        private void Answer(DialogResult answer)
        {
            // 200 tries of 50 ms match the 10 s join in Wait.
            for (int i = 0; i < 200; i++)
            {
                Thread.Sleep(50);
                Form form = null;
                // OpenForms is read off the UI thread, so an InvalidOperationException here just
                // means another try.
                try { if (Application.OpenForms.Count > 0) form = Application.OpenForms[Application.OpenForms.Count - 1]; }
                catch (InvalidOperationException) { }
                // Invoke needs a created handle, so a form still being built is skipped until the
                // next try.
                if (form == null || !form.IsHandleCreated) continue;
                form.Invoke((MethodInvoker)delegate
                {
                    Caption = form.Text;
                    foreach (Control c in AllControls(form))
                    {
                        // Clicking the matching button closes the dialog with that result. The
                        // close below covers forms that have no such button.
                        if (c is Button && ((Button)c).DialogResult == answer) { ((Button)c).PerformClick(); return; }
                    }
                    form.DialogResult = answer;
                    form.Close();
                });
                return;
            }
        }

        private static System.Collections.Generic.IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in AllControls(c)) yield return d;
            }
        }
    }
}
