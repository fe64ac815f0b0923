using System;

namespace CyreRel
{
    /// <summary>
    /// Aws is 0 and so is the value of an unset field; None is last, not the default.
    /// </summary>
    [Serializable]
    public enum ScanStorage
    {
        /// <summary>
        /// only in AWS, public links, users depends on env.
        /// </summary>
        Aws,
        /// <summary>
        /// activate the cloud private AWS, and only this.
        /// </summary>
        ExternalAws,
        /// <summary>
        /// only in FTP, public links.
        /// </summary>
        Ftp,
        /// <summary>
        /// only local in the device.
        /// </summary>
        Local,
        /// <summary>
        /// depends on desired mode, save in local and than in aws foles.
        /// </summary>
        None,
        All,
        thumbnails
    }
}
