using System.Windows.Controls;

namespace UnboundedScreen.View
{
    /// <summary>
    /// The loading panel shown while the startup checks run; MainWindow fills NameVersion.
    /// </summary>
    public partial class Loading : UserControl
    {
        public Loading()
        {
            InitializeComponent();
        }
    }
}
