using System;
using System.Windows;
using System.Windows.Controls;

namespace PIN_Sentry
{
    /// <summary>
    /// exception to close the aaplication
    /// </summary>
    /// <remarks>
    /// When this exception is thrown, the application exits.  All processes should allow this exception
    /// to flow through without catching it.  Analagous to a normal exit() call in win32.
    /// </remarks>
    public class QuitException : Exception { }
}
