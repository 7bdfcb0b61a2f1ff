/*
 * Maps a unit port to its PortType using the final numeric component of its vendor type
 * identifier. The method throws on a null port, a missing or empty identifier, or a final value
 * from 10 to 16.
 */
using System;
using VALREVEX.Extensions;
using VALREVEX.Service.Data;
using VALREVEX.Service.Enums;

namespace VALREVEX.Service.Extensions
{
    public static class UnitPortExtensions
    {
        public static PortType Type(this IUnitPort entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            var ids = entity.VendorType.ToNumerical();
            if (ids == null)
            {
                throw new Exception("vendorType is null");
            }
            if (ids.Length == 0)
            {
                throw new Exception("vendor type is invalid");
            }
            var vendor_type = ids[ids.Length - 1];
            // Only 10 through 16 are rejected. Values 0–9 and anything above 16 are cast directly,
            // so, for example, a final component of 5 yields (PortType)5.
            if (vendor_type > 9 && vendor_type < 17)
            {
                throw new Exception("port type is out of range");
            }
            return (PortType)vendor_type;
        }
    }
}
