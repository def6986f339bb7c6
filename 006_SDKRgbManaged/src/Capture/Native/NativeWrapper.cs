/*
 * Exposes the capture library's operations as INativeWrapper instance methods. Each one passes its
 * arguments unchanged, in the same order, to the RGB-prefixed member of the same name inherited
 * from NativeCaptureWrapper, and returns that call's RgbErrorCode as is. No method keeps state,
 * checks an argument or throws on a failing code, so every handle, pointer, count and enum value
 * reaches the base call exactly as given, and every failure shows only in the returned code. Load
 * and LoadEx hand back the handle that Free takes; OpenInput hands back the rgbHandle that the
 * per-input getters, setters, callbacks and start/stop calls take. The wrapper enforces no order
 * among these calls. Code written against INativeWrapper does not depend on this class directly.
 */
using System;
using System.Runtime.InteropServices;
using SDK.Shared.Rgb;

namespace SDK.RgbManaged.Capture.Native
{
    /// <summary>
    /// The class declares no fields and no logic of its own. A change to a base member's parameters
    /// has to be mirrored in the matching method here and in INativeWrapper, because the arguments
    /// are forwarded one to one.
    /// </summary>
    public class NativeWrapper : NativeCaptureWrapper, INativeWrapper
    {
        #region Implementation of INativeWrapper

        #region Basic Controls.

        /// <summary>
        /// The handle comes back through an out parameter with whatever value the base call
        /// assigned. Check the returned code before using the handle or passing it to Free.
        /// </summary>
        public RgbErrorCode Load(out IntPtr rgbDllHandle)
        {
            return RGBLoad(out rgbDllHandle);
        }

        /// <summary>
        /// LoadEx differs from Load only in also forwarding captureCard. Nothing here checks that
        /// value against what GetCaptureCard reports.
        /// </summary>
        public RgbErrorCode LoadEx(out IntPtr rgbDllHandle, CaptureCard captureCard)
        {
            return RGBLoadEx(out rgbDllHandle, captureCard);
        }

        /// <summary>
        /// Free expects the handle from Load or LoadEx, not an rgbHandle from OpenInput. Both are
        /// plain IntPtr, so the compiler cannot catch a mix-up. Freeing the same handle twice is
        /// also passed through unchecked.
        /// </summary>
        public RgbErrorCode Free(IntPtr rgbDllHandle)
        {
            return RGBFree(rgbDllHandle);
        }

        /// <summary>
        /// GetCaptureCard takes no handle at all and reports only through its out value and the
        /// returned code.
        /// </summary>
        public RgbErrorCode GetCaptureCard(out CaptureCard captureCard)
        {
            return RGBGetCaptureCard(out captureCard);
        }

        /// <summary>
        /// The count comes back through numberOfInputs. GetInputInfo, OpenInput, SetInput and the
        /// InputIs queries take an input number as UInt32, and none of them is bounds-checked
        /// against this count here.
        /// </summary>
        public RgbErrorCode GetNumberOfInputs(out UInt32 numberOfInputs)
        {
            return RGBGetNumberOfInputs(out numberOfInputs);
        }

        /// <summary>
        /// inputInfo is passed by ref with In and Out. The caller's struct goes into the base call
        /// and any changes come back in the same variable. As C# requires for ref, the caller must
        /// assign the struct first.
        /// </summary>
        public RgbErrorCode GetInputInfo(UInt32 input, [In, Out]ref RgbInputInfo inputInfo)
        {
            return RGBGetInputInfo(input, ref inputInfo);
        }

        /// <summary>
        /// The wrapper keeps no copy of the returned rgbHandle. Only the caller can later hand it
        /// to CloseInput, or include it in the memory given to CloseInputs.
        /// </summary>
        public RgbErrorCode OpenInput(UInt32 input, out IntPtr rgbHandle)
        {
            return RGBOpenInput(input, out rgbHandle);
        }

        public RgbErrorCode CloseInput(IntPtr rgbHandle)
        {
            return RGBCloseInput(rgbHandle);
        }

        /// <summary>
        /// rgbHandleArray is a raw pointer, and inputs travels beside it as a separate count.
        /// Nothing here checks that the memory holds that many handles, so the caller must keep
        /// both in step and keep the memory valid for the call. For example, three handles in
        /// pinned memory go with inputs = 3.
        /// </summary>
        public RgbErrorCode CloseInputs(IntPtr rgbHandleArray, UInt32 inputs)
        {
            return RGBCloseInputs(rgbHandleArray, inputs);
        }
		
        /// <summary>
        /// DetectInput forwards only the handle; any outcome is visible solely in the returned
        /// code.
        /// </summary>
        public RgbErrorCode DetectInput(IntPtr rgbHandle)
        {
            return RGBDetectInput(rgbHandle);
        }

        /// <summary>
        /// SetInput and GetInput carry an input number for an already opened rgbHandle in opposite
        /// directions. The number is not compared with GetNumberOfInputs here.
        /// </summary>
        public RgbErrorCode SetInput(IntPtr rgbHandle, UInt32 input)
        {
            return RGBSetInput(rgbHandle, input);
        }

        public RgbErrorCode GetInput(IntPtr rgbHandle, out UInt32 input)
        {
            return RGBGetInput(rgbHandle, out input);
        }

        #endregion

        #region Capture Window.

        /// <summary>
        /// windowHandle is forwarded as a plain IntPtr. The wrapper keeps no reference to the
        /// window, and GetWindow returns whatever the base call reports.
        /// </summary>
        public RgbErrorCode SetWindow(IntPtr rgbHandle, IntPtr windowHandle)
        {
            return RGBSetWindow(rgbHandle, windowHandle);
        }

        public RgbErrorCode GetWindow(IntPtr rgbHandle, out IntPtr windowHandle)
        {
            return RGBGetWindow(rgbHandle, out windowHandle);
        }

        /// <summary>
        /// ResetCapture forwards only the handle.
        /// </summary>
        public RgbErrorCode ResetCapture(IntPtr rgbHandle)
        {
            return RGBResetCapture(rgbHandle);
        }

        #endregion

        #region Capture control properties.

        /// <summary>
        /// The capture properties here mostly follow a five-call pattern: Minimum, Maximum,
        /// Default, current value and Set. All five calls of a property share one value type. None
        /// of the Set methods clamps into the Minimum–Maximum range. If a range were -100 to 100,
        /// SetHorPosition(handle, 150) would still reach the base call as 150, and any rejection
        /// would appear only in the returned code.
        /// </summary>
        public RgbErrorCode GetHorPositionMinimum(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetHorPositionMinimum(rgbHandle, out value);
        }

        public RgbErrorCode GetHorPositionMaximum(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetHorPositionMaximum(rgbHandle, out value);
        }

        public RgbErrorCode GetHorPositionDefault(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetHorPositionDefault(rgbHandle, out value);
        }

        public RgbErrorCode GetHorPosition(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetHorPosition(rgbHandle, out value);
        }

        public RgbErrorCode SetHorPosition(IntPtr rgbHandle, Int32 value)
        {
            return RGBSetHorPosition(rgbHandle, value);
        }

        /// <summary>
        /// The scale values are UInt32, so negative numbers cannot be expressed. A caller
        /// converting from a signed source must check first, because an unchecked cast of -1
        /// becomes 4294967295 and is forwarded as that.
        /// </summary>
        public RgbErrorCode GetHorScaleMinimum(IntPtr rgbHandle, out UInt32 value)
        {
            return RGBGetHorScaleMinimum(rgbHandle, out value);
        }

        public RgbErrorCode GetHorScaleMaximum(IntPtr rgbHandle, out UInt32 value)
        {
            return RGBGetHorScaleMaximum(rgbHandle, out value);
        }

        public RgbErrorCode GetHorScaleDefault(IntPtr rgbHandle, out UInt32 value)
        {
            return RGBGetHorScaleDefault(rgbHandle, out value);
        }

        public RgbErrorCode GetHorScale(IntPtr rgbHandle, out UInt32 value)
        {
            return RGBGetHorScale(rgbHandle, out value);
        }

        public RgbErrorCode SetHorScale(IntPtr rgbHandle, UInt32 value)
        {
            return RGBSetHorScale(rgbHandle, value);
        }

        /// <summary>
        /// Width values are unsigned like the scale values, unlike the signed horizontal position
        /// above.
        /// </summary>
        public RgbErrorCode GetCaptureWidthMinimum(IntPtr rgbHandle, out UInt32 value)
        {
            return RGBGetCaptureWidthMinimum(rgbHandle, out value);
        }

        public RgbErrorCode GetCaptureWidthMaximum(IntPtr rgbHandle, out UInt32 value)
        {
            return RGBGetCaptureWidthMaximum(rgbHandle, out value);
        }

        public RgbErrorCode GetCaptureWidthDefault(IntPtr rgbHandle, out UInt32 value)
        {
            return RGBGetCaptureWidthDefault(rgbHandle, out value);
        }

        public RgbErrorCode GetCaptureWidth(IntPtr rgbHandle, out UInt32 value)
        {
            return RGBGetCaptureWidth(rgbHandle, out value);
        }

        /// <summary>
        /// Among the width and height calls, only CaptureWidth has a Test variant. It forwards to
        /// RGBTestCaptureWidth instead of the Set call, and its whole answer is the returned code;
        /// there is no out value.
        /// </summary>
        public RgbErrorCode TestCaptureWidth(IntPtr rgbHandle, UInt32 value)
        {
            return RGBTestCaptureWidth(rgbHandle, value);
        }

        public RgbErrorCode SetCaptureWidth(IntPtr rgbHandle, UInt32 value)
        {
            return RGBSetCaptureWidth(rgbHandle, value);
        }

        /// <summary>
        /// VerPosition uses signed Int32 like HorPosition, while CaptureHeight below is unsigned
        /// like CaptureWidth. The two axes keep the same signed/unsigned split.
        /// </summary>
        public RgbErrorCode GetVerPositionMinimum(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetVerPositionMinimum(rgbHandle, out value);
        }

        public RgbErrorCode GetVerPositionMaximum(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetVerPositionMaximum(rgbHandle, out value);
        }

        public RgbErrorCode GetVerPositionDefault(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetVerPositionDefault(rgbHandle, out value);
        }

        public RgbErrorCode GetVerPosition(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetVerPosition(rgbHandle, out value);
        }

        public RgbErrorCode SetVerPosition(IntPtr rgbHandle, Int32 value)
        {
            return RGBSetVerPosition(rgbHandle, value);
        }

        public RgbErrorCode GetCaptureHeightMinimum(IntPtr rgbHandle, out UInt32 value)
        {
            return RGBGetCaptureHeightMinimum(rgbHandle, out value);
        }

        public RgbErrorCode GetCaptureHeightMaximum(IntPtr rgbHandle, out UInt32 value)
        {
            return RGBGetCaptureHeightMaximum(rgbHandle, out value);
        }

        public RgbErrorCode GetCaptureHeightDefault(IntPtr rgbHandle, out UInt32 value)
        {
            return RGBGetCaptureHeightDefault(rgbHandle, out value);
        }

        public RgbErrorCode GetCaptureHeight(IntPtr rgbHandle, out UInt32 value)
        {
            return RGBGetCaptureHeight(rgbHandle, out value);
        }

        public RgbErrorCode SetCaptureHeight(IntPtr rgbHandle, UInt32 value)
        {
            return RGBSetCaptureHeight(rgbHandle, value);
        }

        /// <summary>
        /// Brightness, contrast, black level and phase all carry signed Int32 values through the
        /// same five-call pattern.
        /// </summary>
        public RgbErrorCode GetBrightnessMinimum(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetBrightnessMinimum(rgbHandle, out value);
        }

        public RgbErrorCode GetBrightnessMaximum(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetBrightnessMaximum(rgbHandle, out value);
        }

        public RgbErrorCode GetBrightnessDefault(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetBrightnessDefault(rgbHandle, out value);
        }

        public RgbErrorCode GetBrightness(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetBrightness(rgbHandle, out value);
        }

        public RgbErrorCode SetBrightness(IntPtr rgbHandle, Int32 value)
        {
            return RGBSetBrightness(rgbHandle, value);
        }

        public RgbErrorCode GetContrastMinimum(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetContrastMinimum(rgbHandle, out value);
        }

        public RgbErrorCode GetContrastMaximum(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetContrastMaximum(rgbHandle, out value);
        }

        public RgbErrorCode GetContrastDefault(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetContrastDefault(rgbHandle, out value);
        }

        public RgbErrorCode GetContrast(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetContrast(rgbHandle, out value);
        }

        public RgbErrorCode SetContrast(IntPtr rgbHandle, Int32 value)
        {
            return RGBSetContrast(rgbHandle, value);
        }

        public RgbErrorCode GetBlackLevelMinimum(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetBlackLevelMinimum(rgbHandle, out value);
        }

        public RgbErrorCode GetBlackLevelMaximum(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetBlackLevelMaximum(rgbHandle, out value);
        }

        public RgbErrorCode GetBlackLevelDefault(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetBlackLevelDefault(rgbHandle, out value);
        }

        public RgbErrorCode GetBlackLevel(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetBlackLevel(rgbHandle, out value);
        }

        public RgbErrorCode SetBlackLevel(IntPtr rgbHandle, Int32 value)
        {
            return RGBSetBlackLevel(rgbHandle, value);
        }

        public RgbErrorCode GetPhaseMinimum(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetPhaseMinimum(rgbHandle, out value);
        }

        public RgbErrorCode GetPhaseMaximum(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetPhaseMaximum(rgbHandle, out value);
        }

        public RgbErrorCode GetPhaseDefault(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetPhaseDefault(rgbHandle, out value);
        }

        public RgbErrorCode GetPhase(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetPhase(rgbHandle, out value);
        }

        public RgbErrorCode SetPhase(IntPtr rgbHandle, Int32 value)
        {
            return RGBSetPhase(rgbHandle, value);
        }

        /// <summary>
        /// Frame dropping uses unsigned UInt32 values, so the same casting care as for the scales
        /// applies.
        /// </summary>
        public RgbErrorCode GetFrameDroppingMinimum(IntPtr rgbHandle, out UInt32 value)
        {
            return RGBGetFrameDroppingMinimum(rgbHandle, out value);
        }

        public RgbErrorCode GetFrameDroppingMaximum(IntPtr rgbHandle, out UInt32 value)
        {
            return RGBGetFrameDroppingMaximum(rgbHandle, out value);
        }

        public RgbErrorCode GetFrameDroppingDefault(IntPtr rgbHandle, out UInt32 value)
        {
            return RGBGetFrameDroppingDefault(rgbHandle, out value);
        }

        public RgbErrorCode GetFrameDropping(IntPtr rgbHandle, out UInt32 value)
        {
            return RGBGetFrameDropping(rgbHandle, out value);
        }

        public RgbErrorCode SetFrameDropping(IntPtr rgbHandle, UInt32 value)
        {
            return RGBSetFrameDropping(rgbHandle, value);
        }

        /// <summary>
        /// GetFrameRate has only a getter, with no Minimum, Maximum, Default or Set companions in
        /// this class.
        /// </summary>
        public RgbErrorCode GetFrameRate(IntPtr rgbHandle, out UInt32 value)
        {
            return RGBGetFrameRate(rgbHandle, out value);
        }

        /// <summary>
        /// IsCroppingEnabled returns the flag as UInt32, while EnableCropping takes Int32. A value
        /// read back needs a cast before it can be passed to EnableCropping.
        /// </summary>
        public RgbErrorCode IsCroppingEnabled(IntPtr rgbHandle, out UInt32 enabled)
        {
            return RGBIsCroppingEnabled(rgbHandle, out enabled);
        }

        public RgbErrorCode EnableCropping(IntPtr rgbHandle, Int32 enable)
        {
            return RGBEnableCropping(rgbHandle, enable);
        }

        /// <summary>
        /// All cropping calls carry four Int32 values in the fixed order top, left, width, height,
        /// with top before left. Because the types are identical, swapped arguments still compile.
        /// SetCropping(handle, 10, 20, 640, 480) reaches RGBSetCropping as top 10, left 20, width
        /// 640, height 480.
        /// </summary>
        public RgbErrorCode GetCroppingMinimum
            (IntPtr rgbHandle, out Int32 top, out Int32 left, out Int32 width, out Int32 height)
        {
            return RGBGetCroppingMinimum(rgbHandle, out top, out left, out width, out height);
        }

        public RgbErrorCode GetCroppingMaximum
            (IntPtr rgbHandle, out Int32 top, out Int32 left, out Int32 width, out Int32 height)
        {
            return RGBGetCroppingMaximum(rgbHandle, out top, out left, out width, out height);
        }

        public RgbErrorCode GetCroppingDefault
            (IntPtr rgbHandle, out Int32 top, out Int32 left, out Int32 width, out Int32 height)
        {
            return RGBGetCroppingDefault(rgbHandle, out top, out left, out width, out height);
        }

        public RgbErrorCode GetCropping(IntPtr rgbHandle, out Int32 top, out Int32 left, out Int32 width, out Int32 height)
        {
            return RGBGetCropping(rgbHandle, out top, out left, out width, out height);
        }

        /// <summary>
        /// TestCropping takes the same four values as SetCropping but forwards them to the test
        /// call. Its only output is the returned code.
        /// </summary>
        public RgbErrorCode TestCropping(IntPtr rgbHandle, Int32 top, Int32 left, Int32 width, Int32 height)
        {
            return RGBTestCropping(rgbHandle, top, left, width, height);
        }

        /// <summary>
        /// GetCroppingOverscan fills the same four outs, in the same order, as GetCropping, but
        /// from a separate base call.
        /// </summary>
        public RgbErrorCode GetCroppingOverscan
            (IntPtr rgbHandle, out Int32 top, out Int32 left, out Int32 width, out Int32 height)
        {
            return RGBGetCroppingOverscan(rgbHandle, out top, out left, out width, out height);
        }

        public RgbErrorCode SetCropping(IntPtr rgbHandle, Int32 top, Int32 left, Int32 width, Int32 height)
        {
            return RGBSetCropping(rgbHandle, top, left, width, height);
        }

        #endregion

        #region Controling Capture.

        /// <summary>
        /// PauseCapture and ResumeCapture forward only the handle. GetCaptureState is not consulted
        /// before either call, so a redundant pause or resume still goes to the base call.
        /// </summary>
        public RgbErrorCode PauseCapture(IntPtr rgbHandle)
        {
            return RGBPauseCapture(rgbHandle);
        }

        public RgbErrorCode ResumeCapture(IntPtr rgbHandle)
        {
            return RGBResumeCapture(rgbHandle);
        }

        public RgbErrorCode GetCaptureState(IntPtr rgbHandle, out CaptureState captureState)
        {
            return RGBGetCaptureState(rgbHandle, out captureState);
        }

        #endregion

        #region Error Message Control.

        /// <summary>
        /// showMessages (Int32) and delay (UInt32) travel in that order both ways. A caller can
        /// read both through the outs of GetMessageDelay, change one, and pass both back to
        /// SetMessageDelay.
        /// </summary>
        public RgbErrorCode GetMessageDelay(IntPtr rgbHandle, out Int32 showMessages, out UInt32 delay)
        {
            return RGBGetMessageDelay(rgbHandle, out showMessages, out delay);
        }

        public RgbErrorCode SetMessageDelay(IntPtr rgbHandle, Int32 showMessages, UInt32 delay)
        {
            return RGBSetMessageDelay(rgbHandle, showMessages, delay);
        }

        #endregion

        #region Frame Capture.

        /// <summary>
        /// The pixel format is forwarded as the RgbPixelFormat value given, with no check that it
        /// is a defined member of the enum.
        /// </summary>
        public RgbErrorCode GetPixelFormat(IntPtr rgbHandle, out RgbPixelFormat value)
        {
            return RGBGetPixelFormat(rgbHandle, out value);
        }

        public RgbErrorCode SetPixelFormat(IntPtr rgbHandle, RgbPixelFormat value)
        {
            return RGBSetPixelFormat(rgbHandle, value);
        }

        /// <summary>
        /// fileName is forwarded as a managed string with no null or path check here; failures are
        /// reported only through the returned code.
        /// </summary>
        public RgbErrorCode SaveCurrentFrameW(IntPtr rgbHandle, string fileName)
        {
            return RGBSaveCurrentFrameW(rgbHandle, fileName);
        }

        /// <summary>
        /// IsDirectDMASupported takes no handle, while GetDMADirect and SetDMADirect work per
        /// rgbHandle. The support answer arrives as an Int32, not a bool.
        /// </summary>
        public RgbErrorCode IsDirectDMASupported(out Int32 isSupported)
        {
            return RGBIsDirectDMASupported(out isSupported);
        }

        public RgbErrorCode GetDMADirect(IntPtr rgbHandle, out Int32 dmaDirect)
        {
            return RGBGetDMADirect(rgbHandle, out dmaDirect);
        }

        public RgbErrorCode SetDMADirect(IntPtr rgbHandle, Int32 dmaDirect)
        {
            return RGBSetDMADirect(rgbHandle, dmaDirect);
        }

        /// <summary>
        /// The parameter is named fastScaling while the methods say DownScaling. Both directions
        /// carry the same Int32.
        /// </summary>
        public RgbErrorCode GetDownScaling(IntPtr rgbHandle, out Int32 fastScaling)
        {
            return RGBGetDownScaling(rgbHandle, out fastScaling);
        }

        public RgbErrorCode SetDownScaling(IntPtr rgbHandle, Int32 fastScaling)
        {
            return RGBSetDownScaling(rgbHandle, fastScaling);
        }

        #endregion

        #region Event notification.

        /// <summary>
        /// The wrapper keeps no reference to frameCapturedFn. If the base call hands the delegate
        /// to unmanaged code, the caller must hold it, for example in a field, for as long as it
        /// can be called; otherwise the garbage collector may reclaim it. userData is forwarded as
        /// an opaque IntPtr.
        /// </summary>
        public RgbErrorCode SetFrameCapturedFn
            (IntPtr rgbHandle, CaptureDelegates.RgbFrameCaptureCallBack frameCapturedFn, IntPtr userData)
        {
            return RGBSetFrameCapturedFn(rgbHandle, frameCapturedFn, userData);
        }

        /// <summary>
        /// The Ex variant takes a different delegate type, but the same lifetime rule applies:
        /// nothing here keeps the delegate reachable.
        /// </summary>
        public RgbErrorCode SetFrameCapturedFnEx
            (IntPtr rgbHandle, CaptureDelegates.RgbFrameCaptureCallBackEx frameCapturedFn, IntPtr userData)
        {
            return RGBSetFrameCapturedFnEx(rgbHandle, frameCapturedFn, userData);
        }

        /// <summary>
        /// DrawFrame forwards only the handle; its outcome is visible solely in the returned code.
        /// </summary>
        public RgbErrorCode DrawFrame(IntPtr rgbHandle)
        {
            return RGBDrawFrame(rgbHandle);
        }

        /// <summary>
        /// bitmapInfo and bitmapBits are raw pointers. They must stay valid until the call returns.
        /// </summary>
        public RgbErrorCode SaveBitmapW(IntPtr rgbHandle, IntPtr bitmapInfo, IntPtr bitmapBits, string filename)
        {
            return RGBSaveBitmapW(rgbHandle, bitmapInfo, bitmapBits, filename);
        }

        /// <summary>
        /// Each Set…Fn method from here down forwards its delegate and userData the same way
        /// SetFrameCapturedFn does. The caller owns keeping each delegate alive.
        /// </summary>
        public RgbErrorCode SetModeChangedFn
            (IntPtr rgbHandle, CaptureDelegates.RgbModeChangeCallBack modeChangedFn, IntPtr userData)
        {
            return RGBSetModeChangedFn(rgbHandle, modeChangedFn, userData);
        }

        public RgbErrorCode SetNoSignalFn
            (IntPtr rgbHandle, CaptureDelegates.RgbNoSignalCallBack noSignalFn, IntPtr userData)
        {
            return RGBSetNoSignalFn(rgbHandle, noSignalFn, userData);
        }

        /// <summary>
        /// NoSignal and InvalidSignal are direct calls, separate from the Set…Fn registrations; the
        /// wrapper does not link the two. InvalidSignal forwards horClock and verClock exactly as
        /// the caller gives them.
        /// </summary>
        public RgbErrorCode NoSignal(IntPtr rgbHandle)
        {
            return RGBNoSignal(rgbHandle);
        }

        public RgbErrorCode SetDrawNoSignalFn
            (IntPtr rgbHandle, CaptureDelegates.RgbDrawNoSignalCallBack drawFn, IntPtr userData)
        {
            return RGBSetDrawNoSignalFn(rgbHandle, drawFn, userData);
        }

        public RgbErrorCode SetInvalidSignalFn
            (IntPtr rgbHandle, CaptureDelegates.RgbInvalidSignalCallBack invalidSignalFn, IntPtr userData)
        {
            return RGBSetInvalidSignalFn(rgbHandle, invalidSignalFn, userData);
        }

        public RgbErrorCode InvalidSignal(IntPtr rgbHandle, UInt32 horClock, UInt32 verClock)
        {
            return RGBInvalidSignal(rgbHandle, horClock, verClock);
        }

        public RgbErrorCode SetDrawInvalidSignalFn
            (IntPtr rgbHandle, CaptureDelegates.RgbDrawInvalidSignalCallBack drawFn, IntPtr userData)
        {
            return RGBSetDrawInvalidSignalFn(rgbHandle, drawFn, userData);
        }

        /// <summary>
        /// errorFn follows the same delegate lifetime rule as the other callbacks.
        /// </summary>
        public RgbErrorCode SetErrorFn(IntPtr rgbHandle, CaptureDelegates.RgbErrorCallback errorFn, IntPtr userData)
        {
            return RGBSetErrorFn(rgbHandle, errorFn, userData);
        }

        public RgbErrorCode SetValueChangedFn
            (IntPtr rgbHandle, CaptureDelegates.RgbValueChangedCallBack valueChangedFn, IntPtr userData)
        {
            return RGBSetValueChangedFn(rgbHandle, valueChangedFn, userData);
        }

        #endregion

        #region Start/Stop Capture.

        /// <summary>
        /// Nothing here records whether capture is running. A second StartCapture, or a StopCapture
        /// without a start, goes to the base call again, and only its returned code says what
        /// happened.
        /// </summary>
        public RgbErrorCode StartCapture(IntPtr rgbHandle)
        {
            return RGBStartCapture(rgbHandle);
        }

        public RgbErrorCode StopCapture(IntPtr rgbHandle)
        {
            return RGBStopCapture(rgbHandle);
        }

        #endregion

        #region Misc.

        /// <summary>
        /// The six colour balance values always travel as brightness red, green, blue, then
        /// contrast red, green, blue. All are Int32, so misordered arguments compile. Minimum,
        /// Maximum, Default and Get fill them through outs; Set takes them by value in the same
        /// order.
        /// </summary>
        public RgbErrorCode GetColourBalanceMinimum(
            IntPtr rgbHandle,
            out Int32 brightnessRed, out Int32 brightnessGreen, out Int32 brightnessBlue,
            out Int32 contrastRed, out Int32 contrastGreen, out Int32 contrastBlue)
        {
            return RGBGetColourBalanceMinimum(rgbHandle,
                out brightnessRed, out brightnessGreen, out brightnessBlue,
                out contrastRed, out contrastGreen, out contrastBlue);
        }

        public RgbErrorCode GetColourBalanceMaximum(
            IntPtr rgbHandle,
            out Int32 brightnessRed, out Int32 brightnessGreen, out Int32 brightnessBlue,
            out Int32 contrastRed, out Int32 contrastGreen, out Int32 contrastBlue)
        {
            return RGBGetColourBalanceMaximum(rgbHandle,
                out brightnessRed, out brightnessGreen, out brightnessBlue,
                out contrastRed, out contrastGreen, out contrastBlue);
        }

        public RgbErrorCode GetColourBalanceDefault(
            IntPtr rgbHandle,
            out Int32 brightnessRed, out Int32 brightnessGreen, out Int32 brightnessBlue,
            out Int32 contrastRed, out Int32 contrastGreen, out Int32 contrastBlue)
        {
            return RGBGetColourBalanceDefault(rgbHandle,
                out brightnessRed, out brightnessGreen, out brightnessBlue,
                out contrastRed, out contrastGreen, out contrastBlue);
        }

        public RgbErrorCode GetColourBalance(
            IntPtr rgbHandle,
            out Int32 brightnessRed, out Int32 brightnessGreen, out Int32 brightnessBlue,
            out Int32 contrastRed, out Int32 contrastGreen, out Int32 contrastBlue)
        {
            return RGBGetColourBalance(rgbHandle,
                out brightnessRed, out brightnessGreen, out brightnessBlue,
                out contrastRed, out contrastGreen, out contrastBlue);
        }

        public RgbErrorCode SetColourBalance(
            IntPtr rgbHandle,
            Int32 brightnessRed, Int32 brightnessGreen, Int32 brightnessBlue,
            Int32 contrastRed, Int32 contrastGreen, Int32 contrastBlue)
        {
            return RGBSetColourBalance(rgbHandle,
                brightnessRed, brightnessGreen, brightnessBlue,
                contrastRed, contrastGreen, contrastBlue);
        }

        /// <summary>
        /// nativeModeInfo is passed by ref. The caller must assign the struct before the call and
        /// reads the result from the same variable afterwards.
        /// </summary>
        public RgbErrorCode GetModeInfo(IntPtr rgbHandle, ref RgbNativeModeInfo nativeModeInfo)
        {
            return RGBGetModeInfo(rgbHandle, ref nativeModeInfo);
        }

        /// <summary>
        /// SetOutputSize passes width before height, both UInt32, and GetOutputSize returns them in
        /// that same order.
        /// </summary>
        public RgbErrorCode SetOutputSize(IntPtr rgbHandle, UInt32 width, UInt32 height)
        {
            return RGBSetOutputSize(rgbHandle, width, height);
        }

        public RgbErrorCode GetOutputSize(IntPtr rgbHandle, out UInt32 width, out UInt32 height)
        {
            return RGBGetOutputSize(rgbHandle, out width, out height);
        }

        /// <summary>
        /// UseOutputBuffers forwards the enable flag as an Int32.
        /// </summary>
        public RgbErrorCode UseOutputBuffers(IntPtr rgbHandle, Int32 enable)
        {
            return RGBUseOutputBuffers(rgbHandle, enable);
        }

        /// <summary>
        /// bitInfo and bitmapBits are raw pointers that nothing here pins, copies or frees. The
        /// caller alone decides how long the memory behind them stays valid.
        /// </summary>
        public RgbErrorCode ChainOutputBuffer(IntPtr rgbHandle, IntPtr bitInfo, IntPtr bitmapBits)
        {
            return RGBChainOutputBuffer(rgbHandle, bitInfo, bitmapBits);
        }

        /// <summary>
        /// SetDeinterlace and GetDeinterlace carry an Interlacing value in opposite directions,
        /// unchecked.
        /// </summary>
        public RgbErrorCode SetDeinterlace(IntPtr rgbHandle, Interlacing value)
        {
            return RGBSetDeinterlace(rgbHandle, value);
        }

        public RgbErrorCode GetDeinterlace(IntPtr rgbHandle, out Interlacing value)
        {
            return RGBGetDeinterlace(rgbHandle, out value);
        }

        /// <summary>
        /// IsYUVSupported and IsDeinterlaceSupported take no handle and report through an Int32
        /// out.
        /// </summary>
        public RgbErrorCode IsYUVSupported(out Int32 supported)
        {
            return RGBIsYUVSupported(out supported);
        }

        public RgbErrorCode IsDeinterlaceSupported(out Int32 supported)
        {
            return RGBIsDeinterlaceSupported(out supported);
        }

        /// <summary>
        /// VideoStandard has Get, Test and Set calls. TestVideoStandard gives its answer only
        /// through the returned code.
        /// </summary>
        public RgbErrorCode GetVideoStandard(IntPtr rgbHandle, out VideoStandard value)
        {
            return RGBGetVideoStandard(rgbHandle, out value);
        }

        public RgbErrorCode TestVideoStandard(IntPtr rgbHandle, VideoStandard value)
        {
            return RGBTestVideoStandard(rgbHandle, value);
        }

        public RgbErrorCode SetVideoStandard(IntPtr rgbHandle, VideoStandard value)
        {
            return RGBSetVideoStandard(rgbHandle, value);
        }

        /// <summary>
        /// Saturation and hue below follow the five-call pattern with signed Int32 values.
        /// </summary>
        public RgbErrorCode GetSaturationMinimum(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetSaturationMinimum(rgbHandle, out value);
        }

        public RgbErrorCode GetSaturationMaximum(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetSaturationMaximum(rgbHandle, out value);
        }

        public RgbErrorCode GetSaturationDefault(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetSaturationDefault(rgbHandle, out value);
        }

        public RgbErrorCode GetSaturation(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetSaturation(rgbHandle, out value);
        }

        public RgbErrorCode SetSaturation(IntPtr rgbHandle, Int32 value)
        {
            return RGBSetSaturation(rgbHandle, value);
        }

        public RgbErrorCode GetHueMinimum(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetHueMinimum(rgbHandle, out value);
        }

        public RgbErrorCode GetHueMaximum(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetHueMaximum(rgbHandle, out value);
        }

        public RgbErrorCode GetHueDefault(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetHueDefault(rgbHandle, out value);
        }

        public RgbErrorCode GetHue(IntPtr rgbHandle, out Int32 value)
        {
            return RGBGetHue(rgbHandle, out value);
        }

        public RgbErrorCode SetHue(IntPtr rgbHandle, Int32 value)
        {
            return RGBSetHue(rgbHandle, value);
        }

        /// <summary>
        /// Unlike the other per-input queries, input here is Int32, so a caller holding a UInt32
        /// input number must cast it. The signal type, width, height and refresh rate come back
        /// together through four outs.
        /// </summary>
        public RgbErrorCode GetInputSignalType
            (Int32 input, out SignalType signalType, out UInt32 captureWidth,
                out UInt32 captureHeight, out UInt32 refreshRate)
        {
            return RGBGetInputSignalType(input, out signalType, out captureWidth, out captureHeight, out refreshRate);
        }

        /// <summary>
        /// The InputIs…Supported queries take an input number rather than an rgbHandle and each
        /// reports through an Int32 out. At this level they need no OpenInput first.
        /// </summary>
        public RgbErrorCode InputIsVGASupported(UInt32 input, out Int32 value)
        {
            return RGBInputIsVGASupported(input, out value);
        }

        public RgbErrorCode InputIsDVISupported(UInt32 input, out Int32 value)
        {
            return RGBInputIsDVISupported(input, out value);
        }

        public RgbErrorCode InputIsComponentSupported(UInt32 input, out Int32 value)
        {
            return RGBInputIsComponentSupported(input, out value);
        }

        public RgbErrorCode InputIsCompositeSupported(UInt32 input, out Int32 value)
        {
            return RGBInputIsCompositeSupported(input, out value);
        }

        public RgbErrorCode InputIsSVideoSupported(UInt32 input, out Int32 value)
        {
            return RGBInputIsSVideoSupported(input, out value);
        }

        public RgbErrorCode InputIsSDISupported(UInt32 input, out Int32 isSupported)
        {
            return RGBInputIsSDISupported(input, out isSupported);
        }

        public RgbErrorCode InputIsDualLinkDVISupported(UInt32 input, out Int32 isSupported)
        {
            return RGBInputIsDualLinkDVISupported(input, out isSupported);
        }

        public RgbErrorCode InputIsDisplayPortSupported(UInt32 input, out Int32 isSupported)
        {
            return RGBInputIsDisplayPortSupported(input, out isSupported);
        }

        /// <summary>
        /// The maximum pixel clock comes back as a UInt32 for the given input number.
        /// </summary>
        public RgbErrorCode InputGetMaximumPixelClock(UInt32 input, out UInt32 maximumPixelClock)
        {
            return RGBInputGetMaximumPixelClock(input, out maximumPixelClock);
        }

        /// <summary>
        /// No handle is passed, so this call does not tie the text to any rgbHandle. A null text is
        /// forwarded unchanged.
        /// </summary>
        public RgbErrorCode SetNoSignalTextW(string text)
        {
            return RGBSetNoSignalTextW(text);
        }

        public RgbErrorCode SetInvalidSignalTextW(string text)
        {
            return RGBSetInvalidSignalTextW(text);
        }

        /// <summary>
        /// cBackground is forwarded as a UInt32 unchanged; how it is interpreted is left to the
        /// base call.
        /// </summary>
        public RgbErrorCode SetNoSignalBackground(UInt32 cBackground)
        {
            return RGBSetNoSignalBackground(cBackground);
        }

        /// <summary>
        /// Rotation is read and set per rgbHandle as a RotationAngle. IsRotationSupported reports
        /// through an Int32 for that same handle.
        /// </summary>
        public RgbErrorCode GetRotation(IntPtr rgbHandle, out RotationAngle rotationAngle)
        {
            return RGBGetRotation(rgbHandle, out rotationAngle);
        }

        public RgbErrorCode SetRotation(IntPtr rgbHandle, RotationAngle rotationAngle)
        {
            return RGBSetRotation(rgbHandle, rotationAngle);
        }

        public RgbErrorCode IsRotationSupported(IntPtr rgbHandle, out Int32 value)
        {
            return RGBIsRotationSupported(rgbHandle, out value);
        }

        /// <summary>
        /// Like SetNoSignalBackground, this takes no handle and forwards the UInt32 as given.
        /// </summary>
        public RgbErrorCode SetInvalidSignalBackground(UInt32 cBackground)
        {
            return RGBSetInvalidSignalBackground(cBackground);
        }

        /// <summary>
        /// isPrivate is a C# bool forwarded to the base call. Add and Delete take the same handle
        /// and flag, so a mode is addressed through the handle's current state.
        /// </summary>
        public RgbErrorCode AddModeToModeStore(IntPtr rgbHandle, [MarshalAs(UnmanagedType.Bool)]bool isPrivate)
        {
            return RGBAddModeToModeStore(rgbHandle, isPrivate);
        }

        public RgbErrorCode DeleteModeFromModeStore(IntPtr rgbHandle, [MarshalAs(UnmanagedType.Bool)]bool isPrivate)
        {
            return RGBDeleteModeFromModeStore(rgbHandle, isPrivate);
        }

        /// <summary>
        /// SetLinkRate forwards the LinkRate value as given, with no check against
        /// InputIsLinkRateSupported.
        /// </summary>
        public RgbErrorCode SetLinkRate(IntPtr rgbHandle, LinkRate value)
        {
            return RGBSetLinkRate(rgbHandle, value);
        }

        /// <summary>
        /// value is passed by ref, not out, so the caller must assign it before the call, and the
        /// base call may overwrite it. GetColourDomain, GetSignalDetectionMethod, IsEDIDSupported
        /// and IsEDIDEnabled follow the same ref rule.
        /// </summary>
        public RgbErrorCode GetLinkRate(IntPtr rgbHandle, ref LinkRate value)
        {
            return RGBGetLinkRate(rgbHandle, ref value);
        }

        public RgbErrorCode InputIsLinkRateSupported(UInt32 input, out Int32 supported)
        {
            return RGBInputIsLinkRateSupported(input, out supported);
        }

        /// <summary>
        /// isSupported is passed by ref here, unlike the other support queries, which use out.
        /// </summary>
        public RgbErrorCode IsEDIDSupported(ref Int32 isSupported)
        {
            return RGBIsEDIDSupported(ref isSupported);
        }

        /// <summary>
        /// edid is a buffer the caller allocates and frees. pnChars is passed by ref, so the base
        /// call can read the count the caller set and write back a new one.
        /// </summary>
        public RgbErrorCode GetEDID(UInt32 input, IntPtr edid, ref UInt32 pnChars)
        {
            return RGBGetEDID(input, edid, ref pnChars);
        }

        /// <summary>
        /// SetEDID passes the pointer and nChars by value. Nothing here checks that nChars matches
        /// the memory behind edid.
        /// </summary>
        public RgbErrorCode SetEDID(UInt32 input, IntPtr edid, UInt32 nChars)
        {
            return RGBSetEDID(input, edid, nChars);
        }

        /// <summary>
        /// pbEnabled is a UInt32 passed by ref, so it must be assigned before the call.
        /// </summary>
        public RgbErrorCode IsEDIDEnabled(UInt32 input, ref UInt32 pbEnabled)
        {
            return RGBIsEDIDEnabled(input, ref pbEnabled);
        }

        /// <summary>
        /// ResetEDID takes only the input number; no rgbHandle is involved.
        /// </summary>
        public RgbErrorCode ResetEDID(UInt32 input)
        {
            return RGBResetEDID(input);
        }

        /// <summary>
        /// Signal detection is set and read per input number rather than per rgbHandle.
        /// </summary>
        public RgbErrorCode SetSignalDetectionMethod(UInt32 input, SignalDetect method)
        {
            return RGBSetSignalDetectionMethod(input, method);
        }

        public RgbErrorCode GetSignalDetectionMethod(UInt32 input, ref SignalDetect method)
        {
            return RGBGetSignalDetectionMethod(input, ref method);
        }

        public RgbErrorCode IsSignalDetectionMethodSupported(UInt32 input, ref Int32 isSupported)
        {
            return RGBIsSignalDetectionMethodSupported(input, ref isSupported);
        }

        /// <summary>
        /// Colour domain is set per rgbHandle; the getter below needs its ColourSpace initialised
        /// because it is passed by ref.
        /// </summary>
        public RgbErrorCode SetColourDomain(IntPtr rgbHandle, ColourSpace value)
        {
            return RGBSetColourDomain(rgbHandle, value);
        }

        public RgbErrorCode GetColourDomain(IntPtr rgbHandle, ref ColourSpace value)
        {
            return RGBGetColourDomain(rgbHandle, ref value);
        }

        /// <summary>
        /// majorType and subType are forwarded as given. The answer arrives in isSupported,
        /// separate from the returned code, which only reports whether the query itself worked.
        /// </summary>
        public RgbErrorCode InputIsMediaSampleTypeSupported(
            UInt32 input, DgcMediaSampleType majorType, DgcMediaSampleSubtype subType, out Int32 isSupported)
        {
            return RGBInputIsMediaSampleTypeSupported(input, majorType, subType, out isSupported);
        }

        /// <summary>
        /// GetCaptureRate and GetFrameRate are separate base calls, each returning a UInt32 for the
        /// handle.
        /// </summary>
        public RgbErrorCode GetCaptureRate(IntPtr rgbHandle, out UInt32 rate)
        {
            return RGBGetCaptureRate(rgbHandle, out rate);
        }

        /// <summary>
        /// Equalisation follows the five-call pattern with unsigned UInt32 values.
        /// </summary>
        public RgbErrorCode GetEqualisationMinimum(IntPtr rgbHandle, out UInt32 value)
        {
            return RGBGetEqualisationMinimum(rgbHandle, out value);
        }

        public RgbErrorCode GetEqualisationMaximum(IntPtr rgbHandle, out UInt32 value)
        {
            return RGBGetEqualisationMaximum(rgbHandle, out value);
        }

        public RgbErrorCode GetEqualisationDefault(IntPtr rgbHandle, out UInt32 value)
        {
            return RGBGetEqualisationDefault(rgbHandle, out value);
        }

        public RgbErrorCode GetEqualisation(IntPtr rgbHandle, out UInt32 value)
        {
            return RGBGetEqualisation(rgbHandle, out value);
        }

        public RgbErrorCode SetEqualisation(IntPtr rgbHandle, UInt32 value)
        {
            return RGBSetEqualisation(rgbHandle, value);
        }

        /// <summary>
        /// Support for equalisation is queried per input number, while the Equalisation getters and
        /// setter above work per rgbHandle.
        /// </summary>
        public RgbErrorCode InputIsEqualisationSupported(UInt32 input, out Int32 value)
        {
            return RGBInputIsEqualisationSupported(input, out value);
        }

        #endregion

        #endregion
    }
}
