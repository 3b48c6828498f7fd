/*
 * Renders text as a WPF QR code image of the given pixel size, with a one-module margin around the
 * code.
 */
using System.Windows.Media;
using ZXing;
using ZXing.Common;

namespace UnboundedScreen.Script
{
    internal class QRcode
    {
        //生成二维码图片
        public static ImageSource createQRCode(string text, int width, int height)
        {
            ZXing.Presentation.BarcodeWriter writer = new ZXing.Presentation.BarcodeWriter
            {
                Format = BarcodeFormat.QR_CODE,
                Options = new EncodingOptions { Width = width, Height = height, Margin = 1 }
            };
            return writer.Write(text);
        }
    }
}
