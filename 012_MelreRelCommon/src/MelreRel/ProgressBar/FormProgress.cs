/*
 * Builds the fixed-size, always-on-top dialog that Progress drives, laying out a status label, a
 * comment label, a progress bar and a Cancel button by hand. The controls are read-only internal
 * fields, so Progress sets their text, style and visibility directly. A Cancel click only raises
 * CancelRequested; the subscriber decides what cancelling does.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MelreRel.ProgressBar
{
    /// <summary>
    /// The modeless window behind <see cref="Progress"/>: status line, comment line, progress bar
    /// and a Cancel button.
    /// </summary>
    internal class FormProgress : Form
    {
        internal readonly Label LabelStatus;
        internal readonly Label LabelComment;
        internal readonly System.Windows.Forms.ProgressBar ProgressBar;
        internal readonly Button ButtonCancel;

        /// <summary>
        /// Raised when the user presses Cancel.
        /// </summary>
        internal event EventHandler CancelRequested;

        public FormProgress()
        {
            this.Text = "";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            // Removes the title-bar buttons and system menu, so the window cannot be closed or
            // minimized from its title bar.
            this.ControlBox = false;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ClientSize = new Size(420, 120);

            this.LabelStatus = new Label();
            this.LabelStatus.Name = "labelStatus";
            // Long text is cut with an ellipsis instead of overflowing the 20-pixel-high label.
            this.LabelStatus.AutoEllipsis = true;
            this.LabelStatus.SetBounds(12, 10, 396, 20);

            this.LabelComment = new Label();
            this.LabelComment.Name = "labelComment";
            this.LabelComment.AutoEllipsis = true;
            this.LabelComment.SetBounds(12, 32, 396, 20);

            this.ProgressBar = new System.Windows.Forms.ProgressBar();
            this.ProgressBar.Name = "progressBar";
            this.ProgressBar.SetBounds(12, 56, 396, 20);

            this.ButtonCancel = new Button();
            this.ButtonCancel.Name = "buttonCancel";
            this.ButtonCancel.Text = "Cancel";
            // The right edge (333 + 75 = 408) lines up with the labels and bar (12 + 396 = 408),
            // leaving a 12-pixel margin in the 420-wide client area.
            this.ButtonCancel.SetBounds(333, 86, 75, 25);
            // Passes this form as sender, which Progress casts back to FormProgress to disable the
            // button.
            this.ButtonCancel.Click += (sender, e) => CancelRequested?.Invoke(this, EventArgs.Empty);

            this.Controls.Add(this.LabelStatus);
            this.Controls.Add(this.LabelComment);
            this.Controls.Add(this.ProgressBar);
            this.Controls.Add(this.ButtonCancel);
        }
    }
}
