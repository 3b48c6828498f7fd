using System.Windows.Controls;

namespace UnboundedScreen.View
{
    /// <summary>
    /// Shows the address to type into the phone's app.
    /// </summary>
    public partial class SendNetDialog : UserControl
    {
        public SendNetDialog()
        {
            InitializeComponent();
        }
    }
}
