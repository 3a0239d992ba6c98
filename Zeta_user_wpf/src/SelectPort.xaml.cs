/*
 * Lets the user pick a serial port from the list that MainWindow.zeta.ScanAllPort returns, with
 * the window centred over the main window. OK stores the choice in MainWindow.port and raises
 * clickOkEvent. With nothing selected it shows connectPortDialog and stays open.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zeta_user_wpf
{
    /// <summary>
    /// SelectPort.xaml 的交互逻辑
    /// </summary>
    public partial class SelectPort : Window
    {
        public delegate void ClickOk();
        public event ClickOk clickOkEvent;
        public SelectPort()
        {
            InitializeComponent();


        }
        private void SelectPort_Load(object sender, RoutedEventArgs e)
        {
            Window win = System.Windows.Application.Current.MainWindow;
            // Centres this window over the main window. For example, Left 100 and width 800 with
            // this window 300 wide gives 100 + 250 = 350.
            this.Left = win.Left + (win.Width - this.ActualWidth) / 2;
            this.Top = win.Top + (win.Height - this.ActualHeight) / 2;

            string[] portList = MainWindow.zeta.ScanAllPort();
            ports.ItemsSource = portList;
        }

        private void okSelectPort(object sender, RoutedEventArgs e)
        {
            if (ports.SelectedItem == null)
            {
                connectPortDialog cpd = new connectPortDialog();
                cpd.ShowDialog();
                return;
            }
            else
            {
                try
                {
                    MainWindow.port = ports.SelectedItem.ToString();
                }
                catch
                {
                    MainWindow.port = "";
                }
                // The event is raised directly, so its owner must subscribe before the user can
                // press OK.
                clickOkEvent();
            }


            this.Close();
        }
    }
}
