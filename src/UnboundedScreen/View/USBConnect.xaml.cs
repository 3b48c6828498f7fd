/*
 * USB prompt panel; MainWindow sets its phone model text and makes OK open a web search.
 */
using System.Windows.Controls;

namespace UnboundedScreen.View
{
    /// <summary>
    /// USBConnect.xaml 邏輯
    /// </summary>
    public partial class USBConnect : UserControl
    {
        public USBConnect()
        {
            InitializeComponent();
        }
    }
}
