using System.Windows.Controls;

namespace UnboundedScreen.View
{
    /// <summary>
    /// The program's name and what it does.
    /// </summary>
    public partial class About : UserControl
    {
        public About()
        {
            InitializeComponent();
        }
    }
}
