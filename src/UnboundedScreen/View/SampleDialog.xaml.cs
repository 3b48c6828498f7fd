using System.Windows.Controls;

namespace UnboundedScreen.View
{
    /// <summary>
    /// The update tip.
    /// </summary>
    public partial class SampleDialog : UserControl
    {
        public SampleDialog()
        {
            InitializeComponent();
        }
    }
}
