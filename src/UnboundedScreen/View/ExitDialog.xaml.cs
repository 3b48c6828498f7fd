using System.Windows;
using System.Windows.Controls;

namespace UnboundedScreen.View
{
    /// <summary>
    /// Tells why the program cannot go on; its button ends the program.
    /// </summary>
    public partial class ExitDialog : UserControl
    {
        public ExitDialog()
        {
            InitializeComponent();
        }

        private void OnClickExit(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }
    }
}
