// Stand-in for the phone's assemblies (Microsoft.Phone, the toolkit's DatePicker): the frame with its
// back stack, pages, the app bar, the app's lifecycle, the licence, the store and the network state.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : UserControl
    {
        public ApplicationBar ApplicationBar { get; set; }
        public NavigationService NavigationService { get; internal set; }
        public event EventHandler<CancelEventArgs> BackKeyPress;

        internal void RaiseBackKeyPress(CancelEventArgs e)
        {
            BackKeyPress?.Invoke(this, e);
        }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        public Stack<PhoneApplicationPage> BackStack { get; } = new Stack<PhoneApplicationPage>();
        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        // creates the class that "/X.xaml" names and shows it
        public bool Navigate(Uri uri)
        {
            Assembly asm = Application.Current.GetType().Assembly;
            Type t = XamlLoader.ClassOf(asm, uri.OriginalString.TrimStart('/'));
            if (t == null)
            {
                NavigationFailedEventArgs e = new NavigationFailedEventArgs(uri, new InvalidOperationException("No page " + uri));
                NavigationFailed?.Invoke(this, e);
                if (!e.Handled)
                {
                    throw e.Exception;
                }
                return false;
            }
            // The page is built and shown before Navigate returns, whereas the phone's frame
            // navigates asynchronously and raises Navigated afterwards.
            PhoneApplicationPage page = (PhoneApplicationPage)Activator.CreateInstance(t, BindingFlags.DoNotWrapExceptions | BindingFlags.Public | BindingFlags.Instance, null, null, null);
            if (Content is PhoneApplicationPage pageBefore)
            {
                BackStack.Push(pageBefore);
            }
            Show(page, uri);
            return true;
        }

        // the Back key: the page may cancel it; else the page before shows again, or the app closes
        public void PressBack()
        {
            CancelEventArgs e = new CancelEventArgs();
            (Content as PhoneApplicationPage)?.RaiseBackKeyPress(e);
            if (e.Cancel) return;
            if (BackStack.Count == 0)
            {
                // Only Application.Exit is raised; on the phone, Back from the first page also
                // raises PhoneApplicationService.Closing, which the host here raises only when its
                // input ends.
                Application.Current.End();
                return;
            }
            // NavigationEventArgs.Uri is null for a page shown again by Back, unlike the phone,
            // which gives that page's URI.
            Show(BackStack.Pop(), null);
        }

        void Show(PhoneApplicationPage page, Uri uri)
        {
            Content = page;
            page.NavigationService = new NavigationService(this);
            Navigated?.Invoke(this, new NavigationEventArgs(uri, page));
            page.RaiseLoaded();
        }
    }

    public class DateTimeValueChangedEventArgs : EventArgs
    {
        public DateTimeValueChangedEventArgs(DateTime? dOld, DateTime? dNew)
        {
            OldDateTime = dOld;
            NewDateTime = dNew;
        }

        public DateTime? OldDateTime { get; }
        public DateTime? NewDateTime { get; }
    }

    public class DatePicker : Control
    {
        DateTime? m_dValue;
        public event EventHandler<DateTimeValueChangedEventArgs> ValueChanged;

        public DateTime? Value
        {
            get { return m_dValue; }
            set
            {
                if (m_dValue == value) return;
                DateTime? dOld = m_dValue;
                m_dValue = value;
                ValueChanged?.Invoke(this, new DateTimeValueChangedEventArgs(dOld, value));
            }
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public class ApplicationBarMenuItem
    {
        public ApplicationBarMenuItem() { }

        public ApplicationBarMenuItem(string sText)
        {
            Text = sText;
        }

        public string Text { get; set; }
        public event EventHandler Click;

        // a tap on the item
        public void OnClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public ApplicationBarIconButton(Uri uriIcon)
        {
            IconUri = uriIcon;
        }

        public Uri IconUri { get; }
    }

    public class ApplicationBar
    {
        /// <summary>
        /// Both flags start false here and the host ignores them; the phone's ApplicationBar starts
        /// with both true and hides itself when IsVisible is false.
        /// </summary>
        public bool IsVisible { get; set; }
        public bool IsMenuEnabled { get; set; }
        public List<ApplicationBarIconButton> Buttons { get; } = new List<ApplicationBarIconButton>();
        public List<ApplicationBarMenuItem> MenuItems { get; } = new List<ApplicationBarMenuItem>();
    }

    public class LaunchingEventArgs : EventArgs { }

    public class ClosingEventArgs : EventArgs { }

    public class ActivatedEventArgs : EventArgs { }

    public class DeactivatedEventArgs : EventArgs { }

    public class PhoneApplicationService
    {
        public static PhoneApplicationService Current { get; private set; }

        public IDictionary<string, object> State { get; } = new Dictionary<string, object>();
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ClosingEventArgs> Closing;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;

        public PhoneApplicationService()
        {
            Current = this;
        }

        // the phone's part: it starts, closes, leaves and brings back the app
        public void RaiseLaunching()
        {
            Launching?.Invoke(this, new LaunchingEventArgs());
        }

        public void RaiseClosing()
        {
            Closing?.Invoke(this, new ClosingEventArgs());
        }

        public void RaiseDeactivated()
        {
            Deactivated?.Invoke(this, new DeactivatedEventArgs());
        }

        public void RaiseActivated()
        {
            Activated?.Invoke(this, new ActivatedEventArgs());
        }
    }
}

namespace Microsoft.Phone.Marketplace
{
    public class LicenseInformation
    {
        // unpaid: the app runs as the trial; only the tests may switch it
        internal static bool s_blIsTrial = true;

        public bool IsTrial()
        {
            return s_blIsTrial;
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    public class MarketplaceDetailTask
    {
        public void Show()
        {
            Console.WriteLine("[Marketplace] The store's page of the app would open here.");
        }
    }
}

namespace Microsoft.Phone.Net.NetworkInformation
{
    public enum NetworkInterfaceType { None, Ethernet, GenericModem, Wireless80211, MobileBroadbandGsm, MobileBroadbandCdma }

    public static class NetworkInterface
    {
        // this machine's network state
        public static NetworkInterfaceType NetworkInterfaceType
        {
            // Only Ethernet or None comes back, whatever the connection; the phone reports the
            // actual kind, such as Wireless80211 or MobileBroadbandGsm.
            get { return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? NetworkInterfaceType.Ethernet : NetworkInterfaceType.None; }
        }
    }
}
