using System.Windows.Controls;

namespace UnboundedScreen.View
{
    /// <summary>
    /// MainWindow hooks Start, Setting and About.
    /// </summary>
    public partial class HomeButton : UserControl
    {
        public HomeButton()
        {
            InitializeComponent();
        }
    }
}
