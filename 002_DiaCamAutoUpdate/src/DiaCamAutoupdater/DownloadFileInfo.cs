using System;

namespace DiaCamAutoupdater
{
    /// <summary>
    /// A file offered for download, as listed in DownloadConfirm.
    /// </summary>
    public class DownloadFileInfo
    {
        public String FileName { get; set; }
        public String LastVer { get; set; }
    }
}
