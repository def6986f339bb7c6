// Suppress the following warning because we are not using source code compatibility, but binary compatiblity.
#pragma warning disable 1591

namespace SDK.RgbManaged.Capture
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Runtime.InteropServices;

    using SDK.RgbManaged.Capture.Native;
    using SDK.Shared;
    using SDK.Shared.Rgb;

    /// <summary>
    /// Wraps every capture call of the native library behind an INativeWrapper. Each method checks
    /// its handle or argument first, makes one native call, and turns a failing RgbErrorCode into
    /// an exception through ThrowIfError, tagged with ComponentName. Any value read back is used
    /// only after that check.
    /// </summary>
    public class RgbManagedCapture : IDisposable
    {
        private readonly INativeWrapper wrapper;

        public RgbManagedCapture(INativeWrapper nativeWrapper)
        {
            // The wrapper is stored as given. Every member calls through it, so the instance
            // depends on it for its whole life.
            this.wrapper = nativeWrapper;
        }

        public SdkSafeHandle LibraryHandle { get; set; }

        public string ComponentName
        {
            get
            {
                // This is the runtime type name, so a subclass reports its own name in the errors
                // that ThrowIfError raises.
                return this.GetType().FullName;
            }
        }

        /// <summary>
        /// Gets a value indicating whether is library loaded.
        /// </summary>
        public bool IsLibraryLoaded
        {
            get
            {
                // The library counts as loaded only when a native handle is stored and non-zero.
                // Load assigns LibraryHandle only after the native load succeeds, and Dispose
                // clears it.
                return this.LibraryHandle?.DangerousGetHandle().Equals(IntPtr.Zero) == false;
            }
        }

        public virtual int GetNumberOfInputs()
        {
            uint value;
            // The count comes back unsigned and is cast to int. In an unchecked context a value
            // above int.MaxValue would turn negative, for example 4294967295 becomes -1.
            this.wrapper.GetNumberOfInputs(out value).ThrowIfError(this.ComponentName);
            return (int)value;
        }

        public virtual RgbInputInfo GetInputInfo(int inputNumber)
        {
            // Size must hold the managed size of the struct before the call, so the native side
            // can tell which struct layout it is filling in.
            var info = new RgbInputInfo { Size = (uint)Marshal.SizeOf(typeof(RgbInputInfo)) };
            var result = this.wrapper.GetInputInfo((uint)inputNumber, ref info);
            result.ThrowIfError(this.ComponentName);
            return info;
        }

        public virtual List<RgbInputInfo> GetAllInputInfo()
        {
            var allInfo = new List<RgbInputInfo>();
            var numberOfInputs = this.GetNumberOfInputs();
            // Inputs are numbered from zero up to the count minus one. If the count is zero, the
            // loop never runs and the result is an empty list.
            for (uint inputNumber = 0; inputNumber < numberOfInputs; inputNumber++)
            {
                // A fresh struct with Size set is built on each pass, so no data from the previous
                // input can carry over into the next entry.
                var info = new RgbInputInfo { Size = (uint)Marshal.SizeOf(typeof(RgbInputInfo)) };
                var result = this.wrapper.GetInputInfo(inputNumber, ref info);
                // The first input that fails throws, and the entries already gathered are dropped.
                // The caller gets either every input or none.
                result.ThrowIfError(this.ComponentName);
                allInfo.Add(info);
            }

            return allInfo;
        }

        /// <summary>
        ///  Gets the mode info.
        /// </summary>
        /// <param name="openCapture">
        /// An open capture from <see cref="RgbManagedCapture.OpenInput" /> or the current capture of an active window.
        ///  </param>
        /// <returns>
        /// A struct containing mode and  signal information.
        /// </returns>
        public virtual ModeInfo GetModeInfo(RgbSafeHandle openCapture)
        {
            // Size is set before the native call so the native side knows how large the struct it
            // fills in is.
            var modeInfo = new RgbNativeModeInfo { Size = (uint)Marshal.SizeOf(typeof(RgbNativeModeInfo)) };

            openCapture.ThrowIfNull("openCapture");
            var result = this.wrapper.GetModeInfo(openCapture.DangerousGetHandle(), ref modeInfo);
            result.ThrowIfError(this.ComponentName);

            var info = new ModeInfo(modeInfo);
            
            // The native side reports a two-link digital signal. It is relabelled as dual link
            // only when the input this capture is on supports dual-link DVI. This costs two more
            // native calls, each of which can throw.
            if (info.SignalType == SignalType.DigitalTwoLink && this.IsDuallinkDviSupported(this.GetInput(openCapture)))
            {
                info.SignalType = SignalType.DigitalDualLink;
            }

            // This check runs after the dual-link relabelling, so it always wins. When line rate,
            // refresh rate and total lines are all zero, the result says None whatever signal type
            // the native side gave.
            if (info.LineRate == 0 && info.RefreshRate == 0 && info.TotalNumberOfLines == 0)
            {
                info.SignalType = SignalType.None;
            }

            return info;
        }

        public virtual RgbSafeHandle OpenInput(uint inputNumber)
        {
            IntPtr handle;
            // The handle is wrapped only after the error check. A failed open throws and leaves
            // behind no RgbSafeHandle holding an invalid pointer.
            var result = this.wrapper.OpenInput(inputNumber, out handle);
            result.ThrowIfError(this.ComponentName);
            // The safe handle is built with this instance as its argument, and only then given the
            // raw native handle.
            RgbSafeHandle rgbHandle = new RgbSafeHandle(this);
            rgbHandle.SetSafeHandle(handle);
            return rgbHandle;
        }

        public virtual void SetWindow(RgbSafeHandle openCapture, IntPtr windowHandle)
        {
            openCapture.ThrowIfNull("OpenRGBInput");
            RgbErrorCode valueReturned = this.wrapper.SetWindow(openCapture.DangerousGetHandle(), windowHandle);
            valueReturned.ThrowIfError(this.ComponentName);
        }
        
        public virtual void SetPhase(RgbSafeHandle openCapture, int value)
        {
            openCapture.ThrowIfNull("RGBOpenInputHandle");
            RgbErrorCode valueReturned = this.wrapper.SetPhase(openCapture.DangerousGetHandle(), value);
            valueReturned.ThrowIfError(this.ComponentName);
        }

        public virtual void SetBrightness(RgbSafeHandle openCapture, int value)
        {
            openCapture.ThrowIfNull("RGBOpenInputHandle");
            RgbErrorCode valueReturned = this.wrapper.SetBrightness(openCapture.DangerousGetHandle(), value);
            valueReturned.ThrowIfError(this.ComponentName);
        }

        public virtual void SetContrast(RgbSafeHandle openCapture, int value)
        {
            openCapture.ThrowIfNull("RGBOpenInputHandle");
            RgbErrorCode valueReturned = this.wrapper.SetContrast(openCapture.DangerousGetHandle(), value);
            valueReturned.ThrowIfError(this.ComponentName);
        }

        public virtual void SetBlackLevel(RgbSafeHandle openCapture, int value)
        {
            openCapture.ThrowIfNull("RGBOpenInputHandle");
            RgbErrorCode valueReturned = this.wrapper.SetBlackLevel(openCapture.DangerousGetHandle(), value);
            valueReturned.ThrowIfError(this.ComponentName);
        }

        public virtual void SetHue(RgbSafeHandle openCapture, int value)
        {
            openCapture.ThrowIfNull("RGBOpenInputHandle");
            RgbErrorCode valueReturned = this.wrapper.SetHue(openCapture.DangerousGetHandle(), value);
            valueReturned.ThrowIfError(this.ComponentName);
        }

        public virtual void SetSaturation(RgbSafeHandle openCapture, int value)
        {
            openCapture.ThrowIfNull("RGBOpenInputHandle");
            RgbErrorCode valueReturned = this.wrapper.SetSaturation(openCapture.DangerousGetHandle(), value);
            valueReturned.ThrowIfError(this.ComponentName);
        }

        public virtual void SaveImage(RgbSafeHandle openCapture, IntPtr bitmapInfo, IntPtr bitmapBits, string filename)
        {
            filename.ThrowIfNullOrEmpty("filename");
            openCapture.ThrowIfNull("openCapture");
            bitmapInfo.ThrowIfNull("bitmapInfo");
            bitmapBits.ThrowIfNull("bitmapBits");

            var result = this.wrapper.SaveBitmapW(openCapture.DangerousGetHandle(), bitmapInfo, bitmapBits, filename);
            result.ThrowIfError(this.ComponentName);
        }

        public virtual void StartCapture(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");

            RgbErrorCode valueReturned = this.wrapper.StartCapture(openCapture.DangerousGetHandle());
            valueReturned.ThrowIfError(this.ComponentName);
        }

        public virtual void StopCapture(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            RgbErrorCode valueReturned = this.wrapper.StopCapture(openCapture.DangerousGetHandle());
            valueReturned.ThrowIfError(this.ComponentName);
        }

        public virtual void SetFrameDropping(RgbSafeHandle openCapture, uint value)
        {
            openCapture.ThrowIfNull("openCapture");
            RgbErrorCode valueReturned = this.wrapper.SetFrameDropping(openCapture.DangerousGetHandle(), value);
            valueReturned.ThrowIfError(this.ComponentName);
        }

        public virtual void SetPixelFormat(RgbSafeHandle openCapture, RgbPixelFormat value)
        {
            openCapture.ThrowIfNull("openCapture");
            RgbErrorCode valueReturned = this.wrapper.SetPixelFormat(openCapture.DangerousGetHandle(), value);
            valueReturned.ThrowIfError(this.ComponentName);
        }

        public virtual void SetRotation(RgbSafeHandle openCapture, RotationAngle value)
        {
            openCapture.ThrowIfNull("openCapture");
            RgbErrorCode valueReturned = this.wrapper.SetRotation(openCapture.DangerousGetHandle(), value);
            valueReturned.ThrowIfError(this.ComponentName);
        }

        public virtual void CloseInput(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            RgbErrorCode valueReturned = this.wrapper.CloseInput(openCapture.DangerousGetHandle());
            valueReturned.ThrowIfError(this.ComponentName);
            // The input is closed: the handle's finalizer must not close it again.
            openCapture.SetHandleAsInvalid();
        }

        public virtual void ChainOutputBuffer(RgbSafeHandle openCapture, IntPtr bitmapInfo, IntPtr bitmapBits)
        {
            openCapture.ThrowIfNull("openCapture");
            bitmapInfo.ThrowIfNull("bitmapInfo");
            bitmapBits.ThrowIfNull("bitmapBits");
            var result = this.wrapper.ChainOutputBuffer(openCapture.DangerousGetHandle(), bitmapInfo, bitmapBits);
            result.ThrowIfError(this.ComponentName);
        }

        public virtual void CloseInputs(IntPtr array, uint numberOfInputs)
        {
            // A zero count returns before the array is checked. With zero inputs, a null array is
            // accepted and the native close is never called.
            if (numberOfInputs == 0)
            {
                return;
            }

            array.ThrowIfNull("array");
            var result = this.wrapper.CloseInputs(array, numberOfInputs);
            result.ThrowIfError(this.ComponentName);
        }

        public virtual void DetectInput(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            RgbErrorCode valueReturned = this.wrapper.DetectInput(openCapture.DangerousGetHandle());
            valueReturned.ThrowIfError(this.ComponentName);
        }
        
        public virtual void DrawFrame(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            RgbErrorCode valueReturned = this.wrapper.DrawFrame(openCapture.DangerousGetHandle());
            valueReturned.ThrowIfError(this.ComponentName);
        }

        public virtual void EnableCropping(RgbSafeHandle openCapture, bool enable)
        {
            openCapture.ThrowIfNull("openCapture");
            // The native call takes an int flag, so true is sent as 1 and false as 0.
            RgbErrorCode valueReturned = this.wrapper.EnableCropping(openCapture.DangerousGetHandle(), enable ? 1 : 0);
            valueReturned.ThrowIfError(this.ComponentName);
        }

        public void Dispose()
        {
            // The public Dispose forwards to the private overload, which frees the native library
            // through the wrapper.
            this.Dispose(true);
        }

        /// <summary>
        /// Initialises the RGB Library.
        /// </summary>
        public virtual void Load()
        {
            try
            {
                IntPtr handle;
                // The native load result is checked before LibraryHandle is replaced. If the load
                // fails, the earlier handle, if any, stays in place.
                this.wrapper.Load(out handle).ThrowIfError(this.ComponentName);
                this.LibraryHandle = new SdkSafeHandle();
                this.LibraryHandle.SetSafeHandle(handle);
            }
            catch (DllNotFoundException)
            {
                Trace.WriteLine("RGB Load - rgbeasy.dll not found.");
                // The bare throw rethrows the same DllNotFoundException with its stack trace
                // intact. The trace line only records which module could not be found.
                throw;
            }
        }

        /// <summary>
        /// Return the current black offset for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of black offset in the range from -100 to 100. 0 (zero) means no offset.
        /// </returns>
        public virtual int GetBlackLevel(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetBlackLevel(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Return the default black offset for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of black offset in the range from -100 to 100.
        /// </returns>
        public virtual int GetBlackLevelDefault(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetBlackLevelDefault(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Gets the maximum.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of maximum Black Level
        /// </returns>
        public virtual int GetBlackLevelMaximum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetBlackLevelMaximum(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Gets the minimum.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        /// </param>
        /// <returns>
        /// Value of minimum Black Level
        /// </returns>
        public virtual int GetBlackLevelMinimum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetBlackLevelMinimum(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Return the current brightness for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of brightness in the range from -100 to 100. 0 (zero) means no change.
        /// </returns>
        public virtual int GetBrightness(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetBrightness(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Return the default brightness for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of brightness in the range from -100 to 100.
        /// </returns>
        public virtual int GetBrightnessDefault(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetBrightnessDefault(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Gets the maximum.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of maximum brightness
        /// </returns>
        public virtual int GetBrightnessMaximum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetBrightnessMaximum(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Gets the minimum.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        /// </param>
        /// <returns>
        /// Value of minimum brightness
        /// </returns>
        public virtual int GetBrightnessMinimum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetBrightnessMinimum(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Gets the capture card.
        /// </summary>
        /// <returns>
        /// The capture card.
        /// </returns>
        public virtual CaptureCard GetCaptureCard()
        {
            CaptureCard valueReturned;
            this.wrapper.GetCaptureCard(out valueReturned).ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Return the current vertical capture height for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        /// </param>
        /// <returns>
        /// Value of vertical capture height in the range from ten to the maximum number of lines for the input device.
        /// </returns>
        public virtual int GetCaptureHeight(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            uint valueReturned;
            RgbErrorCode result = this.wrapper.GetCaptureHeight(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            // The height comes back unsigned and is cast to int. In an unchecked context a value
            // above int.MaxValue would turn negative.
            return (int)valueReturned;
        }

        /// <summary>
        /// Return the default vertical capture height for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open
        /// RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of vertical capture height in the range from ten to the maximum number of lines for the input device.
        /// </returns>
        public virtual int GetCaptureHeightDefault(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            uint valueReturned;
            RgbErrorCode result = this.wrapper.GetCaptureHeightDefault(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return (int)valueReturned;
        }

        /// <summary>
        /// Gets the maximum.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of maximum capture height
        /// </returns>
        public virtual int GetCaptureHeightMaximum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            uint valueReturned;
            RgbErrorCode result = this.wrapper.GetCaptureHeightMaximum(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return (int)valueReturned;
        }

        /// <summary>
        /// Gets the minimum.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of minimum capture height
        /// </returns>
        public virtual int GetCaptureHeightMinimum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            uint valueReturned;
            RgbErrorCode result = this.wrapper.GetCaptureHeightMinimum(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return (int)valueReturned;
        }

        /// <summary>
        /// Return the current capture state for an open RGB Device.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        /// </param>
        /// <returns>
        /// The capture state.
        /// </returns>
        public virtual CaptureState GetCaptureState(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            CaptureState valueReturned;
            RgbErrorCode result = this.wrapper.GetCaptureState(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Return the current horizontal capture width for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of horizontal capture width in the range from 64 to the maximum number of pixels for the input device.
        /// </returns>
        public virtual int GetCaptureWidth(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            uint valueReturned;
            RgbErrorCode result = this.wrapper.GetCaptureWidth(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return (int)valueReturned;
        }

        /// <summary>
        /// Return the default capture width for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of horizontal capture width in the range from 64 to the maximum number of pixels for the input device.
        /// </returns>
        public virtual int GetCaptureWidthDefault(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            uint valueReturned;
            RgbErrorCode result = this.wrapper.GetCaptureWidthDefault(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return (int)valueReturned;
        }

        /// <summary>
        /// Gets the maximum.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of maximum capture width
        /// </returns>
        public virtual int GetCaptureWidthMaximum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            uint valueReturned;
            RgbErrorCode result = this.wrapper.GetCaptureWidthMaximum(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return (int)valueReturned;
        }

        /// <summary>
        /// Gets the minimum.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        /// </param>
        /// <returns>
        /// Value of minimum Capture Width
        /// </returns>
        public virtual int GetCaptureWidthMinimum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            uint valueReturned;
            RgbErrorCode result = this.wrapper.GetCaptureWidthMinimum(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return (int)valueReturned;
        }

        /// <summary>
        /// Return the current colour balance for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// The Colour balance brightness and contract values.
        /// </returns>
        public virtual ColourBalance GetColourBalance(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int red;
            int green;
            int blue;
            int contrastRed;
            int contrastGreen;
            int contrastBlue;

            // The native call returns six separate ints: three brightness values followed by three
            // contrast values, in red, green, blue order.
            RgbErrorCode result = this.wrapper.GetColourBalance(openCapture.DangerousGetHandle(), out red, out green, out blue, out contrastRed, out contrastGreen, out contrastBlue);
            result.ThrowIfError(this.ComponentName);

            // Color.FromArgb(r, g, b) sets alpha to 255. It throws ArgumentException if any
            // component lies outside 0 to 255, so a brightness outside that range can't be
            // returned.
            return new ColourBalance { Brightness = Color.FromArgb(red, green, blue), Contrast = new ContrastScalingFactor { Red = contrastRed, Green = contrastGreen, Blue = contrastBlue } };
        }

        /// <summary>
        /// Return the default colour balance for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// The Colour Balance brightness and contract default values.
        /// </returns>
        public virtual ColourBalance GetColourBalanceDefault(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int red;
            int green;
            int blue;
            int contrastRed;
            int contrastGreen;
            int contrastBlue;

            RgbErrorCode result = this.wrapper.GetColourBalanceDefault(openCapture.DangerousGetHandle(), out red, out green, out blue, out contrastRed, out contrastGreen, out contrastBlue);
            result.ThrowIfError(this.ComponentName);

            return new ColourBalance { Brightness = Color.FromArgb(red, green, blue), Contrast = new ContrastScalingFactor { Red = contrastRed, Green = contrastGreen, Blue = contrastBlue } };
        }

        /// <summary>
        /// Gets the maximum.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of maximum colour balance
        /// </returns>
        public virtual ColourBalance GetColourBalanceMaximum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int red;
            int green;
            int blue;
            int contrastRed;
            int contrastGreen;
            int contrastBlue;

            RgbErrorCode result = this.wrapper.GetColourBalanceMaximum(openCapture.DangerousGetHandle(), out red, out green, out blue, out contrastRed, out contrastGreen, out contrastBlue);
            result.ThrowIfError(this.ComponentName);

            return new ColourBalance { Brightness = Color.FromArgb(red, green, blue), Contrast = new ContrastScalingFactor { Red = contrastRed, Green = contrastGreen, Blue = contrastBlue } };
        }

        /// <summary>
        /// Gets the minimum.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        /// </param>
        /// <returns>
        /// Value of minimum colour balance
        /// </returns>
        public virtual ColourBalance GetColourBalanceMinimum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int red;
            int green;
            int blue;
            int contrastRed;
            int contrastGreen;
            int contrastBlue;

            RgbErrorCode result = this.wrapper.GetColourBalanceMinimum(openCapture.DangerousGetHandle(), out red, out green, out blue, out contrastRed, out contrastGreen, out contrastBlue);
            result.ThrowIfError(this.ComponentName);

            return new ColourBalance { Brightness = Color.FromArgb(red, green, blue), Contrast = new ContrastScalingFactor { Red = contrastRed, Green = contrastGreen, Blue = contrastBlue } };
        }

        /// <summary>
        /// Return the current contrast for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of contrast in the range from 1 to 1023. 256 means no change.
        /// </returns>
        public virtual int GetContrast(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetContrast(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Return the default contrast for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input. 
        /// </param>
        /// <returns>
        /// Value of contrast in the range from 1 to 1023.
        /// </returns>
        public virtual int GetContrastDefault(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetContrastDefault(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Gets the maximum.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of maximum contrast
        /// </returns>
        public virtual int GetContrastMaximum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetContrastMaximum(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Gets the minimum.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        /// </param>
        /// <returns>
        /// Value of minimum contrast
        /// </returns>
        public virtual int GetContrastMinimum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetContrastMinimum(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Return the current cropping area for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// A rectangle of the current cropping.
        /// </returns>
        public virtual Rectangle GetCropping(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int height;
            int width;
            int left;
            int top;
            // The native side hands back top, left, width and height in that order.
            RgbErrorCode result = this.wrapper.GetCropping(openCapture.DangerousGetHandle(), out top, out left, out width, out height);
            result.ThrowIfError(this.ComponentName);
            return new Rectangle(left, top, width, height);
        }

        /// <summary>
        /// Return the default cropping area for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Returns a rectangle indicating the cropping area.
        /// </returns>
        public virtual Rectangle GetCroppingDefault(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int height;
            int width;
            int left;
            int top;
            RgbErrorCode result = this.wrapper.GetCroppingDefault(openCapture.DangerousGetHandle(), out top, out left, out width, out height);
            result.ThrowIfError(this.ComponentName);
            return new Rectangle(left, top, width, height);
        }

        /// <summary>
        /// Gets the maximum.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// A rectangle of the maximum values.
        /// </returns>
        public virtual Rectangle GetCroppingMaximum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int height;
            int width;
            int left;
            int top;
            RgbErrorCode result = this.wrapper.GetCroppingMaximum(openCapture.DangerousGetHandle(), out top, out left, out width, out height);
            result.ThrowIfError(this.ComponentName);
            return new Rectangle(left, top, width, height);
        }

        /// <summary>
        /// Gets the minimum.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        /// </param>
        /// <returns>
        /// A rectangle of the minimal values.
        /// </returns>
        public virtual Rectangle GetCroppingMinimum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int height;
            int width;
            int left;
            int top;
            RgbErrorCode result = this.wrapper.GetCroppingMinimum(openCapture.DangerousGetHandle(), out top, out left, out width, out height);
            result.ThrowIfError(this.ComponentName);
            return new Rectangle(left, top, width, height);
        }

        public Rectangle GetCroppingOverscan(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int height;
            int width;
            int left;
            int top;
            RgbErrorCode result = this.wrapper.GetCroppingOverscan(openCapture.DangerousGetHandle(), out top, out left, out width, out height);
            result.ThrowIfError(this.ComponentName);
            return new Rectangle(left, top, width, height);
        }

        /// <summary>
        /// Return the current state of deinterlacing being performed on an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// The deinterlacing type for the RGB Video Input.
        /// </returns>
        public virtual Interlacing GetDeinterlace(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            Interlacing valueReturned;
            RgbErrorCode result = this.wrapper.GetDeinterlace(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Return the current setting of Direct DMA for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of Direct DMA in the range from 0 to 1. 0 means Direct DMA is disabled, 1 means Direct DMA is enabled.
        /// </returns>
        public virtual bool GetDmaDirect(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetDMADirect(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            // Any non-zero value counts as enabled here, while the IsXxxSupported methods accept
            // only exactly 1.
            return valueReturned != 0;
        }

        /// <summary>
        /// Return the state of down scaling for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        /// </param>
        /// <returns>
        /// Value of down scaling value where 0 is off, 1 is on.
        /// </returns>
        public virtual bool GetDownScaling(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetDownScaling(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            // Any non-zero native value is read as on.
            return valueReturned != 0;
        }

        /// <summary>
        /// Return the current status of capture frame dropping for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        /// </param>
        /// <returns>
        /// Value of capture frame dropping in the range from 0 to 99. 0 (zero) means no frames are dropped.
        /// </returns>
        public virtual int GetFrameDropping(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            uint valueReturned;
            RgbErrorCode result = this.wrapper.GetFrameDropping(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return (int)valueReturned;
        }

        /// <summary>
        /// Return the default capture frame dropping for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        /// </param>
        /// <returns>
        /// Value of capture frame dropping in the range from 0 to 99.
        /// </returns>
        public virtual int GetFrameDroppingDefault(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            uint valueReturned;
            RgbErrorCode result = this.wrapper.GetFrameDroppingDefault(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return (int)valueReturned;
        }

        /// <summary>
        /// Gets the maximum.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        /// </param>
        /// <returns>
        /// Value of maximum Capture Frame Dropping
        /// </returns>
        public virtual int GetFrameDroppingMaximum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            uint valueReturned;
            RgbErrorCode result = this.wrapper.GetFrameDroppingMaximum(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return (int)valueReturned;
        }

        /// <summary>
        /// Gets the minimum.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        /// </param>
        /// <returns>
        /// Value of minimum Capture Frame Dropping
        /// </returns>
        public virtual int GetFrameDroppingMinimum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            uint valueReturned;
            RgbErrorCode result = this.wrapper.GetFrameDroppingMinimum(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return (int)valueReturned;
        }

        /// <summary>
        /// Return the incoming frames per second of an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        /// </param>
        /// <returns>
        /// Frames per second of the detected Input Signal.
        /// </returns>
        public virtual uint GetFrameRate(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            uint valueReturned;
            RgbErrorCode result = this.wrapper.GetFrameRate(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Return the current horizontal cropping position for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of horizontal cropping position in the range from zero to the maximum number of pixels allowed for the current settings.
        /// </returns>
        public virtual int GetHorizontalPosition(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetHorPosition(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Return the horizontal position default for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input. 
        /// </param>
        /// <returns>
        /// Value of horizontal cropping position in the range from zero to the maximum number of pixels allowed for the current settings.
        /// </returns>
        public virtual int GetHorPositionDefault(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetHorPositionDefault(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Gets the maximum.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of maximum horizontal position
        /// </returns>
        public virtual int GetHorPositionMaximum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetHorPositionMaximum(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Gets the minimum.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        /// </param>
        /// <returns>
        /// Value of minimum horizontal position
        /// </returns>
        public virtual int GetHorPositionMinimum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetHorPositionMinimum(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Return the current horizontal scaling for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        /// </param>
        /// <returns>
        /// Value of horizontal scaling in the range from zero to the maximum number of pixels allowed for the current settings.
        /// </returns>
        public virtual int GetHorScale(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            uint valueReturned;
            RgbErrorCode result = this.wrapper.GetHorScale(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return (int)valueReturned;
        }

        /// <summary>
        /// Return the default horizontal scaling for an open
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of horizontal scaling in the range from zero to the maximum number of pixels allowed for the current settings.
        /// </returns>
        public virtual int GetHorScaleDefault(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            uint valueReturned;
            RgbErrorCode result = this.wrapper.GetHorScaleDefault(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return (int)valueReturned;
        }

        /// <summary>
        /// Gets the maximum.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of maximum horizontal scale
        /// </returns>
        public virtual int GetHorScaleMaximum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            uint valueReturned;
            RgbErrorCode result = this.wrapper.GetHorScaleMaximum(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return (int)valueReturned;
        }

        /// <summary>
        /// Gets the minimum.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        /// </param>
        /// <returns>
        /// Value of minimum horizontal scale
        /// </returns>
        public virtual int GetHorScaleMinimum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            uint valueReturned;
            RgbErrorCode result = this.wrapper.GetHorScaleMinimum(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return (int)valueReturned;
        }

        /// <summary>
        /// Return the current hue for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        /// </param>
        /// <returns>
        /// Value of hue in the range from -180 to 180. 0 means no change.
        /// </returns>
        public virtual int GetHue(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetHue(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Return the default hue for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        /// </param>
        /// <returns>
        /// Value of hue in the range from -180 to 179.
        /// </returns>
        public virtual int GetHueDefault(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetHueDefault(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Gets the maximum.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        /// </param>
        /// <returns>
        /// Value of maximum Hue
        /// </returns>
        public virtual int GetHueMaximum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetHueMaximum(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Gets the minimum.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of minimum hue
        /// </returns>
        public virtual int GetHueMinimum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetHueMinimum(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Returns the current video input number.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input. 
        /// </param>
        /// <returns>
        /// Number of the current input.
        /// </returns>
        public virtual int GetInput(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            uint valueReturned;
            RgbErrorCode result = this.wrapper.GetInput(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return (int)valueReturned;
        }

        public virtual InputSignal GetInputSignalType(int inputNumber)
        {
            SignalType signalType;
            uint hActive;
            uint vActive;
            uint refreshRate;
            // This call takes an input number, not an open capture, so no handle check comes
            // before it.
            RgbErrorCode result = this.wrapper.GetInputSignalType(inputNumber, out signalType, out hActive, out vActive, out refreshRate);

            result.ThrowIfError(this.ComponentName);

            return new InputSignal()
            {
                Type = signalType,
                CaptureWidth = (int)hActive,
                CaptureHeight = (int)vActive,
                RefreshRate = refreshRate / 1000.0f
            };
        }

        /// <summary>
        /// Return the message display settings of an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Whether messages are shown and the message delay.
        /// </returns>
        public virtual MessageDelay GetMessageDelay(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int showMessages;
            uint delay;
            RgbErrorCode result = this.wrapper.GetMessageDelay(openCapture.DangerousGetHandle(), out showMessages, out delay);
            result.ThrowIfError(this.ComponentName);
            // Any non-zero showMessages value maps to true. The unsigned delay is cast to int.
            return new MessageDelay() { ShowMessages = showMessages != 0, Delay = (int)delay };
        }

        /// <summary>
        /// Return the size of image output for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// The width and height of the output image.
        /// </returns>
        public virtual Size GetOutputSize(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            uint height;
            uint width;
            // The native side fills in width before height. The names here keep that order.
            RgbErrorCode result = this.wrapper.GetOutputSize(openCapture.DangerousGetHandle(), out width, out height);
            result.ThrowIfError(this.ComponentName);
            return new Size() { Height = (int)height, Width = (int)width };
        }

        /// <summary>
        /// Return the current phase for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of phase in the range from -32 to 32. 0 means no change.
        /// </returns>
        public virtual int GetPhase(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetPhase(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Return the default phase for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of phase in the range from -32 to 32.
        /// </returns>
        public virtual int GetPhaseDefault(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetPhaseDefault(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Gets the maximum.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of maximum phase
        /// </returns>
        public virtual int GetPhaseMaximum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetPhaseMaximum(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Gets the minimum.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        /// </param>
        /// <returns>
        /// Value of minimum phase
        /// </returns>
        public virtual int GetPhaseMinimum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetPhaseMinimum(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Return the current pixel format for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// The current pixel format.
        /// </returns>
        public virtual RgbPixelFormat GetPixelformat(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("model");
            RgbPixelFormat valueReturned;
            RgbErrorCode result = this.wrapper.GetPixelFormat(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Return the current rotation for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// The rotation value.
        /// </returns>
        public virtual RotationAngle GetRotation(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("model");
            RotationAngle valueReturned;
            RgbErrorCode result = this.wrapper.GetRotation(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Return the current saturation for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of saturation in the range from 1 to 255. 64 means no change.
        /// </returns>
        public virtual int GetSaturation(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetSaturation(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Return the default saturation for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of saturation in the range from 1 to 255.
        /// </returns>
        public virtual int GetSaturationDefault(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetSaturationDefault(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Gets the maximum.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of maximum saturation
        /// </returns>
        public virtual int GetSaturationMaximum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetSaturationMaximum(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Gets the minimum.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        /// </param>
        /// <returns>
        /// Value of minimum saturation
        /// </returns>
        public virtual int GetSaturationMinimum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetSaturationMinimum(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Return the current vertical cropping position for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        /// </param>
        /// <returns>
        /// Value of vertical cropping position in the range from zero to the number of remaining of lines from the input signal.
        /// </returns>
        public virtual int GetVerticalPosition(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetVerPosition(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Return the vertical position default for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of vertical cropping position in the range from zero to the maximum number of lines allowed for the current settings.
        /// </returns>
        public virtual int GetVerticalPositionDefault(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetVerPositionDefault(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Gets the maximum.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Value of maximum vertical position
        /// </returns>
        public virtual int GetVerticalPositionMaximum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetVerPositionMaximum(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Gets the minimum.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        /// </param>
        /// <returns>
        /// Value of minimum vertical position
        /// </returns>
        public virtual int GetVerticalPositionMinimum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.GetVerPositionMinimum(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Return the current video standard for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// The current video standard.
        /// </returns>
        public virtual VideoStandard GetVideoStandard(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            VideoStandard valueReturned;
            RgbErrorCode result = this.wrapper.GetVideoStandard(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        /// <summary>
        /// Return the current output destination window for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        /// </param>
        /// <returns>
        /// Output destination window indicated by window handle. If output is set to desktop the handle is zero.
        /// </returns>
        public virtual IntPtr GetWindow(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            IntPtr windowHandle;
            var valueReturned = this.wrapper.GetWindow(openCapture.DangerousGetHandle(), out windowHandle);
            valueReturned.ThrowIfError(this.ComponentName);
            return windowHandle;
        }

        public virtual bool IsComponentSupported(int input)
        {
            int valueReturned;
            this.wrapper.InputIsComponentSupported((uint)input, out valueReturned).ThrowIfError(this.ComponentName);
            // True only when the native value is exactly 1. Any other non-zero value is reported
            // as not supported.
            return valueReturned == 1;
        }

        public virtual bool IsCompositeSupported(int input)
        {
            int valueReturned;
            this.wrapper.InputIsCompositeSupported((uint)input, out valueReturned).ThrowIfError(this.ComponentName);
            return valueReturned == 1;
        }

        public virtual bool IsDviSupported(int input)
        {
            int valueReturned;
            this.wrapper.InputIsDVISupported((uint)input, out valueReturned).ThrowIfError(this.ComponentName);
            return valueReturned == 1;
        }

        public virtual bool IsSVideoSupported(int input)
        {
            int valueReturned;
            this.wrapper.InputIsSVideoSupported((uint)input, out valueReturned).ThrowIfError(this.ComponentName);
            return valueReturned == 1;
        }

        public virtual bool IsVgaSupported(int input)
        {
            int valueReturned;
            this.wrapper.InputIsVGASupported((uint)input, out valueReturned).ThrowIfError(this.ComponentName);
            return valueReturned == 1;
        }

        /// <summary>
        /// Return the capability of DUAL LINK DVI for an open RGB device.
        /// </summary>
        /// <param name="input">
        /// The zero based video input index to check..
        /// </param>
        /// <returns>
        /// Indicates whether DUAL LINK DVI is supported.
        /// </returns>
        public virtual bool IsDuallinkDviSupported(int input)
        {
            int valueReturned;
            this.wrapper.InputIsDualLinkDVISupported((uint)input, out valueReturned).ThrowIfError(this.ComponentName);
            return valueReturned == 1;
        }

        public virtual bool IsSdiSupported(int input)
        {
            int valueReturned;
            this.wrapper.InputIsSDISupported((uint)input, out valueReturned).ThrowIfError(this.ComponentName);
            return valueReturned == 1;
        }

        public virtual bool IsDisplayPortSupported(int input)
        {
            int valueReturned;
            this.wrapper.InputIsDisplayPortSupported((uint)input, out valueReturned).ThrowIfError(this.ComponentName);
            return valueReturned == 1;
        }
        
        public virtual void InvalidSignal(RgbSafeHandle openCapture, uint horizontalClock, uint verticalClock)
        {
            openCapture.ThrowIfNull("openCapture");
            RgbErrorCode valueReturned = this.wrapper.InvalidSignal(openCapture.DangerousGetHandle(), horizontalClock, verticalClock);
            valueReturned.ThrowIfError(this.ComponentName);
        }

        public virtual bool IsCroppingEnabled(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            uint valueReturned;
            RgbErrorCode result = this.wrapper.IsCroppingEnabled(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            // Cropping counts as enabled only when the native value is exactly 1.
            return valueReturned == 1;
        }

        /// <summary>
        /// Determines whether de-interlacing is supported.
        /// </summary>
        /// <returns>
        /// Indicates whether deinterlacing is supported.
        /// </returns>
        public virtual bool IsDeinterlaceSupported()
        {
            int valueReturned;
            RgbErrorCode result = this.wrapper.IsDeinterlaceSupported(out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned == 1;
        }

        /// <summary>
        ///  Determines whether RGB Video Input supports Direct DMA.
        /// </summary>
        /// <returns>
        /// Indicates whether Direct DMA is supported.
        /// </returns>
        public virtual bool IsDirectDmaSupported()
        {
            int valueReturned;
            RgbErrorCode result = this.wrapper.IsDirectDMASupported(out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned == 1;
        }

        /// <summary>
        /// Return the capability of rotation for an open RGB Device.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <returns>
        /// Indicates whether rotation is supported.
        /// </returns>
        public virtual bool IsRotationSupported(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            int valueReturned;
            RgbErrorCode result = this.wrapper.IsRotationSupported(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned == 1;
        }

        /// <summary>
        /// Return YUV capability of RGB.
        /// </summary>
        /// <returns>
        /// Value True if YUV 422 is supported for format conversion. False otherwise..
        /// </returns>
        public virtual bool IsYuvSupported()
        {
            int valueReturned;
            RgbErrorCode result = this.wrapper.IsYUVSupported(out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return valueReturned == 1;
        }

        /// <summary>
        /// Signals that there is no signal present on the selected input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        /// </param>
        public virtual void NoSignal(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            RgbErrorCode valueReturned = this.wrapper.NoSignal(openCapture.DangerousGetHandle());
            valueReturned.ThrowIfError(this.ComponentName);
        }


        /// <summary>
        /// Pauses a capture process. 
        /// </summary>
        /// <param name="openCapture">
        /// The open capture.
        /// </param>
        public virtual void PauseCapture(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            RgbErrorCode valueReturned = this.wrapper.PauseCapture(openCapture.DangerousGetHandle());
            valueReturned.ThrowIfError(this.ComponentName);
        }

        public virtual void ResetCapture(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            RgbErrorCode valueReturned = this.wrapper.ResetCapture(openCapture.DangerousGetHandle());
            valueReturned.ThrowIfError(this.ComponentName);

        }

        public virtual void ResumeCapture(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            RgbErrorCode valueReturned = this.wrapper.ResumeCapture(openCapture.DangerousGetHandle());
            valueReturned.ThrowIfError(this.ComponentName);
        }

        public virtual void SaveBitmap(RgbSafeHandle openCapture, IntPtr bitmapInfo, IntPtr bitmapBits, string filename)
        {
            openCapture.ThrowIfNull("openCapture");
            filename.ThrowIfNullOrEmpty("filename");
            // Unlike SaveImage, this method does not check bitmapInfo or bitmapBits before the
            // native call.
            var result = this.wrapper.SaveBitmapW(openCapture.DangerousGetHandle(), bitmapInfo, bitmapBits, filename);
            result.ThrowIfError(this.ComponentName);
        }

        public virtual void SaveCurrentFrame(RgbSafeHandle openCapture, string fileName)
        {
            openCapture.ThrowIfNull("openCapture");
            fileName.ThrowIfNullOrEmpty("filename");
            var result = this.wrapper.SaveCurrentFrameW(openCapture.DangerousGetHandle(), fileName);
            result.ThrowIfError(this.ComponentName);
        }

        public virtual void SetCaptureHeight(RgbSafeHandle openCapture, uint value)
        {
            openCapture.ThrowIfNull("openCapture");
            RgbErrorCode valueReturned = this.wrapper.SetCaptureHeight(openCapture.DangerousGetHandle(), value);
            valueReturned.ThrowIfError(this.ComponentName);
        }

        public virtual void SetCaptureWidth(RgbSafeHandle openCapture, uint value)
        {
            openCapture.ThrowIfNull("openCapture");
            RgbErrorCode valueReturned = this.wrapper.SetCaptureWidth(openCapture.DangerousGetHandle(), value);
            valueReturned.ThrowIfError(this.ComponentName);
        }

        public virtual void SetColourBalance(RgbSafeHandle openCapture, ColourBalance colourBalance)
        {
            openCapture.ThrowIfNull("openCapture");
            colourBalance.ThrowIfNull("colourBalance");

            var nativeResult = this.wrapper.SetColourBalance(
                         openCapture.DangerousGetHandle(),
                         colourBalance.Brightness.R,
                         colourBalance.Brightness.G,
                         colourBalance.Brightness.B,
                         colourBalance.Contrast.Red,
                         colourBalance.Contrast.Green,
                         colourBalance.Contrast.Blue);

            nativeResult.ThrowIfError(this.ComponentName);
        }

        /// <summary>
        /// Change the cropping area for an open RGB Video input from change cropping.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        /// </param>
        /// <param name="cropping">
        /// Rectangle of values indicating the current cropping.
        /// </param>
        public virtual void SetCropping(RgbSafeHandle openCapture, Rectangle cropping)
        {
            openCapture.ThrowIfNull("openCapture");
            cropping.ThrowIfNull("croppingvalues");
            // Rectangle.IsEmpty is true only when X, Y, Width and Height are all zero. A
            // zero-sized rectangle at a non-zero position passes this check.
            if (cropping.IsEmpty)
            {
                throw new ArgumentOutOfRangeException("cropping", "Cropping is empty");
            }

            // The rectangle goes out as top, left, width, height, which is the order the native
            // cropping call expects.
            var nativeResult = this.wrapper.SetCropping(openCapture.DangerousGetHandle(), cropping.Top, cropping.Left, cropping.Width, cropping.Height);
            nativeResult.ThrowIfError(this.ComponentName);
        }

        public virtual void SetDeinterlace(RgbSafeHandle openCapture, Interlacing value)
        {
            openCapture.ThrowIfNull("openCapture");
            RgbErrorCode valueReturned = this.wrapper.SetDeinterlace(openCapture.DangerousGetHandle(), value);
            valueReturned.ThrowIfError(this.ComponentName);
        }

        public virtual void SetDmaDirect(RgbSafeHandle openCapture, bool direct)
        {
            openCapture.ThrowIfNull("openCapture");
            // The native call takes an int flag, so true is sent as 1 and false as 0.
            RgbErrorCode valueReturned = this.wrapper.SetDMADirect(openCapture.DangerousGetHandle(), direct ? 1 : 0);
            valueReturned.ThrowIfError(this.ComponentName);
        }

        public virtual void SetDownScaling(RgbSafeHandle openCapture, int fastScaling)
        {
            openCapture.ThrowIfNull("openCapture");
            var result = this.wrapper.SetDownScaling(openCapture.DangerousGetHandle(), fastScaling);
            result.ThrowIfError(this.ComponentName);
        }

        public virtual void SetHorizontalPosition(RgbSafeHandle openCapture, int value)
        {
            openCapture.ThrowIfNull("openCapture");
            RgbErrorCode valueReturned = this.wrapper.SetHorPosition(openCapture.DangerousGetHandle(), value);
            valueReturned.ThrowIfError(this.ComponentName);
        }

        public virtual void SetHorizontalScale(RgbSafeHandle openCapture, uint value)
        {
            openCapture.ThrowIfNull("openCapture");
            RgbErrorCode valueReturned = this.wrapper.SetHorScale(openCapture.DangerousGetHandle(), value);
            valueReturned.ThrowIfError(this.ComponentName);
        }

        public virtual void SetInput(RgbSafeHandle openCapture, uint input)
        {
            openCapture.ThrowIfNull("openCapture");
            RgbErrorCode valueReturned = this.wrapper.SetInput(openCapture.DangerousGetHandle(), input);
            valueReturned.ThrowIfError(this.ComponentName);
        }

        public virtual void SetInvalidSignalText(string text)
        {
            text.ThrowIfNull("text");
            RgbErrorCode valueReturned = this.wrapper.SetInvalidSignalTextW(text);
            valueReturned.ThrowIfError(this.ComponentName);
        }

        public virtual void SetInvalidSignalBackground(Color color)
        {
            color.ThrowIfNull("color");
            // ColorTranslator.ToWin32 packs the colour as 0x00BBGGRR and drops alpha. For example,
            // pure red (255, 0, 0) becomes 0x000000FF.
            RgbErrorCode valueReturned = this.wrapper.SetInvalidSignalBackground((uint)ColorTranslator.ToWin32(color));
            valueReturned.ThrowIfError(this.ComponentName);
        }

        /// <summary>
        /// Add a resolution entry for an open RGB Video Input to the Mode Store.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <param name="isPrivate">
        /// False to add to the shared Mode Store, true to add to the Mode Store private  to the container.
        /// </param>
        public void AddModeToModeStore(RgbSafeHandle openCapture, bool isPrivate)
        {
            openCapture.ThrowIfNull("openCapture");
            this.wrapper.AddModeToModeStore(openCapture.DangerousGetHandle(), isPrivate).ThrowIfError(this.ComponentName);
        }

        /// <summary>
        /// Delete a resolution entry for an open RGB Video Input from the Mode Store.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        /// </param>
        /// <param name="isPrivate">
        /// False to delete from the shared Mode Store, true to delete from the Mode Store private to the
        /// container.
        /// </param>
        public void DeleteModeFromModeStore(RgbSafeHandle openCapture, bool isPrivate)
        {
            openCapture.ThrowIfNull("openCapture");
            this.wrapper.DeleteModeFromModeStore(openCapture.DangerousGetHandle(), isPrivate).ThrowIfError(this.ComponentName);
        }

        public virtual void SetMessageDelay(RgbSafeHandle openCapture, int showMessages, uint delay)
        {
            openCapture.ThrowIfNull("openCapture");
            var result = this.wrapper.SetMessageDelay(openCapture.DangerousGetHandle(), showMessages, delay);
            result.ThrowIfError(this.ComponentName);
        }

        public virtual void SetNoSignalText(string text)
        {
            text.ThrowIfNull("text");
            var result = this.wrapper.SetNoSignalTextW(text);
            result.ThrowIfError(this.ComponentName);
        }

        public virtual void SetNoSignalBackground(Color color)
        {
            color.ThrowIfNull("color");
            // The colour is packed as 0x00BBGGRR, as in SetInvalidSignalBackground. Alpha is
            // dropped.
            var result = this.wrapper.SetNoSignalBackground((uint)ColorTranslator.ToWin32(color));
            result.ThrowIfError(this.ComponentName);
        }

        public virtual void SetOutputSize(RgbSafeHandle openCapture, uint width, uint height)
        {
            openCapture.ThrowIfNull("openCapture");
            var nativeResult = this.wrapper.SetOutputSize(openCapture.DangerousGetHandle(), width, height);
            nativeResult.ThrowIfError(this.ComponentName);
        }

        public virtual void SetVerticalPosition(RgbSafeHandle openCapture, int value)
        {
            openCapture.ThrowIfNull("openCapture");
            RgbErrorCode valueReturned = this.wrapper.SetVerPosition(openCapture.DangerousGetHandle(), value);
            valueReturned.ThrowIfError(this.ComponentName);
        }

        public virtual void SetVideoStandard(RgbSafeHandle openCapture, VideoStandard value)
        {
            openCapture.ThrowIfNull("openCapture");
            RgbErrorCode valueReturned = this.wrapper.SetVideoStandard(openCapture.DangerousGetHandle(), value);
            valueReturned.ThrowIfError(this.ComponentName);
        }

        /// <summary>
        /// Attempt to change the capture width of an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <param name="value">
        /// Horizontal capture width in the range from ten to that indicated by call to Rgb6_GetCaptureWidthMaximum. Preferred value is 640.
        /// </param>
        public virtual void TestCaptureWidth(RgbSafeHandle openCapture, uint value)
        {
            openCapture.ThrowIfNull("openCapture");
            RgbErrorCode valueReturned = this.wrapper.TestCaptureWidth(openCapture.DangerousGetHandle(), value);
            valueReturned.ThrowIfError(this.ComponentName);
        }

        /// <summary>
        /// Attempt to change the cropping area for an open RGB Video input from change cropping.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <param name="cropping">
        /// Rectangle of values indicating the desired cropping. Rectangle with zero width and height.
        /// </param>
        public virtual void TestCropping(RgbSafeHandle openCapture, Rectangle cropping)
        {
            openCapture.ThrowIfNull("openCapture");
            // No empty-rectangle check is made here, so a zero rectangle reaches the native test
            // call.
            RgbErrorCode valueReturned = this.wrapper.TestCropping(openCapture.DangerousGetHandle(), cropping.Top, cropping.Left, cropping.Width, cropping.Height);
            valueReturned.ThrowIfError(this.ComponentName);
        }

        /// <summary>
        /// Attempt to change the video standard for an open RGB Video Input.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input. 
        /// </param>
        /// <param name="value">
        /// Video Standard either VideoStandardPal or VideoStandardNtsc.  
        /// </param>
        public virtual void TestVideoStandard(RgbSafeHandle openCapture, VideoStandard value)
        {
            openCapture.ThrowIfNull("openCapture");
            RgbErrorCode valueReturned = this.wrapper.TestVideoStandard(openCapture.DangerousGetHandle(), value);
            valueReturned.ThrowIfError(this.ComponentName);
        }

        /// <summary>
        /// Cause an open RGB Video Input to capture into its output buffers, or to not.
        /// </summary>
        /// <param name="openCapture">
        /// A handle to an open RGB Video Input.
        ///  </param>
        /// <param name="enable">
        /// Value of zero causes capture in to video memory, otherwise capture is into the output buffers.
        /// </param>
        public virtual void UseOutputBuffers(RgbSafeHandle openCapture, int enable)
        {
            openCapture.ThrowIfNull("openCapture");
            RgbErrorCode valueReturned = this.wrapper.UseOutputBuffers(openCapture.DangerousGetHandle(), enable);
            valueReturned.ThrowIfError(this.ComponentName);
        }

        public virtual void SetColourDomain(RgbSafeHandle openCapture, ColourSpace value)
        {
            openCapture.ThrowIfNull("openCapture");
            RgbErrorCode valueReturned = this.wrapper.SetColourDomain(openCapture.DangerousGetHandle(), value);
            valueReturned.ThrowIfError(this.ComponentName);
        }

        public virtual ColourSpace GetColourDomain(RgbSafeHandle openCapture)
        {
            // The variable is given a starting value because it is passed by ref, and C# requires
            // a ref argument to be definitely assigned. The native call overwrites it on success.
            ColourSpace colourSpace = ColourSpace.ColourSpaceDefault;
            openCapture.ThrowIfNull("openCapture");
            RgbErrorCode valueReturned = this.wrapper.GetColourDomain(openCapture.DangerousGetHandle(), ref colourSpace);
            valueReturned.ThrowIfError(this.ComponentName);

            return colourSpace;
        }

        public int GetEqualisation(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            uint valueReturned;
            RgbErrorCode result = this.wrapper.GetEqualisation(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return (int)valueReturned;
        }

        public int GetEqualisationMinimum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            uint valueReturned;
            RgbErrorCode result = this.wrapper.GetEqualisationMinimum(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return (int)valueReturned;
        }

        public int GetEqualisationMaximum(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            uint valueReturned;
            RgbErrorCode result = this.wrapper.GetEqualisationMaximum(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return (int)valueReturned;
        }

        public int GetEqualisationDefault(RgbSafeHandle openCapture)
        {
            openCapture.ThrowIfNull("openCapture");
            uint valueReturned;
            RgbErrorCode result = this.wrapper.GetEqualisationDefault(openCapture.DangerousGetHandle(), out valueReturned);
            result.ThrowIfError(this.ComponentName);
            return (int)valueReturned;
        }

        public void SetEqualisation(RgbSafeHandle openCapture, int value)
        {
            openCapture.ThrowIfNull("openCapture");
            // The int is cast to uint. In an unchecked context a negative value wraps around, for
            // example -1 becomes 4294967295.
            RgbErrorCode result = this.wrapper.SetEqualisation(openCapture.DangerousGetHandle(), (uint)value);
            result.ThrowIfError(this.ComponentName);
        }

        public bool IsEqualisationSupported(int input)
        {
            int valueReturned;
            this.wrapper.InputIsEqualisationSupported((uint)input, out valueReturned).ThrowIfError(this.ComponentName);
            return valueReturned == 1;
        }

        public LinkRate GetLinkRate(RgbSafeHandle openCapture)
        {
            // The variable starts at the default because it is passed by ref. The native call
            // replaces it on success.
            LinkRate valueReturned = LinkRate.LinkRateDefault;
            openCapture.ThrowIfNull("openCapture");
            RgbErrorCode valueReturnedCall = this.wrapper.GetLinkRate(openCapture.DangerousGetHandle(), ref valueReturned);
            valueReturnedCall.ThrowIfError(this.ComponentName);
            return valueReturned;
        }

        public void SetLinkRate(RgbSafeHandle openCapture, LinkRate value)
        {
            openCapture.ThrowIfNull("openCapture");
            RgbErrorCode valueReturned = this.wrapper.SetLinkRate(openCapture.DangerousGetHandle(), value);
            valueReturned.ThrowIfError(this.ComponentName);
        }

        public bool IsLinkRateSupported(int input)
        {
            int valueReturned;
            this.wrapper.InputIsLinkRateSupported((uint)input, out valueReturned).ThrowIfError(this.ComponentName);
            return valueReturned == 1;
        }

        private void Dispose(bool disposing)
        {
            // A library that was never loaded, or is already freed, has nothing to free.
            if (!this.IsLibraryLoaded)
            {
                return;
            }

            // Only the library handle is freed here. Capture handles opened through OpenInput are
            // closed separately through CloseInput or CloseInputs.
            this.wrapper.Free(this.LibraryHandle.DangerousGetHandle()).ThrowIfError(this.ComponentName);
            this.LibraryHandle = null;
        }

        public virtual void FrameCaptureCallback(RgbSafeHandle openCapture, IntPtr userData, CaptureDelegates.RgbFrameCaptureCallBackEx callback)
        {
            openCapture.ThrowIfNull("openCapture");
            // The delegate is handed to native code, and this class keeps no reference to it. The
            // caller must keep the delegate reachable for as long as the callback is registered,
            // or the garbage collector may reclaim it while native code can still call it.
            this.wrapper.SetFrameCapturedFnEx(openCapture.DangerousGetHandle(), callback, userData).ThrowIfError(this.ComponentName);
        }

        public virtual void NoSignalCallback(RgbSafeHandle openCapture, IntPtr userData, CaptureDelegates.RgbNoSignalCallBack callback)
        {
            openCapture.ThrowIfNull("openCapture");
            // As with the frame callback, the caller must keep this delegate alive while it is
            // registered.
            this.wrapper.SetNoSignalFn(openCapture.DangerousGetHandle(), callback, userData).ThrowIfError(this.ComponentName);
        }

        public virtual void ValueChangedCallback(RgbSafeHandle openCapture, IntPtr userData, CaptureDelegates.RgbValueChangedCallBack callback)
        {
            openCapture.ThrowIfNull("openCapture");
            // The caller must keep this delegate reachable while the native side holds it.
            this.wrapper.SetValueChangedFn(openCapture.DangerousGetHandle(), callback, userData).ThrowIfError(this.ComponentName);
        }

        public virtual void InvalidSignalCallback(RgbSafeHandle openCapture, IntPtr userData, CaptureDelegates.RgbInvalidSignalCallBack callback)
        {
            openCapture.ThrowIfNull("openCapture");
            // The caller must keep this delegate reachable while the native side holds it.
            this.wrapper.SetInvalidSignalFn(openCapture.DangerousGetHandle(), callback, userData).ThrowIfError(this.ComponentName);
        }

        public virtual void DrawNoSignalCallback(RgbSafeHandle openCapture, IntPtr userData, CaptureDelegates.RgbDrawNoSignalCallBack callback)
        {
            openCapture.ThrowIfNull("openCapture");
            // The caller must keep this delegate reachable while the native side holds it.
            this.wrapper.SetDrawNoSignalFn(openCapture.DangerousGetHandle(), callback, userData).ThrowIfError(this.ComponentName);
        }

        public virtual void DrawInvalidSignalCallback(RgbSafeHandle openCapture, IntPtr userData, CaptureDelegates.RgbDrawInvalidSignalCallBack callback)
        {
            openCapture.ThrowIfNull("openCapture");
            // The caller must keep this delegate reachable while the native side holds it.
            this.wrapper.SetDrawInvalidSignalFn(openCapture.DangerousGetHandle(), callback, userData).ThrowIfError(this.ComponentName);
        }

        public virtual void ErrorCallback(RgbSafeHandle openCapture, IntPtr userData, CaptureDelegates.RgbErrorCallback callback)
        {
            openCapture.ThrowIfNull("openCapture");
            // The caller must keep this delegate reachable while the native side holds it.
            this.wrapper.SetErrorFn(openCapture.DangerousGetHandle(), callback, userData).ThrowIfError(this.ComponentName);
        }

        public virtual void ModeChangeCallback(RgbSafeHandle openCapture, IntPtr userData, CaptureDelegates.RgbModeChangeCallBack callback)
        {
            openCapture.ThrowIfNull("openCapture");
            // The caller must keep this delegate reachable while the native side holds it.
            this.wrapper.SetModeChangedFn(openCapture.DangerousGetHandle(), callback, userData).ThrowIfError(this.ComponentName);
        }
    }
}
