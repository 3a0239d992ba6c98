using System.Windows;

namespace Zeta_user_wpf
{
    public partial class App : Application
    {
    }
}
