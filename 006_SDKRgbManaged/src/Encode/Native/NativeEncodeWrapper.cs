/*
 * Declares P/Invoke entry points into rgbeasy.dll for reading and setting encoder bit rate,
 * key-frame interval, profile and level on a device handle. Bit rate and key-frame interval each
 * have minimum, maximum, default and current getters plus a setter, while profile and level have
 * default and current getters, a support test and a setter. Every call returns an RgbErrorCode, so
 * results in out or ref parameters are meaningful only when that code is zero, as ThrowIfError
 * checks.
 */
using System;
using System.Runtime.InteropServices;

namespace SDK.RgbManaged.Encode.Native
{
	internal class NativeEncodeWrapper
	{
		/// <summary>
		/// The library is loaded when an entry point is first called, so a missing DLL surfaces as
		/// DllNotFoundException at that call, not when the class loads.
		/// </summary>
		private const string DllLocation = "rgbeasy.dll";

		[DllImport(DllLocation, CharSet = CharSet.Auto)]
		public static extern RgbErrorCode RGBGetEncodeBitRateMinimum(IntPtr rgbHandle, out uint bitRate);

		[DllImport(DllLocation, CharSet = CharSet.Auto)]
		public static extern RgbErrorCode RGBGetEncodeBitRateMaximum(IntPtr rgbHandle, out uint bitRate);

		[DllImport(DllLocation, CharSet = CharSet.Auto)]
		public static extern RgbErrorCode RGBGetEncodeBitRateDefault(IntPtr rgbHandle, out uint bitRate);

		[DllImport(DllLocation, CharSet = CharSet.Auto)]
		public static extern RgbErrorCode RGBGetEncodeBitRate(IntPtr rgbHandle, out uint bitRate);

		/// <summary>
		/// Nothing here checks bitRate against the minimum and maximum getters above, so callers
		/// see any rejection only through the returned code.
		/// </summary>
		[DllImport(DllLocation, CharSet = CharSet.Auto)]
		public static extern RgbErrorCode RGBSetEncodeBitRate(IntPtr rgbHandle, uint bitRate);

		[DllImport(DllLocation, CharSet = CharSet.Auto)]
		public static extern RgbErrorCode RGBGetEncodeKeyFrameIntervalMinimum(IntPtr rgbHandle, out uint interval);

		[DllImport(DllLocation, CharSet = CharSet.Auto)]
		public static extern RgbErrorCode RGBGetEncodeKeyFrameIntervalMaximum(IntPtr rgbHandle, out uint interval);

		[DllImport(DllLocation, CharSet = CharSet.Auto)]
		public static extern RgbErrorCode RGBGetEncodeKeyFrameIntervalDefault(IntPtr rgbHandle, out uint interval);

		[DllImport(DllLocation, CharSet = CharSet.Auto)]
		public static extern RgbErrorCode RGBGetEncodeKeyFrameInterval(IntPtr rgbHandle, out uint interval);

		[DllImport(DllLocation, CharSet = CharSet.Auto)]
		public static extern RgbErrorCode RGBSetEncodeKeyFrameInterval(IntPtr rgbHandle, uint interval);

		/// <summary>
		/// Profile getters use ref, so the caller must pass an initialized variable that the native
		/// call may overwrite, unlike the out parameters above.
		/// </summary>
		[DllImport(DllLocation, CharSet = CharSet.Auto)]
		public static extern RgbErrorCode RGBGetEncodeProfileDefault(IntPtr rgbHandle, ref EncodeProfile profile);

		[DllImport(DllLocation, CharSet = CharSet.Auto)]
		public static extern RgbErrorCode RGBGetEncodeProfile(IntPtr rgbHandle, ref EncodeProfile profile);

		/// <summary>
		/// Support is reported separately from the error code, so a call can succeed and still set
		/// isSupported to zero.
		/// </summary>
		[DllImport(DllLocation, CharSet = CharSet.Auto)]
		public static extern RgbErrorCode RGBIsEncodeProfileSupported(IntPtr rgbHandle, EncodeProfile profile, out int isSupported);

		[DllImport(DllLocation, CharSet = CharSet.Auto)]
		public static extern RgbErrorCode RGBSetEncodeProfile(IntPtr rgbHandle, EncodeProfile profile);

		/// <summary>
		/// Level mirrors the profile group: the default and current values are read through ref,
		/// and the support test and setter take the value directly.
		/// </summary>
		[DllImport(DllLocation, CharSet = CharSet.Auto)]
		public static extern RgbErrorCode RGBGetEncodeLevelDefault(IntPtr rgbHandle, ref EncodeLevel level);

		[DllImport(DllLocation, CharSet = CharSet.Auto)]
		public static extern RgbErrorCode RGBGetEncodeLevel(IntPtr rgbHandle, ref EncodeLevel level);

		[DllImport(DllLocation, CharSet = CharSet.Auto)]
		public static extern RgbErrorCode RGBIsEncodeLevelSupported(IntPtr rgbHandle, EncodeLevel level, out int isSupported);

		[DllImport(DllLocation, CharSet = CharSet.Auto)]
		public static extern RgbErrorCode RGBSetEncodeLevel(IntPtr rgbHandle, EncodeLevel level);
	}
}
