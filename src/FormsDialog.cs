using System.Windows.Controls;

namespace AddinRibbon
{
    /// <summary>
    /// The form options: the style of check boxes, Check or Cross. OK keeps the choice in the
    /// settings and in the settings file.
    /// </summary>
    internal class FormsDialog : OptionsDialog
    {
        public FormsDialog(CustomResourceManager Manager, SettingsReader Settings)
        {
            RadioButton Check = new RadioButton { Content = Manager.GetString("FormsDialogCheck"), IsChecked = Settings.CheckBoxStyle == CheckBoxStyle.Check };
            RadioButton Cross = new RadioButton { Content = Manager.GetString("FormsDialogCross"), IsChecked = Settings.CheckBoxStyle == CheckBoxStyle.Cross };
            this.Build(Manager, "FormsDialogTitle", "FormsDialogCheckBoxStyle", () =>
            {
                Settings.CheckBoxStyle = Cross.IsChecked == true ? CheckBoxStyle.Cross : CheckBoxStyle.Check;
                Ribbon.SaveAddinSetting("CheckBoxStyle", (int)Settings.CheckBoxStyle);
                return true;
            }, Check, Cross);
        }
    }
}
