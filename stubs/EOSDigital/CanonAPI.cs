// Stand-in for the Canon EDSDK wrapper (EOSDigital.API, not served): the SDK handle and its error
// events. The EDSDK is not present, so no camera is ever found or added.
using System;
using System.Collections.Generic;
using EOSDigital.SDK;
namespace EOSDigital.API
{
	public delegate void CameraAddedHandler(CanonAPI sender);
	public delegate void SDKExceptionHandler(object sender, ErrorCode ex);
	public delegate void GeneralExceptionHandler(object sender, Exception ex);

	public class CanonAPI : IDisposable
	{
		public event CameraAddedHandler CameraAdded;

		public List<Camera> GetCameraList()
		{
			return new List<Camera>();
		}

		public void Dispose()
		{
		}
	}

	public static class ErrorHandler
	{
		public static event SDKExceptionHandler NonSevereErrorHappened;
		public static event GeneralExceptionHandler SevereErrorHappened;
	}
}
