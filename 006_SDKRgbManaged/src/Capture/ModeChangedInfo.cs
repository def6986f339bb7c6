using SDK.Shared.Rgb;

namespace SDK.RgbManaged.Capture
{
	/// <summary>
	/// Value type: assigning or passing it copies every field, so changes to a copy do not reach
	/// the original.
	/// </summary>
	public struct ModeChangedInfo
	{
		/// <summary>
		/// The vertical refresh rate of the input signal in Hz
		/// </summary>
		public uint RefreshRate { get; set; }

		/// <summary>
		/// The number of horizontal lines per second of the input signal in Hz
		/// </summary>
		public uint LineRate { get; set; }

		/// <summary>
		/// The total number of scan lines in the complete frame of the current video mode.
		/// </summary>
		public uint TotalNumberOfLines { get; set; }

		/// <summary>
		/// The interlace flag.  True if the input signal is interlaced
		/// </summary>
		public bool Interlaced { get; set; }

		/// <summary>
		/// The DVI flag.
		/// </summary>
		public bool Dvi { get; set; }

		/// <summary>
		/// The type of the input signal.
		/// </summary>
		public SignalType SignalType { get; set; }
	}
}
