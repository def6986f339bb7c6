/*
 * Tests RgbManagedCapture against a card described in text. Each test opens the Card description
 * under the name RGBEASY_CARD, loads the library through NativeWrapper, and disposes the capture
 * before the description. Most tests open an input to get a handle, drive calls through it and
 * close it. Some rewrite the description while the capture is loaded, to change a signal the
 * driver reports. Callbacks registered with the capture are kept alive until capture stops,
 * because only the native side holds them meanwhile.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using SDK.RgbManaged;
using SDK.RgbManaged.Capture;
using SDK.RgbManaged.Capture.Native;
using SDK.Shared.Rgb;
using Xunit;

namespace DiagnosticSuite.Tests.RgbCapture
{
    public class RgbManagedCaptureTests
    {
        /// <summary>
        /// The first line gives the card number and the yuv and edid features. Each control line
        /// gives a minimum, a maximum and a default, such as brightness -100 to 100 with default 0.
        /// Each input line lists the connector kinds it supports and is followed by its signal's
        /// kind, size and refresh rate in hertz. The inputs are numbered 0, 1 and 2 in order.
        /// </summary>
        internal const string Card = @"
card 3 yuv edid
capture-width 10 4096 640
capture-height 10 4096 480
brightness -100 100 0
contrast 0 255 128
phase -32 32 0
frame-dropping 0 10 0
hue -180 180 0
colour-balance-brightness 0 255 128
colour-balance-contrast 0 255 100
input dvi dual-link-dvi
signal SingleLinkDvi 1920 1080 60
input vga component
signal StandardRgb 1280 1024 59.94
input sdi
signal NoSignal
";

        /// <summary>
        /// Load must run after the description is opened, so every test nests the capture inside
        /// the StandInFile using.
        /// </summary>
        private static RgbManagedCapture Load()
        {
            var capture = new RgbManagedCapture(new NativeWrapper());
            capture.Load();
            return capture;
        }

        [Fact]
        public void LoadsTheLibraryAndReportsTheCard()
        {
            using (new StandInFile("RGBEASY_CARD", Card))
            using (var capture = Load())
            {
                Assert.True(capture.IsLibraryLoaded);
                Assert.Equal(3, (int)capture.GetCaptureCard());
                // The explicit Dispose unloads the library, and the using block disposes the
                // capture a second time, so a repeated Dispose must not fail.
                capture.Dispose();
                Assert.False(capture.IsLibraryLoaded);
            }

            // Never loaded: not loaded, and nothing to free.
            var unloaded = new RgbManagedCapture(new NativeWrapper());
            Assert.False(unloaded.IsLibraryLoaded);
            unloaded.Dispose();
        }

        [Fact]
        public void EnumeratesTheInputsAndTheirCapabilities()
        {
            using (new StandInFile("RGBEASY_CARD", Card))
            using (var capture = Load())
            {
                Assert.Equal(3, capture.GetNumberOfInputs());
                Assert.Equal(3, capture.GetAllInputInfo().Count);
                // The returned info carries the marshalled size of RgbInputInfo in its Size field.
                Assert.Equal((uint)Marshal.SizeOf(typeof(RgbInputInfo)), capture.GetInputInfo(1).Size);
                Assert.True(capture.IsDviSupported(0));
                Assert.True(capture.IsDuallinkDviSupported(0));
                Assert.False(capture.IsVgaSupported(0));
                Assert.True(capture.IsVgaSupported(1));
                Assert.True(capture.IsComponentSupported(1));
                Assert.True(capture.IsSdiSupported(2));
                Assert.True(capture.IsYuvSupported());
                Assert.False(capture.IsDeinterlaceSupported());
                // Only inputs 0 to 2 exist, so 3 is refused with the driver's invalid-input code.
                var error = Assert.Throws<RgbComponentException>(() => capture.GetInputInfo(3));
                Assert.Equal((int)RgbErrorCode.RGBERROR_INVALID_INPUT, error.ErrorCode);
                // A BinaryFormatter round trip must keep ErrorCode and RaisedBy as well as the
                // message.
                var stream = new MemoryStream();
                new BinaryFormatter().Serialize(stream, error);
                stream.Position = 0;
                var copy = (RgbComponentException)new BinaryFormatter().Deserialize(stream);
                Assert.Equal((error.Message, error.ErrorCode, error.RaisedBy), (copy.Message, copy.ErrorCode, copy.RaisedBy));
            }
        }

        [Fact]
        public void GetInputSignalTypeGivesTheRefreshRateInHertz()
        {
            using (new StandInFile("RGBEASY_CARD", Card))
            using (var capture = Load())
            {
                var signal = capture.GetInputSignalType(1);
                Assert.Equal(SignalType.StandardRgb, signal.Type);
                Assert.Equal(1280, signal.CaptureWidth);
                Assert.Equal(1024, signal.CaptureHeight);
                // The refresh rate stays in hertz here, compared to three decimal places, while
                // ModeInfo gives it in thousandths of a hertz.
                Assert.Equal(59.94f, signal.RefreshRate, 3);
                Assert.Equal(SignalType.None, capture.GetInputSignalType(2).Type);
            }
        }

        [Fact]
        public void OpensSelectsDetectsAndClosesInputsAndReadsTheirMode()
        {
            using (new StandInFile("RGBEASY_CARD", Card))
            using (var capture = Load())
            {
                var handle = capture.OpenInput(0);
                capture.DetectInput(handle);
                Assert.Equal(CaptureState.Drawn, capture.GetCaptureState(handle));
                // Input 0 carries SingleLinkDvi 1920 by 1080 at 60, so the frame rate is 60.
                Assert.Equal(60u, capture.GetFrameRate(handle));
                var mode = capture.GetModeInfo(handle);
                // 60 Hz times 1000 gives 60000.
                Assert.Equal(60000, mode.RefreshRate);
                // The total number of lines is the visible lines plus a twentieth: 1080 plus 54
                // gives 1134.
                Assert.Equal(1080 + 1080 / 20, mode.TotalNumberOfLines);

                capture.SetInput(handle, 2);
                Assert.Equal(2, capture.GetInput(handle));
                // Input 2 has no signal, so detection fails with SIGNAL_NOT_DETECTED and the state
                // falls back to NoDrawn.
                var error = Assert.Throws<RgbComponentException>(() => capture.DetectInput(handle));
                Assert.Equal((int)RgbErrorCode.RGBERROR_SIGNAL_NOT_DETECTED, error.ErrorCode);
                Assert.Equal(CaptureState.NoDrawn, capture.GetCaptureState(handle));

                capture.CloseInput(handle);
                Assert.Throws<RgbComponentException>(() => capture.OpenInput(7));
            }
        }

        [Fact]
        public void ModeInfoMapsTheSignalKinds()
        {
            using (var file = new StandInFile("RGBEASY_CARD", Card))
            using (var capture = Load())
            {
                var handle = capture.OpenInput(0);
                Assert.Equal(SignalType.SingleLinkDvi, capture.GetModeInfo(handle).SignalType);
                capture.SetInput(handle, 1);
                Assert.Equal(SignalType.StandardRgb, capture.GetModeInfo(handle).SignalType);
                capture.SetInput(handle, 2);
                Assert.Equal(SignalType.None, capture.GetModeInfo(handle).SignalType);
                // A two-link signal is relabelled on an input that supports dual-link DVI.
                file.Write(Card.Replace("signal SingleLinkDvi", "signal DualLinkDvi"));
                capture.SetInput(handle, 0);
                Assert.Equal(SignalType.DigitalDualLink, capture.GetModeInfo(handle).SignalType);
                capture.CloseInput(handle);
            }
            // The driver's second analog type is analog RGB too.
            Assert.Equal(SignalType.StandardRgb, new ModeInfo(new RgbNativeModeInfo { State = CaptureState.Drawn, SignalType = 1 }).SignalType);
        }

        [Fact]
        public void AddsAndDeletesTheModeInTheModeStore()
        {
            using (new StandInFile("RGBEASY_CARD", Card))
            using (var capture = Load())
            {
                var handle = capture.OpenInput(1);
                // Adding once and deleting once succeed. The second delete finds no mode and
                // reports MODE_NOT_FOUND.
                capture.AddModeToModeStore(handle, false);
                capture.DeleteModeFromModeStore(handle, false);
                var error = Assert.Throws<RgbComponentException>(() => capture.DeleteModeFromModeStore(handle, false));
                Assert.Equal((int)RgbErrorCode.RGBERROR_MODE_NOT_FOUND, error.ErrorCode);
                capture.CloseInput(handle);
            }
        }

        [Fact]
        public void AdjustsTheImageWithinEachRange()
        {
            using (new StandInFile("RGBEASY_CARD", Card))
            using (var capture = Load())
            {
                var handle = capture.OpenInput(0);
                // Minimum, maximum and default come from the brightness and contrast lines of the
                // card description.
                Assert.Equal(-100, capture.GetBrightnessMinimum(handle));
                Assert.Equal(100, capture.GetBrightnessMaximum(handle));
                Assert.Equal(128, capture.GetContrastDefault(handle));
                capture.SetBrightness(handle, 40);
                capture.SetPhase(handle, -5);
                capture.SetHue(handle, 90);
                Assert.Equal(40, capture.GetBrightness(handle));
                Assert.Equal(-5, capture.GetPhase(handle));
                Assert.Equal(90, capture.GetHue(handle));
                // The capture size follows the signal, and Test checks a value without setting it.
                Assert.Equal(1920, capture.GetCaptureWidth(handle));
                // 800 lies inside 10 to 4096, so the test passes without changing the width.
                capture.TestCaptureWidth(handle, 800);
                Assert.Equal(1920, capture.GetCaptureWidth(handle));

                // Colour balance brightness is a per-channel Color, and contrast is a separate
                // scaling factor for each channel.
                capture.SetColourBalance(handle, new ColourBalance { Brightness = Color.FromArgb(10, 20, 30), Contrast = new ContrastScalingFactor { Red = 1, Green = 2, Blue = 3 } });
                var balance = capture.GetColourBalance(handle);
                Assert.Equal(Color.FromArgb(10, 20, 30), balance.Brightness);
                Assert.Equal(3, balance.Contrast.Blue);
                // The default red contrast, 100, comes from the colour-balance-contrast line.
                Assert.Equal(100, capture.GetColourBalanceDefault(handle).Contrast.Red);
                capture.CloseInput(handle);
            }
        }

        [Fact]
        public void AValueOutOfRangeIsRefusedWithTheDriversCode()
        {
            using (new StandInFile("RGBEASY_CARD", Card))
            using (var capture = Load())
            {
                var handle = capture.OpenInput(0);
                // 101 is one above the brightness maximum of 100.
                var error = Assert.Throws<RgbComponentException>(() => capture.SetBrightness(handle, 101));
                Assert.Equal((int)RgbErrorCode.RGBERROR_INVALID_BRIGHTNESS, error.ErrorCode);
                Assert.Equal(capture.ComponentName, error.RaisedBy);
                // The refused value is not applied, and brightness keeps its default of 0.
                Assert.Equal(0, capture.GetBrightness(handle));
                // 5000 exceeds the capture-width maximum of 4096, so the check reports
                // INVALID_SIZE even though it sets nothing.
                error = Assert.Throws<RgbComponentException>(() => capture.TestCaptureWidth(handle, 5000));
                Assert.Equal((int)RgbErrorCode.RGBERROR_INVALID_SIZE, error.ErrorCode);
                capture.CloseInput(handle);
            }
        }

        [Fact]
        public void CroppingKeepsItsRectangleOrder()
        {
            using (new StandInFile("RGBEASY_CARD", Card))
            using (var capture = Load())
            {
                var handle = capture.OpenInput(0);
                capture.EnableCropping(handle, true);
                // The rectangle is x 10, y 20, width 300 and height 200, and it must come back
                // with the same fields.
                capture.SetCropping(handle, new Rectangle(10, 20, 300, 200));

                Assert.True(capture.IsCroppingEnabled(handle));
                Assert.Equal(new Rectangle(10, 20, 300, 200), capture.GetCropping(handle));
                // Only width and height are compared, and both match the 4096 capture maximum.
                Assert.Equal(new Rectangle(0, 0, 4096, 4096), new Rectangle(0, 0, capture.GetCroppingMaximum(handle).Width, capture.GetCroppingMaximum(handle).Height));
                // An empty rectangle raises ArgumentOutOfRangeException rather than a driver
                // error.
                Assert.Throws<ArgumentOutOfRangeException>(() => capture.SetCropping(handle, Rectangle.Empty));
                // X 4000 plus width 300 gives 4300, past the 4096 maximum, so the driver refuses
                // it.
                Assert.Throws<RgbComponentException>(() => capture.TestCropping(handle, new Rectangle(4000, 0, 300, 200)));
                capture.CloseInput(handle);
            }
        }

        [Fact]
        public void RunsACaptureAndDeliversFramesOfTheOutputSizeAndFormat()
        {
            using (new StandInFile("RGBEASY_CARD", Card))
            using (var capture = Load())
            {
                var handle = capture.OpenInput(0);
                capture.SetOutputSize(handle, 64, 48);
                capture.SetPixelFormat(handle, (RgbPixelFormat)2); // 16-bit 565
                capture.SetFrameDropping(handle, 1);
                capture.SetDmaDirect(handle, true);
                capture.SetDownScaling(handle, 1);
                capture.SetRotation(handle, (RotationAngle)1);
                capture.SetDeinterlace(handle, (Interlacing)1);
                var frames = new System.Collections.Concurrent.ConcurrentQueue<(short BitCount, int Width, int FirstPixel)>();
                // The driver calls this on its own thread, so frames are queued in a concurrent
                // queue.
                CaptureDelegates.RgbFrameCaptureCallBackEx onFrame = (rgbHandle, data, userData) =>
                {
                    var frame = new FrameCaptureEventArgs(data);
                    // BitmapInfo begins with a BITMAPINFOHEADER, with the width at offset 4 and
                    // the bit count at offset 14. The third value is the 16-bit word two bytes
                    // into the pixel data.
                    frames.Enqueue((Marshal.ReadInt16(frame.BitmapInfo, 14), Marshal.ReadInt32(frame.BitmapInfo, 4), Marshal.ReadInt16(frame.BitmapBits, 2)));
                };
                capture.FrameCaptureCallback(handle, IntPtr.Zero, onFrame);

                capture.StartCapture(handle);
                // SpinUntil does not throw on timeout, so a capture that delivers nothing is
                // caught by the assertions below.
                SpinWait.SpinUntil(() => frames.Count >= 3, TimeSpan.FromSeconds(5));
                capture.PauseCapture(handle);
                // The first sleep lets a frame already in flight arrive. The count must then stay
                // the same for the next 200 ms while paused.
                Thread.Sleep(100);
                var paused = frames.Count;
                Thread.Sleep(200);
                Assert.Equal(paused, frames.Count);
                capture.ResumeCapture(handle);
                SpinWait.SpinUntil(() => frames.Count > paused, TimeSpan.FromSeconds(5));
                capture.StopCapture(handle);
                // The native side holds only a function pointer, so the delegate must stay
                // reachable until capture has stopped.
                GC.KeepAlive(onFrame);

                var all = frames.ToArray();
                Assert.True(all.Length > paused);
                Assert.All(all, frame => Assert.Equal((16, 64), (frame.BitCount, frame.Width)));
                // The pixel value changes between the first two frames, so each frame carries new
                // content.
                Assert.NotEqual(all[0].FirstPixel, all[1].FirstPixel);
                Assert.Equal(new Size(64, 48), capture.GetOutputSize(handle));
                Assert.Equal(1, capture.GetFrameDropping(handle));
                Assert.True(capture.GetDmaDirect(handle));
                Assert.Equal((RotationAngle)1, capture.GetRotation(handle));
                Assert.Equal((Interlacing)1, capture.GetDeinterlace(handle));
                capture.CloseInput(handle);
            }
        }

        [Fact]
        public void ReportsNoSignalSignalChangesAndInvalidSignalsThroughTheCallbacks()
        {
            using (var file = new StandInFile("RGBEASY_CARD", Card))
            using (var capture = Load())
            {
                // Input 2 starts without a signal, so starting capture should raise the no-signal
                // callback.
                var handle = capture.OpenInput(2);
                var noSignal = new ManualResetEventSlim();
                var modeChanged = new ManualResetEventSlim();
                var valueChanged = new ManualResetEventSlim();
                ModeInfo newMode = null;
                uint horizontalClock = 0;
                CaptureDelegates.RgbNoSignalCallBack onNoSignal = (h, u) => noSignal.Set();
                CaptureDelegates.RgbModeChangeCallBack onModeChange = (IntPtr h, ref RgbNativeModeChangedInfo info, IntPtr u) => { newMode = new ModeInfo(info); modeChanged.Set(); };
                CaptureDelegates.RgbValueChangedCallBack onValueChanged = (h, values, u) => valueChanged.Set();
                CaptureDelegates.RgbInvalidSignalCallBack onInvalid = (h, horizontal, vertical, u) => horizontalClock = horizontal;
                capture.NoSignalCallback(handle, IntPtr.Zero, onNoSignal);
                capture.ModeChangeCallback(handle, IntPtr.Zero, onModeChange);
                capture.ValueChangedCallback(handle, IntPtr.Zero, onValueChanged);
                capture.InvalidSignalCallback(handle, IntPtr.Zero, onInvalid);

                capture.StartCapture(handle);
                Assert.True(noSignal.Wait(TimeSpan.FromSeconds(5)));
                // Giving input 2 an 800 by 600 signal at 50 Hz while capturing must raise the
                // mode-change and value-changed callbacks.
                file.Write(Card.Replace("signal NoSignal", "signal SingleLinkDvi 800 600 50"));
                Assert.True(modeChanged.Wait(TimeSpan.FromSeconds(5)));
                Assert.True(valueChanged.Wait(TimeSpan.FromSeconds(5)));
                capture.StopCapture(handle);
                // horizontalClock is read straight after this call with no wait, so the
                // invalid-signal callback is expected to have run by then.
                capture.InvalidSignal(handle, 31000, 50);
                GC.KeepAlive(onNoSignal); GC.KeepAlive(onModeChange); GC.KeepAlive(onValueChanged); GC.KeepAlive(onInvalid);

                Assert.Equal(SignalType.SingleLinkDvi, newMode.SignalType);
                // 50 Hz gives 50000 in thousandths of a hertz. The capture width follows the new
                // signal to 800.
                Assert.Equal(50000, newMode.RefreshRate);
                Assert.Equal(800, capture.GetCaptureWidth(handle));
                Assert.Equal(31000u, horizontalClock);
                capture.CloseInput(handle);
            }
        }

        [Fact]
        public void ShowsMessagesAndSavesTheCurrentFrame()
        {
            using (new StandInFile("RGBEASY_CARD", Card))
            using (var capture = Load())
            {
                var handle = capture.OpenInput(2);
                // The message texts and backgrounds are set without a handle, while the message
                // delay belongs to the handle.
                capture.SetNoSignalText("No signal");
                capture.SetInvalidSignalText("Out of range");
                capture.SetNoSignalBackground(Color.Blue);
                capture.SetInvalidSignalBackground(Color.Red);
                capture.SetMessageDelay(handle, 1, 3);
                var delay = capture.GetMessageDelay(handle);
                Assert.True(delay.ShowMessages);
                Assert.Equal(3, delay.Delay);

                capture.SetOutputSize(handle, 32, 16);
                capture.StartCapture(handle);
                // The sleep lets frames be drawn before capture stops, so the saved frame holds
                // the no-signal picture.
                Thread.Sleep(300);
                capture.StopCapture(handle);
                var path = Path.GetTempFileName();
                capture.SaveCurrentFrame(handle, path);
                capture.CloseInput(handle);

                // The frame of an input without signal is the no-signal background.
                using (var bitmap = new Bitmap(path))
                {
                    Assert.Equal(new Size(32, 16), bitmap.Size);
                    // Both values are masked with 0xFFFFFF, so only red, green and blue are
                    // compared and alpha is ignored.
                    Assert.Equal(Color.Blue.ToArgb() & 0xFFFFFF, bitmap.GetPixel(5, 5).ToArgb() & 0xFFFFFF);
                }
                File.Delete(path);
            }
        }
    }
}
