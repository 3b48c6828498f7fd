/*
 * User control whose Close button leaves the about view for the phone view.
 */
using System.Windows.Controls;

namespace UnboundedScreen.View
{
    //用于关闭关于页面的按钮
    public partial class CloseButton : UserControl
    {
        public CloseButton()
        {
            InitializeComponent();
        }
    }
}
