/*
 * User control loaded from XAML; MainWindow wires its Save button to return from the settings
 * view.
 */
using System.Windows;
using System.Windows.Controls;

namespace UnboundedScreen.View
{
    /// <summary>
    /// SaveCloseButton.xaml 的互動邏輯
    /// </summary>
    public partial class SaveCloseButton : UserControl
    {
        public SaveCloseButton()
        {
            InitializeComponent();
        }
    }
}
