using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The forms share one X11 connection; tests that open them run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Decoders.Tests
{
    /// <summary>
    /// Reaches a form's private members, and answers the modal dialogs that it opens.
    /// </summary>
    internal static class Forms
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        public static T Get<T>(object target, string field)
        {
            var type = target.GetType();
            while (type.GetField(field, Private) == null)
            {
                type = type.BaseType;
            }

            return (T)type.GetField(field, Private).GetValue(target);
        }

        public static void Call(object target, string method, params object[] args)
        {
            target.GetType().GetMethod(method, Private, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(target, args);
        }

        /// <summary>
        /// Runs the action; the first modal dialog that it opens is handed to answer, which
        /// closes it.
        /// </summary>
        public static void Answer(Action action, Action<Form> answer)
        {
            bool answered = false;
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Modal);
                if (dialog != null)
                {
                    timer.Stop();
                    answered = true;
                    answer(dialog);
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }

            Assert.True(answered, "No dialog was opened.");
        }

        /// <summary>
        /// The text of the message box that the action shows.
        /// </summary>
        public static string Message(Action action)
        {
            string text = null;
            Answer(action, box =>
            {
                text = Get<string>(box, "msgbox_text");
                box.Close();
            });
            return text;
        }

        /// <summary>
        /// Picks the file in the file dialog that the action opens, and returns the folder that
        /// the dialog showed.
        /// </summary>
        public static string PickFile(Action action, string fileName)
        {
            string folder = null;
            Answer(action, form =>
            {
                var dialog = (FileDialog)form.GetType().GetField("owner", Private).GetValue(form);
                folder = Get<Control>(dialog, "dirComboBox").Text;
                Get<ComboBox>(dialog, "fileNameComboBox").Text = fileName;
                Get<Button>(dialog, "openSaveButton").PerformClick();
            });
            return folder;
        }
    }
}
