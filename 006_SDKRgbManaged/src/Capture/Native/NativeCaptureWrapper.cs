/*
 * Declares the managed side of the capture library. Each static extern method here is a P/Invoke
 * binding that forwards its arguments unchanged to the export named in its EntryPoint, inside the
 * shared library named by DllLocation. Every binding returns an RgbErrorCode rather than throwing,
 * so a failure in native code reaches managed callers only as that value. Some calls work on the
 * whole library or on an input index. Most processing calls instead take, as their first argument,
 * the IntPtr that RGBOpenInput writes out. No state is kept in managed code; all of it lives
 * behind the native handles.
 */
using System;
using System.Runtime.InteropServices;
using SDK.Shared.Rgb;

namespace SDK.RgbManaged.Capture.Native
{
    /// <summary>
    /// Has no fields and no instance members, so creating an instance gives nothing useful. All
    /// bindings are internal static, which means only code in this assembly can reach them, even
    /// though the class itself is public.
    /// </summary>
    public class NativeCaptureWrapper
    {
        /// <summary>
        /// Bare file name, so the runtime finds the library through the normal native search path
        /// the first time any binding runs. If the library can't be found, that first call throws
        /// DllNotFoundException. If an export named below is missing from it, the call that needs
        /// that export throws EntryPointNotFoundException. Changing this constant retargets every
        /// binding at once.
        /// </summary>
        private const String DllLocation = "rgbeasy.dll";

        #region Library

        // Wrapper Library

        [DllImport(DllLocation, EntryPoint = "RGBLoad", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBLoad(out IntPtr rgbDllHandle);

        /// <summary>
        /// Writes the same kind of library handle as RGBLoad, but also passes a CaptureCard enum
        /// value by value as its underlying integer.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBLoadEx", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBLoadEx(out IntPtr rgbDllHandle, CaptureCard captureCard);

        /// <summary>
        /// The handle is passed by value, so the caller's IntPtr variable still holds the old value
        /// after this returns. Clearing it is up to the caller.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBFree", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBFree(IntPtr rgbDllHandle);

        // Initialisation Library

        [DllImport(DllLocation, EntryPoint = "RGBGetCaptureCard", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetCaptureCard(out CaptureCard captureCard);


        /// <summary>
        /// The count comes back through the out parameter. C# treats it as assigned whatever
        /// happens, but it only carries a real count when the returned code signals success.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetNumberOfInputs", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetNumberOfInputs(out uint numberOfInputs);

        /// <summary>
        /// [In, Out] on a ref struct marshals it both ways. Fields the caller sets before the call
        /// reach native code, and whatever native code writes is copied back into the caller's
        /// struct. RgbInputInfo's layout must match what the export expects, field for field.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetInputInfo", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetInputInfo(uint input, [In, Out] ref RgbInputInfo inputInfo);

        #endregion //Library

        #region Initialisation

        /// <summary>
        /// Takes an input index and writes back the IntPtr handle. The rgbHandle parameters of the
        /// processing calls below are named after this value.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBOpenInput", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBOpenInput(uint input, out IntPtr rgbHandle);

        /// <summary>
        /// Takes the handle by value; as with RGBFree, the caller's copy is left unchanged.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBCloseInput", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBCloseInput(IntPtr rgbHandle);

        /// <summary>
        /// Receives a raw pointer to an array of handles plus its length, and the marshaller builds
        /// nothing for it. The caller must place the handles in unmanaged or pinned memory covering
        /// inputs entries. For example, two handles on a 64-bit process need 2 × IntPtr.Size = 16
        /// bytes.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBCloseInputs", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBCloseInputs(IntPtr rgbHandleArray, uint inputs);

        /// <summary>
        /// Takes only the handle and returns only a code; nothing is written back to managed
        /// memory.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBDetectInput", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBDetectInput(IntPtr rgbHandle);

        /// <summary>
        /// Unlike RGBOpenInput, this takes an existing handle together with an input index, and it
        /// produces no new handle.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBSetInput", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetInput(IntPtr rgbHandle, uint input);

        /// <summary>
        /// Reads the index currently bound to a handle; its value is meaningful only when the
        /// returned code signals success.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetInput", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetInput(IntPtr rgbHandle, out uint input);

        /// <summary>
        /// The window handle crosses the boundary as an opaque IntPtr; the marshaller does not
        /// check it.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBSetWindow", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetWindow(IntPtr rgbHandle, IntPtr windowHandle);

        /// <summary>
        /// Writes back whatever window handle native code currently holds for this capture handle.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetWindow", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetWindow(IntPtr rgbHandle, out IntPtr windowHandle);

        /// <summary>
        /// Takes only the handle and returns only a code.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBResetCapture", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBResetCapture(IntPtr rgbHandle);

        #endregion //Initialisation

        #region Processing

        /// <summary>
        /// Each adjustable setting from here on follows the same five-call pattern: Minimum,
        /// Maximum and Default read limits, Get reads the current value, and Set writes one.
        /// Horizontal position uses signed int, so negative positions can be expressed directly.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetHorPositionMinimum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetHorPositionMinimum(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBGetHorPositionMaximum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetHorPositionMaximum(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBGetHorPositionDefault", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetHorPositionDefault(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBGetHorPosition", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetHorPosition(IntPtr rgbHandle, out int value);

        /// <summary>
        /// The value is sent as a signed 32-bit integer, so range checking against the Minimum and
        /// Maximum calls is left to the caller or to native code.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBSetHorPosition", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetHorPosition(IntPtr rgbHandle, int value);

        /// <summary>
        /// Horizontal scale uses uint throughout its five calls. A negative managed value can only
        /// reach it by an explicit cast, which wraps: unchecked((uint)-1) becomes 4294967295.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetHorScaleMinimum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetHorScaleMinimum(IntPtr rgbHandle, out uint value);

        [DllImport(DllLocation, EntryPoint = "RGBGetHorScaleMaximum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetHorScaleMaximum(IntPtr rgbHandle, out uint value);

        [DllImport(DllLocation, EntryPoint = "RGBGetHorScaleDefault", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetHorScaleDefault(IntPtr rgbHandle, out uint value);

        [DllImport(DllLocation, EntryPoint = "RGBGetHorScale", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetHorScale(IntPtr rgbHandle, out uint value);

        [DllImport(DllLocation, EntryPoint = "RGBSetHorScale", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetHorScale(IntPtr rgbHandle, uint value);

        /// <summary>
        /// Capture width is unsigned like scale, and adds a Test call to the usual pattern.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetCaptureWidthMinimum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetCaptureWidthMinimum(IntPtr rgbHandle, out uint value);

        [DllImport(DllLocation, EntryPoint = "RGBGetCaptureWidthMaximum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetCaptureWidthMaximum(IntPtr rgbHandle, out uint value);

        [DllImport(DllLocation, EntryPoint = "RGBGetCaptureWidthDefault", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetCaptureWidthDefault(IntPtr rgbHandle, out uint value);

        [DllImport(DllLocation, EntryPoint = "RGBGetCaptureWidth", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetCaptureWidth(IntPtr rgbHandle, out uint value);

        /// <summary>
        /// Takes a candidate width with the same shape as RGBSetCaptureWidth, but writes nothing
        /// back. Its only output is the returned code.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBTestCaptureWidth", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBTestCaptureWidth(IntPtr rgbHandle, uint value);

        [DllImport(DllLocation, EntryPoint = "RGBSetCaptureWidth", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetCaptureWidth(IntPtr rgbHandle, uint value);

        /// <summary>
        /// Vertical position mirrors horizontal position, including the signed int type, so both
        /// axes accept negative offsets.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetVerPositionMinimum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetVerPositionMinimum(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBGetVerPositionMaximum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetVerPositionMaximum(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBGetVerPositionDefault", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetVerPositionDefault(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBGetVerPosition", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetVerPosition(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBSetVerPosition", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetVerPosition(IntPtr rgbHandle, int value);

        /// <summary>
        /// Capture height is unsigned, like capture width.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetCaptureHeightMinimum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetCaptureHeightMinimum(IntPtr rgbHandle, out uint value);

        [DllImport(DllLocation, EntryPoint = "RGBGetCaptureHeightMaximum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetCaptureHeightMaximum(IntPtr rgbHandle, out uint value);

        [DllImport(DllLocation, EntryPoint = "RGBGetCaptureHeightDefault", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetCaptureHeightDefault(IntPtr rgbHandle, out uint value);

        [DllImport(DllLocation, EntryPoint = "RGBGetCaptureHeight", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetCaptureHeight(IntPtr rgbHandle, out uint value);

        [DllImport(DllLocation, EntryPoint = "RGBSetCaptureHeight", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetCaptureHeight(IntPtr rgbHandle, uint value);

        /// <summary>
        /// Brightness, contrast, black level and phase all use signed int in their five-call
        /// groups.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetBrightnessMinimum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetBrightnessMinimum(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBGetBrightnessMaximum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetBrightnessMaximum(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBGetBrightnessDefault", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetBrightnessDefault(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBGetBrightness", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetBrightness(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBSetBrightness", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetBrightness(IntPtr rgbHandle, int value);

        /// <summary>
        /// Contrast uses the same signed five-call pattern as brightness.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetContrastMinimum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetContrastMinimum(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBGetContrastMaximum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetContrastMaximum(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBGetContrastDefault", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetContrastDefault(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBGetContrast", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetContrast(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBSetContrast", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetContrast(IntPtr rgbHandle, int value);

        /// <summary>
        /// Black level uses the same signed five-call pattern as brightness.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetBlackLevelMinimum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetBlackLevelMinimum(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBGetBlackLevelMaximum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetBlackLevelMaximum(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBGetBlackLevelDefault", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetBlackLevelDefault(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBGetBlackLevel", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetBlackLevel(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBSetBlackLevel", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetBlackLevel(IntPtr rgbHandle, int value);

        /// <summary>
        /// Phase uses the same signed five-call pattern.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetPhaseMinimum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetPhaseMinimum(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBGetPhaseMaximum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetPhaseMaximum(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBGetPhaseDefault", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetPhaseDefault(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBGetPhase", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetPhase(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBSetPhase", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetPhase(IntPtr rgbHandle, int value);

        /// <summary>
        /// Frame dropping is unsigned across its five calls.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetFrameDroppingMinimum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetFrameDroppingMinimum(IntPtr rgbHandle, out uint value);

        [DllImport(DllLocation, EntryPoint = "RGBGetFrameDroppingMaximum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetFrameDroppingMaximum(IntPtr rgbHandle, out uint value);

        [DllImport(DllLocation, EntryPoint = "RGBGetFrameDroppingDefault", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetFrameDroppingDefault(IntPtr rgbHandle, out uint value);

        [DllImport(DllLocation, EntryPoint = "RGBGetFrameDropping", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetFrameDropping(IntPtr rgbHandle, out uint value);

        [DllImport(DllLocation, EntryPoint = "RGBSetFrameDropping", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetFrameDropping(IntPtr rgbHandle, uint value);

        /// <summary>
        /// Only a getter is bound for frame rate; its value is written to an out uint.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetFrameRate", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetFrameRate(IntPtr rgbHandle, out uint value);

        /// <summary>
        /// The flag comes back as a uint and goes in as an int. Both are 32-bit, so a value such as
        /// 0 or 1 crosses in either direction without change.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBIsCroppingEnabled", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBIsCroppingEnabled(IntPtr rgbHandle, out uint enabled);

        /// <summary>
        /// A plain 32-bit integer rather than a marshalled bool, so callers convert their own bool
        /// before calling.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBEnableCropping", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBEnableCropping(IntPtr rgbHandle, int enable);

        /// <summary>
        /// The rectangle calls all use the positional order top, left, width, height. Swapping the
        /// first two arguments compiles fine but silently transposes the offsets. Minimum, Maximum
        /// and Default each fill all four out values in one call.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetCroppingMinimum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetCroppingMinimum(IntPtr rgbHandle, out int top, out int left,
            out int width, out int height);

        [DllImport(DllLocation, EntryPoint = "RGBGetCroppingMaximum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetCroppingMaximum(IntPtr rgbHandle, out int top, out int left,
            out int width, out int height);

        [DllImport(DllLocation, EntryPoint = "RGBGetCroppingDefault", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetCroppingDefault(IntPtr rgbHandle, out int top, out int left,
            out int width, out int height);

        /// <summary>
        /// Reads the current rectangle in the same four-value order.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetCropping", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetCropping(IntPtr rgbHandle, out int top, out int left,
            out int width, out int height);

        /// <summary>
        /// Takes a candidate rectangle in the same order as RGBSetCropping and writes nothing back;
        /// only the code reports the outcome.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBTestCropping", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBTestCropping(IntPtr rgbHandle, int top, int left, int width,
            int height);

        /// <summary>
        /// Writes back a fourth rectangle in the same top, left, width, height order as the other
        /// cropping getters.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetCroppingOverscan", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetCroppingOverscan(IntPtr rgbHandle, out int top,
            out int left, out int width, out int height);

        /// <summary>
        /// Arguments are read by position. For example, RGBSetCropping(h, 10, 20, 640, 480) sends
        /// top 10, left 20, width 640 and height 480.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBSetCropping", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetCropping(IntPtr rgbHandle, int top, int left, int width,
            int height);

        /// <summary>
        /// Pause and resume each take only the handle and return only a code.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBPauseCapture", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBPauseCapture(IntPtr rgbHandle);

        [DllImport(DllLocation, EntryPoint = "RGBResumeCapture", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBResumeCapture(IntPtr rgbHandle);

        /// <summary>
        /// The CaptureState enum is written back through its underlying integer, so its managed
        /// definition must match native values.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetCaptureState", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetCaptureState(IntPtr rgbHandle, out CaptureState captureState);

        /// <summary>
        /// Returns two values at once: an int flag and an unsigned delay.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetMessageDelay", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetMessageDelay(IntPtr rgbHandle, out int showMessages,
            out uint delay);

        /// <summary>
        /// Sends the same pair that RGBGetMessageDelay reads, in the same order.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBSetMessageDelay", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetMessageDelay(IntPtr rgbHandle, int showMessages, uint delay);

        /// <summary>
        /// RgbPixelFormat crosses as its underlying integer in both directions, so the enum members
        /// must match native numbering.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetPixelFormat", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetPixelFormat(IntPtr rgbHandle, out RgbPixelFormat value);

        [DllImport(DllLocation, EntryPoint = "RGBSetPixelFormat", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetPixelFormat(IntPtr rgbHandle, RgbPixelFormat value);

        /// <summary>
        /// CharSet.Unicode marshals the file name as a null-terminated UTF-16 string, matching the
        /// W-suffixed export. The string is copied for the call only.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBSaveCurrentFrameW", CharSet = CharSet.Unicode)]
        internal static extern RgbErrorCode RGBSaveCurrentFrameW(IntPtr rgbHandle, String fileName);

        /// <summary>
        /// Needs no handle, so it can be queried without opening an input; the answer comes back as
        /// an int flag.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBIsDirectDMASupported", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBIsDirectDMASupported(out int isSupported);

        /// <summary>
        /// Per-handle counterpart of the global support query, read and written as plain ints.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetDMADirect", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetDMADirect(IntPtr rgbHandle, out int dmaDirect);

        [DllImport(DllLocation, EntryPoint = "RGBSetDMADirect", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetDMADirect(IntPtr rgbHandle, int dmaDirect);

        /// <summary>
        /// The parameter is named fastScaling and is an int in both the getter and the setter.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetDownScaling", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetDownScaling(IntPtr rgbHandle, out int fastScaling);

        [DllImport(DllLocation, EntryPoint = "RGBSetDownScaling", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetDownScaling(IntPtr rgbHandle, int fastScaling);

        /// <summary>
        /// The delegate is marshalled to a native function pointer. That pointer stays valid only
        /// while the managed delegate object is alive. If native code keeps the pointer after this
        /// call, the caller must hold a reference to the delegate so the garbage collector does not
        /// reclaim it. userData is passed through as an opaque pointer.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBSetFrameCapturedFn", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetFrameCapturedFn(IntPtr rgbHandle,
            CaptureDelegates.RgbFrameCaptureCallBack frameCapturedFn, IntPtr userData);

        /// <summary>
        /// Same registration shape as RGBSetFrameCapturedFn, with the Ex delegate type; the same
        /// rule on keeping the delegate alive applies.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBSetFrameCapturedFnEx", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetFrameCapturedFnEx(IntPtr rgbHandle,
            CaptureDelegates.RgbFrameCaptureCallBackEx frameCapturedFn, IntPtr userData);

        /// <summary>
        /// Takes only the handle and returns only a code.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBDrawFrame", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBDrawFrame(IntPtr rgbHandle);

        /// <summary>
        /// The bitmap header and pixel data are raw pointers that the marshaller neither copies nor
        /// pins. They must point at unmanaged or pinned memory for at least the duration of the
        /// call. Only the file name is marshalled, as UTF-16 because of CharSet.Unicode.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBSaveBitmapW", CharSet = CharSet.Unicode)]
        internal static extern RgbErrorCode RGBSaveBitmapW(IntPtr rgbHandle, IntPtr bitmapInfo, IntPtr bitmapBits,
            String filename);

        /// <summary>
        /// Registers a mode-change delegate; the delegate-lifetime rule described at
        /// RGBSetFrameCapturedFn holds for this and every later Set...Fn binding.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBSetModeChangedFn", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetModeChangedFn(IntPtr rgbHandle,
            CaptureDelegates.RgbModeChangeCallBack modeChangedFn, IntPtr userData);

        /// <summary>
        /// Registers the no-signal delegate with its userData pointer.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBSetNoSignalFn", CharSet = CharSet.Auto)]

        internal static extern RgbErrorCode RGBSetNoSignalFn(IntPtr rgbHandle,
            CaptureDelegates.RgbNoSignalCallBack noSignalFn, IntPtr userData);

        /// <summary>
        /// Takes only the handle; the no-signal call itself has no other arguments.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBNoSignal", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBNoSignal(IntPtr rgbHandle);

        /// <summary>
        /// Registers the drawing delegate for the no-signal state.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBSetDrawNoSignalFn", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetDrawNoSignalFn(IntPtr rgbHandle,
            CaptureDelegates.RgbDrawNoSignalCallBack drawFn, IntPtr userData);

        /// <summary>
        /// Registers the invalid-signal delegate with its userData pointer.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBSetInvalidSignalFn", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetInvalidSignalFn(IntPtr rgbHandle,
            CaptureDelegates.RgbInvalidSignalCallBack invalidSignalFn, IntPtr userData);

        /// <summary>
        /// Carries two unsigned clock values, horizontal then vertical, in that positional order.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBInvalidSignal", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBInvalidSignal(IntPtr rgbHandle, uint horClock,
            uint verClock);

        /// <summary>
        /// Registers the drawing delegate for the invalid-signal state.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBSetDrawInvalidSignalFn", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetDrawInvalidSignalFn(IntPtr rgbHandle,
            CaptureDelegates.RgbDrawInvalidSignalCallBack drawFn, IntPtr userData);

        /// <summary>
        /// Registers the error delegate. Note the type name ends in Callback, unlike the other
        /// delegate types, which end in CallBack.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBSetErrorFn", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetErrorFn(IntPtr rgbHandle,
            CaptureDelegates.RgbErrorCallback errorFn, IntPtr userData);

        /// <summary>
        /// Registers the value-changed delegate with its userData pointer.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBSetValueChangedFn", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetValueChangedFn(IntPtr rgbHandle,
            CaptureDelegates.RgbValueChangedCallBack valueChangedFn, IntPtr userData);

        /// <summary>
        /// Start and stop each take only the handle and return only a code.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBStartCapture", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBStartCapture(IntPtr rgbHandle);

        [DllImport(DllLocation, EntryPoint = "RGBStopCapture", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBStopCapture(IntPtr rgbHandle);

        /// <summary>
        /// The colour balance calls pass six values in a fixed order: red, green, blue brightness,
        /// then red, green, blue contrast. Reordering the arguments compiles but sends each value
        /// to the wrong channel.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetColourBalanceMinimum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetColourBalanceMinimum(IntPtr rgbHandle, out int brightnessRed,
            out int brightnessGreen, out int brightnessBlue, out int contrastRed, out int contrastGreen,
            out int contrastBlue);

        [DllImport(DllLocation, EntryPoint = "RGBGetColourBalanceMaximum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetColourBalanceMaximum(IntPtr rgbHandle, out int brightnessRed,
            out int brightnessGreen, out int brightnessBlue, out int contrastRed, out int contrastGreen,
            out int contrastBlue);

        [DllImport(DllLocation, EntryPoint = "RGBGetColourBalanceDefault", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetColourBalanceDefault(IntPtr rgbHandle, out int brightnessRed,
            out int brightnessGreen, out int brightnessBlue, out int contrastRed, out int contrastGreen,
            out int contrastBlue);

        /// <summary>
        /// Reads all six current values in one call, in the same order as the limit getters.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetColourBalance", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetColourBalance(IntPtr rgbHandle, out int brightnessRed,
            out int brightnessGreen, out int brightnessBlue, out int contrastRed, out int contrastGreen,
            out int contrastBlue);

        /// <summary>
        /// Takes the six values by value, in the same order that RGBGetColourBalance writes them.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBSetColourBalance", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetColourBalance(IntPtr rgbHandle, int brightnessRed,
            int brightnessGreen, int brightnessBlue, int contrastRed, int contrastGreen, int contrastBlue);

        /// <summary>
        /// A ref struct with no attributes is marshalled in and out by default, so it behaves like
        /// the [In, Out] struct given to RGBGetInputInfo. RgbNativeModeInfo must be laid out to
        /// match the native structure.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetModeInfo", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetModeInfo(IntPtr rgbHandle, ref RgbNativeModeInfo nativeModeInfo);

        /// <summary>
        /// Width comes before height, both unsigned, in the setter and in the getter.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBSetOutputSize", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetOutputSize(IntPtr rgbHandle, uint width, uint height);

        [DllImport(DllLocation, EntryPoint = "RGBGetOutputSize", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetOutputSize(IntPtr rgbHandle, out uint width, out uint height);

        /// <summary>
        /// Takes an int flag, like the other enable calls here.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBUseOutputBuffers", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBUseOutputBuffers(IntPtr rgbHandle, int enable);

        /// <summary>
        /// Like RGBSaveBitmapW, takes raw bitmap-info and pixel pointers without copying or
        /// pinning. The memory behind them must be unmanaged or pinned by the caller.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBChainOutputBuffer", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBChainOutputBuffer(IntPtr rgbHandle, IntPtr bitInfo,
            IntPtr bitmapBits);

        /// <summary>
        /// The Interlacing enum crosses as its underlying integer in both directions.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBSetDeinterlace", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetDeinterlace(IntPtr rgbHandle, Interlacing value);

        [DllImport(DllLocation, EntryPoint = "RGBGetDeinterlace", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetDeinterlace(IntPtr rgbHandle, out Interlacing value);

        /// <summary>
        /// The YUV and deinterlace support queries need no handle or input index and report through
        /// an int flag.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBIsYUVSupported", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBIsYUVSupported(out int supported);

        [DllImport(DllLocation, EntryPoint = "RGBIsDeinterlaceSupported", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBIsDeinterlaceSupported(out int supported);

        /// <summary>
        /// Video standard has Get, Test and Set calls but no limit calls. Its Test call follows the
        /// same pattern as the capture-width and cropping tests.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetVideoStandard", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetVideoStandard(IntPtr rgbHandle, out VideoStandard value);

        [DllImport(DllLocation, EntryPoint = "RGBTestVideoStandard", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBTestVideoStandard(IntPtr rgbHandle, VideoStandard value);

        [DllImport(DllLocation, EntryPoint = "RGBSetVideoStandard", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetVideoStandard(IntPtr rgbHandle, VideoStandard value);

        /// <summary>
        /// Saturation uses the signed five-call pattern.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetSaturationMinimum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetSaturationMinimum(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBGetSaturationMaximum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetSaturationMaximum(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBGetSaturationDefault", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetSaturationDefault(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBGetSaturation", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetSaturation(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBSetSaturation", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetSaturation(IntPtr rgbHandle, int value);

        /// <summary>
        /// Hue uses the signed five-call pattern, like saturation.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetHueMinimum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetHueMinimum(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBGetHueMaximum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetHueMaximum(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBGetHueDefault", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetHueDefault(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBGetHue", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetHue(IntPtr rgbHandle, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBSetHue", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetHue(IntPtr rgbHandle, int value);

        /// <summary>
        /// Keyed by an input index rather than a handle. It writes four values in order: signal
        /// type, capture width, capture height, refresh rate.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetInputSignalType", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetInputSignalType(int input, out SignalType signalType, out uint captureWidth,
            out uint captureHeight, out uint refreshRate);

        /// <summary>
        /// The input capability queries take an input index instead of a handle, so per the
        /// signature no input needs to be open. Each answers through an out int flag.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBInputIsVGASupported", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBInputIsVGASupported(uint input, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBInputIsDVISupported", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBInputIsDVISupported(uint input, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBInputIsComponentSupported", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBInputIsComponentSupported(uint input, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBInputIsCompositeSupported", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBInputIsCompositeSupported(uint input, out int value);

        [DllImport(DllLocation, EntryPoint = "RGBInputIsSVideoSupported", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBInputIsSVideoSupported(uint input, out int value);

        /// <summary>
        /// Same shape as the other capability queries; only the out parameter name differs.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBInputIsSDISupported", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBInputIsSDISupported(uint input, out int isSupported);

        [DllImport(DllLocation, EntryPoint = "RGBInputIsDualLinkDVISupported", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBInputIsDualLinkDVISupported(uint input, out int isSupported);

        [DllImport(DllLocation, EntryPoint = "RGBInputIsDisplayPortSupported", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBInputIsDisplayPortSupported(uint input, out int isSupported);

        /// <summary>
        /// Reports the maximum pixel clock for the given input as an unsigned value.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBInputGetMaximumPixelClock", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBInputGetMaximumPixelClock(uint input, out uint maximumPixelClock);

        /// <summary>
        /// Library-wide text setter with no handle. CharSet.Unicode sends the string as UTF-16 to
        /// the W export.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBSetNoSignalTextW", CharSet = CharSet.Unicode)]
        internal static extern RgbErrorCode RGBSetNoSignalTextW(String text);

        /// <summary>
        /// Same Unicode marshalling as RGBSetNoSignalTextW.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBSetInvalidSignalTextW", CharSet = CharSet.Unicode)]
        internal static extern RgbErrorCode RGBSetInvalidSignalTextW(String text);

        /// <summary>
        /// The background value is a uint passed straight through with no conversion.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBSetNoSignalBackground", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetNoSignalBackground(uint cBackground);

        /// <summary>
        /// RotationAngle crosses as its underlying integer in both directions.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetRotation", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetRotation(IntPtr rgbHandle, out RotationAngle rotationAngle);

        [DllImport(DllLocation, EntryPoint = "RGBSetRotation", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetRotation(IntPtr rgbHandle, RotationAngle rotationAngle);

        /// <summary>
        /// Unlike most support queries, this one takes a handle rather than an input index.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBIsRotationSupported", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBIsRotationSupported(IntPtr rgbHandle, out int value);

        /// <summary>
        /// Same pass-through uint shape as RGBSetNoSignalBackground.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBSetInvalidSignalBackground", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetInvalidSignalBackground(uint cBackground);

        /// <summary>
        /// UnmanagedType.Bool marshals the flag as a 4-byte Win32 BOOL, so true is sent as 1 and
        /// false as 0.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBAddModeToModeStore", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBAddModeToModeStore(IntPtr rgbHandle,
            [MarshalAs(UnmanagedType.Bool)] bool isPrivate);

        /// <summary>
        /// Same 4-byte BOOL marshalling of isPrivate as RGBAddModeToModeStore.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBDeleteModeFromModeStore", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBDeleteModeFromModeStore(IntPtr rgbHandle,
            [MarshalAs(UnmanagedType.Bool)] bool isPrivate);

        /// <summary>
        /// LinkRate crosses as its underlying integer in both directions.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBSetLinkRate", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetLinkRate(IntPtr rgbHandle, LinkRate value);

        /// <summary>
        /// Uses ref, not out, so C# requires the caller to initialise the variable first. Native
        /// code receives that value and may overwrite it.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetLinkRate", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetLinkRate(IntPtr rgbHandle, ref LinkRate value);

        /// <summary>
        /// Per-input support query that answers through an out int flag.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBInputIsLinkRateSupported", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBInputIsLinkRateSupported(uint input, out int supported);

        /// <summary>
        /// Uses a ref int with no handle or input, so the caller must initialise the flag before
        /// calling.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBIsEDIDSupported", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBIsEDIDSupported(ref int isSupported);

        /// <summary>
        /// The caller supplies the buffer pointer and, through pnChars, a count. Because it is ref,
        /// the count goes in and whatever native code writes comes back. The marshaller does no
        /// copying, so the buffer must be unmanaged or pinned memory at least as large as the count
        /// passed in.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetEDID", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetEDID(uint input, IntPtr edid, ref uint pnChars);

        /// <summary>
        /// Same raw buffer rule as RGBGetEDID, but the count is sent by value and nothing is
        /// written back.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBSetEDID", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetEDID(uint input, IntPtr edid, uint nChars);

        /// <summary>
        /// Uses ref uint, so the caller initialises it before the call.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBIsEDIDEnabled", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBIsEDIDEnabled(uint input, ref uint pbEnabled);

        /// <summary>
        /// Takes only an input index and returns only a code.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBResetEDID", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBResetEDID(uint input);

        /// <summary>
        /// Signal detection is keyed by input index. The SignalDetect enum crosses as its
        /// underlying integer.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBSetSignalDetectionMethod", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetSignalDetectionMethod(uint input, SignalDetect method);

        /// <summary>
        /// Uses ref, so the caller must initialise the SignalDetect variable first.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetSignalDetectionMethod", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetSignalDetectionMethod(uint input, ref SignalDetect method);

        /// <summary>
        /// The support flag is ref int, so it must be initialised before the call.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBIsSignalDetectionMethodSupported", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBIsSignalDetectionMethodSupported(uint input, ref int isSupported);

        /// <summary>
        /// ColourSpace crosses as its underlying integer; the getter below uses ref, so its
        /// variable must be initialised first.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBSetColourDomain", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetColourDomain(IntPtr rgbHandle, ColourSpace value);

        [DllImport(DllLocation, EntryPoint = "RGBGetColourDomain", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetColourDomain(IntPtr rgbHandle, ref ColourSpace value);

        /// <summary>
        /// Per-input query that combines a major and a sub media sample type. Both are passed as
        /// their enum integers, and the answer comes back through an out int flag.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBInputIsMediaSampleTypeSupported", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBInputIsMediaSampleTypeSupported(uint input,
            DgcMediaSampleType majorType, DgcMediaSampleSubtype subType, out int isSupported);

        /// <summary>
        /// Read-only rate value, written to an out uint.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetCaptureRate", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetCaptureRate(IntPtr rgbHandle, out uint rate);

        /// <summary>
        /// Equalisation uses the unsigned five-call pattern, like horizontal scale.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBGetEqualisationMinimum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetEqualisationMinimum(IntPtr rgbHandle, out uint value);

        [DllImport(DllLocation, EntryPoint = "RGBGetEqualisationMaximum", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetEqualisationMaximum(IntPtr rgbHandle, out uint value);

        [DllImport(DllLocation, EntryPoint = "RGBGetEqualisationDefault", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetEqualisationDefault(IntPtr rgbHandle, out uint value);

        [DllImport(DllLocation, EntryPoint = "RGBGetEqualisation", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBGetEqualisation(IntPtr rgbHandle, out uint value);

        [DllImport(DllLocation, EntryPoint = "RGBSetEqualisation", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBSetEqualisation(IntPtr rgbHandle, uint value);

        /// <summary>
        /// Per-input support query for equalisation, answering through an out int flag.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "RGBInputIsEqualisationSupported", CharSet = CharSet.Auto)]
        internal static extern RgbErrorCode RGBInputIsEqualisationSupported(uint input, out int value);

        #endregion // Processing
    }
}
