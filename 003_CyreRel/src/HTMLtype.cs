/*
 * Kinds of HTML target: local, AWS, FTP or an external cloud.
 */
namespace CyreRel
{
    public enum HTMLtype
    {
        local,
        AWS,
        FTP,
        ExternalCloud
    }
}
