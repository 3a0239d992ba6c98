/*
 * Small dialog that tells the user, in the current language, to choose a port. It centres itself
 * over the main window and closes on its button.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zeta_user_wpf
{
    /// <summary>
    /// connectPortDialog.xaml 的交互逻辑
    /// </summary>
    public partial class connectPortDialog : Window
    {
        public connectPortDialog()
        {
            InitializeComponent();

        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();

        }
        private void LabelContent_Loaded(object sender, RoutedEventArgs e)
        {
            if (MainWindow.currentLang == "Japanese")
                labelContent.Content = "ポートを選択してください";
            else
                labelContent.Content = "Please choose a port";
            Window win = System.Windows.Application.Current.MainWindow;
            // Uses the same centring arithmetic as SelectPort, applied once the label has loaded.
            this.Left = win.Left + (win.Width - this.ActualWidth) / 2;
            this.Top = win.Top + (win.Height - this.ActualHeight) / 2;

        }
        
    }
}
