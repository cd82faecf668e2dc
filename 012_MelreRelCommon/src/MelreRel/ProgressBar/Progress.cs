using System;
using System.Windows.Forms;

namespace MelreRel.ProgressBar
{
    /// <summary>
    /// One modeless progress window for long operations. The window runs on the caller's thread,
    /// so it repaints on each update and lets a Cancel click through on <see cref="ProgressNext"/>.
    /// Every member is safe to call while no window is shown (it then does nothing).
    /// </summary>
    public static class Progress
    {
        private static FormProgress _form;

        /// <summary>
        /// Title of the last window shown.
        /// </summary>
        internal static string LastTitle { get; private set; }

        /// <summary>
        /// True once the user pressed Cancel in the window shown last; reset by <see cref="Show"/>.
        /// </summary>
        public static bool WasTerminatedByUser { get; private set; }

        /// <summary>
        /// Shows the window (a new one, replacing any shown) with a title, in marquee mode or not,
        /// with or without the Cancel button.
        /// </summary>
        public static void Show(string title, bool marquee, bool showCancelButton)
        {
            Hide();

            WasTerminatedByUser = false;
            LastTitle = title;

            _form = new FormProgress();
            _form.Text = title ?? "";
            _form.CancelRequested += (sender, e) =>
            {
                WasTerminatedByUser = true;
                ((FormProgress)sender).ButtonCancel.Enabled = false;
            };
            _form.ButtonCancel.Visible = showCancelButton;
            _form.Show();

            if (marquee)
            {
                ProgressMargue();
            }
            else
            {
                ProgressInit(100);
            }
        }

        /// <summary>
        /// Closes the window.
        /// </summary>
        public static void Hide()
        {
            if (_form == null)
            {
                return;
            }

            _form.Close();
            _form.Dispose();
            _form = null;
        }

        /// <summary>
        /// Sets the status line (what is being done).
        /// </summary>
        public static void SetStatus(string status)
        {
            if (_form == null)
            {
                return;
            }

            _form.LabelStatus.Text = status ?? "";
            Refresh();
        }

        /// <summary>
        /// Sets the comment line (e.g. the element being processed).
        /// </summary>
        public static void SetComment(string comment)
        {
            if (_form == null)
            {
                return;
            }

            _form.LabelComment.Text = comment ?? "";
            Refresh();
        }

        public static void ShowCancelButton()
        {
            if (_form == null)
            {
                return;
            }

            _form.ButtonCancel.Visible = true;
            Refresh();
        }

        public static void HideCancelButton()
        {
            if (_form == null)
            {
                return;
            }

            _form.ButtonCancel.Visible = false;
            Refresh();
        }

        /// <summary>
        /// Switches the bar to marquee mode (no known end).
        /// </summary>
        public static void ProgressMargue()
        {
            if (_form == null)
            {
                return;
            }

            _form.ProgressBar.Style = ProgressBarStyle.Marquee;
            Refresh();
        }

        /// <summary>
        /// Switches the bar to counting mode with <paramref name="max"/> steps, at step 0.
        /// </summary>
        public static void ProgressInit(int max)
        {
            if (_form == null)
            {
                return;
            }

            _form.ProgressBar.Style = ProgressBarStyle.Continuous;
            _form.ProgressBar.Minimum = 0;
            _form.ProgressBar.Maximum = System.Math.Max(max, 1);
            _form.ProgressBar.Value = 0;
            Refresh();
        }

        /// <summary>
        /// Advances the bar by one step and lets pending window messages (a Cancel click) through.
        /// </summary>
        public static void ProgressNext()
        {
            if (_form == null)
            {
                return;
            }

            if (_form.ProgressBar.Value < _form.ProgressBar.Maximum)
            {
                _form.ProgressBar.Value++;
            }
            Refresh();
            Application.DoEvents();
        }

        private static void Refresh()
        {
            _form?.Refresh();
        }
    }
}
