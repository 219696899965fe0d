/*
 * Ordering for markers that treats every pair as equal.
 */
using System;

namespace CylonScreensaverXNA
{
    struct Marker : IComparable<Marker>
    {
        public int CompareTo(Marker that)
        {
            return 0;
        }
    }
}
