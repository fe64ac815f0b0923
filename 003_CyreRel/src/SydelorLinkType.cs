/*
 * Link kinds: video, B2C, three images, certificate, scan and embed.
 */
using System;

namespace CyreRel
{
    [Serializable]
    public enum SydelorLinkType
    {
        Video,
        B2C,
        Img1,
        Img2,
        Img3,
        Cert,
        Scan,
        Embed
    }
}
