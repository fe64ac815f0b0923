// Stand-in for the Canon EDSDK wrapper (EOSDigital.SDK, not served): the SDK ids, enums and
// structs that the camera code names. Numbers are the EDSDK's own.
namespace EOSDigital.SDK
{
	public enum PropertyID
	{
		SaveTo = 0x0000000B,
		ColorTemperature = 0x00000108,
		ISO = 0x00000402,
		AFMode = 0x00000404,
		Av = 0x00000405,
		Tv = 0x00000406,
		ExposureCompensation = 0x00000407,
		Evf_ZoomPosition = 0x00000502,
		Evf_AFMode = 0x0000050E,
		Record = 0x00000510,
		DC_Zoom = 0x00000600,
		MovieParam = 0x01000423,
	}

	public enum CameraCommand
	{
		ExtendShutDownTimer = 0x00000001,
		DoEvfAf = 0x00000102,
	}

	public enum SaveTo
	{
		Camera = 1,
		Host = 2,
		Both = 3,
	}

	public enum StateEventID
	{
		Shutdown = 0x00000301,
		WillSoonShutDown = 0x00000303,
	}

	public enum ObjectEventID
	{
		VolumeInfoChanged = 0x00000201,
		DirItemCreated = 0x00000204,
	}

	/// <summary>
	/// Kinds of property event and SDK error codes: the callers name none of them.
	/// </summary>
	public enum PropertyEventID
	{
	}

	public enum ErrorCode
	{
	}

	public struct Point
	{
		public int X;
		public int Y;
	}

	public struct Size
	{
		public int Width;
		public int Height;
	}

	/// <summary>
	/// Picture style settings: Contrast, Saturation and ColorTone -4..4, Sharpness 0..7.
	/// </summary>
	public struct PictureStyleDesc
	{
		public int Contrast;
		public int Sharpness;
		public int Saturation;
		public int ColorTone;

		public static bool operator ==(PictureStyleDesc a, PictureStyleDesc b)
		{
			return a.Contrast == b.Contrast && a.Sharpness == b.Sharpness
				&& a.Saturation == b.Saturation && a.ColorTone == b.ColorTone;
		}

		public static bool operator !=(PictureStyleDesc a, PictureStyleDesc b)
		{
			return !(a == b);
		}
	}
}
