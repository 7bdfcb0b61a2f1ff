using VALREVEX.Service.Enums;
using VALREVEX.Service.Structs;

namespace VALREVEX.Service.Data
{
    /// <summary>
    /// Ring
    /// </summary>
    public interface IRing : IPhysicalEntity
    {
        /// <summary>
        /// Gets ring ID, corresponds to the key in the RINGS table
        /// </summary>
        ulong ID { get; }

        /// <summary>
        /// Set position information for this ring's shelf map.
        /// </summary>
        /// <param name="SysX">System X position</param>
        /// <param name="SysY">System Y position</param>
        void SetPositions(int SysX, int SysY);

        /// <summary>
        /// Gets the horizontal system position of the shelf map for this ring
        /// </summary>
        int SysX { get; }

        /// <summary>
        /// Gets the vertical system position of the shelf map for this ring
        /// </summary>
        int SysY { get; }
    }
}
