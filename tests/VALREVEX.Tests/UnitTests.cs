/*
 * Tests the unit extension methods against a fixed SONET tree. They cover decoding the vendor-type
 * OID into base code, category, option and step, and looking up group and datapoint definitions by
 * base code. They also cover reading values from GroupData, translating SNMP replies into display
 * text, and reading path elements from unit URIs. xUnit builds a new instance for each test, so
 * changes a test makes to these units never carry over. Replies builds the reply dictionaries that
 * TranslateData reads, keyed by item instance index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lextm.SharpSnmpLib;
using ManagementService;
using VALREVEX.Extensions;
using VALREVEX.Service;
using VALREVEX.Service.Data;
using VALREVEX.Service.Enums;
using VALREVEX.Service.Extensions;
using Xunit;

namespace VALREVEX.Tests
{
    public class UnitTests
    {
        private readonly Tree m_tree = new Tree();
        private readonly NodeEntity m_node;
        private readonly UnitEntity m_service;
        private readonly UnitEntity m_oc12;
        private readonly UnitEntity m_stm4;

        public UnitTests()
        {
            // Node 5 on ring 2 gets a service unit at position 10, an OC-12 optic at 3 and a
            // step-2 optic at 2. Link runs after all three are added.
            m_node = m_tree.Node(m_tree.Ring(m_tree.Network(PathType.PATH_SONET), 2), 5);
            m_service = m_tree.Unit(m_node, 10, Tree.ServiceUnit);
            m_oc12 = m_tree.Optic(m_node, 3);
            m_stm4 = m_tree.Optic(m_node, 2, 2);
            m_tree.Link();
        }

        /// <summary>
        /// An SNMP reply that says the instance does not exist.
        /// </summary>
        private sealed class NoSuchInstance : ISnmpData
        {
            /// <summary>
            /// Used in place of a value to show that an item whose reply has this type code
            /// translates to null.
            /// </summary>
            public SnmpType TypeCode
            {
                get { return SnmpType.NoSuchInstance; }
            }
        }

        /// <summary>
        /// Reads the arguments as index and value pairs, so the count must be even and each index
        /// must be a boxed int. Ints become Integer32, strings become OctetString, and anything
        /// else must already be ISnmpData.
        /// </summary>
        private static Dictionary<uint, Variable> Replies(params object[] values)
        {
            var result = new Dictionary<uint, Variable>();
            for (int i = 0; i < values.Length; i += 2)
            {
                var value = values[i + 1];
                var data = value is int ? new Integer32((int)value) : value is string ? new OctetString((string)value) : (ISnmpData)value;
                // Every Variable shares the OID 1.3, so only the dictionary key tells the items
                // apart.
                result[(uint)(int)values[i]] = new Variable(new ObjectIdentifier("1.3"), data);
            }
            return result;
        }

        [Fact]
        public void UnitDefinitionsJob()
        {
            // Micro firmware 2.1 gives Version 33, (1 << 5) | 1, the same layout as
            // PackVersionNumber.
            m_service.FirmwareVersion = "2.1 (Micro)";
            m_service.Side = 1;
            m_service.Uris = new[] { "urn:x-vn:local-addr:10.1.2.3" };

            Assert.Equal(86434, m_service.BaseCodeNumber());
            Assert.Equal("86434", m_service.UnitXML().Attribute("number").Value);
            Assert.Equal((byte)UnitTypes.IDBYTE_SERVICE, m_service.TypeID());
            Assert.Equal("ServiceUnit", m_service.CustomControl());
            Assert.True(m_service.ResetAllowed());
            Assert.Equal(new[] { "Control" }, m_service.Groups().Select(g => g.Name));
            Assert.Equal(0, m_service.GroupIndexByName("Control"));
            Assert.Equal("MaxHops", m_service.Datapoint(0, 1).Name);
            Assert.Equal("Maximum number of hops", m_service.DatapointByName(0, "MaxHops").Description);
            Assert.Equal(1, m_service.DatapointIndexByName(0, "MaxHops"));
            // Joins ModelName with the base code and the two-digit minor from the vendor type.
            Assert.Equal("M86434 Unit (86434-03)", m_service.Description());
            Assert.Equal(33, m_service.Version());
            Assert.Equal(2, m_service.Category());
            Assert.Equal(1, m_service.SubCategory());
            Assert.Equal(3, m_service.Option());
            Assert.Equal(3, m_service.DisplayOption());
            Assert.Equal(1, m_service.FirmwareStep());
            Assert.Equal(UnitLevelTypes.None, m_service.UnitLevelFromBaseCodeNumber());
            Assert.Equal(UnitLevelTypes.Optic, m_oc12.UnitLevelFromBaseCodeNumber());
            Assert.True(m_oc12.CanPaste((byte)UnitTypes.IDBYTE_STM4, 70));
            // The name Tree gave position 10, 12-03-0010, packs like the serials in TextTests.
            Assert.Equal((12u << 20) | (3u << 13) | 10u, m_service.PermanentID());
            // Side 1 reads as Right.
            Assert.Equal("Right", m_service.SideText());
            Assert.Equal("10.1.2.3", m_service.DiscoveryAddress());
            Assert.Equal(new[] { "On", "Off" }, m_oc12.DatapointByName(0, "Laser").AllowedValues);
        }

        [Fact]
        public void ResetNeedsCanResetTheFirmwareVersionAndTheOption()
        {
            // Firmware 1.31 blocks reset on the same unit that allows it with 2.1.
            m_service.FirmwareVersion = "1.31 (Micro)";
            Assert.False(m_service.ResetAllowed());

            // With minor 1 instead of 3, even firmware 8.0 does not allow reset. Reset is allowed
            // once the vendor type is swapped for the service unit's.
            var early = m_tree.Unit(m_node, 11, Tree.ServiceUnit, 1);
            early.FirmwareVersion = "8.0 (Micro)";
            Assert.False(early.ResetAllowed());
            early.VendorType = m_service.VendorType;
            Assert.True(early.ResetAllowed());

            Assert.False(m_oc12.ResetAllowed());
            Assert.False(m_tree.Unit(m_node, 12, 99999).ResetAllowed());
        }

        [Fact]
        public void UnitIdentifierRules()
        {
            // Step 2 raises Option to 66 while DisplayOption stays at the minor, 2, and the type
            // ID is still that of the OC-12.
            Assert.Equal(66, m_stm4.Option());
            Assert.Equal(2, m_stm4.DisplayOption());
            Assert.Equal(2, m_stm4.FirmwareStep());
            Assert.Equal((byte)UnitTypes.IDBYTE_OC12, m_stm4.TypeID());
            // Without a Micro token the version is 0.
            Assert.Equal(0, new UnitEntity { FirmwareVersion = "3.1 (Boot)" }.Version());

            // A step of 5 is refused only when the option is computed, not when the unit is built.
            var badStep = m_tree.Unit(m_node, 13, Tree.ServiceUnit, 3, 5);
            Assert.Equal("Invalid firmware major step for unit", Assert.ThrowsAny<Exception>(() => badStep.Option()).Message);
            // A vendor type outside lenMuxUnits is refused before any arc is read.
            var foreign = new UnitEntity { VendorType = ObjectIdentifiers.jpaxUnits };
            Assert.Equal("Object identifier does not match IUnit", Assert.ThrowsAny<Exception>(() => foreign.BaseCodeNumber()).Message);
            // Only three arcs follow lenMuxUnits instead of five, which is too short to hold a
            // category.
            var shortType = new UnitEntity { VendorType = new ObjectIdentifier(ObjectIdentifiers.lenMuxUnits.ToNumerical().Concat(new uint[] { 1, 1, 86417 }).ToArray()) };
            Assert.Equal("Invalid object identifier for unit", Assert.ThrowsAny<Exception>(() => shortType.Category()).Message);

            // An unknown base code has no definition, so lookups return null and TypeID throws.
            var unknown = m_tree.Unit(m_node, 14, 99999);
            Assert.Null(unknown.UnitXML());
            Assert.Null(unknown.CustomControl());
            Assert.Null(unknown.CreateGroups());
            Assert.Equal("unit not supported", Assert.ThrowsAny<Exception>(() => unknown.TypeID()).Message);
            Assert.Throws<ArgumentOutOfRangeException>(() => new UnitEntity { Name = "Service" }.PermanentID());
            // Only known sides have text; side 3 gives an empty string.
            Assert.Equal("", new UnitEntity { Side = 3 }.SideText());
            Assert.Equal("", m_service.DiscoveryAddress());
        }

        [Fact]
        public void PasteFollowsTheCopyGroups()
        {
            // Type IDs 52 and 51 paste across each other whatever their second values. Type 25
            // needs the same type on both sides and an equal second value.
            Assert.True(UnitExtensions.CanPaste(52, 200, 51, 0));
            Assert.True(UnitExtensions.CanPaste(25, 3, 25, 3));
            Assert.False(UnitExtensions.CanPaste(25, 3, 25, 4));
            Assert.False(UnitExtensions.CanPaste(25, 3, 51, 3));
            Assert.False(m_service.CanPaste((byte)UnitTypes.IDBYTE_OC12, 3));
        }

        [Fact]
        public void GroupsAndDatapointsByIndexAndName()
        {
            // Passing true refreshes only group 0, the traffic group. Passing false then refreshes
            // every group and appends 0 and 1 to the same Refreshed list.
            m_oc12.CreateAllData(true);
            Assert.Equal(new[] { 0 }, m_oc12.Refreshed);
            m_oc12.CreateAllData(false);
            Assert.Equal(new[] { 0, 0, 1 }, m_oc12.Refreshed);

            // Unknown names give -1, and indexes past the definition give null instead of
            // throwing.
            Assert.Equal(-1, m_oc12.GroupIndexByName("Alarms"));
            Assert.Null(m_oc12.Datapoint(2, 0));
            Assert.Null(m_oc12.Datapoint(0, 5));
            Assert.Null(m_oc12.DatapointByName(0, "ACK"));
            Assert.Equal(-1, m_oc12.DatapointIndexByName(5, "Laser"));
            Assert.Equal(-1, m_oc12.DatapointIndexByName(0, "ACK"));
            Assert.True(m_oc12.Groups()[0].UsedForTraffic);
            Assert.False(m_oc12.Groups()[1].UsedForTraffic);
            Assert.Equal("groups is NULL", Assert.ThrowsAny<Exception>(() => m_tree.Unit(m_node, 14, 99999).CreateAllData(false)).Message);
        }

        [Fact]
        public void DatapointRulesFromTheDefinition()
        {
            var laser = m_oc12.DatapointByName(0, "Laser");
            var level = m_oc12.DatapointByName(0, "RcvLevel");
            var als = m_oc12.DatapointByName(1, "ALS");

            // Tags start at 1 and follow the AllowedValues order: 1 is On and 2 is Off.
            Assert.Equal(new byte[] { 1, 2 }, laser.AllowedTags);
            Assert.Equal("The laser is off", laser.AllowedValueDescription(1));
            Assert.Equal("", level.AllowedValueDescription(1));
            // Description indexes start at 0 in AllowedValues, so -1 and 3 are both out of range.
            Assert.Throws<ArgumentOutOfRangeException>(() => laser.AllowedValueDescription(-1));
            Assert.Throws<ArgumentOutOfRangeException>(() => laser.AllowedValueDescription(3));
            // Fault is not an allowed value but still has an alert status; text with no rule gives
            // StatNone.
            Assert.Equal(DatapointValueStatus.StatAlert, laser.ValueStatus("Fault"));
            Assert.Equal(DatapointValueStatus.StatNone, laser.ValueStatus("Dim"));
            Assert.Equal(2, laser.ValueTag("Off"));
            // Text that is not an allowed value maps to tag 0.
            Assert.Equal(0, laser.ValueTag("Fault"));
            Assert.Equal(2, laser.NumberOfItems);
            Assert.Equal(1, level.NumberOfItems);
            // Laser's two items use instance indexes 11 and 12, the keys the translation tests
            // pass to Replies. RcvLevel has a single item at 0.
            Assert.Equal(11u, laser.StartInstanceIndex);
            Assert.Equal(0u, level.StartInstanceIndex);
            Assert.Equal((byte)DatapointAccess.IsRead, laser.Access);
            Assert.Equal((byte)(DatapointAccess.IsRead | DatapointAccess.IsCopy), als.Access);
            Assert.Equal((byte)(DatapointAccess.IsRead | DatapointAccess.IsWrite), m_service.Datapoint(0, 0).Access);
            Assert.Equal(new[] { "True", "False" }, als.AllowedValues);
            Assert.Equal("-2.8", level.AllowedValues.First());
            Assert.Equal(1, laser.AllowedValueIndex("Off"));
            Assert.Equal(-1, laser.AllowedValueIndex("Fault"));
            Assert.Empty(m_service.Datapoint(0, 1).AllowedValues);
            Assert.Equal("OC-12 receive level", level.Description);
            // The same datapoint's description depends on the unit's step: step 1 gives OC-12 and
            // step 2 gives STM-4.
            Assert.Equal("STM-4 receive level", m_stm4.DatapointByName(0, "RcvLevel").Description);
            Assert.Null(als.Description);
        }

        [Fact]
        public void ValuesAreReadByDatapointThenItem()
        {
            var laser = m_oc12.Datapoint(0, 0);
            Assert.Null(laser.Value(0));

            // GroupData is indexed by group, then datapoint, then item; a null row makes every
            // item of that datapoint null.
            m_oc12.GroupData[0] = new[] { new[] { "On", "Off" }, null };
            Assert.Equal("Off", laser.Value(1));
            Assert.Null(m_oc12.Datapoint(0, 1).Value(0));
            Assert.Throws<ArgumentOutOfRangeException>(() => laser.Value(2));

            // An empty group array puts the datapoint index itself out of range, which throws with
            // its own message.
            m_oc12.GroupData[1] = new string[0][];
            Assert.Equal("data point value out of range", Assert.ThrowsAny<Exception>(() => m_oc12.Datapoint(1, 0).Value(0)).Message);
        }

        [Fact]
        public void TranslateEnumsByValueStatusAndText()
        {
            var laser = m_oc12.Datapoint(0, 0);

            // Item 11 has tag 1, On, with status 3; item 12 has tag 2 with status 2.
            var values = Replies(11, 1, 12, 2);
            var status = Replies(11, 3, 12, 2);
            // With status 2, item 12 gives its text reply Fault instead of the tag's value.
            Assert.Equal(new[] { "On", "Fault" }, laser.TranslateData(values, status, Replies(11, "LASER ON", 12, "Fault")));
            // The text LASER OFF turns item 11 into null while item 12 is unchanged.
            Assert.Equal(new[] { null, "Fault" }, laser.TranslateData(values, status, Replies(11, "LASER OFF", 12, "Fault")));
            // A NoSuchInstance value makes the item null even when its text matches.
            Assert.Equal(new[] { null, "Fault" }, laser.TranslateData(Replies(11, new NoSuchInstance(), 12, 2), status, Replies(11, "On", 12, "Fault")));
            // Without status replies every item is null.
            Assert.Equal(new string[] { null, null }, laser.TranslateData(values, Replies(), Replies(11, "On", 12, "Fault")));
            // Values and status must not be null, but the text dictionary may be, as the next test
            // shows.
            Assert.Throws<ArgumentNullException>(() => laser.TranslateData(null, status, status));
            Assert.Throws<ArgumentNullException>(() => laser.TranslateData(values, null, status));
        }

        [Fact]
        public void TranslateBoolsAndPlainValues()
        {
            var none = Replies();
            var ack = m_service.Datapoint(0, 0);
            var hops = m_service.Datapoint(0, 1);
            var level = m_oc12.Datapoint(0, 1);
            var als = m_oc12.Datapoint(1, 0);

            // Bool datapoints map tag 1 to True and tag 2 to False.
            Assert.Equal(new[] { "True" }, ack.TranslateData(Replies(0, 1), none, null));
            Assert.Equal(new[] { "False" }, ack.TranslateData(Replies(0, 2), none, null));
            // A string reply is passed through as given.
            Assert.Equal(new[] { "enabled" }, als.TranslateData(Replies(0, "enabled"), none, null));
            Assert.Equal(new[] { "16" }, hops.TranslateData(Replies(0, 16), none, null));
            Assert.Equal(new[] { "-12.0" }, level.TranslateData(Replies(0, "-12.0"), none, null));
            // The reply -99.9 is shown as LOS, while other readings pass through unchanged.
            Assert.Equal(new[] { "LOS" }, level.TranslateData(Replies(0, "-99.9"), none, null));
            // The level's reply is expected at index 0, so a reply at index 1 leaves the item
            // null.
            Assert.Equal(new string[] { null }, level.TranslateData(Replies(1, "-12.0"), none, null));
        }

        [Fact]
        public void PathElementsMergeRangesUnderTheParentPort()
        {
            var tree = new Tree();
            var node = tree.Node(tree.Ring(tree.Network(PathType.PATH_SONET), 1), 1);
            var plain = tree.Optic(node, 3);
            var carrier = tree.Optic(node, 4);
            // The carrier's pe URI pairs the port name P with STS3.
            carrier.Uris = new[] { "urn:x-vn:pe:P=STS3" };
            var port = tree.Add(new UnitPortEntity { Name = "Shelf/P" }, carrier, 1, ObjectIdentifiers.vnEntPhysicalTypePort.AppendInstance(1));
            var other = tree.Add(new UnitPortEntity { Name = "Shelf/LAN" }, carrier, 2, ObjectIdentifiers.vnEntPhysicalTypePort.AppendInstance(1));
            var optic = tree.Optic(port, 1);
            // Each pair maps a channel to a channel, and PathElements keeps the numbers of the
            // right-hand side.
            optic.Uris = new[] { "urn:x-vn:pe:CH1=CH5,CH2=CH6,CH3=CH7,CH4=CH9" };
            var lanUnit = tree.Unit(other, 1, Tree.ServiceUnit);
            var grouped = tree.Optic(port, 2);
            // CH3 is absent, so its slot reads 0.
            grouped.Uris = new[] { "urn:x-vn:pe:CH1=CH1,CH2=CH2,CH4=CH9" };
            tree.Link();

            Assert.Equal(new[] { 5, 6, 7, 9 }, optic.PathElements());
            Assert.Equal(new[] { 1, 2, 0, 9 }, grouped.PathElements());
            // The consecutive channels 5, 6 and 7 collapse to 5-7 after the parent element.
            Assert.Equal("STS3:CH5-7,9", optic.GetShortPathElements());
            // The run of 1 and 2 stays as a list, and the 0 slot is left out.
            Assert.Equal("STS3:CH1,2,9", grouped.GetShortPathElements());
            Assert.Equal(new[] { "CH1:CH5", "CH2:CH6", "CH3:CH7", "CH4:CH9" }, optic.PathElementsAsStrings());
            Assert.Equal("STS3", optic.ParentPathElement());
            // Port LAN has no pair in the carrier's URI, and its own name is returned.
            Assert.Equal("LAN", lanUnit.ParentPathElement());
            Assert.Equal("LAN", lanUnit.GetShortPathElements());
            Assert.Equal("", plain.ParentPathElement());
            Assert.Empty(plain.PathElements());
            Assert.Equal("", plain.GetShortPathElements());
            // The service unit gives null rather than an empty array.
            Assert.Null(tree.Unit(node, 10, Tree.ServiceUnit).PathElements());

            plain.Uris = new[] { "urn:x-vn:pe:" };
            Assert.Empty(plain.PathElements());
            // A pair with no = throws from both methods, while an empty list simply gives no
            // elements.
            plain.Uris = new[] { "urn:x-vn:pe:CH1" };
            Assert.Throws<ArgumentOutOfRangeException>(() => plain.PathElements());
            Assert.Throws<ArgumentOutOfRangeException>(() => plain.GetShortPathElements());
        }
    }
}
