using VALREVEX.Service.Enums;
using VALREVEX.Service.Structs;

namespace VALREVEX.Service.Data
{
    /// <summary>
    /// Netowork
    /// </summary>
    public interface INetwork : IPhysicalEntity
    {
        /// <summary>
        /// Gets entity ID, which corresponds to the id key in the PERMISSIONS table
        /// </summary>
        ulong ID { get; }
    }
}
