/*
 * Stand-in for HelixToolkit.Wpf's BitmapExporter: writes a Viewport3D as a PNG image through WPF's
 * RenderTargetBitmap and PngBitmapEncoder.
 */
using System.IO;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace HelixToolkit.Wpf
{
    public class BitmapExporter
    {
        public enum OutputFormat
        {
            Png
        }

        public OutputFormat Format { get; set; }

        public void Export(Viewport3D viewport, Stream stream)
        {
            var bitmap = new RenderTargetBitmap((int)viewport.ActualWidth, (int)viewport.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(viewport);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            encoder.Save(stream);
        }
    }
}
