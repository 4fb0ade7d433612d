using System;
using System.Windows;
using System.Windows.Controls;

namespace AddinRibbon
{
    /// <summary>
    /// The OK and Cancel row of the option dialogs.
    /// </summary>
    internal static class DialogButtons
    {
        /// <summary>
        /// OK closes the dialog when Accept answers true; Cancel closes it unchanged.
        /// </summary>
        public static StackPanel Create(Window Dialog, CustomResourceManager Manager, Func<bool> Accept)
        {
            StackPanel Row = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 10, 0, 0) };
            Button Ok = new Button { Content = Manager.GetString("DialogOK"), IsDefault = true, MinWidth = 75, Margin = new Thickness(0, 0, 5, 0) };
            Button Cancel = new Button { Content = Manager.GetString("DialogCancel"), IsCancel = true, MinWidth = 75 };
            Ok.Click += (s, e) =>
            {
                if (Accept())
                {
                    Dialog.DialogResult = true;
                }
            };
            Row.Children.Add(Ok);
            Row.Children.Add(Cancel);
            return Row;
        }
    }
}
