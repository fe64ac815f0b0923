/*
 * Maps movie recording formats to codes under the MovieParam property. Each entry pairs a label
 * naming resolution, frame rate and encoding with an integer code and an equal double. The static
 * constructor builds a private list once, ordered by ascending code apart from a final "unknown"
 * entry, and the GetValue overloads hand that list to the inherited ValueBase lookup. Four named
 * resolution fields also appear as list entries, while Invalid and defualtValue stay outside the
 * list. OnStartResolution and RecordingStartResolution reuse two of the named formats.
 */
using System.Collections.Generic;
using System.Linq;
namespace EOSDigital.API
{
	/// <summary>
	/// Holds values for Movie Filming settings.
	/// </summary>
	public sealed class MovieParamValues : ValueBase
	{
		/// <summary>
		/// Only the static constructor assigns this. C# guarantees that constructor has run before
		/// Values, GetValue or any other static member is first reached.
		/// </summary>
		static List<CameraValue> values;
		/// <summary>
		/// ToArray returns a new array on every call, so changing the returned array's slots leaves
		/// the stored list untouched. The order matches the list, with "unknown" in the last slot.
		/// </summary>
		public static CameraValue[] Values { get { return values.ToArray(); } }

		/// <summary>
		/// Used if value is not defined. Unknown state.
		/// </summary>
		public static readonly CameraValue Invalid = new CameraValue("N/A", -1, 0,SDK.PropertyID.MovieParam);
		/// <summary>
		/// Code 1 and double 1, labelled "Entire screen". Unlike the four resolution fields below,
		/// this field is never added to values, so the list that GetValue searches does not contain
		/// it. Its label also breaks the resolution_rate_codec naming used by the list entries.
		/// </summary>
		public static readonly CameraValue defualtValue = new CameraValue("Entire screen", 1, 1, SDK.PropertyID.MovieParam);
		/// <summary>
		/// The int code and the double are both 332848. The static constructor places this field
		/// into values between 3840x2160_2500_alli_editing (332816) and 3840x2160_2500_ipb_light
		/// (332849), which keeps the list in ascending code order. RecordingStartResolution is
		/// initialized from this field.
		/// </summary>
		public static readonly CameraValue Res4K25FPS = new CameraValue("3840x2160_2500_ipb_standard", 332848, 332848, SDK.PropertyID.MovieParam);
		/// <summary>
		/// The code and double are 1584, and the field sits in values between
		/// 1920x1080_5000_alli_editing (1552) and 1920x1080_5994_alli_editing (1808). The same
		/// label text also belongs to a separate list entry with code 5680, so the label alone does
		/// not single out this entry.
		/// </summary>
		public static readonly CameraValue ResFHD50FPS = new CameraValue("1920x1080_5000_ipb_standard", 1584, 1584, SDK.PropertyID.MovieParam);
		/// <summary>
		/// The code and double are 1072, and the field sits in values between
		/// 1920x1080_2500_alli_editing (1040) and 1920x1080_2997 (1280). Its label also belongs to
		/// a separate entry at 5168. OnStartResolution is initialized from this field.
		/// </summary>
		public static readonly CameraValue ResFHD25FPS = new CameraValue("1920x1080_2500_ipb_standard", 1072, 1072, SDK.PropertyID.MovieParam);
		/// <summary>
		/// The code and double are 71216, placed between 71184 and 71440 in values. A different
		/// entry at 70705 is labelled "1280x720_5000_ipb_standard 1". That extra " 1" makes its
		/// text distinct from this field's label, even though both names describe the same format.
		/// </summary>
		public static readonly CameraValue ResHD50FPS = new CameraValue("1280x720_5000_ipb_standard", 71216, 71216, SDK.PropertyID.MovieParam);

		/// <summary>
		/// Static field initializers run in textual order, so this line must stay below
		/// ResFHD25FPS. If it were moved above, it would copy that field while it still held its
		/// default value. Because the field is readonly, it cannot later be switched to another
		/// format.
		/// </summary>
		public static readonly CameraValue OnStartResolution = ResFHD25FPS;
		/// <summary>
		/// This follows the same ordering rule as OnStartResolution and must stay below Res4K25FPS
		/// to pick up the built value rather than the field's default.
		/// </summary>
		public static readonly CameraValue RecordingStartResolution = Res4K25FPS;

		/// <summary>
		/// All three overloads search only the private list. The list's own code −1 entry is the
		/// "unknown" one; Invalid also uses −1 but is not in the list.
		/// </summary>
		public static CameraValue GetValue(int value) { return GetValue(value, values); }
		/// <summary>
		/// Several labels appear twice with different codes, so text lookups face repeated
		/// candidates. For example, "1920x1080_2398_alli_editing" is at both 528 and 4624, and
		/// "1920x1080_2500_ipb_standard" is at both 1072 and 4656.
		/// </summary>
		public static CameraValue GetValue(string value) { return GetValue(value, values); }
		/// <summary>
		/// Every entry's double equals its int code except the last. There, 4294967295 is 2^32 − 1,
		/// the same 32-bit pattern as the int −1 it is paired with.
		/// </summary>
		public static CameraValue GetValue(double value) { return GetValue(value, values); }

		/// <summary>
		/// Field initializers have already run when this body starts, so the four named resolution
		/// fields are inserted as built values rather than defaults.
		/// </summary>
		static MovieParamValues()
		{
			// Entries are grouped by resolution, then by label-only raw formats, then by _crop
			// formats with codes above 134 million, then the closing "unknown". Codes ascend
			// throughout, which is why "640x480_2397" (132352) follows "640x480_2500" (132096).
			// Within one rate, alli_editing, ipb_standard and ipb_light usually follow each other,
			// and ipb_light is ipb_standard plus one, e.g. 4656 and 4657. The 7680x4320_2400 rate
			// has no alli_editing entry.
			values = new List<CameraValue>
			{
				new CameraValue("", 0, 0,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2398", 512, 512,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2398_alli_editing", 528, 528,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2398_ipb_standard", 560, 560,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2400", 768, 768,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2400_alli_editing", 784, 784,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2400_ipb_standard", 816, 816,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2500", 1024, 1024,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2500_alli_editing", 1040, 1040,SDK.PropertyID.MovieParam),
				ResFHD25FPS,
				new CameraValue("1920x1080_2997", 1280, 1280,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2997_alli_editing", 1296, 1296,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2997_ipb_standard", 1328, 1328,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_5000_alli_editing", 1552, 1552,SDK.PropertyID.MovieParam),
				ResFHD50FPS,
				new CameraValue("1920x1080_5994_alli_editing", 1808, 1808,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_5994_ipb_standard", 1840, 1840,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2398_alli_editing", 4624, 4624,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2398_ipb_standard", 4656, 4656,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2398_ipb_light", 4657, 4657,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2400_alli_editing", 4880, 4880,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2400_ipb_standard", 4912, 4912,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2400_ipb_light", 4913, 4913,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2500_alli_editing", 5136, 5136,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2500_ipb_standard", 5168, 5168,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2500_ipb_light", 5169, 5169,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2997_alli_editing", 5392, 5392,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2997_ipb_standard", 5424, 5424,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2997_ipb_light", 5425, 5425,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_5000_alli_editing", 5648, 5648,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_5000_ipb_standard", 5680, 5680,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_5000_ipb_light", 5681, 5681,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_5994_alli_editing", 5904, 5904,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_5994_ipb_standard", 5936, 5936,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_5994_ipb_light", 5937, 5937,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_10000_alli_editing", 6160, 6160,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_11988_alli_editing", 6416, 6416,SDK.PropertyID.MovieParam),
				new CameraValue("1280x720_5000", 67072, 67072,SDK.PropertyID.MovieParam),
				new CameraValue("1280x720_5994", 67328, 67328,SDK.PropertyID.MovieParam),
				new CameraValue("1280x720_1000_alli_editing", 67600, 67600,SDK.PropertyID.MovieParam),
				new CameraValue("1280x720_1199_alli_editing", 67856, 67856,SDK.PropertyID.MovieParam),
				new CameraValue("1280x720_2500_ipb_standard", 70704, 70704,SDK.PropertyID.MovieParam),
				new CameraValue("1280x720_5000_ipb_standard 1", 70705, 70705,SDK.PropertyID.MovieParam),
				new CameraValue("1280x720_2997_ipb_standard", 70960, 70960,SDK.PropertyID.MovieParam),
				new CameraValue("1280x720_2997_ipb_light", 70961, 70961,SDK.PropertyID.MovieParam),
				new CameraValue("1280x720_5000_alli_editing", 71184, 71184,SDK.PropertyID.MovieParam),
				ResHD50FPS,
				new CameraValue("1280x720_5994_alli_editing", 71440, 71440,SDK.PropertyID.MovieParam),
				new CameraValue("1280x720_5994_ipb_standard", 71472, 71472,SDK.PropertyID.MovieParam),
				new CameraValue("1280x720_10000_alli_editing", 71696, 71696,SDK.PropertyID.MovieParam),
				new CameraValue("1280x720_10000_ipb_standard", 71728, 71728,SDK.PropertyID.MovieParam),
				new CameraValue("1280x720_11988_alli_editing", 71952, 71952,SDK.PropertyID.MovieParam),
				new CameraValue("1280x720_11988_ipb_standard", 71984, 71984,SDK.PropertyID.MovieParam),
				new CameraValue("640x480_2500", 132096, 132096,SDK.PropertyID.MovieParam),
				new CameraValue("640x480_2397", 132352, 132352,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_2398_motion_jpg", 197184, 197184,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_2400_motion_jpg", 197440, 197440,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_2500_motion_jpg", 197696, 197696,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_2997_motion_jpg", 197952, 197952,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_2398_alli_editing", 201232, 201232,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_2398_ipb_standard", 201264, 201264,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_2398_ipb_light", 201265, 201265,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_2400_alli_editing", 201488, 201488,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_2400_ipb_standard", 201520, 201520,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_2400_ipb_light", 201521, 201521,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_2500_alli_editing", 201744, 201744,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_2500_ipb_standard", 201776, 201776,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_2500_ipb_light", 201777, 201777,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_2997_alli_editing", 202000, 202000,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_2997_ipb_standard", 202032, 202032,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_2997_ipb_light", 202033, 202033,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_5000_alli_editing", 202256, 202256,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_5000_ipb_standard", 202288, 202288,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_5000_ipb_light", 202289, 202289,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_5994_alli_editing", 202512, 202512,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_5994_ipb_standard", 202544, 202544,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_5994_ipb_light", 202545, 202545,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_10000_alli_editing", 202768, 202768,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_11988_alli_editing", 203024, 203024,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_2398_alli_editing", 332304, 332304,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_2398_ipb_standard", 332336, 332336,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_2398_ipb_light", 332337, 332337,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_2400_alli_editing", 332560, 332560,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_2400_ipb_standard", 332592, 332592,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_2400_ipb_light", 332593, 332593,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_2500_alli_editing", 332816, 332816,SDK.PropertyID.MovieParam),
				Res4K25FPS,
				new CameraValue("3840x2160_2500_ipb_light", 332849, 332849,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_2997_alli_editing", 333072, 333072,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_2997_ipb_standard", 333104, 333104,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_2997_ipb_light", 333105, 333105,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_5000_alli_editing", 333328, 333328,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_5000_ipb_standard", 333360, 333360,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_5000_ipb_light", 333361, 333361,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_5994_alli_editing", 333584, 333584,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_5994_ipb_standard", 333616, 333616,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_5994_ipb_light", 333617, 333617,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_10000_alli_editing", 333840, 333840,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_11988_alli_editing", 334096, 334096,SDK.PropertyID.MovieParam),
				new CameraValue("8192x4320_2398_alli_editing", 528912, 528912,SDK.PropertyID.MovieParam),
				new CameraValue("8192x4320_2398_ipb_standard", 528944, 528944,SDK.PropertyID.MovieParam),
				new CameraValue("8192x4320_2398_ipb_light", 528945, 528945,SDK.PropertyID.MovieParam),
				new CameraValue("8192x4320_2400_alli_editing", 529168, 529168,SDK.PropertyID.MovieParam),
				new CameraValue("8192x4320_2400_ipb_standard", 529200, 529200,SDK.PropertyID.MovieParam),
				new CameraValue("8192x4320_2400_ipb_light", 529201, 529201,SDK.PropertyID.MovieParam),
				new CameraValue("8192x4320_2500_alli_editing", 529424, 529424,SDK.PropertyID.MovieParam),
				new CameraValue("8192x4320_2500_ipb_standard", 529456, 529456,SDK.PropertyID.MovieParam),
				new CameraValue("8192x4320_2500_ipb_light", 529457, 529457,SDK.PropertyID.MovieParam),
				new CameraValue("8192x4320_2997_alli_editing", 529680, 529680,SDK.PropertyID.MovieParam),
				new CameraValue("8192x4320_2997_ipb_standard", 529712, 529712,SDK.PropertyID.MovieParam),
				new CameraValue("8192x4320_2997_ipb_light", 529713, 529713,SDK.PropertyID.MovieParam),
				new CameraValue("7680x4320_2398_alli_editing", 594448, 594448,SDK.PropertyID.MovieParam),
				new CameraValue("7680x4320_2398_ipb_standard", 594480, 594480,SDK.PropertyID.MovieParam),
				new CameraValue("7680x4320_2398_ipb_light", 594481, 594481,SDK.PropertyID.MovieParam),
				new CameraValue("7680x4320_2400_ipb_standard", 594736, 594736,SDK.PropertyID.MovieParam),
				new CameraValue("7680x4320_2400_ipb_light", 594737, 594737,SDK.PropertyID.MovieParam),
				new CameraValue("7680x4320_2500_alli_editing", 594960, 594960,SDK.PropertyID.MovieParam),
				new CameraValue("7680x4320_2500_ipb_standard", 594992, 594992,SDK.PropertyID.MovieParam),
				new CameraValue("7680x4320_2500_ipb_light", 594993, 594993,SDK.PropertyID.MovieParam),
				new CameraValue("7680x4320_2997_alli_editing", 595216, 595216,SDK.PropertyID.MovieParam),
				new CameraValue("7680x4320_2997_ipb_standard", 595248, 595248,SDK.PropertyID.MovieParam),
				new CameraValue("7680x4320_2997_ipb_light", 595249, 595249,SDK.PropertyID.MovieParam),
				new CameraValue("2398_raw", 668272, 668272,SDK.PropertyID.MovieParam),
				new CameraValue("2398_raw_light", 668273, 668273,SDK.PropertyID.MovieParam),
				new CameraValue("2400_raw", 668528, 668528,SDK.PropertyID.MovieParam),
				new CameraValue("2400_raw_light", 668529, 668529,SDK.PropertyID.MovieParam),
				new CameraValue("2500_raw", 668784, 668784,SDK.PropertyID.MovieParam),
				new CameraValue("2500_raw_light", 668785, 668785,SDK.PropertyID.MovieParam),
				new CameraValue("2997_raw", 669040, 669040,SDK.PropertyID.MovieParam),
				new CameraValue("2997_raw_light", 669041, 669041,SDK.PropertyID.MovieParam),
				new CameraValue("5000_raw", 669296, 669296,SDK.PropertyID.MovieParam),
				new CameraValue("5994_raw", 669552, 669552,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2398_alli_editing_crop", 134222352, 134222352,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2398_ipb_standard_crop", 134222384, 134222384,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2398_ipb_light_crop", 134222385, 134222385,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2500_alli_editing_crop", 134222864, 134222864,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2500_ipb_standard_crop", 134222896, 134222896,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2500_ipb_light_crop", 134222897, 134222897,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2997_alli_editing_crop", 134223120, 134223120,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2997_ipb_standard_crop", 134223152, 134223152,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_2997_ipb_light_crop", 134223153, 134223153,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_5000_alli_editing_crop", 134223376, 134223376,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_5000_ipb_standard_crop", 134223408, 134223408,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_5000_ipb_light_crop", 134223409, 134223409,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_5994_alli_editing_crop", 134223632, 134223632,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_5994_ipb_standard_crop", 134223664, 134223664,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_5994_ipb_light_crop", 134223665, 134223665,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_10000_alli_editing_crop", 134223888, 134223888,SDK.PropertyID.MovieParam),
				new CameraValue("1920x1080_11988_alli_editing_crop", 134224144, 134224144,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_2398_alli_editing_crop", 134418960, 134418960,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_2398_ipb_standard_crop", 134418992, 134418992,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_2398_ipb_light_crop", 134418993, 134418993,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_2400_alli_editing_crop", 134419216, 134419216,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_2400_ipb_standard_crop", 134419248, 134419248,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_2400_ipb_light_crop", 134419249, 134419249,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_2500_alli_editing_crop", 134419472, 134419472,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_2500_ipb_standard_crop", 134419504, 134419504,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_2500_ipb_light_crop", 134419505, 134419505,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_2997_alli_editing_crop", 134419728, 134419728,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_2997_ipb_standard_crop", 134419760, 134419760,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_2997_ipb_light_crop", 134419761, 134419761,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_5000_alli_editing_crop", 134419984, 134419984,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_5000_ipb_standard_crop", 134420016, 134420016,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_5000_ipb_light_crop", 134420017, 134420017,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_5994_alli_editing_crop", 134420240, 134420240,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_5994_ipb_standard_crop", 134420272, 134420272,SDK.PropertyID.MovieParam),
				new CameraValue("4096x2160_5994_ipb_light_crop", 134420273, 134420273,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_2398_alli_editing_crop", 134550032, 134550032,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_2398_ipb_standard_crop", 134550064, 134550064,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_2398_ipb_light_crop", 134550065, 134550065,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_2500_alli_editing_crop", 134550544, 134550544,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_2500_ipb_standard_crop", 134550576, 134550576,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_2500_ipb_light_crop", 134550577, 134550577,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_2997_alli_editing_crop", 134550800, 134550800,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_2997_ipb_standard_crop", 134550832, 134550832,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_2997_ipb_light_crop", 134550833, 134550833,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_5000_alli_editing_crop", 134551056, 134551056,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_5000_ipb_standard_crop", 134551088, 134551088,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_5000_ipb_light_crop", 134551089, 134551089,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_5994_alli_editing_crop", 134551312, 134551312,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_5994_ipb_standard_crop", 134551344, 134551344,SDK.PropertyID.MovieParam),
				new CameraValue("3840x2160_5994_ipb_light_crop", 134551345, 134551345,SDK.PropertyID.MovieParam),
				new CameraValue("unknown", -1, 4294967295,SDK.PropertyID.MovieParam)
			};
		}
	}
}
