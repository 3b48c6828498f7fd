/*
 * Panel shown after the USB step; its OK button makes MainWindow stop waiting for removal.
 */
using System.Windows.Controls;

namespace UnboundedScreen.View
{
    /// <summary>
    /// USBRemove.xaml 的交互逻辑
    /// </summary>
    public partial class USBRemove : UserControl
    {
        public USBRemove()
        {
            InitializeComponent();
        }
    }
}
