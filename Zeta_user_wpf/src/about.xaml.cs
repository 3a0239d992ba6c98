/*
 * Code-behind for the About window, which About_Click opens as a modal dialog.
 */
using System.Windows;

namespace Zeta_user_wpf
{
    public partial class Window1 : Window
    {
        public Window1()
        {
            InitializeComponent();
        }
    }
}
