// Stand-in for the Canon EDSDK wrapper (EOSDigital.API, not served): a connected Canon camera.
// The EDSDK is not present, so CanonAPI finds no camera and no Camera is ever made; its commands
// throw if reached.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using EOSDigital.SDK;
namespace EOSDigital.API
{
	public delegate void CameraUpdateHandler(Camera sender);
	public delegate void LiveViewUpdate(Camera sender, Stream img);
	public delegate void DownloadHandler(Camera sender, DownloadInfo Info);
	public delegate void ProgressHandler(object sender, int progress);
	public delegate void StateChangeHandler(Camera sender, StateEventID eventID, int parameter);
	public delegate void ObjectChangeHandler(Camera sender, ObjectEventID eventID, IntPtr reference);
	public delegate void PropertyChangeHandler(Camera sender, PropertyEventID eventID, PropertyID propID, int parameter);

	/// <summary>
	/// A file on the camera that is ready to download.
	/// </summary>
	public sealed class DownloadInfo
	{
		public IntPtr Reference { get; private set; }
		public string FileName { get; private set; }

		internal DownloadInfo(IntPtr reference, string fileName)
		{
			Reference = reference;
			FileName = fileName;
		}
	}

	/// <summary>
	/// The property values the camera last reported.
	/// </summary>
	public sealed class CameraModel
	{
		readonly Dictionary<PropertyID, uint> properties = new Dictionary<PropertyID, uint>();

		public void SetPropertyInt32(PropertyID propID, uint value)
		{
			properties[propID] = value;
		}
	}

	public class Camera
	{
		public event LiveViewUpdate LiveViewUpdated;
		public event ProgressHandler ProgressChanged;
		public event StateChangeHandler StateChanged;
		public event DownloadHandler DownloadReady;
		public event CameraUpdateHandler CameraHasShutdown;
		public event ObjectChangeHandler ObjectChanged;
		public event PropertyChangeHandler PropertyChanged;

		public bool SessionOpen { get; private set; }
		public bool IsDisposed { get; private set; }
		public bool IsLiveViewOn { get; private set; }
		public Size liveViewCoordSize { get; private set; }
		public CameraModel cameraModel { get; } = new CameraModel();

		internal Camera() { }

		static Exception NoCamera()
		{
			return new NotSupportedException("Camera: the Canon EDSDK is not present");
		}

		/// <summary>
		/// Every command throws NotSupportedException in this stub, where the real wrapper sends it
		/// to the camera through the EDSDK.
		/// </summary>
		public void OpenSession(Action<string> log) { throw NoCamera(); }
		public void CloseSession() { throw NoCamera(); }
		public void StartLiveView() { throw NoCamera(); }
		public void StopLiveView() { throw NoCamera(); }
		public void SendCommand(CameraCommand command, int inParam = 0, bool sync = false) { throw NoCamera(); }
		public void SetSetting(PropertyID propID, int value) { throw NoCamera(); }
		public int GetInt32Setting(PropertyID propID) { throw NoCamera(); }
		public CameraValue[] GetSettingsList(PropertyID propID) { throw NoCamera(); }
		public void SetZoomPositionSetting(PropertyID propID, Point point) { throw NoCamera(); }
		public void Set_Picture_Style_Desc(PictureStyleDesc desc) { throw NoCamera(); }
		public void SetCapacity(int bytesPerSector, int numberOfFreeClusters) { throw NoCamera(); }
		public void SetFixedMovieMode(bool isFixed) { throw NoCamera(); }
		public Task SetVideoParamsAsync(int zoom, int iso, int colorTemperature) { throw NoCamera(); }
		public Task SetDefaults_VideoAsync() { throw NoCamera(); }
		public void TakePhotoAsync() { throw NoCamera(); }
		public void TakePhotoBulbAsync(int bulbTime) { throw NoCamera(); }
		public void PreStartRecording() { throw NoCamera(); }
		public bool StartFilming(bool PCLiveview) { throw NoCamera(); }
		public bool StopFilming(bool saveFilm, bool stopLiveView) { throw NoCamera(); }
		public void DownloadFile(DownloadInfo Info, string directory) { throw NoCamera(); }
		public void DeleteDownloadedFile(DownloadInfo Info) { throw NoCamera(); }
		public void RetainReference(IntPtr reference) { throw NoCamera(); }
		public void ReleaseReference(IntPtr reference) { throw NoCamera(); }
	}
}
