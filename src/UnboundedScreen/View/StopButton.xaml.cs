/*
 * User control loaded from XAML; MainWindow wires its Stop button to end the running scrcpy
 * process.
 */
using System.Windows;
using System.Windows.Controls;

namespace UnboundedScreen.View
{
    /// <summary>
    /// StopButton.xaml 的互動邏輯
    /// </summary>
    public partial class StopButton : UserControl
    {
        public StopButton()
        {
            InitializeComponent();
        }
    }
}
