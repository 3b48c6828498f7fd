using System.Windows.Controls;

namespace UnboundedScreen.View
{
    /// <summary>
    /// The mirror settings; MainWindow loads them and saves each change.
    /// </summary>
    public partial class Setting : UserControl
    {
        public Setting()
        {
            InitializeComponent();
        }
    }
}
