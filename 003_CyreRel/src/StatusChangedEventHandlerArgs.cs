/*
 * Event arguments type that declares no members beyond EventArgs.
 */
using System;

namespace CyreRel
{
    public class StatusChangedEventHandlerArgs : EventArgs
    {
    }
}
