/*
 * Wraps one XML datapoint element that belongs to a unit and answers questions about it from the
 * element's attributes and its VALUE and TRANSLATE descendants. Attributes are re-read on every
 * property access, so a change to the element shows up at once; only the three SNMP OIDs are
 * parsed once, in the constructor. Value reads the unit's group data by the stored group number
 * and index. TranslateData maps SNMP responses into display strings, using the OIDs to decide
 * which response maps to read and the VALUE and TRANSLATE rules to turn raw data into value ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using VALREVEX.Extensions;

namespace VALREVEX.Service.Extensions.XmlData
{
    /// <summary>
    /// One datapoint as seen through its XML definition. Both the unit and the element are required
    /// and are kept for the object's lifetime, because most members query them again on each call.
    /// </summary>
    class Datapoint : VALREVEX.Service.Data.IDatapoint
    {
        private VALREVEX.Service.Data.IUnit m_unit;
        private XElement m_data;

        /// <summary>
        /// Position of this datapoint's group in the unit's group data; only Value uses it, passing
        /// it to GetGroupData.
        /// </summary>
        private int m_group;
        /// <summary>
        /// Slot of this datapoint inside its group's data array. Value checks it against the array
        /// bounds before reading.
        /// </summary>
        private int m_index;

        /// <summary>
        /// Each OID stays null when its attribute is absent. TranslateData reads a response map
        /// only for the OIDs that are set, and returns null when none of the three is set.
        /// </summary>
        private Lextm.SharpSnmpLib.ObjectIdentifier m_oid = null;
        private Lextm.SharpSnmpLib.ObjectIdentifier m_status_oid = null;
        private Lextm.SharpSnmpLib.ObjectIdentifier m_text_oid = null;

        public Datapoint(VALREVEX.Service.Data.IUnit unit, XElement data, int group, int index)
        {
            if (unit == null)
                throw new ArgumentNullException("unit");
            if (data == null)
                throw new ArgumentNullException("data");

            m_unit = unit;
            m_data = data;
            m_group = group;
            m_index = index;

            // The attributes "oid", "alarmoid" and "textoid" map to OID, StatusOID and TextOID
            // respectively.
            var _oid = data.Attribute("oid");
            if (_oid != null)
                m_oid = new Lextm.SharpSnmpLib.ObjectIdentifier(_oid.Value);
            var _alarmoid = data.Attribute("alarmoid");
            if (_alarmoid != null)
                m_status_oid = new Lextm.SharpSnmpLib.ObjectIdentifier(_alarmoid.Value);
            var _textoid = data.Attribute("textoid");
            if (_textoid != null)
                m_text_oid = new Lextm.SharpSnmpLib.ObjectIdentifier(_textoid.Value);
        }
        public byte[] AllowedTags
        {
            get {
                // Only VALUE elements that have a tag attribute contribute, in document order.
                // byte.Parse throws for text that is not a whole number from 0 to 255.
                var tags =
                    from tag in m_data.Descendants("VALUE")
                    where tag.Attribute("tag") != null
                    select byte.Parse(tag.Attribute("tag").Value);
                return tags.ToArray();
            }
        }
        public string AllowedValueDescription(int index)
        {
            // Only enum datapoints carry described values; every other type returns an empty
            // string, unlike Description, which returns null.
            if (Type == VALREVEX.Service.Enums.DatapointTypes.dtEnum)
            {
                if (index < 0)
                    throw new ArgumentOutOfRangeException("index");

                // The index is a position among all VALUE descendants in document order, whether
                // or not they are writable, so it does not line up with the AllowedValues array.
                // For example, index 0 is the first VALUE element even if that element has no
                // writable flag.
                var values = m_data.Descendants("VALUE").ToList();
                if (index > values.Count)
                    throw new ArgumentOutOfRangeException("index");

                var a_descr = values[index].Attribute("descr");
                // The descr attribute is a key that is resolved to text through GuiXML for the
                // unit's Sdh setting; a VALUE without descr yields an empty string.
                if (a_descr != null)
                    return GuiXML.GetInstance().GetLangString(a_descr.Value, m_unit.Sdh());
            }
            return "";
        }
        public VALREVEX.Service.Enums.DatapointValueStatus ValueStatus(string value)
        {
            // Takes the first VALUE whose id equals the value exactly. Each VALUE checked before a
            // match must have an id attribute, or reading its Value throws.
            var item = 
                (from v in m_data.Descendants("VALUE") where v.Attribute("id").Value == value select v).FirstOrDefault();
            if (item != null)
            {
                var status = item.Attribute("status");
                if (status != null)
                    return (VALREVEX.Service.Enums.DatapointValueStatus)int.Parse(status.Value);
            }
            // An unknown value, or a matching VALUE without a status attribute, both report
            // StatNone.
            return VALREVEX.Service.Enums.DatapointValueStatus.StatNone;
        }
        public byte ValueTag(string value)
        {
            // Looks values up by id in the same way as ValueStatus. An unknown id or a missing tag
            // gives 0x00, which a caller cannot tell apart from a real tag of 0.
            var item =
                (from v in m_data.Descendants("VALUE") where v.Attribute("id").Value == value select v).FirstOrDefault();
            if (item != null)
            {
                var tag = item.Attribute("tag");
                if (tag != null)
                    return byte.Parse(tag.Value);
            }
            return 0x00;
        }
        public string[]
            AllowedValues
        {
            get {
                // The list depends on the datapoint type: enums come from the XML, booleans and
                // function types are fixed, and every other type gets an empty array.
                switch (Type)
                {
                    case VALREVEX.Service.Enums.DatapointTypes.dtEnum:
                        // Only VALUE elements whose writable attribute is exactly "True" are
                        // offered; "true", or no attribute at all, leaves the value out even
                        // though ValueStatus and ValueTag can still find it.
                        var enums =
                           from v in m_data.Descendants("VALUE") where v.Attribute("writable") != null && v.Attribute("writable").Value == "True" select v.Attribute("id").Value;
                        return enums.ToArray();
                    case VALREVEX.Service.Enums.DatapointTypes.dtBool:
                        // These strings match the text TranslateData produces for boolean
                        // datapoints whose snmptype is not 4.
                        return new string[2] { "True", "False" };

                    case VALREVEX.Service.Enums.DatapointTypes.dtFunction:
                        var function = m_data.Attribute("function");
                        if (function != null)
                        {
                            // Function datapoints take their choices from a hard-coded table
                            // chosen by the function attribute. Each case below is a multi-line
                            // literal with one option per line, which SplitVector turns into the
                            // returned array, so the order of the lines is the order of the
                            // options.
                            var function_name = m_data.Attribute("function").Value;
                            switch (function_name)
                            {
                                // Runs from -5.0 down to -34.0 in steps of 0.2.
                                case "funcCdaxSfpRcvLvl":
                                    return (@"-5.0
-5.2
-5.4
-5.6
-5.8
-6.0
-6.2
-6.4
-6.6
-6.8
-7.0
-7.2
-7.4
-7.6
-7.8
-8.0
-8.2
-8.4
-8.6
-8.8
-9.0
-9.2
-9.4
-9.6
-9.8
-10.0
-10.2
-10.4
-10.6
-10.8
-11.0
-11.2
-11.4
-11.6
-11.8
-12.0
-12.2
-12.4
-12.6
-12.8
-13.0
-13.2
-13.4
-13.6
-13.8
-14.0
-14.2
-14.4
-14.6
-14.8
-15.0
-15.2
-15.4
-15.6
-15.8
-16.0
-16.2
-16.4
-16.6
-16.8
-17.0
-17.2
-17.4
-17.6
-17.8
-18.0
-18.2
-18.4
-18.6
-18.8
-19.0
-19.2
-19.4
-19.6
-19.8
-20.0
-20.2
-20.4
-20.6
-20.8
-21.0
-21.2
-21.4
-21.6
-21.8
-22.0
-22.2
-22.4
-22.6
-22.8
-23.0
-23.2
-23.4
-23.6
-23.8
-24.0
-24.2
-24.4
-24.6
-24.8
-25.0
-25.2
-25.4
-25.6
-25.8
-26.0
-26.2
-26.4
-26.6
-26.8
-27.0
-27.2
-27.4
-27.6
-27.8
-28.0
-28.2
-28.4
-28.6
-28.8
-29.0
-29.2
-29.4
-29.6
-29.8
-30.0
-30.2
-30.4
-30.6
-30.8
-31.0
-31.2
-31.4
-31.6
-31.8
-32.0
-32.2
-32.4
-32.6
-32.8
-33.0
-33.2
-33.4
-33.6
-33.8
-34.0").SplitVector();

                                // The first entry is "-"; each later entry is a comma-separated
                                // group of four numbers spaced six apart, for example "1,7,13,19".
                                case "funcCdrChan":
                                    return (@"-
1,7,13,19
2,8,14,20
3,9,15,21
4,10,16,22
5,11,17,23
6,12,18,24").SplitVector();

                                case "funcCdrProtMode":
                                    return (
                                        @"Block
Overcurrent").SplitVector();

                                // Same two strings as the dtBool case.
                                case "funcEchoGrpEnbl":
                                    return (
                                        @"True
False").SplitVector();

                                // Runs from -15.0 down to -30.4 in steps of 0.1.
                                case "funcFdmRcvLvl":
                                    return
                                        (@"-15.0
-15.1
-15.2
-15.3
-15.4
-15.5
-15.6
-15.7
-15.8
-15.9
-16.0
-16.1
-16.2
-16.3
-16.4
-16.5
-16.6
-16.7
-16.8
-16.9
-17.0
-17.1
-17.2
-17.3
-17.4
-17.5
-17.6
-17.7
-17.8
-17.9
-18.0
-18.1
-18.2
-18.3
-18.4
-18.5
-18.6
-18.7
-18.8
-18.9
-19.0
-19.1
-19.2
-19.3
-19.4
-19.5
-19.6
-19.7
-19.8
-19.9
-20.0
-20.1
-20.2
-20.3
-20.4
-20.5
-20.6
-20.7
-20.8
-20.9
-21.0
-21.1
-21.2
-21.3
-21.4
-21.5
-21.6
-21.7
-21.8
-21.9
-22.0
-22.1
-22.2
-22.3
-22.4
-22.5
-22.6
-22.7
-22.8
-22.9
-23.0
-23.1
-23.2
-23.3
-23.4
-23.5
-23.6
-23.7
-23.8
-23.9
-24.0
-24.1
-24.2
-24.3
-24.4
-24.5
-24.6
-24.7
-24.8
-24.9
-25.0
-25.1
-25.2
-25.3
-25.4
-25.5
-25.6
-25.7
-25.8
-25.9
-26.0
-26.1
-26.2
-26.3
-26.4
-26.5
-26.6
-26.7
-26.8
-26.9
-27.0
-27.1
-27.2
-27.3
-27.4
-27.5
-27.6
-27.7
-27.8
-27.9
-28.0
-28.1
-28.2
-28.3
-28.4
-28.5
-28.6
-28.7
-28.8
-28.9
-29.0
-29.1
-29.2
-29.3
-29.4
-29.5
-29.6
-29.7
-29.8
-29.9
-30.0
-30.1
-30.2
-30.3
-30.4").SplitVector();
                                // Same start and step as funcFdmRcvLvl but extends further, down
                                // to -40.4.
                                case "funcFdmXmtLvl":
                                    return (@"-15.0
-15.1
-15.2
-15.3
-15.4
-15.5
-15.6
-15.7
-15.8
-15.9
-16.0
-16.1
-16.2
-16.3
-16.4
-16.5
-16.6
-16.7
-16.8
-16.9
-17.0
-17.1
-17.2
-17.3
-17.4
-17.5
-17.6
-17.7
-17.8
-17.9
-18.0
-18.1
-18.2
-18.3
-18.4
-18.5
-18.6
-18.7
-18.8
-18.9
-19.0
-19.1
-19.2
-19.3
-19.4
-19.5
-19.6
-19.7
-19.8
-19.9
-20.0
-20.1
-20.2
-20.3
-20.4
-20.5
-20.6
-20.7
-20.8
-20.9
-21.0
-21.1
-21.2
-21.3
-21.4
-21.5
-21.6
-21.7
-21.8
-21.9
-22.0
-22.1
-22.2
-22.3
-22.4
-22.5
-22.6
-22.7
-22.8
-22.9
-23.0
-23.1
-23.2
-23.3
-23.4
-23.5
-23.6
-23.7
-23.8
-23.9
-24.0
-24.1
-24.2
-24.3
-24.4
-24.5
-24.6
-24.7
-24.8
-24.9
-25.0
-25.1
-25.2
-25.3
-25.4
-25.5
-25.6
-25.7
-25.8
-25.9
-26.0
-26.1
-26.2
-26.3
-26.4
-26.5
-26.6
-26.7
-26.8
-26.9
-27.0
-27.1
-27.2
-27.3
-27.4
-27.5
-27.6
-27.7
-27.8
-27.9
-28.0
-28.1
-28.2
-28.3
-28.4
-28.5
-28.6
-28.7
-28.8
-28.9
-29.0
-29.1
-29.2
-29.3
-29.4
-29.5
-29.6
-29.7
-29.8
-29.9
-30.0
-30.1
-30.2
-30.3
-30.4
-30.5
-30.6
-30.7
-30.8
-30.9
-31.0
-31.1
-31.2
-31.3
-31.4
-31.5
-31.6
-31.7
-31.8
-31.9
-32.0
-32.1
-32.2
-32.3
-32.4
-32.5
-32.6
-32.7
-32.8
-32.9
-33.0
-33.1
-33.2
-33.3
-33.4
-33.5
-33.6
-33.7
-33.8
-33.9
-34.0
-34.1
-34.2
-34.3
-34.4
-34.5
-34.6
-34.7
-34.8
-34.9
-35.0
-35.1
-35.2
-35.3
-35.4
-35.5
-35.6
-35.7
-35.8
-35.9
-36.0
-36.1
-36.2
-36.3
-36.4
-36.5
-36.6
-36.7
-36.8
-36.9
-37.0
-37.1
-37.2
-37.3
-37.4
-37.5
-37.6
-37.7
-37.8
-37.9
-38.0
-38.1
-38.2
-38.3
-38.4
-38.5
-38.6
-38.7
-38.8
-38.9
-39.0
-39.1
-39.2
-39.3
-39.4
-39.5
-39.6
-39.7
-39.8
-39.9
-40.0
-40.1
-40.2
-40.3
-40.4").SplitVector();

                                // funcLpbk4wvf and funcLpbk4wvf07 return identical lists; changing
                                // one does not change the other.
                                case "funcLpbk4wvf":
                                    return (
                                        @"None
Analog
Digital").SplitVector();

                                case "funcLpbk4wvf07":
                                    return (
                                        @"None
Analog
Digital").SplitVector();

                                case "funcLpbkOrdwPlvf":
                                    return (
                                        @"Digital
None").SplitVector();

                                // Steps are mostly 0.4 but uneven, for example -25.2 to -25.5 and
                                // widening near the end to -37.0 and -40.0, so entries cannot be
                                // computed from a formula.
                                case "funcOc3RcvLvl":
                                    return (
                                        @"-10.0
-10.4
-10.8
-11.2
-11.6
-12.0
-12.4
-12.8
-13.2
-13.6
-14.0
-14.4
-14.8
-15.2
-15.6
-16.0
-16.4
-16.8
-17.2
-17.6
-18.0
-18.4
-18.8
-19.2
-19.6
-20.0
-20.4
-20.8
-21.2
-21.6
-22.0
-22.4
-22.8
-23.2
-23.6
-24.0
-24.4
-24.8
-25.2
-25.5
-26.0
-26.4
-26.8
-27.2
-27.7
-28.0
-28.5
-28.9
-29.2
-29.6
-30.0
-30.5
-31.0
-31.5
-32.2
-33.0
-34.0
-35.2
-37.0
-40.0").SplitVector();

                                // From -10.0 onward this list repeats funcOc3RcvLvl entry for
                                // entry, preceded by entries starting at -2.8.
                                case "funcOcRcvLvl":
                                    return (
                                        @"-2.8
-3.2
-3.6
-4.0
-4.4
-4.8
-5.2
-5.6
-6.0
-6.4
-6.8
-7.2
-7.6
-8.0
-8.4
-8.8
-9.2
-9.6
-10.0
-10.4
-10.8
-11.2
-11.6
-12.0
-12.4
-12.8
-13.2
-13.6
-14.0
-14.4
-14.8
-15.2
-15.6
-16.0
-16.4
-16.8
-17.2
-17.6
-18.0
-18.4
-18.8
-19.2
-19.6
-20.0
-20.4
-20.8
-21.2
-21.6
-22.0
-22.4
-22.8
-23.2
-23.6
-24.0
-24.4
-24.8
-25.2
-25.5
-26.0
-26.4
-26.8
-27.2
-27.7
-28.0
-28.5
-28.9
-29.2
-29.6
-30.0
-30.5
-31.0
-31.5
-32.2
-33.0
-34.0
-35.2
-37.0
-40.0").SplitVector();

                                // Runs from -5.0 down to -54.6 with steps that alternate unevenly
                                // between 0.4 and 0.5, so it is kept as a literal list.
                                case "funcOpticLevel":
                                    return (
                                        @"-5.0
-5.4
-5.8
-6.3
-6.7
-7.1
-7.5
-7.9
-8.3
-8.8
-9.2
-9.6
-10.0
-10.4
-10.8
-11.3
-11.7
-12.1
-12.5
-12.9
-13.3
-13.8
-14.2
-14.6
-15.0
-15.4
-15.8
-16.3
-16.7
-17.1
-17.5
-17.9
-18.3
-18.8
-19.2
-19.6
-20.0
-20.4
-20.8
-21.3
-21.7
-22.1
-22.5
-22.9
-23.3
-23.8
-24.2
-24.6
-25.0
-25.4
-25.8
-26.3
-26.7
-27.1
-27.5
-27.9
-28.3
-28.8
-29.2
-29.6
-30.0
-30.4
-30.8
-31.3
-31.7
-32.1
-32.5
-32.9
-33.3
-33.8
-34.2
-34.6
-35.0
-35.4
-35.8
-36.3
-36.7
-37.1
-37.5
-37.9
-38.3
-38.8
-39.2
-39.6
-40.0
-40.4
-40.8
-41.3
-41.7
-42.1
-42.5
-42.9
-43.3
-43.8
-44.2
-44.6
-45.0
-45.4
-45.8
-46.3
-46.7
-47.1
-47.5
-47.9
-48.3
-48.8
-49.2
-49.6
-50.0
-50.4
-50.8
-51.3
-51.7
-52.1
-52.5
-52.9
-53.3
-53.8
-54.2
-54.6").SplitVector();

                                // funcStm1NmsTug and funcStm4NmsTug share the same three entries.
                                case "funcStm1NmsTug":
                                    return (
                                        @"TUG-3#1
TUG-3#2
TUG-3#3").SplitVector();

                                case "funcStm4NmsTug":
                                    return (
                                        @"TUG-3#1
TUG-3#2
TUG-3#3").SplitVector();

                                // Entries run TU-12#1 through TU-12#21, one more than
                                // funcStm4NmsTu.
                                case "funcStm1NmsTu":
                                    return (
                                        @"TU-12#1
TU-12#2
TU-12#3
TU-12#4
TU-12#5
TU-12#6
TU-12#7
TU-12#8
TU-12#9
TU-12#10
TU-12#11
TU-12#12
TU-12#13
TU-12#14
TU-12#15
TU-12#16
TU-12#17
TU-12#18
TU-12#19
TU-12#20
TU-12#21").SplitVector();

                                case "funcStm4NmsTu":
                                    return (
                                        @"TU-12#1
TU-12#2
TU-12#3
TU-12#4
TU-12#5
TU-12#6
TU-12#7
TU-12#8
TU-12#9
TU-12#10
TU-12#11
TU-12#12
TU-12#13
TU-12#14
TU-12#15
TU-12#16
TU-12#17
TU-12#18
TU-12#19
TU-12#20").SplitVector();
                                // Entries run from m1 to m511 in order.
                                case "funcVNA":
                                    return (
                                        @"m1
m2
m3
m4
m5
m6
m7
m8
m9
m10
m11
m12
m13
m14
m15
m16
m17
m18
m19
m20
m21
m22
m23
m24
m25
m26
m27
m28
m29
m30
m31
m32
m33
m34
m35
m36
m37
m38
m39
m40
m41
m42
m43
m44
m45
m46
m47
m48
m49
m50
m51
m52
m53
m54
m55
m56
m57
m58
m59
m60
m61
m62
m63
m64
m65
m66
m67
m68
m69
m70
m71
m72
m73
m74
m75
m76
m77
m78
m79
m80
m81
m82
m83
m84
m85
m86
m87
m88
m89
m90
m91
m92
m93
m94
m95
m96
m97
m98
m99
m100
m101
m102
m103
m104
m105
m106
m107
m108
m109
m110
m111
m112
m113
m114
m115
m116
m117
m118
m119
m120
m121
m122
m123
m124
m125
m126
m127
m128
m129
m130
m131
m132
m133
m134
m135
m136
m137
m138
m139
m140
m141
m142
m143
m144
m145
m146
m147
m148
m149
m150
m151
m152
m153
m154
m155
m156
m157
m158
m159
m160
m161
m162
m163
m164
m165
m166
m167
m168
m169
m170
m171
m172
m173
m174
m175
m176
m177
m178
m179
m180
m181
m182
m183
m184
m185
m186
m187
m188
m189
m190
m191
m192
m193
m194
m195
m196
m197
m198
m199
m200
m201
m202
m203
m204
m205
m206
m207
m208
m209
m210
m211
m212
m213
m214
m215
m216
m217
m218
m219
m220
m221
m222
m223
m224
m225
m226
m227
m228
m229
m230
m231
m232
m233
m234
m235
m236
m237
m238
m239
m240
m241
m242
m243
m244
m245
m246
m247
m248
m249
m250
m251
m252
m253
m254
m255
m256
m257
m258
m259
m260
m261
m262
m263
m264
m265
m266
m267
m268
m269
m270
m271
m272
m273
m274
m275
m276
m277
m278
m279
m280
m281
m282
m283
m284
m285
m286
m287
m288
m289
m290
m291
m292
m293
m294
m295
m296
m297
m298
m299
m300
m301
m302
m303
m304
m305
m306
m307
m308
m309
m310
m311
m312
m313
m314
m315
m316
m317
m318
m319
m320
m321
m322
m323
m324
m325
m326
m327
m328
m329
m330
m331
m332
m333
m334
m335
m336
m337
m338
m339
m340
m341
m342
m343
m344
m345
m346
m347
m348
m349
m350
m351
m352
m353
m354
m355
m356
m357
m358
m359
m360
m361
m362
m363
m364
m365
m366
m367
m368
m369
m370
m371
m372
m373
m374
m375
m376
m377
m378
m379
m380
m381
m382
m383
m384
m385
m386
m387
m388
m389
m390
m391
m392
m393
m394
m395
m396
m397
m398
m399
m400
m401
m402
m403
m404
m405
m406
m407
m408
m409
m410
m411
m412
m413
m414
m415
m416
m417
m418
m419
m420
m421
m422
m423
m424
m425
m426
m427
m428
m429
m430
m431
m432
m433
m434
m435
m436
m437
m438
m439
m440
m441
m442
m443
m444
m445
m446
m447
m448
m449
m450
m451
m452
m453
m454
m455
m456
m457
m458
m459
m460
m461
m462
m463
m464
m465
m466
m467
m468
m469
m470
m471
m472
m473
m474
m475
m476
m477
m478
m479
m480
m481
m482
m483
m484
m485
m486
m487
m488
m489
m490
m491
m492
m493
m494
m495
m496
m497
m498
m499
m500
m501
m502
m503
m504
m505
m506
m507
m508
m509
m510
m511").SplitVector();
                            }
                        }
                        // A function datapoint with no function attribute, or a function name not
                        // listed above, falls through to the empty array.
                        break;
                }
                return new string[0];
            }
        }
        public string Description
        {
            get
            {
                // Returns null when descr is absent; otherwise the attribute is a language key
                // resolved through GuiXML for the unit's Sdh setting.
                var descr = m_data.Attribute("descr");
                if (descr != null)
                    return GuiXML.GetInstance().GetLangString(m_data.Attribute("descr").Value, m_unit.Sdh());
                return null;
            }
        }
        public string InitDpName
        {
            get
            {
                var init_dpname = m_data.Attribute("initdpname");
                if (init_dpname != null)
                    return init_dpname.Value;
                return null;
            }
        }
        public string Name
        {
            // Requires an id attribute; without one this throws instead of returning null.
            get { return m_data.Attribute("id").Value; }
        }
        public string Units
        {
            get {
                var units = m_data.Attribute("units");
                if (units != null)
                    return units.Value;
                return null;
            }
        }
        /// <summary>
        /// Codes are matched exactly and case-sensitively; for example "RP" yields IsRead combined
        /// with IsProtected. Any other code, including lower case, throws.
        /// </summary>
        private static DatapointAccess LookupAccess(string access)
        {
            switch (access)
            {
                case "R": return DatapointAccess.IsRead;
                case "W": return DatapointAccess.IsWrite;
                case "RW": return DatapointAccess.IsRead | DatapointAccess.IsWrite;
                case "RP": return DatapointAccess.IsRead | DatapointAccess.IsProtected;
                case "RC": return DatapointAccess.IsRead | DatapointAccess.IsCopy;
                case "S": return DatapointAccess.IsSingleSide;
                case "RS": return DatapointAccess.IsRead | DatapointAccess.IsSingleSide;
            }
            throw new Exception("unknown access type specified");
        }
        public byte Access
        {
            get
            {
                var access = m_data.Attribute("access");
                // The flag combination is cast to a byte, so the access attribute is only
                // validated when this property is read, not when the object is built.
                if (access != null)
                    return (byte)LookupAccess(access.Value);
                // Without an access attribute the result is the fixed byte 0x01.
                return 0x01;
            }
        }
        public VALREVEX.Service.Enums.DatapointTypes Type
        {
            get
            {
                // Requires a numeric type attribute; many members call this property, so a missing
                // or non-numeric type makes all of them throw.
                return (VALREVEX.Service.Enums.DatapointTypes)int.Parse(m_data.Attribute("type").Value);
            }
        }
        public int NumberOfItems
        {
            get
            {
                // The array attribute gives how many elements the datapoint holds; TranslateData
                // produces exactly this many entries, and the default is a single element.
                var items = m_data.Attribute("array");
                if (items != null)
                    return int.Parse(items.Value);
                return 1;
            }
        }
        public bool UsedForTraffic
        {
            get
            {
                var tm = m_data.Attribute("TM");
                // The TM attribute must be text that bool.Parse accepts, or this throws; when it
                // is absent the result is false.
                return (tm != null && bool.Parse(tm.Value));
            }
        }
        public string Value(int index)
        {
            // Reads the unit's stored data for this datapoint's group. A null group means no data
            // is available yet, which is reported as null rather than as an error.
            var data = m_unit.GetGroupData(m_group);
            if (data == null)
                return null;

            // The bounds are checked explicitly so a datapoint index outside the group gives a
            // descriptive exception.
            if (m_index < data.GetLowerBound(0) || m_index > data.GetUpperBound(0))
                throw new Exception("data point value out of range");

            var item = data[m_index];
            if (item == null)
                return null;

            // The caller's index addresses one array element; its valid range is the bounds of
            // this datapoint's own array, whose length may differ from NumberOfItems.
            if (index < item.GetLowerBound(0) || index > item.GetUpperBound(0))
                throw new ArgumentOutOfRangeException("index");
            return item[index];
        }
        public Lextm.SharpSnmpLib.ObjectIdentifier OID
        {
            get { return m_oid; }
        }
        public Lextm.SharpSnmpLib.ObjectIdentifier StatusOID
        {
            get { return m_status_oid; }
        }
        public Lextm.SharpSnmpLib.ObjectIdentifier TextOID
        {
            get { return m_text_oid; }
        }
        public uint StartInstanceIndex
        {
            get {
                // forcearray shifts SNMP instance numbering to start at 1 instead of 0, and
                // snmpremap adds a further offset. For example, forcearray="True" with
                // snmpremap="3" gives a start index of 4.
                var forcearray = (m_data.Attribute("forcearray") != null && bool.Parse(m_data.Attribute("forcearray").Value));
                uint snmpremap = 0x0000;
                // Non-numeric snmpremap text counts as 0 instead of throwing.
                if (m_data.Attribute("snmpremap") != null && !uint.TryParse(m_data.Attribute("snmpremap").Value, out snmpremap))
                    snmpremap = 0x0000;
                return (uint)(forcearray ? 0x01 : 0x00) + snmpremap;
            }
        }
        /// <summary>
        /// Each criterion that is null is skipped, so a VALUE matches when all the given criteria
        /// agree. A missing value or status attribute counts as 0. For example, value 2 with no
        /// text and no status matches the first VALUE with value="2".
        /// </summary>
        private static bool MatchValue(XElement v, Lextm.SharpSnmpLib.Integer32 value, string text, Lextm.SharpSnmpLib.Integer32 status)
        {
            if (text != null)
                if (v.Attribute("id").Value.Trim() != text)
                    return false;
            if (value != null)
            {
                var _v = v.Attribute("value");
                var v_value = _v != null ? int.Parse(_v.Value) : 0;
                if (value.ToInt32() != v_value)
                    return false;
            }
            if (status != null)
            {
                var _v = v.Attribute("status");
                var v_status = _v != null ? int.Parse(_v.Value) : 0;
                if (status.ToInt32() != v_status)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// A missing instance and the SNMP exception markers EndOfMibView, NoSuchInstance and
        /// NoSuchObject are all reported as null, so callers only need one check.
        /// </summary>
        private static Lextm.SharpSnmpLib.Variable GetValue(IDictionary<uint, Lextm.SharpSnmpLib.Variable> entries, uint index)
        {
            Lextm.SharpSnmpLib.Variable entry = null;
            if (entries.TryGetValue(index, out entry))
            {
                if (entry.Data.TypeCode == Lextm.SharpSnmpLib.SnmpType.EndOfMibView || entry.Data.TypeCode == Lextm.SharpSnmpLib.SnmpType.NoSuchInstance || entry.Data.TypeCode == Lextm.SharpSnmpLib.SnmpType.NoSuchObject)
                    entry = null;
            }
            return entry;
        }
        public string[] TranslateData(IDictionary<uint, Lextm.SharpSnmpLib.Variable> value_entries, IDictionary<uint, Lextm.SharpSnmpLib.Variable> status_entries, IDictionary<uint, Lextm.SharpSnmpLib.Variable> text_entries)
        {
            if (value_entries == null)
                throw new ArgumentNullException("values");
            if (status_entries == null)
                throw new ArgumentNullException("status");

            // A datapoint with no OIDs is not read over SNMP, so there is nothing to translate.
            if (m_oid == null && m_status_oid == null && m_text_oid == null)
                return null;

            var _snmptype = m_data.Attribute("snmptype");
            var snmp_type = _snmptype != null ? int.Parse(_snmptype.Value) : 0;
            // A missing snmptype, or a value of 0, also means there is nothing to translate.
            if (snmp_type == 0)
                return null;

            var items = (uint)NumberOfItems;
            List<string> result = new List<string>();

            // start_index walks the SNMP instance keys while index counts results. For example, a
            // start index of 1 with three items reads keys 1, 2 and 3 into result positions 0, 1
            // and 2.
            for (uint start_index = StartInstanceIndex, index = 0; index < items; ++index, start_index++)
            {
                Lextm.SharpSnmpLib.Variable value = null;
                if (m_oid != null)
                {
                    value = GetValue(value_entries, start_index);
                    if (value == null)
                    {
                        // A null placeholder keeps later results at their matching positions when
                        // one instance is missing.
                        result.Add(null);
                        continue;
                    }
                }

                if (Type == VALREVEX.Service.Enums.DatapointTypes.dtEnum)
                {
                    string text = null;
                    if (m_text_oid != null)
                    {
                        var v = GetValue(text_entries, start_index);
                        if (v == null)
                        {
                            result.Add(null);
                            continue;
                        }

                        // The text response is decoded as UTF-8 and then passed through the
                        // TRANSLATE rules before it is matched against VALUE ids.
                        text = ((Lextm.SharpSnmpLib.OctetString)v.Data).ToString(Encoding.UTF8);
                        // The rules are checked in reverse document order, and each match replaces
                        // the text that later checks compare against. So when two rules share a
                        // value, the one earlier in the document wins, and a replaced text can be
                        // rewritten again by a rule that comes before it.
                        foreach (var translate in m_data.Descendants("TRANSLATE").Reverse())
                        {
                            var to_check = translate.Attribute("value");
                            if (to_check != null && to_check.Value == text)
                                text = translate.Attribute("match").Value;
                        }
                    }
                    Lextm.SharpSnmpLib.Variable status = null;
                    if (m_status_oid != null)
                    {
                        status = GetValue(status_entries, start_index);
                        if (status == null)
                        {
                            result.Add(null);
                            continue;
                        }
                    }
                    // Value and status responses are expected to be Integer32 here; each becomes a
                    // matching criterion only when its OID is configured.
                    var value_data = value != null ? (Lextm.SharpSnmpLib.Integer32)value.Data : null;
                    var status_data = status != null ? (Lextm.SharpSnmpLib.Integer32)status.Data : null;

                    var item =
                        (from v in m_data.Descendants("VALUE") where MatchValue(v, value_data, text, status_data) select v).FirstOrDefault();

                    result.Add(item != null ? item.Attribute("id").Value : null);
                }
                else
                {
                    string _value = null;
                    // Octet strings are decoded as UTF-8; any other SNMP type uses its own string
                    // form.
                    var value_str = value.Data as Lextm.SharpSnmpLib.OctetString;
                    if (value_str != null)
                        _value = value_str.ToString(Encoding.UTF8);
                    else
                        _value = value.Data.ToString();

                    if (Type == VALREVEX.Service.Enums.DatapointTypes.dtBool)
                    {
                        // For any snmptype other than 4, only the raw text "1" becomes "True" and
                        // everything else becomes "False". With snmptype 4 the raw text is passed
                        // on unchanged to the TRANSLATE rules.
                        if (snmp_type != 4) 
                            _value = _value == "1" ? "True" : "False"; 
                    }
                    // Same reverse-order TRANSLATE pass as in the enum branch, applied to the raw
                    // or boolean text.
                    foreach (var translate in m_data.Descendants("TRANSLATE").Reverse())
                    {
                        var to_check = translate.Attribute("value");
                        if (to_check != null && to_check.Value == _value)
                            _value = translate.Attribute("match").Value;
                    }
                    result.Add(_value);
                }
            }

            // The array always has NumberOfItems entries, each either a string or null.
            return result.ToArray();
        }
    }
}
