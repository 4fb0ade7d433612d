using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace AddinRibbon
{
    /// <summary>
    /// A modal window that shows a message while its worker runs. The worker starts once the
    /// window is loaded, and the window closes when the worker completes; where a success check
    /// is given and answers true, the success message is shown first.
    /// </summary>
    internal class ProgressDialog : Window
    {
        public ProgressDialog(CustomResourceManager Manager, BackgroundWorker Worker, string Message)
            : this(Manager, Worker, Message, null, null)
        {
        }

        public ProgressDialog(CustomResourceManager Manager, BackgroundWorker Worker, string Message, Func<bool> SuccessCheck, string SuccessMessage)
        {
            this.Title = Manager.GetString("AddinTitle");
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.ResizeMode = ResizeMode.NoResize;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            StackPanel Panel = new StackPanel { Margin = new Thickness(20) };
            Panel.Children.Add(new TextBlock { Text = Message, Margin = new Thickness(0, 0, 0, 10) });
            Panel.Children.Add(new ProgressBar { IsIndeterminate = true, Width = 300, Height = 16 });
            this.Content = Panel;

            Worker.RunWorkerCompleted += (s, e) =>
            {
                if (SuccessCheck != null && SuccessCheck())
                {
                    MessageBox.Show(this, SuccessMessage, this.Title);
                }
                this.Close();
            };
            this.Loaded += (s, e) => Worker.RunWorkerAsync();
        }
    }
}
