/*
 * Tests screen capture against a borderless form at a fixed screen rectangle: red on its left 100
 * pixels and blue on the rest. Captured runs the whole easy-layer path: factory, capture bound to
 * a new bitmap, optional retargeting, one update and a PNG save. It then returns one pixel decoded
 * from that PNG, which AssertClose compares channel by channel. The 16-bit test skips the easy
 * layer: it passes the managed API the bitmap description built by the internal helper and reads
 * the raw pixel buffer.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SDK.DesktopCaptureEasy;
using SDK.DesktopCaptureManaged;
using Xunit;

namespace DiagnosticSuite.Tests.DesktopCapture
{
    /// <summary>
    /// Runs under Xvfb: a window of known colours at a known place is captured from the screen.
    /// </summary>
    public class DesktopCaptureTests : IDisposable
    {
        private static readonly Rectangle Window = new Rectangle(100, 80, 200, 100);
        private readonly Form form;

        public DesktopCaptureTests()
        {
            // Left half red, right half blue.
            form = new Form { FormBorderStyle = FormBorderStyle.None, StartPosition = FormStartPosition.Manual, Bounds = Window, BackColor = Color.Blue, ShowInTaskbar = false };
            form.Controls.Add(new Panel { BackColor = Color.Red, Bounds = new Rectangle(0, 0, 100, 100) });
            form.Show();
            // The message loop is pumped for two seconds so the form is shown and painted before
            // capturing. xUnit builds a new instance for every test, so this wait comes before
            // each test, and Dispose closes the form after it.
            var until = DateTime.Now.AddSeconds(2);
            while (DateTime.Now < until)
                Application.DoEvents();
        }

        public void Dispose() => form.Dispose();

        /// <summary>
        /// x and y are coordinates inside the captured bitmap, not on the screen.
        /// </summary>
        private static Color Captured(PixelFormat format, Rectangle area, Action<SDK.DesktopCaptureEasy.DesktopCapture> retarget, int x, int y)
        {
            using (var factory = new DesktopCaptureFactory())
            {
                factory.Initialise();
                var bitmap = new Bitmap(area.Width, area.Height, format);
                using (var capture = factory.CreateDesktopCapture(bitmap, area))
                {
                    retarget?.Invoke(capture);
                    capture.UpdateBitmap();
                    using (var png = new MemoryStream())
                    {
                        capture.SaveBitmap(png);
                        // The stream is rewound so the Bitmap constructor decodes the PNG from its
                        // first byte, not from where writing stopped.
                        png.Position = 0;
                        using (var saved = new Bitmap(png))
                            return saved.GetPixel(x, y);
                    }
                }
            }
        }

        private static void AssertClose(Color expected, Color actual)
        {
            // Each channel may differ by up to 8, so a captured red of (250, 3, 0) still counts as
            // Color.Red.
            Assert.InRange(Math.Abs(expected.R - actual.R), 0, 8);
            Assert.InRange(Math.Abs(expected.G - actual.G), 0, 8);
            Assert.InRange(Math.Abs(expected.B - actual.B), 0, 8);
        }

        [Fact]
        public void CapturesTheAreaIntoA32BitBitmap()
        {
            // Bitmap pixel (10, 10) is window pixel (60, 20), inside the red panel. Pixel (90, 40)
            // is window pixel (140, 50), in the blue area.
            var area = new Rectangle(Window.X + 50, Window.Y + 10, 100, 50); // 50 pixels of red, then blue
            AssertClose(Color.Red, Captured(PixelFormat.Format32bppRgb, area, null, 10, 10));
            AssertClose(Color.Blue, Captured(PixelFormat.Format32bppRgb, area, null, 90, 40));
        }

        /// <summary>
        /// Mono's System.Drawing cannot lock a 16 bpp bitmap, so the 565 layout that BitmapHelper
        /// describes for one is handed to the capture directly, as DesktopCapture does.
        /// </summary>
        [Fact]
        public void CapturesTheAreaInThe16Bit565Layout()
        {
            var area = new Rectangle(Window.X + 50, Window.Y + 10, 100, 50);
            var helper = typeof(DesktopCaptureFactory).Assembly.GetType("SDK.DesktopCaptureEasy.BitmapHelper");
            // The helper returns an unmanaged pointer to the bitmap description. A copy is kept in
            // original because ConfigureDesktopCapture takes info by ref, and that copy is what is
            // released with FreeHGlobal once configuration is done.
            var info = (IntPtr)helper.GetMethod("BitmapInfoPointerFromBitmap", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { new Bitmap(area.Width, area.Height, PixelFormat.Format16bppRgb565) });
            var original = info;
            using (var api = new DesktopCaptureManaged())
            {
                api.Load();
                var handle = api.CreateDesktopCapture();
                var buffer = IntPtr.Zero;
                // The 2 matches the two-byte pixels that the offsets below assume. buffer starts
                // as zero and comes back by ref pointing at the capture's pixels.
                api.ConfigureDesktopCapture(handle, area, area.Size, 2, ref buffer, ref info);
                Marshal.FreeHGlobal(original);
                api.UpdateCapture(handle);

                // Top-down rows of 100 pixels: red at (10, 10), blue at (90, 40).
                Assert.Equal(0xF800, Marshal.ReadInt16(buffer, (10 * 100 + 10) * 2) & 0xFFFF);
                // The offset of (90, 40) is (40 * 100 + 90) * 2 = 8180. In 565, pure blue is the
                // low five bits (0x001F) and pure red the top five (0xF800). ReadInt16
                // sign-extends, so the & 0xFFFF mask turns 0xF800 into 63488 instead of a negative
                // number.
                Assert.Equal(0x001F, Marshal.ReadInt16(buffer, (40 * 100 + 90) * 2) & 0xFFFF);
                // The native capture is released before the API object is disposed.
                api.FreeCapture(handle);
            }
        }

        [Fact]
        public void AnEmptyAreaKeepsTheEarlierOneAndANewAreaOrBitmapRetargets()
        {
            var red = new Rectangle(Window.X + 10, Window.Y + 10, 20, 20);
            var blue = new Rectangle(Window.X + 150, Window.Y + 10, 20, 20);
            // Each capture starts on the 20x20 red square. An empty rectangle leaves that target
            // in place, so (5, 5) stays red. The blue square's rectangle moves it, so (5, 5) turns
            // blue. A fresh 20x20 bitmap keeps the red area.
            AssertClose(Color.Red, Captured(PixelFormat.Format32bppRgb, red, capture => capture.SetDesktopAreaToCapture(Rectangle.Empty), 5, 5));
            AssertClose(Color.Blue, Captured(PixelFormat.Format32bppRgb, red, capture => capture.SetDesktopAreaToCapture(blue), 5, 5));
            AssertClose(Color.Red, Captured(PixelFormat.Format32bppRgb, red, capture => capture.SetBitmap(new Bitmap(20, 20, PixelFormat.Format32bppRgb)), 5, 5));
        }
    }
}
