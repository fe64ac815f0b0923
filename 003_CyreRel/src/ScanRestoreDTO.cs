/*
 * Carries four string values for one scan, with no logic of its own.
 */
namespace CyreRel
{
    public class ScanRestoreDTO
    {
        public string scan_id { get; set; }

        public string created { get; set; }

        public string path { get; set; }

        public string name { get; set; }
    }
}
