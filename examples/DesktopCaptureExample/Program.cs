/*
 * Reads an output file name and a screen rectangle from the command line, then initialises a
 * capture factory and creates a capture bound to a new 32-bit bitmap of the rectangle's size. It
 * refreshes the bitmap once and writes the PNG bytes it saves to the file.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using SDK.DesktopCaptureEasy;

// Captures a rectangle of the screen (x y width height, default 0 0 320 240) into a PNG file.
internal static class Program
{
    private static void Main(string[] args)
    {
        var file = args.Length > 0 ? args[0] : "desktop.png";
        // The rectangle is taken only when all four numbers follow the file name, so at least five
        // arguments are needed. With two to four arguments the extra ones are ignored, and the
        // default 320x240 at the origin is captured.
        var area = args.Length > 4
            ? new Rectangle(int.Parse(args[1]), int.Parse(args[2]), int.Parse(args[3]), int.Parse(args[4]))
            : new Rectangle(0, 0, 320, 240);
        using (var factory = new DesktopCaptureFactory())
        {
            factory.Initialise();
            var bitmap = new Bitmap(area.Width, area.Height, PixelFormat.Format32bppRgb);
            using (var capture = factory.CreateDesktopCapture(bitmap, area))
            using (var png = new MemoryStream())
            {
                capture.UpdateBitmap();
                capture.SaveBitmap(png);
                File.WriteAllBytes(file, png.ToArray());
            }
        }
        Console.WriteLine($"Captured {area} of the screen into {file}");
    }
}
