/*
 * Turns the two native mode structures into one managed description with nullable timings and a
 * SignalType. Both constructors cast the uint timings to int, then map the native state, DVI flag
 * and type code through SetSignalType; the mode-changed form is always treated as drawn.
 */
using SDK.RgbManaged.Capture.Native;
using SDK.Shared.Rgb;

namespace SDK.RgbManaged.Capture
{
	public class ModeInfo
	{
		public ModeInfo() { }

		public ModeInfo(RgbNativeModeInfo nativeInfo)
		{
			// In the NoDrawn state the timing properties stay null, and only the signal type is
			// set, to NoSignal.
			if (nativeInfo.State != CaptureState.NoDrawn)
			{
				RefreshRate = (int)nativeInfo.RefreshRate;
				LineRate = (int)nativeInfo.LineRate;
				TotalNumberOfLines = (int)nativeInfo.TotalNumberOfLines;
				Interlaced = nativeInfo.Interlaced;
			}

			SetSignalType(nativeInfo.State, nativeInfo.Dvi, nativeInfo.SignalType);
		}

		public ModeInfo(RgbNativeModeChangedInfo nativeInfo)
		{
			RefreshRate = (int)nativeInfo.RefreshRate;
			LineRate = (int)nativeInfo.LineRate;
			TotalNumberOfLines = (int)nativeInfo.TotalNumberOfLines;
			Interlaced = nativeInfo.Interlaced;

			SetSignalType(CaptureState.Drawn, nativeInfo.Dvi, nativeInfo.SignalType);
		}

		public int? RefreshRate { get; set; }

		public int? LineRate { get; set; }

		public int? TotalNumberOfLines { get; set; }

		public bool? Interlaced { get; set; }

		public SignalType SignalType { get; set; }

		private void SetSignalType(CaptureState state, bool isDvi, int nativeSignalType)
		{
			switch (state)
			{
				case CaptureState.NoDrawn:
					SignalType = SignalType.NoSignal;
					break;
				// Any state other than NoDrawn and NonAgimaDvi lands here, and the DVI flag picks
				// which table maps the native code.
				default:
					if (isDvi)
					{
						switch (nativeSignalType)
						{
							case 0:
								SignalType = SignalType.SingleLinkDvi;
								break;
							case 1:
								SignalType = SignalType.DualLinkDvi;
								break;
							case 2:
								SignalType = SignalType.RgbPlus40;
								break;
							// An unknown DVI code leaves SignalType unchanged, which is the enum
							// default when called from a constructor; a non-DVI code other than 0
							// or 1 does the same.
							default:
								return;
						}
					}
					else
					{
						switch (nativeSignalType)
						{
							// A signal without DVI is analog RGB whichever of the two types it is.
							case 0:
							case 1:
								SignalType = SignalType.StandardRgb;
								break;
						}
					}
					break;
				case CaptureState.NonAgimaDvi:
					SignalType = SignalType.NonAgimaDvi;
					break;
			}
		}
	}
}
