// Stand-in for MaterialDesignThemes.Wpf.DialogHost: the MaterialDesignThemes package is not
// served here. Only what MainWindow and the dialog views use: a host placed in a window with an
// Identifier, Show, and CloseDialogCommand for a button inside the dialog.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    public class DialogHost : Border
    {
        public static readonly RoutedCommand CloseDialogCommand = new RoutedCommand();
        static readonly List<DialogHost> Hosts = new List<DialogHost>();
        TaskCompletionSource<object> Closed;

        public object Identifier { get; set; }

        public DialogHost()
        {
            Visibility = Visibility.Collapsed;
            Background = new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0));
            CommandBindings.Add(new CommandBinding(CloseDialogCommand, (o, e) =>
            {
                Visibility = Visibility.Collapsed;
                Child = null;
                Closed.TrySetResult(e.Parameter);
            }));
            Hosts.Add(this);
        }

        /// <summary>
        /// Shows content over the window in the host with that identifier; the task completes when
        /// the dialog runs CloseDialogCommand.
        /// </summary>
        public static Task<object> Show(object content, object dialogIdentifier)
        {
            DialogHost host = Hosts.First(h => Equals(h.Identifier, dialogIdentifier));
            host.Child = new Border
            {
                Background = Brushes.White,
                Padding = new Thickness(16),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Child = (UIElement)content
            };
            host.Visibility = Visibility.Visible;
            host.Closed = new TaskCompletionSource<object>();
            return host.Closed.Task;
        }
    }
}
