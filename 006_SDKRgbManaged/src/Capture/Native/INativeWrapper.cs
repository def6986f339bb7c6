/*
 * Sets out the native capture-library operations behind an interface that callers work through.
 * Every method returns an RgbErrorCode and hands results back through out or ref parameters, never
 * through a return value. Load or LoadEx yields a library handle that Free later takes back.
 * OpenInput yields a per-input handle, which most other calls take as their first argument and
 * which CloseInput or CloseInputs releases. Calls keyed by an input number instead of a handle
 * query or configure that input without an opened handle.
 */
using System;
using System.Runtime.InteropServices;
using SDK.Shared.Rgb;

namespace SDK.RgbManaged.Capture.Native
{
    public interface INativeWrapper
    {
        /// <summary>
        /// The handle returned here is the library handle that Free takes, separate from the
        /// per-input handles OpenInput produces.
        /// </summary>
        RgbErrorCode Load(out IntPtr rgbDllHandle);

        /// <summary>
        /// Like Load but also takes a CaptureCard, the same type GetCaptureCard reports through its
        /// out parameter.
        /// </summary>
        RgbErrorCode LoadEx(out IntPtr rgbDllHandle, CaptureCard captureCard);

        RgbErrorCode Free(IntPtr rgbDllHandle);

        RgbErrorCode GetCaptureCard(out CaptureCard captureCard);

        RgbErrorCode GetNumberOfInputs(out uint numberOfInputs);

        /// <summary>
        /// [In, Out] with ref marshals the struct both ways, so fields the caller sets reach native
        /// code and the filled-in struct comes back.
        /// </summary>
        RgbErrorCode GetInputInfo(uint input, [In, Out]ref RgbInputInfo inputInfo);

        /// <summary>
        /// The out handle becomes the first argument of the per-input calls below until it is
        /// passed to CloseInput or CloseInputs.
        /// </summary>
        RgbErrorCode OpenInput(uint input, out IntPtr rgbHandle);

        RgbErrorCode CloseInput(IntPtr rgbHandle);

        /// <summary>
        /// Takes a pointer to an array of input handles plus the number of entries in it, not a
        /// managed array, so the handles must first be laid out in contiguous unmanaged memory.
        /// </summary>
        RgbErrorCode CloseInputs(IntPtr rgbHandleArray, uint inputs);

        RgbErrorCode DetectInput(IntPtr rgbHandle);

        RgbErrorCode SetInput(IntPtr rgbHandle, uint input);

        RgbErrorCode GetInput(IntPtr rgbHandle, out uint input);

        RgbErrorCode SetWindow(IntPtr rgbHandle, IntPtr windowHandle);

        RgbErrorCode GetWindow(IntPtr rgbHandle, out IntPtr windowHandle);

        RgbErrorCode ResetCapture(IntPtr rgbHandle);

        /// <summary>
        /// Adjustable properties follow one five-call pattern of Minimum, Maximum, Default, current
        /// Get and Set. Read the minimum and maximum first to learn the range a Set value should
        /// fall in.
        /// </summary>
        RgbErrorCode GetHorPositionMinimum(IntPtr rgbHandle, out int value);

        RgbErrorCode GetHorPositionMaximum(IntPtr rgbHandle, out int value);

        RgbErrorCode GetHorPositionDefault(IntPtr rgbHandle, out int value);

        RgbErrorCode GetHorPosition(IntPtr rgbHandle, out int value);

        RgbErrorCode SetHorPosition(IntPtr rgbHandle, int value);

        RgbErrorCode GetHorScaleMinimum(IntPtr rgbHandle, out uint value);

        RgbErrorCode GetHorScaleMaximum(IntPtr rgbHandle, out uint value);

        RgbErrorCode GetHorScaleDefault(IntPtr rgbHandle, out uint value);

        RgbErrorCode GetHorScale(IntPtr rgbHandle, out uint value);

        RgbErrorCode SetHorScale(IntPtr rgbHandle, uint value);

        RgbErrorCode GetCaptureWidthMinimum(IntPtr rgbHandle, out uint value);

        RgbErrorCode GetCaptureWidthMaximum(IntPtr rgbHandle, out uint value);

        RgbErrorCode GetCaptureWidthDefault(IntPtr rgbHandle, out uint value);

        RgbErrorCode GetCaptureWidth(IntPtr rgbHandle, out uint value);

        /// <summary>
        /// Takes the same argument as SetCaptureWidth but has no out value, so the returned
        /// RgbErrorCode is the whole answer.
        /// </summary>
        RgbErrorCode TestCaptureWidth(IntPtr rgbHandle, uint value);

        RgbErrorCode SetCaptureWidth(IntPtr rgbHandle, uint value);

        /// <summary>
        /// Positions use signed int while scale, width and height use uint, so a position can be
        /// negative and those sizes cannot.
        /// </summary>
        RgbErrorCode GetVerPositionMinimum(IntPtr rgbHandle, out int value);

        RgbErrorCode GetVerPositionMaximum(IntPtr rgbHandle, out int value);

        RgbErrorCode GetVerPositionDefault(IntPtr rgbHandle, out int value);

        RgbErrorCode GetVerPosition(IntPtr rgbHandle, out int value);

        RgbErrorCode SetVerPosition(IntPtr rgbHandle, int value);

        RgbErrorCode GetCaptureHeightMinimum(IntPtr rgbHandle, out uint value);

        RgbErrorCode GetCaptureHeightMaximum(IntPtr rgbHandle, out uint value);

        RgbErrorCode GetCaptureHeightDefault(IntPtr rgbHandle, out uint value);

        RgbErrorCode GetCaptureHeight(IntPtr rgbHandle, out uint value);

        RgbErrorCode SetCaptureHeight(IntPtr rgbHandle, uint value);

        RgbErrorCode GetBrightnessMinimum(IntPtr rgbHandle, out int value);

        RgbErrorCode GetBrightnessMaximum(IntPtr rgbHandle, out int value);

        RgbErrorCode GetBrightnessDefault(IntPtr rgbHandle, out int value);

        RgbErrorCode GetBrightness(IntPtr rgbHandle, out int value);

        RgbErrorCode SetBrightness(IntPtr rgbHandle, int value);

        RgbErrorCode GetContrastMinimum(IntPtr rgbHandle, out int value);

        RgbErrorCode GetContrastMaximum(IntPtr rgbHandle, out int value);

        RgbErrorCode GetContrastDefault(IntPtr rgbHandle, out int value);

        RgbErrorCode GetContrast(IntPtr rgbHandle, out int value);

        RgbErrorCode SetContrast(IntPtr rgbHandle, int value);

        RgbErrorCode GetBlackLevelMinimum(IntPtr rgbHandle, out int value);

        RgbErrorCode GetBlackLevelMaximum(IntPtr rgbHandle, out int value);

        RgbErrorCode GetBlackLevelDefault(IntPtr rgbHandle, out int value);

        RgbErrorCode GetBlackLevel(IntPtr rgbHandle, out int value);

        RgbErrorCode SetBlackLevel(IntPtr rgbHandle, int value);

        RgbErrorCode GetPhaseMinimum(IntPtr rgbHandle, out int value);

        RgbErrorCode GetPhaseMaximum(IntPtr rgbHandle, out int value);

        RgbErrorCode GetPhaseDefault(IntPtr rgbHandle, out int value);

        RgbErrorCode GetPhase(IntPtr rgbHandle, out int value);

        RgbErrorCode SetPhase(IntPtr rgbHandle, int value);

        RgbErrorCode GetFrameDroppingMinimum(IntPtr rgbHandle, out uint value);

        RgbErrorCode GetFrameDroppingMaximum(IntPtr rgbHandle, out uint value);

        RgbErrorCode GetFrameDroppingDefault(IntPtr rgbHandle, out uint value);

        RgbErrorCode GetFrameDropping(IntPtr rgbHandle, out uint value);

        RgbErrorCode SetFrameDropping(IntPtr rgbHandle, uint value);

        RgbErrorCode GetFrameRate(IntPtr rgbHandle, out uint value);

        /// <summary>
        /// Cropping on or off is read back as a uint but written as an int, so callers convert
        /// between the two types.
        /// </summary>
        RgbErrorCode IsCroppingEnabled(IntPtr rgbHandle, out uint enabled);

        RgbErrorCode EnableCropping(IntPtr rgbHandle, int enable);

        /// <summary>
        /// Cropping values always come in the order top, left, width, height. Since all four are
        /// int, swapping top and left still compiles.
        /// </summary>
        RgbErrorCode GetCroppingMinimum(IntPtr rgbHandle, out int top, out int left, out int width, out int height);

        RgbErrorCode GetCroppingMaximum(IntPtr rgbHandle, out int top, out int left, out int width, out int height);

        RgbErrorCode GetCroppingDefault(IntPtr rgbHandle, out int top, out int left, out int width, out int height);

        RgbErrorCode GetCropping(IntPtr rgbHandle, out int top, out int left, out int width, out int height);

        RgbErrorCode TestCropping(IntPtr rgbHandle, int top, int left, int width, int height);

        RgbErrorCode GetCroppingOverscan(IntPtr rgbHandle, out int top, out int left, out int width, out int height);

        RgbErrorCode SetCropping(IntPtr rgbHandle, int top, int left, int width, int height);

        RgbErrorCode PauseCapture(IntPtr rgbHandle);

        RgbErrorCode ResumeCapture(IntPtr rgbHandle);

        RgbErrorCode GetCaptureState(IntPtr rgbHandle, out CaptureState captureState);

        /// <summary>
        /// showMessages is an int flag and delay a uint, and SetMessageDelay takes the same pair in
        /// the same order.
        /// </summary>
        RgbErrorCode GetMessageDelay(IntPtr rgbHandle, out int showMessages, out uint delay);

        RgbErrorCode SetMessageDelay(IntPtr rgbHandle, int showMessages, uint delay);

        RgbErrorCode GetPixelFormat(IntPtr rgbHandle, out RgbPixelFormat value);

        RgbErrorCode SetPixelFormat(IntPtr rgbHandle, RgbPixelFormat value);

        RgbErrorCode SaveCurrentFrameW(IntPtr rgbHandle, string fileName);

        /// <summary>
        /// Takes no handle, unlike GetDMADirect and SetDMADirect, so its answer is not tied to one
        /// opened input.
        /// </summary>
        RgbErrorCode IsDirectDMASupported(out int isSupported);

        RgbErrorCode GetDMADirect(IntPtr rgbHandle, out int dmaDirect);

        RgbErrorCode SetDMADirect(IntPtr rgbHandle, int dmaDirect);

        RgbErrorCode GetDownScaling(IntPtr rgbHandle, out int fastScaling);

        RgbErrorCode SetDownScaling(IntPtr rgbHandle, int fastScaling);

        /// <summary>
        /// Each Set...Fn call gives native code a delegate plus an opaque userData pointer. Managed
        /// code must keep the delegate object referenced for as long as native code may call it, or
        /// the garbage collector can reclaim the thunk the native side holds.
        /// </summary>
        RgbErrorCode SetFrameCapturedFn(IntPtr rgbHandle, CaptureDelegates.RgbFrameCaptureCallBack frameCapturedFn, IntPtr userData);

        /// <summary>
        /// The Ex variant differs only in taking the RgbFrameCaptureCallBackEx delegate type.
        /// </summary>
        RgbErrorCode SetFrameCapturedFnEx(IntPtr rgbHandle, CaptureDelegates.RgbFrameCaptureCallBackEx frameCapturedFn, IntPtr userData);

        RgbErrorCode DrawFrame(IntPtr rgbHandle);

        /// <summary>
        /// The bitmap header and pixel data arrive as raw pointers, the same pair RgbFrameData
        /// carries in BitmapInfoHeader and BitmapBits.
        /// </summary>
        RgbErrorCode SaveBitmapW(IntPtr rgbHandle, IntPtr bitmapInfo, IntPtr bitmapBits, string filename);

        RgbErrorCode SetModeChangedFn(IntPtr rgbHandle, CaptureDelegates.RgbModeChangeCallBack modeChangedFn, IntPtr userData);

        RgbErrorCode SetNoSignalFn(IntPtr rgbHandle, CaptureDelegates.RgbNoSignalCallBack noSignalFn, IntPtr userData);

        /// <summary>
        /// NoSignal and InvalidSignal register no callback. They take the handle, and InvalidSignal
        /// also takes horizontal and vertical clock values.
        /// </summary>
        RgbErrorCode NoSignal(IntPtr rgbHandle);

        RgbErrorCode SetDrawNoSignalFn(IntPtr rgbHandle, CaptureDelegates.RgbDrawNoSignalCallBack drawFn, IntPtr userData);

        RgbErrorCode SetInvalidSignalFn(IntPtr rgbHandle, CaptureDelegates.RgbInvalidSignalCallBack invalidSignalFn, IntPtr userData);

        RgbErrorCode InvalidSignal(IntPtr rgbHandle, uint horClock, uint verClock);

        RgbErrorCode SetDrawInvalidSignalFn(IntPtr rgbHandle, CaptureDelegates.RgbDrawInvalidSignalCallBack drawFn, IntPtr userData);

        RgbErrorCode SetErrorFn(IntPtr rgbHandle, CaptureDelegates.RgbErrorCallback errorFn, IntPtr userData);

        RgbErrorCode SetValueChangedFn(IntPtr rgbHandle, CaptureDelegates.RgbValueChangedCallBack valueChangedFn, IntPtr userData);

        RgbErrorCode StartCapture(IntPtr rgbHandle);

        RgbErrorCode StopCapture(IntPtr rgbHandle);

        /// <summary>
        /// Colour balance always travels as six ints, ordered red, green, blue brightness then red,
        /// green, blue contrast, in all five of these calls.
        /// </summary>
        RgbErrorCode GetColourBalanceMinimum(IntPtr rgbHandle, out int brightnessRed, out int brightnessGreen,
            out int brightnessBlue, out int contrastRed,
            out int contrastGreen, out int contrastBlue);

        RgbErrorCode GetColourBalanceMaximum(IntPtr rgbHandle, out int brightnessRed, out int brightnessGreen,
            out int brightnessBlue, out int contrastRed,
            out int contrastGreen, out int contrastBlue);

        RgbErrorCode GetColourBalanceDefault(IntPtr rgbHandle, out int brightnessRed, out int brightnessGreen,
            out int brightnessBlue, out int contrastRed,
            out int contrastGreen, out int contrastBlue);

        RgbErrorCode GetColourBalance(IntPtr rgbHandle, out int brightnessRed, out int brightnessGreen,
            out int brightnessBlue, out int contrastRed,
            out int contrastGreen, out int contrastBlue);

        RgbErrorCode SetColourBalance(IntPtr rgbHandle, int brightnessRed, int brightnessGreen,
            int brightnessBlue, int contrastRed,
            int contrastGreen, int contrastBlue);

        /// <summary>
        /// The parameter is ref, not out, so the caller must pass an initialised RgbNativeModeInfo,
        /// whose contents go to native code and come back.
        /// </summary>
        RgbErrorCode GetModeInfo(IntPtr rgbHandle, ref RgbNativeModeInfo nativeModeInfo);

        RgbErrorCode SetOutputSize(IntPtr rgbHandle, uint width, uint height);

        RgbErrorCode GetOutputSize(IntPtr rgbHandle, out uint width, out uint height);

        /// <summary>
        /// enable is an int used as a flag. ChainOutputBuffer supplies each buffer as a bitmap-info
        /// pointer and a bits pointer.
        /// </summary>
        RgbErrorCode UseOutputBuffers(IntPtr rgbHandle, int enable);

        RgbErrorCode ChainOutputBuffer(IntPtr rgbHandle, IntPtr bitInfo, IntPtr bitmapBits);

        RgbErrorCode SetDeinterlace(IntPtr rgbHandle, Interlacing value);

        RgbErrorCode GetDeinterlace(IntPtr rgbHandle, out Interlacing value);

        RgbErrorCode IsYUVSupported(out int supported);

        RgbErrorCode IsDeinterlaceSupported(out int supported);

        RgbErrorCode GetVideoStandard(IntPtr rgbHandle, out VideoStandard value);

        RgbErrorCode TestVideoStandard(IntPtr rgbHandle, VideoStandard value);

        RgbErrorCode SetVideoStandard(IntPtr rgbHandle, VideoStandard value);

        RgbErrorCode GetSaturationMinimum(IntPtr rgbHandle, out int value);

        RgbErrorCode GetSaturationMaximum(IntPtr rgbHandle, out int value);

        RgbErrorCode GetSaturationDefault(IntPtr rgbHandle, out int value);

        RgbErrorCode GetSaturation(IntPtr rgbHandle, out int value);

        RgbErrorCode SetSaturation(IntPtr rgbHandle, int value);

        RgbErrorCode GetHueMinimum(IntPtr rgbHandle, out int value);

        RgbErrorCode GetHueMaximum(IntPtr rgbHandle, out int value);

        RgbErrorCode GetHueDefault(IntPtr rgbHandle, out int value);

        RgbErrorCode GetHue(IntPtr rgbHandle, out int value);

        RgbErrorCode SetHue(IntPtr rgbHandle, int value);

        /// <summary>
        /// Identifies the input by a signed int, unlike the uint input numbers elsewhere, and
        /// returns the signal type, capture size and refresh rate together.
        /// </summary>
        RgbErrorCode GetInputSignalType(int input, out SignalType signalType, out uint captureWidth, out uint captureHeight, out uint refreshRate);

        /// <summary>
        /// The InputIs...Supported calls take an input number rather than an opened handle and
        /// report through an int out parameter.
        /// </summary>
        RgbErrorCode InputIsVGASupported(uint input, out int value);

        RgbErrorCode InputIsDVISupported(uint input, out int value);

        RgbErrorCode InputIsComponentSupported(uint input, out int value);

        RgbErrorCode InputIsCompositeSupported(uint input, out int value);

        RgbErrorCode InputIsSVideoSupported(uint input, out int value);

        RgbErrorCode InputIsSDISupported(uint input, out int isSupported);

        RgbErrorCode InputIsDualLinkDVISupported(uint input, out int isSupported);

        RgbErrorCode InputIsDisplayPortSupported(uint input, out int isSupported);

        RgbErrorCode InputGetMaximumPixelClock(uint input, out uint maximumPixelClock);

        /// <summary>
        /// The text and background settings for the no-signal and invalid-signal displays take no
        /// handle, so they are not tied to one opened input.
        /// </summary>
        RgbErrorCode SetNoSignalTextW(string text);

        RgbErrorCode SetInvalidSignalTextW(string text);

        RgbErrorCode SetNoSignalBackground(uint cBackground);

        RgbErrorCode GetRotation(IntPtr rgbHandle, out RotationAngle rotationAngle);

        RgbErrorCode SetRotation(IntPtr rgbHandle, RotationAngle rotationAngle);

        RgbErrorCode IsRotationSupported(IntPtr rgbHandle, out int value);

        RgbErrorCode SetInvalidSignalBackground(uint cBackground);

        /// <summary>
        /// MarshalAs(UnmanagedType.Bool) sends isPrivate as a 4-byte Win32 BOOL, nonzero for true.
        /// </summary>
        RgbErrorCode AddModeToModeStore(IntPtr rgbHandle, [MarshalAs(UnmanagedType.Bool)]bool isPrivate);

        RgbErrorCode DeleteModeFromModeStore(IntPtr rgbHandle, [MarshalAs(UnmanagedType.Bool)]bool isPrivate);

        RgbErrorCode SetLinkRate(IntPtr rgbHandle, LinkRate value);

        /// <summary>
        /// ref rather than out, so value must be assigned before the call even though this method
        /// reads a setting.
        /// </summary>
        RgbErrorCode GetLinkRate(IntPtr rgbHandle, ref LinkRate value);

        RgbErrorCode InputIsLinkRateSupported(uint input, out int supported);

        /// <summary>
        /// isSupported is ref, so give it a value first. The EDID calls that follow are keyed by
        /// input number, not handle.
        /// </summary>
        RgbErrorCode IsEDIDSupported(ref int isSupported);

        /// <summary>
        /// pnChars is ref, so its value goes in and may be replaced on return. edid is a raw
        /// pointer to memory the caller supplies, and SetEDID takes its count by value.
        /// </summary>
        RgbErrorCode GetEDID(uint input, IntPtr edid, ref uint pnChars);

        RgbErrorCode SetEDID(uint input, IntPtr edid, uint nChars);

        RgbErrorCode IsEDIDEnabled(uint input, ref uint pbEnabled);

        RgbErrorCode ResetEDID(uint input);

        /// <summary>
        /// Signal detection is set and read per input number, and the getter uses ref, so
        /// initialise method before calling it.
        /// </summary>
        RgbErrorCode SetSignalDetectionMethod(uint input, SignalDetect method);

        RgbErrorCode GetSignalDetectionMethod(uint input, ref SignalDetect method);

        RgbErrorCode IsSignalDetectionMethodSupported(uint input, ref int isSupported);

        RgbErrorCode SetColourDomain(IntPtr rgbHandle, ColourSpace value);

        RgbErrorCode GetColourDomain(IntPtr rgbHandle, ref ColourSpace value);

        RgbErrorCode InputIsMediaSampleTypeSupported(uint input, DgcMediaSampleType majorType, DgcMediaSampleSubtype subType, out int isSupported);

        RgbErrorCode GetCaptureRate(IntPtr rgbHandle, out uint rate);

        /// <summary>
        /// Equalisation follows the same Minimum, Maximum, Default, Get, Set pattern with uint
        /// values, and InputIsEqualisationSupported asks by input number.
        /// </summary>
        RgbErrorCode GetEqualisationMinimum(IntPtr rgbHandle, out uint value);

        RgbErrorCode GetEqualisationMaximum(IntPtr rgbHandle, out uint value);

        RgbErrorCode GetEqualisationDefault(IntPtr rgbHandle, out uint value);

        RgbErrorCode GetEqualisation(IntPtr rgbHandle, out uint value);

        RgbErrorCode SetEqualisation(IntPtr rgbHandle, uint value);

        RgbErrorCode InputIsEqualisationSupported(uint input, out int value);
    }
}
