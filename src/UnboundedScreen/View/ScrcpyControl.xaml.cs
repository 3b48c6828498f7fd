using System.Windows;

namespace UnboundedScreen.View
{
    /// <summary>
    /// ScrcpyManager hooks BtBack, BtHome and BtTask to the phone's keys.
    /// </summary>
    public partial class ScrcpyControl : Window
    {
        public ScrcpyControl()
        {
            InitializeComponent();
        }
    }
}
