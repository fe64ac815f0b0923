/*
 * Supplies a fixed catalog of exposure compensation settings from +5 down to –5 in third and half
 * steps, plus an Invalid marker. Each entry pairs a display label, an integer code and a numeric
 * value under the ExposureCompensation property. The static constructor fills a private list once,
 * and the GetValue overloads hand that list to the inherited ValueBase lookup.
 */
using System.Collections.Generic;
using System.Linq;
namespace EOSDigital.API
{
	/// <summary>
	/// Holds values for Exposure Compensation values.
	/// </summary>
	public sealed class ExpCompValues : ValueBase
	{
		/// <summary>
		/// Only the static constructor assigns this. C# runs that constructor before any static
		/// member here is first used, so Values and GetValue never see it unassigned.
		/// </summary>
		static List<CameraValue> values;
		/// <summary>
		/// ToArray builds a new array on every call, so a caller can reorder or overwrite its slots
		/// without changing the stored list. The order follows the list, from +5 down to –5 with
		/// Invalid last.
		/// </summary>
		public static CameraValue[] Values { get { return values.ToArray(); } }

		/// <summary>
		/// No Exposure compensation, auto-exposure
		/// </summary>
		public static readonly CameraValue Zero = new CameraValue("0", 0, 0, SDK.PropertyID.ExposureCompensation);

		/// <summary>
		/// Used if value is not defined. Unknown state.
		/// </summary>
		public static readonly CameraValue Invalid = new CameraValue("N/A", -1, 0, SDK.PropertyID.ExposureCompensation);

		/// <summary>
		/// Each overload passes the private list to the base-class GetValue, so only entries added
		/// in the static constructor take part in the lookup. The argument type decides which base
		/// overload receives it.
		/// </summary>
		public static CameraValue GetValue(int value) { return GetValue(value, values); }
		public static CameraValue GetValue(string value) { return GetValue(value, values); }
		public static CameraValue GetValue(double value) { return GetValue(value, values); }

		/// <summary>
		/// Static field initializers run before this body, so Zero and Invalid are already built
		/// when they are placed into the list here.
		/// </summary>
		static ExpCompValues()
		{
			// Entries run from the largest value to the smallest, and Zero and Invalid both carry
			// the double 0, with Zero placed earlier. Labels from –1/3 to –3 begin with an en
			// dash, while –3 1/3 to –5 begin with an ASCII hyphen-minus. The ±1/3 and ±2/3 doubles
			// are computed as 1.0/3.0 and 2.0/3.0, while the larger third steps use rounded
			// literals such as 4.666666666666667.
			values = new List<CameraValue>()
				{
					new CameraValue("+5", 40, 5, SDK.PropertyID.ExposureCompensation),
					new CameraValue("+4 2/3", 37, 4.666666666666667, SDK.PropertyID.ExposureCompensation),
					new CameraValue("+4 1/2", 36, 4.5, SDK.PropertyID.ExposureCompensation),
					new CameraValue("+4 1/3", 35, 4.333333333333333, SDK.PropertyID.ExposureCompensation),
					new CameraValue("+4", 32, 4, SDK.PropertyID.ExposureCompensation),
					new CameraValue("+3 2/3", 29, 3.6666666666666665, SDK.PropertyID.ExposureCompensation),
					new CameraValue("+3 1/2", 28, 3.5, SDK.PropertyID.ExposureCompensation),
					new CameraValue("+3 1/3", 27, 3.3333333333333335, SDK.PropertyID.ExposureCompensation),
					new CameraValue("+3", 24, 3, SDK.PropertyID.ExposureCompensation),
					new CameraValue("+2 2/3", 21, 2.6666666666666665, SDK.PropertyID.ExposureCompensation),
					new CameraValue("+2 1/2", 20, 2.5, SDK.PropertyID.ExposureCompensation),
					new CameraValue("+2 1/3", 19, 2.3333333333333335, SDK.PropertyID.ExposureCompensation),
					new CameraValue("+2", 16, 2, SDK.PropertyID.ExposureCompensation),
					new CameraValue("+1 2/3", 13, 1.6666666666666665, SDK.PropertyID.ExposureCompensation),
					new CameraValue("+1 1/2", 12, 1.5, SDK.PropertyID.ExposureCompensation),
					new CameraValue("+1 1/3", 11, 1.3333333333333333, SDK.PropertyID.ExposureCompensation),
					new CameraValue("+1", 8, 1, SDK.PropertyID.ExposureCompensation),
					new CameraValue("+2/3", 5, 2.0/3.0, SDK.PropertyID.ExposureCompensation),
					new CameraValue("+1/2", 4, 0.5, SDK.PropertyID.ExposureCompensation),
					new CameraValue("+1/3", 3, 1.0/3.0, SDK.PropertyID.ExposureCompensation),
					Zero,
					new CameraValue("–1/3", 253, -1.0/3.0, SDK.PropertyID.ExposureCompensation),
					new CameraValue("–1/2", 252, -0.5, SDK.PropertyID.ExposureCompensation),
					new CameraValue("–2/3", 251, -2.0/3.0, SDK.PropertyID.ExposureCompensation),
					new CameraValue("–1", 248, -1, SDK.PropertyID.ExposureCompensation),
					new CameraValue("–1 1/3", 245, -1.3333333333333333, SDK.PropertyID.ExposureCompensation),
					new CameraValue("–1 1/2", 244, -1.5, SDK.PropertyID.ExposureCompensation),
					new CameraValue("–1 2/3", 243, -1.6666666666666665, SDK.PropertyID.ExposureCompensation),
					new CameraValue("–2", 240, -2, SDK.PropertyID.ExposureCompensation),
					new CameraValue("–2 1/3", 237, -2.3333333333333335, SDK.PropertyID.ExposureCompensation),
					new CameraValue("–2 1/2", 236, -2.5, SDK.PropertyID.ExposureCompensation),
					new CameraValue("–2 2/3", 235, -2.6666666666666665, SDK.PropertyID.ExposureCompensation),
					new CameraValue("–3", 232, -3, SDK.PropertyID.ExposureCompensation),
					new CameraValue("-3 1/3", 229, -3.3333333333333335, SDK.PropertyID.ExposureCompensation),
					new CameraValue("-3 1/2", 228, -3.5, SDK.PropertyID.ExposureCompensation),
					new CameraValue("-3 2/3", 227, -3.6666666666666665, SDK.PropertyID.ExposureCompensation),
					new CameraValue("-4", 224, -4, SDK.PropertyID.ExposureCompensation),
					new CameraValue("-4 1/3", 221, -4.333333333333333, SDK.PropertyID.ExposureCompensation),
					new CameraValue("-4 1/2", 220, -4.5, SDK.PropertyID.ExposureCompensation),
					new CameraValue("-4 2/3", 219, -4.666666666666667, SDK.PropertyID.ExposureCompensation),
					new CameraValue("-5", 216, -5, SDK.PropertyID.ExposureCompensation),
					Invalid
				};
		}
	}
}
