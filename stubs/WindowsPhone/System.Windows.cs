// Stand-in for the phone's Silverlight runtime (System.Windows): only what the app uses, with plain behaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public struct Thickness
    {
        public double Left, Top, Right, Bottom;

        public Thickness(double dLeft, double dTop, double dRight, double dBottom)
        {
            Left = dLeft; Top = dTop; Right = dRight; Bottom = dBottom;
        }
    }

    public class RoutedEventArgs : EventArgs { }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool blHandled)
        {
            ExceptionObject = ex;
            Handled = blHandled;
        }

        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public class UIElement
    {
        public Visibility Visibility { get; set; }
        /// <summary>
        /// Nothing here reads this, so the host can tap an element set to false; on the phone such
        /// an element, and those inside it, get no taps.
        /// </summary>
        public bool IsHitTestVisible { get; set; } = true;
        /// <summary>
        /// Nothing here raises KeyDown, so key handlers such as one for Enter never run; on the
        /// phone the focused element raises it for each key press.
        /// </summary>
        public event EventHandler<Input.KeyEventArgs> KeyDown;
    }

    public class FrameworkElement : UIElement
    {
        // names of the elements that this root's XAML holds
        internal Dictionary<string, object> m_diNames = new Dictionary<string, object>();

        public string Name { get; set; }
        public object Tag { get; set; }
        public Thickness Margin { get; set; }
        public double Height { get; set; }
        public event EventHandler<RoutedEventArgs> Loaded;

        public object FindName(string sName)
        {
            return m_diNames.TryGetValue(sName, out object o) ? o : null;
        }

        internal void RaiseLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class Application
    {
        public static Application Current { get; private set; }

        public UIElement RootVisual { get; set; }
        public IList ApplicationLifetimeObjects { get; } = new List<object>();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;
        // raised when the app ends, as the phone closes it
        public event EventHandler Exit;

        public Application()
        {
            Current = this;
        }

        public static void LoadComponent(object oComponent, Uri uriResource)
        {
            XamlLoader.Load(oComponent, uriResource);
        }

        // runs what a person's input starts; what its handlers let out goes to UnhandledException,
        // and the app ends when that leaves it unhandled
        public void RunHandler(Action a)
        {
            try
            {
                a();
            }
            catch (Exception ex)
            {
                ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs(ex, false);
                UnhandledException?.Invoke(this, e);
                if (!e.Handled)
                {
                    End();
                }
            }
        }

        internal void End()
        {
            Exit?.Invoke(this, EventArgs.Empty);
        }
    }

    public enum MessageBoxButton { OK, OKCancel }

    public enum MessageBoxResult { None, OK, Cancel }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string sText)
        {
            return Show(sText, "", MessageBoxButton.OK);
        }

        // prints the box; OK/Cancel reads the answer from the next input line
        public static MessageBoxResult Show(string sText, string sCaption, MessageBoxButton button)
        {
            Console.WriteLine("[MessageBox" + (sCaption == "" ? "" : ": " + sCaption) + "] " + sText);
            if (button == MessageBoxButton.OK)
            {
                return MessageBoxResult.OK;
            }
            Console.WriteLine("(OK or cancel?)");
            return Console.ReadLine()?.Trim().ToLower() == "cancel" ? MessageBoxResult.Cancel : MessageBoxResult.OK;
        }
    }

    public class DataTemplate
    {
        internal System.Xml.Linq.XElement m_xContent;
        internal object m_oRoot;

        // builds the template's element with its {Binding} values read from oItem
        public object LoadContent(object oItem)
        {
            // The item is passed in and bound at once; Silverlight's LoadContent takes no
            // argument, and the bindings resolve later from DataContext.
            return XamlLoader.Create(m_xContent, m_oRoot, oItem);
        }
    }
}

namespace System.Windows.Input
{
    public enum Key { None, Enter }

    public class KeyEventArgs : RoutedEventArgs
    {
        public Key Key { get; set; }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Uri uri, object oContent)
        {
            Uri = uri;
            Content = oContent;
        }

        public Uri Uri { get; }
        public object Content { get; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Uri uri, Exception ex)
        {
            Uri = uri;
            Exception = ex;
        }

        public Uri Uri { get; }
        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public class NavigationService
    {
        readonly Microsoft.Phone.Controls.PhoneApplicationFrame m_frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame)
        {
            m_frame = frame;
        }

        public bool Navigate(Uri uri)
        {
            return m_frame.Navigate(uri);
        }
    }
}
