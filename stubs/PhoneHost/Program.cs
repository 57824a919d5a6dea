// Stand-in for the phone itself: starts the app at the page that its manifest names, then reads a
// person's commands, one a line, and types, taps and presses Back on the page shown.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using PIN_Sentry;

namespace PhoneHost
{
    /// <summary>
    /// the phone's one UI thread: replies that the app awaits are posted here and run between commands
    /// </summary>
    public class clsHostContext : SynchronizationContext
    {
        readonly BlockingCollection<Action> m_queue = new BlockingCollection<Action>();
        int m_iPending;

        public override void Post(SendOrPostCallback d, object oState)
        {
            m_queue.Add(() => d(oState));
        }

        public override void OperationStarted()
        {
            Interlocked.Increment(ref m_iPending);
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref m_iPending);
        }

        // runs what has arrived; with seconds, goes on until no reply is pending or they are over
        public void Run(double dSeconds)
        {
            DateTime dEnd = DateTime.Now.AddSeconds(dSeconds);
            while (true)
            {
                // Posted replies run only between commands and during wait, which stops once no
                // operation is pending or ten seconds pass; the phone's UI thread runs them as
                // they arrive, so a result that shows there at once may need wait here.
                if (m_queue.TryTake(out Action a, dSeconds > 0 ? 50 : 0))
                {
                    Application.Current.RunHandler(a);
                }
                else if (m_iPending <= 0 || DateTime.Now > dEnd)
                {
                    return;
                }
            }
        }
    }

    public static class Program
    {
        static App s_app;
        static bool s_blEnded;

        public static void Main()
        {
            clsHostContext ctx = new clsHostContext();
            SynchronizationContext.SetSynchronizationContext(ctx);
            s_app = new App();
            s_app.Exit += (s, e) => s_blEnded = true;
            PhoneApplicationService.Current.RaiseLaunching();
            string sManifest = Path.Combine(AppContext.BaseDirectory, "Properties", "WMAppManifest.xml");
            string sStart = XDocument.Load(sManifest).Descendants("DefaultTask").First().Attribute("NavigationPage").Value;
            s_app.RunHandler(() => s_app.RootFrame.Navigate(new Uri("/" + sStart, UriKind.Relative)));
            Console.WriteLine("Commands: type NAME[:ROW] TEXT | tap NAME[:ROW] | bar TEXT | row TEXT | back | switch | wait | screen");

            string sLine;
            while (!s_blEnded && (sLine = Console.ReadLine()) != null)
            {
                ctx.Run(0);
                string[] sParts = (sLine.Trim() + "  ").Split(' ', 3);
                switch (sParts[0])
                {
                    case "type": Type(sParts[1], sParts[2].Trim()); break;
                    case "tap": Tap(sParts[1]); break;
                    case "bar": Bar((sParts[1] + " " + sParts[2]).Trim()); break;
                    case "row": Row((sParts[1] + " " + sParts[2]).Trim()); break;
                    case "back": s_app.RunHandler(s_app.RootFrame.PressBack); break;
                    case "switch":
                        // The app and its pages stay as they were across these two events, as on a
                        // return from dormancy; the phone may instead tombstone the app and
                        // rebuild it keeping only PhoneApplicationService.State, which never
                        // happens here.
                        s_app.RunHandler(PhoneApplicationService.Current.RaiseDeactivated);
                        s_app.RunHandler(PhoneApplicationService.Current.RaiseActivated);
                        break;
                    case "wait": ctx.Run(10); break;
                    case "screen": Screen(); break;
                    case "": break;
                    default: Console.WriteLine("Unknown command: " + sParts[0]); break;
                }
                if (!s_blEnded) ctx.Run(0);
            }
            if (s_blEnded)
            {
                Console.WriteLine("The app has closed.");
            }
            else
            {
                PhoneApplicationService.Current.RaiseClosing();
            }
        }

        // the elements of the page shown, each with whether it is visible
        static IEnumerable<(object o, bool blShown)> Walk(object o, bool blShown)
        {
            blShown &= !(o is UIElement u) || u.Visibility == Visibility.Visible;
            yield return (o, blShown);
            IEnumerable children = o is Panel p ? p.Children : o is ListBox l ? l.Rows : o is ContentControl c && c.Content is UIElement ? new[] { c.Content } : null;
            foreach (object oChild in children ?? Array.Empty<object>())
            {
                foreach ((object, bool) x in Walk(oChild, blShown))
                {
                    yield return x;
                }
            }
        }

        static PhoneApplicationPage Page
        {
            get { return (PhoneApplicationPage)((PhoneApplicationFrame)s_app.RootVisual).Content; }
        }

        static string TextOf(object o)
        {
            switch (o)
            {
                case TextBlock t: return t.Text;
                case TextBox t: return t.Text;
                case PasswordBox p: return new string('*', p.Password.Length);
                case DatePicker d: return d.Value?.ToString("yyyy-MM-dd");
                case ContentControl c when !(c.Content is UIElement): return c.Content?.ToString();
                default: return null;
            }
        }

        static void Screen()
        {
            foreach ((object o, bool blShown) in Walk(Page, true))
            {
                string sText = TextOf(o);
                if (!blShown || (sText == null && !(o is DatePicker))) continue;
                Console.WriteLine("  " + o.GetType().Name + " " + ((FrameworkElement)o).Name + ": \"" + sText + "\""
                    + (o is CheckBox chk && chk.IsChecked == true ? " [checked]" : "")
                    + (o is Control ctl && !ctl.IsEnabled ? " (disabled)" : ""));
            }
            if (Page.ApplicationBar != null)
            {
                Console.WriteLine("  [app bar] " + string.Join(" | ", Page.ApplicationBar.Buttons.Select(b => b.Text)));
                Console.WriteLine("  [menu] " + string.Join(" | ", Page.ApplicationBar.MenuItems.Select(m => m.Text)));
            }
        }

        // NAME or NAME:ROW, the element that a person may reach, else null with the reason printed
        static Control Find(string sName)
        {
            string[] sParts = sName.Split(':');
            int iRow = sParts.Length > 1 && int.TryParse(sParts[1], out int i) ? i : 1;
            (object o, bool blShown) = Walk(Page, true).Where(x => (x.o as FrameworkElement)?.Name == sParts[0]).Skip(iRow - 1).FirstOrDefault();
            string sRefused = o == null ? "there is no " : !blShown ? "hidden: " : !(o is Control c) || !c.IsEnabled ? "disabled: " : null;
            if (sRefused == null) return (Control)o;
            Console.WriteLine("Refused, " + sRefused + sName);
            return null;
        }

        static void Type(string sName, string sText)
        {
            Control c = Find(sName);
            DateTime dValue = default;
            if (c == null) return;
            if (!(c is TextBox || c is PasswordBox || c is DatePicker && DateTime.TryParse(sText, CultureInfo.InvariantCulture, out dValue)))
            {
                Console.WriteLine("Refused, not a text box or not a date: " + sName);
                return;
            }
            s_app.RunHandler(() =>
            {
                c.Focus();
                switch (c)
                {
                    // The text arrives in one assignment, so TextChanged fires once; on the phone,
                    // typing changes it a key at a time and fires it after each key.
                    case TextBox t: t.Text = sText; break;
                    case PasswordBox p: p.Password = sText; break;
                    case DatePicker d: d.Value = dValue; break;
                }
            });
        }

        static void Tap(string sName)
        {
            Control c = Find(sName);
            if (c is Button b)
            {
                s_app.RunHandler(b.OnClick);
            }
            else if (c != null)
            {
                Console.WriteLine("Refused, not a button: " + sName);
            }
        }

        static void Bar(string sText)
        {
            // ApplicationBar.IsVisible is not checked, so items of a hidden bar can still be
            // tapped here, which the phone does not allow.
            ApplicationBarMenuItem item = Page.ApplicationBar?.Buttons.Concat(Page.ApplicationBar.MenuItems).FirstOrDefault(m => m.Text == sText);
            if (item == null)
            {
                Console.WriteLine("Refused, no app bar item: " + sText);
                return;
            }
            s_app.RunHandler(item.OnClick);
        }

        // a row of a list shown: a row built as a button is tapped, any other row is selected
        static void Row(string sText)
        {
            foreach ((object o, bool blShown) in Walk(Page, true))
            {
                object oRow = o is ListBox l && blShown && l.IsEnabled ? l.Rows.Cast<object>().FirstOrDefault(r => TextOf(r) == sText) : null;
                if (oRow == null) continue;
                s_app.RunHandler(() =>
                {
                    // With an ItemTemplate, SelectedItem becomes the built element rather than the
                    // ItemsSource item that a tap selects on the phone.
                    if (oRow is Button b) b.OnClick(); else ((ListBox)o).SelectedItem = oRow;
                });
                return;
            }
            Console.WriteLine("Refused, no row: " + sText);
        }
    }
}
