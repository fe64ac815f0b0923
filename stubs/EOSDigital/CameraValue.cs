// Stand-in for the Canon EDSDK wrapper (EOSDigital.API, not served): a camera value and the value
// table lookups that ExpCompValues, MovieParamValues and the tables in CameraValues.cs use.
using System.Collections.Generic;
using System.Linq;
namespace EOSDigital.API
{
	/// <summary>
	/// One setting value: its label, the camera's code for it and its number (stops, f-number, ...).
	/// </summary>
	public sealed class CameraValue
	{
		public string StringValue { get; private set; }
		public int IntValue { get; private set; }
		public double DoubleValue { get; private set; }
		public SDK.PropertyID ValueType { get; private set; }

		public CameraValue(string StringValue, int IntValue, double DoubleValue, SDK.PropertyID type)
		{
			this.StringValue = StringValue;
			this.IntValue = IntValue;
			this.DoubleValue = DoubleValue;
			this.ValueType = type;
		}
	}

	/// <summary>
	/// Lookups for the value tables: the first entry in list order that matches. A value that
	/// matches nothing gives the table's entry for code -1 (its "unknown state" entry).
	/// </summary>
	public abstract class ValueBase
	{
		protected static CameraValue GetValue(int value, List<CameraValue> Values)
		{
			return Values.FirstOrDefault(t => t.IntValue == value) ?? Unknown(Values);
		}

		protected static CameraValue GetValue(string value, List<CameraValue> Values)
		{
			return Values.FirstOrDefault(t => t.StringValue == value) ?? Unknown(Values);
		}

		protected static CameraValue GetValue(double value, List<CameraValue> Values)
		{
			return Values.FirstOrDefault(t => t.DoubleValue == value) ?? Unknown(Values);
		}

		static CameraValue Unknown(List<CameraValue> Values)
		{
			return Values.First(t => t.IntValue == -1);
		}
	}
}
