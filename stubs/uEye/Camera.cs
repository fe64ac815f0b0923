// Stand-in for the IDS uEye .NET SDK (uEyeDotNet.dll, namespaces uEye and uEye.Defines): a plain
// device stand-in with no camera present. Init reports that no device can be opened, so callers
// take their "no camera" path; every other call answers NO_SUCCESS with empty values.
// The real uEyeDotNet.dll can replace it on a scanning station.
using System;
using System.Drawing;

namespace uEye.Defines
{
    /// <summary>
    /// NO_SUCCESS, SUCCESS and CANT_OPEN_DEVICE are the only codes this stub returns.
    /// </summary>
    public enum Status
    {
        NO_SUCCESS = -1,
        SUCCESS = 0,
        CANT_OPEN_DEVICE = 3
    }
}

namespace uEye
{
    using uEye.Defines;

    public class Camera
    {
        /// <summary>
        /// This event is never raised in this stub. The real Camera raises it when a captured frame
        /// is ready.
        /// </summary>
        public event EventHandler EventFrame;

        public Acquisition Acquisition { get; } = new Acquisition();
        public Gain Gain { get; } = new Gain();
        public Memory Memory { get; } = new Memory();
        public Parameter Parameter { get; } = new Parameter();
        public Saturation Saturation { get; } = new Saturation();
        public Timing Timing { get; } = new Timing();

        /// <summary>
        /// This stub ignores cameraId. The real SDK's Init tries to open the camera with that id
        /// and returns SUCCESS when it can.
        /// </summary>
        public Status Init(int cameraId)
        {
            return Status.CANT_OPEN_DEVICE;
        }

        public Status Exit()
        {
            return Status.SUCCESS;
        }
    }

    public class Acquisition
    {
        public Status Capture()
        {
            return Status.NO_SUCCESS;
        }
    }

    public class Gain
    {
        public GainHardware Hardware { get; } = new GainHardware();
    }

    public class GainHardware
    {
        public GainHardwareScaled Scaled { get; } = new GainHardwareScaled();
    }

    public class GainHardwareScaled
    {
        public Status GetRed(out int value) { value = 0; return Status.NO_SUCCESS; }
        public Status GetGreen(out int value) { value = 0; return Status.NO_SUCCESS; }
        public Status GetBlue(out int value) { value = 0; return Status.NO_SUCCESS; }
        public Status SetRed(int value) { return Status.NO_SUCCESS; }
        public Status SetGreen(int value) { return Status.NO_SUCCESS; }
        public Status SetBlue(int value) { return Status.NO_SUCCESS; }
    }

    public class Memory
    {
        public Status Allocate(out int memoryId, bool setAsActive) { memoryId = 0; return Status.NO_SUCCESS; }
        public Status Free(int memoryId) { return Status.NO_SUCCESS; }
        public Status GetActive(out int memoryId) { memoryId = 0; return Status.NO_SUCCESS; }
        public Status GetSize(int memoryId, out int width, out int height) { width = 0; height = 0; return Status.NO_SUCCESS; }
        public Status Lock(int memoryId) { return Status.NO_SUCCESS; }
        public Status Unlock(int memoryId) { return Status.NO_SUCCESS; }
        public Status ToBitmap(int memoryId, out Bitmap bitmap) { bitmap = null; return Status.NO_SUCCESS; }
    }

    public class Parameter
    {
        public Status Load(string fileName) { return Status.NO_SUCCESS; }
        public Status Save(string fileName) { return Status.NO_SUCCESS; }
    }

    public class Saturation
    {
        public Status Get(out int saturationU, out int saturationV) { saturationU = 0; saturationV = 0; return Status.NO_SUCCESS; }
        public Status Set(int saturationU, int saturationV) { return Status.NO_SUCCESS; }
    }

    public class Timing
    {
        public Exposure Exposure { get; } = new Exposure();
    }

    public class Exposure
    {
        public Status Get(out double value) { value = 0; return Status.NO_SUCCESS; }
        public Status Set(double value) { return Status.NO_SUCCESS; }
    }
}
