/*
 * Console example that drives the managed capture wrapper end to end: it loads the card and
 * reports every input, then opens input 0, sets its brightness and output size, registers a frame
 * callback and starts capture. The main thread blocks on an event that the callback sets, stops
 * the capture, then saves a frame or gives up. The calls run in that order: load before any query,
 * open before settings, callback before start.
 */
using System;
using System.Threading;
using SDK.RgbManaged.Capture;
using SDK.RgbManaged.Capture.Native;
using SDK.Shared.Rgb;

// Lists the capture inputs and their signals, then captures a few frames of input 0 at the
// output size given and saves the last one as a BMP file.
internal static class Program
{
    private static void Main(string[] args)
    {
        // Defaults are frame.bmp at 640x360; width and height are read only when a third argument
        // is given, so with two arguments the default size is kept.
        var file = args.Length > 0 ? args[0] : "frame.bmp";
        var width = args.Length > 2 ? uint.Parse(args[1]) : 640u;
        var height = args.Length > 2 ? uint.Parse(args[2]) : 360u;
        using (var capture = new RgbManagedCapture(new NativeWrapper()))
        {
            capture.Load();
            Console.WriteLine($"Capture card type {(int)capture.GetCaptureCard()}, {capture.GetNumberOfInputs()} inputs");
            for (var input = 0; input < capture.GetNumberOfInputs(); input++)
            {
                var signal = capture.GetInputSignalType(input);
                Console.WriteLine($"Input {input}: {signal.Type} {signal.CaptureWidth}x{signal.CaptureHeight} at {signal.RefreshRate} Hz, DVI {capture.IsDviSupported(input)}, VGA {capture.IsVgaSupported(input)}");
            }

            var handle = capture.OpenInput(0);
            capture.SetBrightness(handle, 20);
            capture.SetOutputSize(handle, width, height);
            var frames = 0;
            var done = new ManualResetEventSlim();
            // Kept in a local for as long as the capture runs, so that it is not collected.
            CaptureDelegates.RgbFrameCaptureCallBackEx onFrame = (rgbHandle, frameData, userData) =>
            {
                var frame = new FrameCaptureEventArgs(frameData);
                Console.WriteLine($"Frame {++frames} at {frame.TimeStamp}");
                // This runs in the capture's callback, not on the main thread; the fifth frame
                // releases the wait below, and later frames only keep counting.
                if (frames == 5)
                    done.Set();
            };
            capture.FrameCaptureCallback(handle, IntPtr.Zero, onFrame);
            capture.StartCapture(handle);
            // False when five seconds pass without a fifth frame, as with an input that has no
            // signal.
            var captured = done.Wait(TimeSpan.FromSeconds(5));
            capture.StopCapture(handle);
            GC.KeepAlive(onFrame);
            if (!captured)
            {
                Console.WriteLine("No frames: input 0 has no signal.");
                return;
            }
            capture.SaveCurrentFrame(handle, file);
            Console.WriteLine($"Brightness {capture.GetBrightness(handle)}; saved the last {capture.GetOutputSize(handle).Width}x{capture.GetOutputSize(handle).Height} frame to {file}");
            capture.CloseInput(handle);
        }
    }
}
