using System;

namespace DiaCamAutoupdater
{
    /// <summary>
    /// One entry of the update list: the package path, its newest version and where to download it.
    /// </summary>
    public class RemoteFile
    {
        public String Path { get; set; }
        public String LastVer { get; set; }
        public String Url { get; set; }
    }
}
