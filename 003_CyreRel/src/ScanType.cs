/*
 * Serializable scan kinds, where Single is 0 and Pair is 1.
 */
using System;

namespace CyreRel
{
    [Serializable]
    public enum ScanType
    {
        Single,
        Pair
    }
}
