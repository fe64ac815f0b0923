// Stand-in for the Canon EDSDK wrapper (EOSDigital.API, not served): the value tables for aperture,
// shutter speed, ISO and focus modes (codes as the EDSDK gives them) and the default picture style.
using System.Collections.Generic;
namespace EOSDigital.API
{
	/// <summary>
	/// Aperture (Av) values; the number is the f-number.
	/// </summary>
	public sealed class AvValues : ValueBase
	{
		static readonly List<CameraValue> values = new List<CameraValue>()
			{
				new CameraValue("1", 0x08, 1, SDK.PropertyID.Av),
				new CameraValue("1.1", 0x0B, 1.1, SDK.PropertyID.Av),
				new CameraValue("1.2", 0x0C, 1.2, SDK.PropertyID.Av),
				new CameraValue("1.2 (1/3)", 0x0D, 1.2, SDK.PropertyID.Av),
				new CameraValue("1.4", 0x10, 1.4, SDK.PropertyID.Av),
				new CameraValue("1.6", 0x13, 1.6, SDK.PropertyID.Av),
				new CameraValue("1.8", 0x14, 1.8, SDK.PropertyID.Av),
				new CameraValue("1.8 (1/3)", 0x15, 1.8, SDK.PropertyID.Av),
				new CameraValue("2", 0x18, 2, SDK.PropertyID.Av),
				new CameraValue("2.2", 0x1B, 2.2, SDK.PropertyID.Av),
				new CameraValue("2.5", 0x1C, 2.5, SDK.PropertyID.Av),
				new CameraValue("2.5 (1/3)", 0x1D, 2.5, SDK.PropertyID.Av),
				new CameraValue("2.8", 0x20, 2.8, SDK.PropertyID.Av),
				new CameraValue("3.2", 0x23, 3.2, SDK.PropertyID.Av),
				new CameraValue("3.5", 0x24, 3.5, SDK.PropertyID.Av),
				new CameraValue("3.5 (1/3)", 0x25, 3.5, SDK.PropertyID.Av),
				new CameraValue("4", 0x28, 4, SDK.PropertyID.Av),
				new CameraValue("4.5", 0x2B, 4.5, SDK.PropertyID.Av),
				new CameraValue("4.5 (1/3)", 0x2C, 4.5, SDK.PropertyID.Av),
				new CameraValue("5.0", 0x2D, 5, SDK.PropertyID.Av),
				new CameraValue("5.6", 0x30, 5.6, SDK.PropertyID.Av),
				new CameraValue("6.3", 0x33, 6.3, SDK.PropertyID.Av),
				new CameraValue("6.7", 0x34, 6.7, SDK.PropertyID.Av),
				new CameraValue("7.1", 0x35, 7.1, SDK.PropertyID.Av),
				new CameraValue("8", 0x38, 8, SDK.PropertyID.Av),
				new CameraValue("9", 0x3B, 9, SDK.PropertyID.Av),
				new CameraValue("9.5", 0x3C, 9.5, SDK.PropertyID.Av),
				new CameraValue("10", 0x3D, 10, SDK.PropertyID.Av),
				new CameraValue("11", 0x40, 11, SDK.PropertyID.Av),
				new CameraValue("13 (1/3)", 0x43, 13, SDK.PropertyID.Av),
				new CameraValue("13", 0x44, 13, SDK.PropertyID.Av),
				new CameraValue("14", 0x45, 14, SDK.PropertyID.Av),
				new CameraValue("16", 0x48, 16, SDK.PropertyID.Av),
				new CameraValue("18", 0x4B, 18, SDK.PropertyID.Av),
				new CameraValue("19", 0x4C, 19, SDK.PropertyID.Av),
				new CameraValue("20", 0x4D, 20, SDK.PropertyID.Av),
				new CameraValue("22", 0x50, 22, SDK.PropertyID.Av),
				new CameraValue("25", 0x53, 25, SDK.PropertyID.Av),
				new CameraValue("27", 0x54, 27, SDK.PropertyID.Av),
				new CameraValue("29", 0x55, 29, SDK.PropertyID.Av),
				new CameraValue("32", 0x58, 32, SDK.PropertyID.Av),
				new CameraValue("36", 0x5B, 36, SDK.PropertyID.Av),
				new CameraValue("38", 0x5C, 38, SDK.PropertyID.Av),
				new CameraValue("40", 0x5D, 40, SDK.PropertyID.Av),
				new CameraValue("45", 0x60, 45, SDK.PropertyID.Av),
				new CameraValue("51", 0x63, 51, SDK.PropertyID.Av),
				new CameraValue("54", 0x64, 54, SDK.PropertyID.Av),
				new CameraValue("57", 0x65, 57, SDK.PropertyID.Av),
				new CameraValue("64", 0x68, 64, SDK.PropertyID.Av),
				new CameraValue("72", 0x6B, 72, SDK.PropertyID.Av),
				new CameraValue("76", 0x6C, 76, SDK.PropertyID.Av),
				new CameraValue("80", 0x6D, 80, SDK.PropertyID.Av),
				new CameraValue("91", 0x70, 91, SDK.PropertyID.Av),
				new CameraValue("N/A", -1, 0, SDK.PropertyID.Av)
			};

		public static CameraValue GetValue(int value) { return GetValue(value, values); }
		public static CameraValue GetValue(string value) { return GetValue(value, values); }
	}

	/// <summary>
	/// Shutter speed (Tv) values; the number is in seconds.
	/// </summary>
	public sealed class TvValues : ValueBase
	{
		static readonly List<CameraValue> values = new List<CameraValue>()
			{
				new CameraValue("Bulb", 0x0C, 0, SDK.PropertyID.Tv),
				new CameraValue("30\"", 0x10, 30, SDK.PropertyID.Tv),
				new CameraValue("25\"", 0x13, 25, SDK.PropertyID.Tv),
				new CameraValue("20\"", 0x14, 20, SDK.PropertyID.Tv),
				new CameraValue("20\" (1/3)", 0x15, 20, SDK.PropertyID.Tv),
				new CameraValue("15\"", 0x18, 15, SDK.PropertyID.Tv),
				new CameraValue("13\"", 0x1B, 13, SDK.PropertyID.Tv),
				new CameraValue("10\"", 0x1C, 10, SDK.PropertyID.Tv),
				new CameraValue("10\" (1/3)", 0x1D, 10, SDK.PropertyID.Tv),
				new CameraValue("8\"", 0x20, 8, SDK.PropertyID.Tv),
				new CameraValue("6\" (1/3)", 0x23, 6, SDK.PropertyID.Tv),
				new CameraValue("6\"", 0x24, 6, SDK.PropertyID.Tv),
				new CameraValue("5\"", 0x25, 5, SDK.PropertyID.Tv),
				new CameraValue("4\"", 0x28, 4, SDK.PropertyID.Tv),
				new CameraValue("3\"2", 0x2B, 3.2, SDK.PropertyID.Tv),
				new CameraValue("3\"", 0x2C, 3, SDK.PropertyID.Tv),
				new CameraValue("2\"5", 0x2D, 2.5, SDK.PropertyID.Tv),
				new CameraValue("2\"", 0x30, 2, SDK.PropertyID.Tv),
				new CameraValue("1\"6", 0x33, 1.6, SDK.PropertyID.Tv),
				new CameraValue("1\"5", 0x34, 1.5, SDK.PropertyID.Tv),
				new CameraValue("1\"3", 0x35, 1.3, SDK.PropertyID.Tv),
				new CameraValue("1\"", 0x38, 1, SDK.PropertyID.Tv),
				new CameraValue("0\"8", 0x3B, 0.8, SDK.PropertyID.Tv),
				new CameraValue("0\"7", 0x3C, 0.7, SDK.PropertyID.Tv),
				new CameraValue("0\"6", 0x3D, 0.6, SDK.PropertyID.Tv),
				new CameraValue("0\"5", 0x40, 0.5, SDK.PropertyID.Tv),
				new CameraValue("0\"4", 0x43, 0.4, SDK.PropertyID.Tv),
				new CameraValue("0\"3", 0x44, 0.3, SDK.PropertyID.Tv),
				new CameraValue("0\"3 (1/3)", 0x45, 0.3, SDK.PropertyID.Tv),
				new CameraValue("1/4", 0x48, 1.0/4, SDK.PropertyID.Tv),
				new CameraValue("1/5", 0x4B, 1.0/5, SDK.PropertyID.Tv),
				new CameraValue("1/6", 0x4C, 1.0/6, SDK.PropertyID.Tv),
				new CameraValue("1/6 (1/3)", 0x4D, 1.0/6, SDK.PropertyID.Tv),
				new CameraValue("1/8", 0x50, 1.0/8, SDK.PropertyID.Tv),
				new CameraValue("1/10 (1/3)", 0x53, 1.0/10, SDK.PropertyID.Tv),
				new CameraValue("1/10", 0x54, 1.0/10, SDK.PropertyID.Tv),
				new CameraValue("1/13", 0x55, 1.0/13, SDK.PropertyID.Tv),
				new CameraValue("1/15", 0x58, 1.0/15, SDK.PropertyID.Tv),
				new CameraValue("1/20 (1/3)", 0x5B, 1.0/20, SDK.PropertyID.Tv),
				new CameraValue("1/20", 0x5C, 1.0/20, SDK.PropertyID.Tv),
				new CameraValue("1/25", 0x5D, 1.0/25, SDK.PropertyID.Tv),
				new CameraValue("1/30", 0x60, 1.0/30, SDK.PropertyID.Tv),
				new CameraValue("1/40", 0x63, 1.0/40, SDK.PropertyID.Tv),
				new CameraValue("1/45", 0x64, 1.0/45, SDK.PropertyID.Tv),
				new CameraValue("1/50", 0x65, 1.0/50, SDK.PropertyID.Tv),
				new CameraValue("1/60", 0x68, 1.0/60, SDK.PropertyID.Tv),
				new CameraValue("1/80", 0x6B, 1.0/80, SDK.PropertyID.Tv),
				new CameraValue("1/90", 0x6C, 1.0/90, SDK.PropertyID.Tv),
				new CameraValue("1/100", 0x6D, 1.0/100, SDK.PropertyID.Tv),
				new CameraValue("1/125", 0x70, 1.0/125, SDK.PropertyID.Tv),
				new CameraValue("1/160", 0x73, 1.0/160, SDK.PropertyID.Tv),
				new CameraValue("1/180", 0x74, 1.0/180, SDK.PropertyID.Tv),
				new CameraValue("1/200", 0x75, 1.0/200, SDK.PropertyID.Tv),
				new CameraValue("1/250", 0x78, 1.0/250, SDK.PropertyID.Tv),
				new CameraValue("1/320", 0x7B, 1.0/320, SDK.PropertyID.Tv),
				new CameraValue("1/350", 0x7C, 1.0/350, SDK.PropertyID.Tv),
				new CameraValue("1/400", 0x7D, 1.0/400, SDK.PropertyID.Tv),
				new CameraValue("1/500", 0x80, 1.0/500, SDK.PropertyID.Tv),
				new CameraValue("1/640", 0x83, 1.0/640, SDK.PropertyID.Tv),
				new CameraValue("1/750", 0x84, 1.0/750, SDK.PropertyID.Tv),
				new CameraValue("1/800", 0x85, 1.0/800, SDK.PropertyID.Tv),
				new CameraValue("1/1000", 0x88, 1.0/1000, SDK.PropertyID.Tv),
				new CameraValue("1/1250", 0x8B, 1.0/1250, SDK.PropertyID.Tv),
				new CameraValue("1/1500", 0x8C, 1.0/1500, SDK.PropertyID.Tv),
				new CameraValue("1/1600", 0x8D, 1.0/1600, SDK.PropertyID.Tv),
				new CameraValue("1/2000", 0x90, 1.0/2000, SDK.PropertyID.Tv),
				new CameraValue("1/2500", 0x93, 1.0/2500, SDK.PropertyID.Tv),
				new CameraValue("1/3000", 0x94, 1.0/3000, SDK.PropertyID.Tv),
				new CameraValue("1/3200", 0x95, 1.0/3200, SDK.PropertyID.Tv),
				new CameraValue("1/4000", 0x98, 1.0/4000, SDK.PropertyID.Tv),
				new CameraValue("1/5000", 0x9B, 1.0/5000, SDK.PropertyID.Tv),
				new CameraValue("1/6000", 0x9C, 1.0/6000, SDK.PropertyID.Tv),
				new CameraValue("1/6400", 0x9D, 1.0/6400, SDK.PropertyID.Tv),
				new CameraValue("1/8000", 0xA0, 1.0/8000, SDK.PropertyID.Tv),
				new CameraValue("N/A", -1, 0, SDK.PropertyID.Tv)
			};

		public static CameraValue GetValue(int value) { return GetValue(value, values); }
		public static CameraValue GetValue(string value) { return GetValue(value, values); }
	}

	/// <summary>
	/// ISO speed values.
	/// </summary>
	public sealed class ISOValues : ValueBase
	{
		static readonly List<CameraValue> values = new List<CameraValue>()
			{
				new CameraValue("Auto", 0x00, 0, SDK.PropertyID.ISO),
				new CameraValue("6", 0x28, 6, SDK.PropertyID.ISO),
				new CameraValue("12", 0x30, 12, SDK.PropertyID.ISO),
				new CameraValue("25", 0x38, 25, SDK.PropertyID.ISO),
				new CameraValue("50", 0x40, 50, SDK.PropertyID.ISO),
				new CameraValue("100", 0x48, 100, SDK.PropertyID.ISO),
				new CameraValue("125", 0x4B, 125, SDK.PropertyID.ISO),
				new CameraValue("160", 0x4D, 160, SDK.PropertyID.ISO),
				new CameraValue("200", 0x50, 200, SDK.PropertyID.ISO),
				new CameraValue("250", 0x53, 250, SDK.PropertyID.ISO),
				new CameraValue("320", 0x55, 320, SDK.PropertyID.ISO),
				new CameraValue("400", 0x58, 400, SDK.PropertyID.ISO),
				new CameraValue("500", 0x5B, 500, SDK.PropertyID.ISO),
				new CameraValue("640", 0x5D, 640, SDK.PropertyID.ISO),
				new CameraValue("800", 0x60, 800, SDK.PropertyID.ISO),
				new CameraValue("1000", 0x63, 1000, SDK.PropertyID.ISO),
				new CameraValue("1250", 0x65, 1250, SDK.PropertyID.ISO),
				new CameraValue("1600", 0x68, 1600, SDK.PropertyID.ISO),
				new CameraValue("2000", 0x6B, 2000, SDK.PropertyID.ISO),
				new CameraValue("2500", 0x6D, 2500, SDK.PropertyID.ISO),
				new CameraValue("3200", 0x70, 3200, SDK.PropertyID.ISO),
				new CameraValue("4000", 0x73, 4000, SDK.PropertyID.ISO),
				new CameraValue("5000", 0x75, 5000, SDK.PropertyID.ISO),
				new CameraValue("6400", 0x78, 6400, SDK.PropertyID.ISO),
				new CameraValue("8000", 0x7B, 8000, SDK.PropertyID.ISO),
				new CameraValue("10000", 0x7D, 10000, SDK.PropertyID.ISO),
				new CameraValue("12800", 0x80, 12800, SDK.PropertyID.ISO),
				new CameraValue("16000", 0x83, 16000, SDK.PropertyID.ISO),
				new CameraValue("20000", 0x85, 20000, SDK.PropertyID.ISO),
				new CameraValue("25600", 0x88, 25600, SDK.PropertyID.ISO),
				new CameraValue("32000", 0x8B, 32000, SDK.PropertyID.ISO),
				new CameraValue("40000", 0x8D, 40000, SDK.PropertyID.ISO),
				new CameraValue("51200", 0x90, 51200, SDK.PropertyID.ISO),
				new CameraValue("64000", 0x93, 64000, SDK.PropertyID.ISO),
				new CameraValue("80000", 0x95, 80000, SDK.PropertyID.ISO),
				new CameraValue("102400", 0x98, 102400, SDK.PropertyID.ISO),
				new CameraValue("204800", 0xA0, 204800, SDK.PropertyID.ISO),
				new CameraValue("409600", 0xA8, 409600, SDK.PropertyID.ISO),
				new CameraValue("819200", 0xB0, 819200, SDK.PropertyID.ISO),
				new CameraValue("N/A", -1, 0, SDK.PropertyID.ISO)
			};

		public static CameraValue GetValue(int value) { return GetValue(value, values); }
		public static CameraValue GetValue(string value) { return GetValue(value, values); }
	}

	/// <summary>
	/// Auto focus modes.
	/// </summary>
	public sealed class AFModeValues : ValueBase
	{
		static readonly List<CameraValue> values = new List<CameraValue>()
			{
				new CameraValue("One-Shot AF", 0x00, 0, SDK.PropertyID.AFMode),
				new CameraValue("AI Servo AF", 0x01, 1, SDK.PropertyID.AFMode),
				new CameraValue("AI Focus AF", 0x02, 2, SDK.PropertyID.AFMode),
				new CameraValue("Manual Focus", 0x03, 3, SDK.PropertyID.AFMode),
				new CameraValue("N/A", -1, 0, SDK.PropertyID.AFMode)
			};

		public static CameraValue GetValue(int value) { return GetValue(value, values); }
		public static CameraValue GetValue(string value) { return GetValue(value, values); }
	}

	/// <summary>
	/// Live view auto focus modes, under the names the scan screen lists them by.
	/// </summary>
	public sealed class EVFAFModeValues : ValueBase
	{
		static readonly List<CameraValue> values = new List<CameraValue>()
			{
				new CameraValue("Quick", 0x00, 0, SDK.PropertyID.Evf_AFMode),
				new CameraValue("Live", 0x01, 1, SDK.PropertyID.Evf_AFMode),
				new CameraValue("LiveFace", 0x02, 2, SDK.PropertyID.Evf_AFMode),
				new CameraValue("LiveMulti", 0x03, 3, SDK.PropertyID.Evf_AFMode),
				new CameraValue("LiveZone", 0x04, 4, SDK.PropertyID.Evf_AFMode),
				new CameraValue("LiveSingleExpandCross", 0x05, 5, SDK.PropertyID.Evf_AFMode),
				new CameraValue("LiveSingleExpandSurround", 0x06, 6, SDK.PropertyID.Evf_AFMode),
				new CameraValue("LiveZoneLargeH", 0x07, 7, SDK.PropertyID.Evf_AFMode),
				new CameraValue("LiveZoneLargeV", 0x08, 8, SDK.PropertyID.Evf_AFMode),
				new CameraValue("Catch", 0x09, 9, SDK.PropertyID.Evf_AFMode),
				new CameraValue("Spot", 0x0A, 10, SDK.PropertyID.Evf_AFMode),
				new CameraValue("FlexibleZone1", 0x0B, 11, SDK.PropertyID.Evf_AFMode),
				new CameraValue("FlexibleZone2", 0x0C, 12, SDK.PropertyID.Evf_AFMode),
				new CameraValue("FlexibleZone3", 0x0D, 13, SDK.PropertyID.Evf_AFMode),
				new CameraValue("WholeArea", 0x0E, 14, SDK.PropertyID.Evf_AFMode),
				new CameraValue("N/A", -1, 0, SDK.PropertyID.Evf_AFMode)
			};

		public static CameraValue GetValue(int value) { return GetValue(value, values); }
		public static CameraValue GetValue(string value) { return GetValue(value, values); }
	}

	public static class PictureStyleValues
	{
		/// <summary>
		/// The camera's "Standard" picture style.
		/// </summary>
		public static readonly SDK.PictureStyleDesc defualtDescValue = new SDK.PictureStyleDesc()
		{
			Contrast = 0,
			Sharpness = 3,
			Saturation = 0,
			ColorTone = 0
		};
	}
}
