/*
 * Extension methods that derive a unit's identity, capabilities and display text from two sources.
 * The first is the numeric components that follow the unit prefix in its vendor type identifier.
 * The second is the unit's definition element, fetched from GuiXML by base code number and packed
 * option. The identifier readers each re-match the identifier and require at least five
 * components. The XML-based methods treat a missing definition as an unsupported unit.
 * Path-element methods parse the unit's "urn:x-vn:pe:" URI, and paste compatibility compares group
 * names from an embedded copy-group document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using VALREVEX.Extensions;
using VALREVEX.Service.Data;
using VALREVEX.Service.Enums;
using VALREVEX.Service.Extensions.XmlData;
using System.Xml.Linq;
using VALREVEX.Service.Structs;

namespace VALREVEX.Service.Extensions
{
    public static class UnitExtensions
    {
        static IList<IGroup> m_empty_groups = new List<IGroup>();
        /// <summary>
        /// Parsed once, when the class is first used. GetCopyGroup queries it on every CanPaste
        /// call.
        /// </summary>
        static XDocument m_CopyGroups = XDocument.Parse(Resources.CopyGroups);

        public static ulong ID(this IUnit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }
            return (ulong)unit.PhysicalID;
        }

        public static uint PermanentID(this IUnit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }
            // Derived from the unit's Name text rather than its PhysicalID, so it follows whatever
            // Static.ParseUnitName extracts from the name.
            return Static.ParseUnitName(unit.Name);
        }

        public static String SideText(this IUnit unit)
        {
            // Side 1 maps to "Right" and 2 to "Left". Any other value gives "".
            switch (unit.Side)
            {
                case 1:
                    return "Right";
                case 2:
                    return "Left";
                default:
                    return "";
            }
        }

        public static XElement UnitXML(this IUnit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }
            // The lookup key is the base code number plus the packed Option(), not
            // DisplayOption(). The methods below treat a null result as an unsupported unit.
            return GuiXML.GetInstance().GetUnit(unit.BaseCodeNumber(), unit.Option());
        }

        public static byte TypeID(this IUnit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }
            var unit_xml = unit.UnitXML();
            if (unit_xml == null)
            {
                throw new Exception("unit not supported");
            }
            // byte.Parse throws if the idbyte attribute is missing or outside 0–255.
            return byte.Parse(unit_xml.Attribute("idbyte").Value);
        }

        public static string CustomControl(this IUnit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }
            var unit_xml = unit.UnitXML();
            if (unit_xml != null)
            {
                return unit_xml.Attribute("control").Value;
            }
            return null;
        }

        /// <summary>
        /// A unit may be reset only when its definition exists and has canreset set to true. It
        /// must also meet the optional resetminver and resetminopt thresholds. Any failed check
        /// returns false, but malformed attribute text makes bool.Parse or int.Parse throw.
        /// </summary>
        public static bool ResetAllowed(this IUnit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }
            var unitXml = unit.UnitXML();
            if (unitXml == null)
            {
                return false;
            }

            var canReset = unitXml.Attribute("canreset");
            if (canReset == null || !bool.Parse(canReset.Value))
            {
                return false;
            }

            var resetMinVersion = unitXml.Attribute("resetminver");
            if (resetMinVersion != null)
            {
                var min = int.Parse(resetMinVersion.Value);
                if (unit.Version() < min)
                {
                    return false;
                }
            }

            var resetMinOption = unitXml.Attribute("resetminopt");
            if (resetMinOption != null)
            {
                var min = int.Parse(resetMinOption.Value);
                // This compares against DisplayOption(), the raw fourth identifier component, and
                // not the packed Option().
                if (unit.DisplayOption() < min)
                {
                    return false;
                }
            }
            return true;
        }

        public static IList<IGroup> CreateGroups(this IUnit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }

            var unit_xml = unit.UnitXML();
            if (unit_xml != null)
            {
                // Each GROUP element anywhere under the unit definition becomes a Group that
                // carries its document-order index. Callers then address groups by that position.
                return unit_xml.Descendants("GROUP").Select<XElement, IGroup>((group, i) => new XmlData.Group(unit, group, i)).ToList();
            }
            return null;
        }

        public static int GroupIndexByName(this IUnit unit, string name)
        {
            // Returns -1 when no group has that name. With duplicate names, the first one wins.
            return Array.FindIndex(unit.Groups().ToArray(), group => group.Name == name);
        }

        public static void CreateAllData(this IUnit unit, bool TrafficGroupsOnly)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }
            var groups = unit.Groups();
            if (groups == null)
            {
                throw new Exception("groups is NULL");
            }
            // Keeps the original positions of the groups, optionally only those used for traffic,
            // because RefreshSubscription takes the group's index.
            var groups_to_refresh = groups.Select((g, i) => new { tm = g.UsedForTraffic, i }).Where(g => !TrafficGroupsOnly || g.tm).Select(g => g.i);
            foreach (var group_index in groups_to_refresh)
            {
                try
                {
                    // Each refresh is isolated, so an exception from one group doesn't stop the
                    // remaining groups from being refreshed.
                    unit.RefreshSubscription(group_index);
                }
                catch { }
            }
        }

        public static IDatapoint Datapoint(this IUnit unit, int group, int index)
        {
            // ElementAtOrDefault turns an out-of-range group or datapoint index into null rather
            // than an exception.
            var grp = unit.Groups().ElementAtOrDefault(group);
            if (grp != null)
            {
                return grp.Datapoints.ElementAtOrDefault(index);
            }
            return null;
        }

        public static IDatapoint DatapointByName(this IUnit unit, int group, string name)
        {
            var grp = unit.Groups().ElementAtOrDefault(group);
            if (grp != null)
            {
                return grp.Datapoints.FirstOrDefault(datapoint => datapoint.Name == name);
            }
            return null;
        }

        public static int DatapointIndexByName(this IUnit unit, int group, string name)
        {
            var grp = unit.Groups().ElementAtOrDefault(group);
            if (grp != null)
            {
                return grp.DatapointIndexByName(name);
            }
            return -1;
        }

        /// <summary>
        /// Picks the first COPYDEF whose idbyte matches and whose option lies in the inclusive
        /// range minopt to maxopt. It returns the name of that definition's parent element. Units
        /// without a definition get a unique "idbyte-option" key, for example "12-3", so they match
        /// only an identical type and option.
        /// </summary>
        private static String GetCopyGroup(byte idbyte, Byte option)
        {
            var defs = from p in m_CopyGroups.Descendants("COPYDEF")
                       where idbyte == Static.XmlVal(p.Attribute("idbyte").Value) &&
                       (option >= Static.XmlVal(p.Attribute("minopt").Value)) &&
                       !(option > Static.XmlVal(p.Attribute("maxopt").Value))
                       select p;

            var found = defs.FirstOrDefault();
            if (found != null)
            {
                var grpAttr = found.Parent.Attribute("name");
                return grpAttr.Value;
            }
            return String.Format("{0}-{1}", idbyte, option);
        }

        /// <summary>
        /// Two unit kinds are paste-compatible exactly when they resolve to the same copy-group
        /// name.
        /// </summary>
        public static bool CanPaste(Byte UnitType1, byte UnitOption1, Byte UnitType2, byte UnitOption2)
        {
            String group1 = GetCopyGroup(UnitType1, UnitOption1);
            String group2 = GetCopyGroup(UnitType2, UnitOption2);

            return group1 == group2;
        }

        public static bool CanPaste(this IUnit unit, Byte UnitType, byte UnitOption)
        {
            if (unit == null)
                throw new ArgumentNullException("unit");

            // The packed Option() is narrowed to a byte here before it is matched against the
            // minopt and maxopt ranges.
            return CanPaste(unit.TypeID(), (byte)unit.Option(), UnitType, UnitOption);
        }

        public static string Description(this IUnit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }
            // The display option is padded to two digits. For example, base code 1234 with display
            // option 5 gives "<model> Unit (1234-05)".
            return String.Format("{0} Unit ({1}-{2:00})", unit.ModelName, unit.BaseCodeNumber(), unit.DisplayOption());
        }

        public static Byte Version(this IUnit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }
            // The firmware text is split on the "Micro" and "Version" tokens, and the resulting
            // "Micro Version" entry is packed into one byte. A firmware string without that entry
            // reports version 0.
            var dict = Static.SplitVersionTokens(unit.FirmwareVersion, "Micro", "Version");
            if (!dict.ContainsKey("Micro Version"))
            {
                return 0;
            }
            return Static.PackVersionNumber(dict["Micro Version"]);
        }

        public static int Category(this IUnit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }
            uint[] ids;
            if (!unit.VendorType.Match(ObjectIdentifiers.lenMuxUnits, out ids))
            {
                throw new Exception("Object identifier does not match IUnit");
            }
            if (ids.Length < 5)
            {
                throw new Exception("Invalid object identifier for unit");
            }
            // The first component after the unit prefix is the category. The length check above
            // guarantees indices 0–4 exist.
            return (int)ids[0];
        }

        public static int SubCategory(this IUnit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }
            uint[] ids;
            if (!unit.VendorType.Match(ObjectIdentifiers.lenMuxUnits, out ids))
            {
                throw new Exception("Object identifier does not match IUnit");
            }
            if (ids.Length < 5)
            {
                throw new Exception("Invalid object identifier for unit");
            }
            return (int)ids[1];
        }

        /// <summary>
        /// Only the three base code numbers listed below map to Optic. Every other unit, including
        /// any new ones, is None.
        /// </summary>
        public static UnitLevelTypes UnitLevelFromBaseCodeNumber(this IUnit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }
            uint[] ids;
            if (!unit.VendorType.Match(ObjectIdentifiers.lenMuxUnits, out ids))
            {
                throw new Exception("Object identifier does not match IUnit");
            }
            if (ids.Length < 5)
            {
                throw new Exception("Invalid object identifier for unit");
            }
            var baseCodeNumber = ids[2];
            switch (baseCodeNumber)
            {
                case 86417:
                case 86419:
                case 86432:
                    return UnitLevelTypes.Optic;
            }
            return UnitLevelTypes.None;
        }

        public static int BaseCodeNumber(this IUnit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }
            uint[] ids;
            if (!unit.VendorType.Match(ObjectIdentifiers.lenMuxUnits, out ids))
            {
                throw new Exception("Object identifier does not match IUnit");
            }
            if (ids.Length < 5)
            {
                throw new Exception("Invalid object identifier for unit");
            }
            // The third component after the unit prefix is the base code number.
            return (int)ids[2];
        }

        public static int Option(this IUnit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }
            uint[] ids;
            if (!unit.VendorType.Match(ObjectIdentifiers.lenMuxUnits, out ids))
            {
                throw new Exception("Object identifier does not match IUnit");
            }
            if (ids.Length < 5)
            {
                throw new Exception("Invalid object identifier for unit");
            }
            var firmwareMinorVersion = ids[3];
            var firmwareMajorStep = ids[4];
            if (firmwareMajorStep < 1 || firmwareMajorStep > 4)
            {
                throw new Exception("Invalid firmware major step for unit");
            }
            // The firmware step (1–4) is shifted into the bits above 6 and ORed with the fourth
            // component. For example, step 2 and minor 5 give (1 << 6) | 5 = 69. Step 1 leaves the
            // fourth component unchanged.
            var option = ((firmwareMajorStep - 1) << 6) | firmwareMinorVersion;
            return (int)option;
        }

        public static int DisplayOption(this IUnit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }
            uint[] ids;
            if (!unit.VendorType.Match(ObjectIdentifiers.lenMuxUnits, out ids))
            {
                throw new Exception("Object identifier does not match IUnit");
            }
            if (ids.Length < 5)
            {
                throw new Exception("Invalid object identifier for unit");
            }
            return (int)ids[3];
        }

        public static int FirmwareStep(this IUnit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }
            uint[] ids;
            if (!unit.VendorType.Match(ObjectIdentifiers.lenMuxUnits, out ids))
            {
                throw new Exception("Object identifier does not match IUnit");
            }
            if (ids.Length < 5)
            {
                throw new Exception("Invalid object identifier for unit");
            }
            return (int)ids[4];
        }

        /// <summary>
        /// Returns one id per name listed in the definition's element_names attribute, in that
        /// attribute's order. Names absent from the unit's URI get 0. The result is null when the
        /// attribute is missing, and empty when the URI is missing or has nothing after the prefix.
        /// </summary>
        public static int[] PathElements(this IUnit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }
            var unit_xml = unit.UnitXML();
            if (unit_xml == null)
            {
                throw new Exception("XML data is null");
            }
            var element_names_attr = unit_xml.Attribute("element_names");
            if (element_names_attr == null)
            {
                return null;
            }

            string element_name_uri = unit.Uri("urn:x-vn:pe:");
            if (element_name_uri == null)
            {
                return new int[0];
            }
            // 12 is the length of "urn:x-vn:pe:", so the substring is the comma-separated element
            // list after that prefix.
            var combined_element_names = element_name_uri.Substring(12);
            if (string.IsNullOrWhiteSpace(combined_element_names))
            {
                // no path elements have been populated
                return new int[0];
            }

            var element_name_uris = combined_element_names.Split(',');
            // Each URI entry must match the path-element regex, whose first capture is the name
            // and third capture the numeric id. Otherwise this throws. Repeated names make
            // ToDictionary throw.
            var element_dictionary = element_name_uris.Select(element =>
                {
                    var match = Utility.m_PathElementRegex.Match(element);
                    if (!match.Success)
                    {
                        throw new ArgumentOutOfRangeException("path element data is in the incorrect format");
                    }
                    return new { name = match.Groups[1].Value, id = int.Parse(match.Groups[3].Value) };
                }
            ).ToDictionary(r => r.name, r => r.id);

            var result = element_names_attr.Value.Split(',').Select(
                name =>
                {
                    int element_id;
                    if (element_dictionary.TryGetValue(name, out element_id))
                    {
                        return element_id;
                    }
                    return 0;
                }
            ).ToArray();
            return result;
        }

        /// <summary>
        /// Returns the raw comma-separated entries after the "urn:x-vn:pe:" prefix, with every '='
        /// turned into ':'. It returns an empty array when the URI or its content is missing.
        /// </summary>
        public static string[] PathElementsAsStrings(this IPhysicalEntity entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            string element_name_uri = entity.Uri("urn:x-vn:pe:");
            if (element_name_uri != null)
            {
                var combined_element_names = element_name_uri.Substring(12).Replace('=', ':');
                if (!string.IsNullOrWhiteSpace(combined_element_names))
                {
                    var element_name_uris = combined_element_names.Split(',');
                    return element_name_uris;
                }
            }
            return new string[0];
        }

        /// <summary>
        /// Writes the numbers comma-separated, collapsing each run of three or more consecutive
        /// ascending values into "first-last". Pairs stay separate. For example,
        /// [1,2,3,4,7,9,10,11] gives "1-4,7,9-11": the run from 1 stops at 7, 7 stands alone, and
        /// 9–11 reaches the array's end.
        /// </summary>
        private static string MergeNumbers(int[] numbers)
        {
            StringBuilder b = new StringBuilder();

            for (var index = 0; index < numbers.Length; )
            {
                if (index != 0)
                {
                    b.Append(',');
                }

                var start = numbers[index];
                b.Append(start);

                if (index + 2 < numbers.Length && numbers[index + 1] == (start + 1) && numbers[index + 2] == (start + 2))
                {
                    int n = 3;
                    for (; index + n < numbers.Length && numbers[index + n] == (start + n); ++n)
                    { }

                    b.Append('-');
                    b.Append(numbers[index + n - 1]);
                    index += n;
                }
                else
                {
                    index++;
                }
            }

            return b.ToString();
        }

        /// <summary>
        /// Names the port the unit is attached to: the text after the first '/' in the parent
        /// port's name, or the whole name if it has no '/'. A port named with a single letter from
        /// P to S is replaced by the matching element of the grandparent unit's path elements. If
        /// there is no port parent, it returns "".
        /// </summary>
        public static string ParentPathElement(this IUnit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }
            var parents = unit.Parents;
            if (parents == null || parents.Count == 0)
            {
                return "";
            }
            IPhysicalEntity parent = unit.Parents[0];
            if (parent == null || !parent.VendorType.StartsWith(ObjectIdentifiers.vnEntPhysicalTypePort))
            {
                return "";
            }
            string port_name = parent.Name.Substring(parent.Name.IndexOf('/') + 1);

            var grandparents = parent.Parents;
            if (grandparents == null || grandparents.Count == 0)
            {
                return port_name;
            }
            var grandparent = grandparents[0] as IUnit;
            if (grandparent == null)
            {
                return port_name;
            }
            var element_names = grandparent.PathElementsAsStrings();
            if (element_names == null || element_names.Length == 0)
            {
                return port_name;
            }

            // Only these one-letter names are looked up. Every other port name, and any letter
            // without a matching element, falls through to the plain port name.
            if (port_name.Length == 1 && (port_name[0] >= 'P' && port_name[0] <= 'S'))
            {
                Match m;
                foreach (var x in element_names)
                {
                    m = Utility.m_PathElementRegex.Match(x);
                    if (m.Success && m.Groups[1].Value == port_name)
                    {
                        // The matched element's second and third captures are joined, dropping the
                        // name from the first capture.
                        string result = m.Groups[2].Value + m.Groups[3].Value;
                        return result;
                    }
                }
            }
            return port_name;
        }

        /// <summary>
        /// Builds a compact label from the unit's path elements. The second capture of the first
        /// element is the prefix, followed by all ids merged into ranges by MergeNumbers. For
        /// example, a prefix of "X" with ids 1,2,3,5 gives "X1-3,5". Units whose definition lacks
        /// element_names use ParentPathElement instead.
        /// </summary>
        public static string GetShortPathElements(this IUnit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }
            var unit_xml = unit.UnitXML();
            if (unit_xml.Attribute("element_names") == null)
            {
                // return the parent port name instead
                return unit.ParentPathElement();
            }

            string element_name_uri = unit.Uri("urn:x-vn:pe:");
            if (element_name_uri == null)
            {
                return "";
            }
            var combined_element_names = element_name_uri.Substring(12);
            if (string.IsNullOrWhiteSpace(combined_element_names))
            {
                // no path elements have been populated
                return "";
            }

            var element_name_uris = combined_element_names.Split(',');
            if (element_name_uris.Length == 0)
            {
                return "";
            }

            var m = Utility.m_PathElementRegex.Match(element_name_uris[0]);
            if (!m.Success)
            {
                throw new ArgumentOutOfRangeException("path element data is in the incorrect format");
            }
            // Only the first element's type is used. Later elements contribute just their numbers,
            // and any element that fails the regex throws.
            var type = m.Groups[2].Value;
            int[] ids = element_name_uris.Select(element =>
                {
                    var m1 = Utility.m_PathElementRegex.Match(element);
                    if (!m1.Success)
                    {
                        throw new ArgumentOutOfRangeException("path element data is in the incorrect format");
                    }
                    return int.Parse(m1.Groups[3].Value);
                }
            ).ToArray();

            var result = String.Format("{0}{1}", type, MergeNumbers(ids));
            // For this one prefix, the parent port label is prepended as "parent:label" when it is
            // non-blank.
            if (type == "CH")
            {
                var parent = unit.ParentPathElement();
                if (!string.IsNullOrWhiteSpace(parent))
                {
                    result = String.Format("{0}:{1}", parent, result);
                }
            }
            return result;
        }

        public static string DiscoveryAddress(this IUnit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }
            var local_addr_uri = unit.Uri("urn:x-vn:local-addr:");
            if (string.IsNullOrWhiteSpace(local_addr_uri))
            {
                return "";
            }
            // 20 is the length of "urn:x-vn:local-addr:", so what remains is the address after
            // that prefix.
            return local_addr_uri.Substring(20);
        }
    }
}
