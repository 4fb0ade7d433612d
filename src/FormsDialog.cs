using System.Windows;
using System.Windows.Controls;

namespace AddinRibbon
{
    /// <summary>
    /// The form options: the style of check boxes, Check or Cross. OK keeps the choice in the
    /// settings and in the settings file.
    /// </summary>
    internal class FormsDialog : Window
    {
        public FormsDialog(CustomResourceManager Manager, SettingsReader Settings)
        {
            this.Title = Manager.GetString("FormsDialogTitle");
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.ResizeMode = ResizeMode.NoResize;
            StackPanel Panel = new StackPanel { Margin = new Thickness(20) };
            Panel.Children.Add(new TextBlock { Text = Manager.GetString("FormsDialogCheckBoxStyle") });
            RadioButton Check = new RadioButton { Content = Manager.GetString("FormsDialogCheck"), IsChecked = Settings.CheckBoxStyle == CheckBoxStyle.Check };
            RadioButton Cross = new RadioButton { Content = Manager.GetString("FormsDialogCross"), IsChecked = Settings.CheckBoxStyle == CheckBoxStyle.Cross };
            Panel.Children.Add(Check);
            Panel.Children.Add(Cross);
            Panel.Children.Add(DialogButtons.Create(this, Manager, () =>
            {
                Settings.CheckBoxStyle = Cross.IsChecked == true ? CheckBoxStyle.Cross : CheckBoxStyle.Check;
                Ribbon.SaveAddinSetting("CheckBoxStyle", (int)Settings.CheckBoxStyle);
                return true;
            }));
            this.Content = Panel;
        }
    }
}
