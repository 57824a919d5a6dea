// Stand-in for the phone's Silverlight controls (System.Windows.Controls): values are held, and setting
// one raises its changed event when it changes, as Silverlight does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace System.Windows.Controls
{
    public class TextChangedEventArgs : RoutedEventArgs { }

    public class SelectionChangedEventArgs : RoutedEventArgs { }

    public class Control : FrameworkElement
    {
        /// <summary>
        /// A disabled parent does not disable its children here, and the host checks only the
        /// element's own flag; in Silverlight a control inside a disabled control is disabled too.
        /// </summary>
        public bool IsEnabled { get; set; } = true;
        public event EventHandler<RoutedEventArgs> GotFocus;

        public bool Focus()
        {
            // GotFocus fires and true comes back even for a disabled control, whereas
            // Silverlight's Focus returns false for a control that cannot take focus.
            GotFocus?.Invoke(this, new RoutedEventArgs());
            return true;
        }
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class UserControl : ContentControl { }

    public class ScrollViewer : ContentControl { }

    public class ListBoxItem : ContentControl { }

    public class Button : ContentControl
    {
        public event EventHandler<RoutedEventArgs> Click;

        // a tap on the button
        public virtual void OnClick()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class CheckBox : Button
    {
        bool? m_blChecked = false;
        public event EventHandler<RoutedEventArgs> Checked;
        public event EventHandler<RoutedEventArgs> Unchecked;

        public bool? IsChecked
        {
            get { return m_blChecked; }
            set
            {
                if (m_blChecked == value) return;
                m_blChecked = value;
                (value == true ? Checked : Unchecked)?.Invoke(this, new RoutedEventArgs());
            }
        }

        public override void OnClick()
        {
            IsChecked = IsChecked != true;
            base.OnClick();
        }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public class TextBox : Control
    {
        string m_sText = "";
        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Text
        {
            get { return m_sText; }
            set
            {
                if (m_sText == value) return;
                m_sText = value;
                TextChanged?.Invoke(this, new TextChangedEventArgs());
            }
        }
    }

    public class PasswordBox : Control
    {
        string m_sPassword = "";
        public event EventHandler<RoutedEventArgs> PasswordChanged;

        public string Password
        {
            get { return m_sPassword; }
            set
            {
                if (m_sPassword == value) return;
                m_sPassword = value;
                PasswordChanged?.Invoke(this, new RoutedEventArgs());
            }
        }
    }

    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();
    }

    public class Grid : Panel { }

    public class StackPanel : Panel { }

    public class ListBox : Control
    {
        object m_oSelected;
        IEnumerable m_itemsSource;
        public List<object> Items { get; } = new List<object>();
        public DataTemplate ItemTemplate { get; set; }
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        // what the list shows: the elements that ItemTemplate built for ItemsSource, else Items
        public IList Rows { get; private set; }

        public ListBox()
        {
            Rows = Items;
        }

        public IEnumerable ItemsSource
        {
            get { return m_itemsSource; }
            set
            {
                m_itemsSource = value;
                // Setting ItemsSource while Items holds entries just switches Rows; Silverlight
                // throws InvalidOperationException then.
                Rows = value == null ? Items : value.Cast<object>().Select(o => ItemTemplate == null ? o : ItemTemplate.LoadContent(o)).ToList();
            }
        }

        public object SelectedItem
        {
            get { return m_oSelected; }
            set
            {
                if (m_oSelected == value) return;
                m_oSelected = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
            }
        }
    }
}
