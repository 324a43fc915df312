/*
 * Wraps MessageBox.Show in three static helpers, each fixing the buttons and icon for an error, an
 * information note or an OK/Cancel question.
 */
using System.Windows;
using System.Windows.Controls;
using MessageBox = System.Windows.MessageBox;

namespace EngineConverter
{
    class Message
    {
        #region methods

        internal static void error(string txt, string caption)
        { MessageBox.Show(txt, caption, MessageBoxButton.OK, MessageBoxImage.Error); }
        internal static void info(string txt, string caption)
        { MessageBox.Show(txt, caption, MessageBoxButton.OK, MessageBoxImage.Information); }
        /// <summary>
        /// Returns true only for OK. Cancel, or closing the dialog, gives false.
        /// </summary>
        internal static bool cancel(string txt, string caption)
        {
            MessageBoxResult r = MessageBox.Show(txt, caption, MessageBoxButton.OKCancel, MessageBoxImage.Question);
            if (r == MessageBoxResult.OK) return true;
            return false;
        }
        #endregion
    }
}
