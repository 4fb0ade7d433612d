using System.Windows;
using System.Windows.Controls;

namespace AddinRibbon
{
    /// <summary>
    /// The e-invoice options: the payment means code. OK keeps a whole number in the settings and
    /// in the settings file; anything else leaves the dialog open.
    /// </summary>
    internal class EInvoiceDialog : Window
    {
        public EInvoiceDialog(CustomResourceManager Manager, SettingsReader Settings)
        {
            this.Title = Manager.GetString("EInvoiceDialogTitle");
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.ResizeMode = ResizeMode.NoResize;
            StackPanel Panel = new StackPanel { Margin = new Thickness(20) };
            Panel.Children.Add(new TextBlock { Text = Manager.GetString("EInvoiceDialogPaymentTypeCode") });
            TextBox Code = new TextBox { Text = Settings.PaymentTypeCode.ToString(), Width = 200 };
            Panel.Children.Add(Code);
            Panel.Children.Add(DialogButtons.Create(this, Manager, () =>
            {
                int PaymentTypeCode;
                if (!int.TryParse(Code.Text, out PaymentTypeCode))
                {
                    return false;
                }
                Settings.PaymentTypeCode = PaymentTypeCode;
                Ribbon.SaveAddinSetting("PaymentTypeCode", PaymentTypeCode);
                return true;
            }));
            this.Content = Panel;
        }
    }
}
