using System;

namespace CyreRel
{
    /// <summary>
    /// Progress of an upload or download: Status is the percent done, Source the storage.
    /// </summary>
    public class UploadProcessEventArgs : EventArgs
    {
        public int Status { get; set; }
        public GalrodorAPI.ServiceType Source { get; set; }
    }
}
