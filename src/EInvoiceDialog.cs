using System.Windows.Controls;

namespace AddinRibbon
{
    /// <summary>
    /// The e-invoice options: the payment means code. OK keeps a whole number in the settings and
    /// in the settings file; anything else leaves the dialog open.
    /// </summary>
    internal class EInvoiceDialog : OptionsDialog
    {
        public EInvoiceDialog(CustomResourceManager Manager, SettingsReader Settings)
        {
            TextBox Code = new TextBox { Text = Settings.PaymentTypeCode.ToString(), Width = 200 };
            this.Build(Manager, "EInvoiceDialogTitle", "EInvoiceDialogPaymentTypeCode", () =>
            {
                int PaymentTypeCode;
                if (!int.TryParse(Code.Text, out PaymentTypeCode))
                {
                    return false;
                }
                Settings.PaymentTypeCode = PaymentTypeCode;
                Ribbon.SaveAddinSetting("PaymentTypeCode", PaymentTypeCode);
                return true;
            }, Code);
        }
    }
}
