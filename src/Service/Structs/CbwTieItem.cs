/*
 * Mutable value type holding two side-and-port pairs, one near and one tie, copied on assignment.
 */
using VALREVEX.Service.Enums;

namespace VALREVEX.Service.Structs
{
    public struct CbwTieItem
    {
        public PathSide SideNear;
        public int CbwPortNear;
        public PathSide SideTie;
        public int CbwPortTie;
    }
}
