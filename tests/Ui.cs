using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Runs a program's first form on a UI thread of its own, as Application.Run would, and lets a
    /// test reach it and the forms it opens.
    /// </summary>
    public sealed class Ui : IDisposable
    {
        private readonly Thread thread;
        private Form main;
        private static int pending;

        public Ui(Func<Form> create)
        {
            ManualResetEvent shown = new ManualResetEvent(false);
            thread = new Thread(() =>
            {
                main = create();
                main.Shown += (sender, e) => shown.Set();
                Application.Run(main);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Xunit.Assert.True(shown.WaitOne(TimeSpan.FromSeconds(20)), "the form never showed");
        }

        public Form Main
        {
            get { return main; }
        }

        /// <summary>
        /// Runs the code on the form's thread and returns its result.
        /// </summary>
        public static T Call<T>(Control control, Func<T> code)
        {
            return (T)control.Invoke(code);
        }

        /// <summary>
        /// Starts the code on the form's thread without waiting, for a click that opens a dialog.
        /// </summary>
        public static void Post(Control control, Action code)
        {
            Interlocked.Increment(ref pending);
            control.BeginInvoke((Action)(() =>
            {
                try
                {
                    code();
                }
                finally
                {
                    Interlocked.Decrement(ref pending);
                }
            }));
        }

        public static T Find<T>(Control form, string name) where T : Control
        {
            return (T)Call(form, () => form.Controls.Find(name, true).Single());
        }

        /// <summary>
        /// Raises a control's Click as a tap on it does.
        /// </summary>
        public static void Click(Control control)
        {
            MethodInfo onClick = typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic);
            Post(control, () => onClick.Invoke(control, new object[] { EventArgs.Empty }));
        }

        /// <summary>
        /// Waits for an open form that matches; message boxes are forms too.
        /// </summary>
        public Form WaitForForm(Func<Form, bool> match)
        {
            Form found = null;
            Handheld.Until(() => (found = OpenForms(forms => forms.FirstOrDefault(match))) != null);
            return found;
        }

        /// <summary>
        /// The texts a form holds, such as a message box's message.
        /// </summary>
        public static string[] Texts(Form form)
        {
            return form.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Select(f => f.GetValue(form) as string).Where(t => t != null).ToArray();
        }

        public bool IsOpen(Func<Form, bool> match)
        {
            return OpenForms(forms => forms.Any(match));
        }

        /// <summary>
        /// Runs the query over the open forms on the first form's thread. A message box that the
        /// program shows from another thread can change the list while it is read; then it is read again.
        /// </summary>
        private T OpenForms<T>(Func<IEnumerable<Form>, T> query)
        {
            T result = default(T);
            Handheld.Until(() =>
            {
                try
                {
                    result = Call(main, () => query(Application.OpenForms.Cast<Form>()));
                    return true;
                }
                catch (InvalidOperationException)
                {
                    return false;
                }
            });
            return result;
        }

        public static void Close(Form form)
        {
            Post(form, form.Close);
        }

        /// <summary>
        /// Closes the forms from the top down, and the first form once every posted action, such
        /// as a click that showed a dialog, has returned.
        /// </summary>
        public void Dispose()
        {
            Form top;
            while ((top = OpenForms(forms => forms.Last())) != main)
            {
                Close(top);
                Handheld.Until(() => !IsOpen(f => f == top));
            }
            Handheld.Until(() => pending == 0);
            Close(main);
            Xunit.Assert.True(thread.Join(TimeSpan.FromSeconds(10)), "the program did not end");
        }
    }
}
