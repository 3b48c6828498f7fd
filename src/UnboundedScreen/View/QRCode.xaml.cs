using System.Windows.Controls;

namespace UnboundedScreen.View
{
    /// <summary>
    /// The QR code that holds this PC's address; OK shows the address to type in.
    /// </summary>
    public partial class QRCode : UserControl
    {
        public QRCode()
        {
            InitializeComponent();
        }
    }
}
