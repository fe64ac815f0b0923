using System;

namespace CyreRel
{
    public class StatusChangedEventHandlerArgs : EventArgs
    {
        public string Status { get; set; }
    }
}
