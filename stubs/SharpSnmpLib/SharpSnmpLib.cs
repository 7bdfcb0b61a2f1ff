// Replacement for the Lextm.SharpSnmpLib package, which the NuGet registry here does not serve.
// Own code, written from the callers in src/: only the members VALREVEX uses, each doing the real
// work (dotted object identifiers, UTF-8 octet strings, 32-bit integers). No SNMP messaging.
using System;
using System.Linq;
using System.Text;

namespace Lextm.SharpSnmpLib
{
    /// <summary>
    /// SNMP data type codes (the ASN.1 tags) that VALREVEX reads or checks.
    /// </summary>
    public enum SnmpType
    {
        Integer32 = 0x02,
        OctetString = 0x04,
        NoSuchObject = 0x80,
        NoSuchInstance = 0x81,
        EndOfMibView = 0x82
    }

    /// <summary>
    /// A value carried in an SNMP variable binding.
    /// </summary>
    public interface ISnmpData
    {
        SnmpType TypeCode { get; }
    }

    /// <summary>
    /// An object identifier: a sequence of numeric arcs such as 1.3.6.1.2.1.
    /// </summary>
    public sealed class ObjectIdentifier
    {
        private readonly uint[] m_arcs;

        /// <summary>
        /// Parses dotted text such as "1.3.6.1.4.1"; any part that is not a number throws.
        /// </summary>
        public ObjectIdentifier(string text)
        {
            if (text == null)
                throw new ArgumentNullException("text");
            m_arcs = text.Split('.').Select(part =>
            {
                uint arc;
                if (!uint.TryParse(part, out arc))
                    throw new ArgumentException("invalid object identifier: " + text, "text");
                return arc;
            }).ToArray();
        }

        public ObjectIdentifier(uint[] arcs)
        {
            if (arcs == null)
                throw new ArgumentNullException("arcs");
            m_arcs = (uint[])arcs.Clone();
        }

        /// <summary>
        /// Returns a copy of the arcs, so callers cannot change the identifier.
        /// </summary>
        public uint[] ToNumerical()
        {
            return (uint[])m_arcs.Clone();
        }
    }

    /// <summary>
    /// A variable binding: an object identifier and its value.
    /// </summary>
    public sealed class Variable
    {
        public Variable(ObjectIdentifier id, ISnmpData data)
        {
            Id = id;
            Data = data;
        }

        public ObjectIdentifier Id { get; private set; }

        public ISnmpData Data { get; private set; }
    }

    /// <summary>
    /// An octet string, held as bytes; text is stored as UTF-8.
    /// </summary>
    public sealed class OctetString : ISnmpData
    {
        private readonly byte[] m_raw;

        public OctetString(string text)
        {
            if (text == null)
                throw new ArgumentNullException("text");
            m_raw = Encoding.UTF8.GetBytes(text);
        }

        public SnmpType TypeCode
        {
            get { return SnmpType.OctetString; }
        }

        /// <summary>
        /// Decodes the bytes with the given encoding.
        /// </summary>
        public string ToString(Encoding encoding)
        {
            if (encoding == null)
                throw new ArgumentNullException("encoding");
            return encoding.GetString(m_raw);
        }
    }

    /// <summary>
    /// A signed 32-bit integer value.
    /// </summary>
    public sealed class Integer32 : ISnmpData
    {
        private readonly int m_value;

        public Integer32(int value)
        {
            m_value = value;
        }

        public SnmpType TypeCode
        {
            get { return SnmpType.Integer32; }
        }

        public int ToInt32()
        {
            return m_value;
        }

        public override string ToString()
        {
            return m_value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
