using System.Windows.Controls;

namespace UnboundedScreen.View
{
    /// <summary>
    /// The phone: Wait until adb is connected, then Connected with its model.
    /// </summary>
    public partial class Phone : UserControl
    {
        public Phone()
        {
            InitializeComponent();
        }
    }
}
