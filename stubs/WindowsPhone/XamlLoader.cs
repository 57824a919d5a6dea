// Stand-in for the phone's XAML reader: builds elements from the XAML embedded in the app. Markup
// extensions other than {Binding}, attached properties and what the stand-in doesn't hold are skipped.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class XamlLoader
    {
        static readonly XNamespace s_x = "http://schemas.microsoft.com/winfx/2006/xaml";

        static XElement Read(Assembly asm, string sResource)
        {
            using (IO.Stream s = asm.GetManifestResourceStream(sResource))
            {
                return s == null ? null : XDocument.Load(s).Root;
            }
        }

        // the class that a XAML file's x:Class names
        internal static Type ClassOf(Assembly asm, string sResource)
        {
            XElement e = Read(asm, sResource);
            return e == null ? null : asm.GetType((string)e.Attribute(s_x + "Class"));
        }

        // "/Assembly;component/X.xaml"
        internal static void Load(object oComponent, Uri uri)
        {
            string[] sParts = uri.OriginalString.TrimStart('/').Split(";component/");
            Assembly asm = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == sParts[0]);
            Fill(oComponent, Read(asm, sParts[1]), oComponent, null);
        }

        internal static object Create(XElement e, object oRoot, object oData)
        {
            string sNs = e.Name.NamespaceName.StartsWith("clr-namespace:") ? e.Name.NamespaceName.Substring(14).Split(';')[0] : "System.Windows.Controls";
            Assembly asm = typeof(XamlLoader).Assembly;
            Type t = asm.GetType(sNs + "." + e.Name.LocalName) ?? asm.GetType("System.Windows." + e.Name.LocalName) ?? oRoot.GetType().Assembly.GetType(sNs + "." + e.Name.LocalName);
            // An element whose type is not found gives null here and is then dropped by AddChild,
            // while the phone's XAML reader stops with a parse error.
            return t == null ? null : Fill(Activator.CreateInstance(t), e, oRoot, oData);
        }

        static object Fill(object o, XElement e, object oRoot, object oData)
        {
            Type t = o.GetType();
            foreach (XAttribute a in e.Attributes().Where(a => !a.IsNamespaceDeclaration && !a.Name.LocalName.Contains('.')))
            {
                if (a.Name == s_x + "Name")
                {
                    ((FrameworkElement)o).Name = a.Value;
                    ((FrameworkElement)oRoot).m_diNames[a.Value] = o;
                    continue;
                }
                string sValue = a.Value;
                // A {Binding Path} is read once from oData as text and set as a plain value, so
                // later changes to the source don't reach the property, unlike a real binding,
                // which keeps them in step.
                if (sValue.StartsWith("{Binding "))
                {
                    if (oData == null) continue;
                    sValue = oData.GetType().GetProperty(sValue.Substring(9).TrimEnd('}').Trim()).GetValue(oData)?.ToString();
                }
                else if (sValue.StartsWith("{")) continue;
                PropertyInfo p = t.GetProperty(a.Name.LocalName);
                // A value that doesn't convert leaves the property unset in this stub, while the
                // phone's reader throws a parse error.
                object oValue = p != null && p.CanWrite && a.Name.Namespace == XNamespace.None ? Convert(sValue, p.PropertyType) : null;
                if (oValue != null)
                {
                    p.SetValue(o, oValue);
                }
            }
            foreach (XElement c in e.Elements())
            {
                if (!c.Name.LocalName.Contains('.'))
                {
                    AddChild(o, Create(c, oRoot, oData));
                    continue;
                }
                // a property element: Type.Property
                PropertyInfo p = t.GetProperty(c.Name.LocalName.Split('.')[1]);
                if (p?.PropertyType == typeof(DataTemplate))
                {
                    p.SetValue(o, new DataTemplate { m_xContent = c.Elements().First().Elements().First(), m_oRoot = oRoot });
                }
                else if (p?.GetValue(o) is IList li)
                {
                    foreach (XElement ci in c.Elements())
                    {
                        li.Add(Create(ci, oRoot, oData));
                    }
                }
            }
            // events last, so that the values set above run no handler
            foreach (XAttribute a in e.Attributes().Where(a => a.Name.Namespace == XNamespace.None))
            {
                EventInfo ev = t.GetEvent(a.Name.LocalName);
                ev?.AddEventHandler(o, Delegate.CreateDelegate(ev.EventHandlerType, oRoot, a.Value));
            }
            return o;
        }

        // panel children, list items or content
        static void AddChild(object o, object oChild)
        {
            if (oChild == null) return;
            foreach (string sProperty in new[] { "Children", "Items", "Content" })
            {
                PropertyInfo p = o.GetType().GetProperty(sProperty);
                if (p == null) continue;
                if (p.GetValue(o) is IList li)
                {
                    li.Add(oChild);
                }
                else
                {
                    p.SetValue(o, oChild);
                }
                return;
            }
        }

        static object Convert(string sValue, Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t == typeof(object) || t == typeof(string)) return sValue;
            if (t.IsEnum) return Enum.TryParse(t, sValue, out object oValue) ? oValue : null;
            try
            {
                return System.Convert.ChangeType(sValue, t, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
