/*
 * Scale choices for a 360 view, numbered 0 to 4, serializable.
 */
using System;

namespace CyreRel
{
    [Serializable]
    public enum Scan360ViewSize
    {
        scale50,
        scale75,
        scale100,
        scale125,
        scale150
    }
}
