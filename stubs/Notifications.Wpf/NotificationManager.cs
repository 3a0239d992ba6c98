// Stand-in for the NuGet package Notifications.Wpf, which no registry here serves: only what the
// program calls. Show puts the message in a small window that does not block and closes itself.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace Notifications.Wpf
{
    public enum NotificationType
    {
        Success,
        Error
    }

    public class NotificationContent
    {
        public string Message { get; set; }
        public NotificationType Type { get; set; }
    }

    public class NotificationManager
    {
        public void Show(NotificationContent content)
        {
            TextBlock text = new TextBlock();
            text.Text = content.Message;
            text.Margin = new Thickness(10);
            text.Foreground = content.Type == NotificationType.Success ? Brushes.Green : Brushes.Red;

            Window window = new Window();
            window.Content = text;
            window.SizeToContent = SizeToContent.WidthAndHeight;
            window.WindowStyle = WindowStyle.ToolWindow;
            window.ShowActivated = false;
            window.Topmost = true;

            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(3);
            timer.Tick += (sender, e) => { timer.Stop(); window.Close(); };
            window.Show();
            timer.Start();
        }
    }
}
