using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace MelreRel.Tests.Support
{
    /// <summary>
    /// Plays the user: while a command runs, each form that opens is handed, in order, to the next
    /// queued step, which acts on its controls as a user would. Message boxes count as forms. A
    /// form nobody expected is closed and recorded, so a test never hangs on it.
    /// </summary>
    public sealed class Ui : IDisposable
    {
        private readonly Queue<Action<Form>> _steps = new Queue<Action<Form>>();
        private readonly HashSet<Form> _handled = new HashSet<Form>();
        private readonly Timer _timer = new Timer { Interval = 50 };

        public Ui()
        {
            _timer.Tick += (s, e) => Tick();
            _timer.Start();
        }

        /// <summary>Texts of the message boxes and titles of the forms seen, in order.</summary>
        public List<string> Seen { get; } = new List<string>();

        /// <summary>Forms closed because no step was queued for them.</summary>
        public List<string> Unexpected { get; } = new List<string>();

        public Ui Then(Action<Form> step)
        {
            _steps.Enqueue(step);
            return this;
        }

        /// <summary>Presses the message box button with this text (for example "Yes", "OK").</summary>
        public Ui Press(string buttonText) => Then(form => Click(form, buttonText));

        public static T Find<T>(Control parent, string name) where T : Control =>
            (T)parent.Controls.Find(name, true).FirstOrDefault() ?? throw new InvalidOperationException($"No control {name} on {parent.Name}");

        public static void Click(Form form, string nameOrText)
        {
            Button button = form.Controls.Find(nameOrText, true).OfType<Button>().FirstOrDefault()
                ?? All(form).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == nameOrText)
                ?? throw new InvalidOperationException($"No button {nameOrText} on {form.Text}");
            button.PerformClick();
        }

        private static IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        private void Tick()
        {
            Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal && !_handled.Contains(f));
            if (form == null) return;
            _handled.Add(form);
            // Mono draws a message box's text itself and keeps it in a private field.
            object text = form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(form);
            Seen.Add(text as string ?? form.Text);
            if (_steps.Count > 0)
            {
                // Posted, so that a step that opens a further dialog does not hold up the timer.
                Action<Form> step = _steps.Dequeue();
                form.BeginInvoke((Action)(() => step(form)));
            }
            else
            {
                Unexpected.Add(Seen.Last());
                form.Close();
            }
        }

        public void Dispose()
        {
            _timer.Stop();
            _timer.Dispose();
        }
    }
}
