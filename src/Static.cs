/*
 * Static helpers shared across the application, grouped by concern. License installation checks an
 * XML signature against an embedded public key, compares customer IDs with any installed license,
 * and relaunches the executable elevated when the user is not an administrator. Packed 64-bit node
 * and status values are decoded into display names, ID ranges and alarm levels. Serial, version
 * and query strings are parsed into packed integers or dictionaries, with SplitVersionTokens
 * feeding PackSerialNumber and SplitInfos. A main window gets text from another process through
 * WM_COPYDATA. The regexes and the RSA key are static read-only state created once, when the type
 * is initialized.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using VALREVEX.Extensions;
using VALREVEX.Service.Data;
using VALREVEX.Service.Enums;
using VALREVEX.Service.Extensions;
using VALREVEX.Service.Structs;


namespace VALREVEX
{
    public static class Static
    {
        #region Private Props

        /// <summary>
        /// Placed between access letters by AccessAsString; with no separator the flags run
        /// together, e.g. "RWP".
        /// </summary>
        private static string m_AccessSeperator = "";
        /// <summary>
        /// Position i names bit i of an access byte, so bit 0 is "R" and bit 4 is "S".
        /// </summary>
        private static string[] m_AccessPattern = new string[] { "R", "W", "P", "C", "S" };

        private static DateTime m_UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Accepts an optional 0x prefix and then 1 to 32 whole hex byte pairs, so the digit count
        /// must be even and between 2 and 64.
        /// </summary>
        private static Regex m_HexMatch = new Regex(@"^(?:0[xX])?(?:[a-fA-F0-9]{2}){1,32}$");

        /// <summary>
        /// Built once, when the class is initialized, and shared by every license check.
        /// </summary>
        private static RSA m_PassportPublicKey = LoadPassportPublicKey();

        private static RSA LoadPassportPublicKey()
        {
            // Loads the key from its XML form. Only public parameters are present, so this
            // instance can verify signatures but not create them.
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString( VALREVEX.Resources.PassportPublicKey );
            return rsa;
        }

        public static RSA PassportPublicKey
        {
            get { return m_PassportPublicKey; }
        }

        /// <summary>
        /// Three dash-separated decimal groups with optional surrounding whitespace, e.g. " 1-2-3
        /// ".
        /// </summary>
        private static Regex m_SerialNumberRegex = new Regex(@"^\s*(\d+)-(\d+)-(\d+)\s*$", RegexOptions.Compiled);
        /// <summary>
        /// Not anchored, so it finds a dd-dd-dddd serial anywhere after an optional path prefix.
        /// The public field is shared by every caller.
        /// </summary>
        public static Regex m_UnitSerialNumberRegex = new Regex(@"(?:.*/)?(\d{2}-\d{2}-\d{4})");
        /// <summary>
        /// Matches 0x followed by exactly eight hex digits, again after an optional path prefix.
        /// </summary>
        public static Regex m_UnitRandomIDRegex = new Regex(@"(?:.*/)?0[xX]([0123456789abcdefABCDEF]{8})");
        /// <summary>
        /// Major and minor decimal numbers joined by a dot. An optional single trailing non-digit,
        /// such as "2.5a", is accepted and then ignored by PackVersionNumber.
        /// </summary>
        private static Regex m_VersionRegex = new Regex(@"^\s*(\d+)[.](\d+)(\D?)\s*$");
        /// <summary>
        /// Splits "text (token)" into its text and token. The lazy groups and the \s* runs trim
        /// whitespace around both parts.
        /// </summary>
        private static Regex m_VersionTokenRegex = new Regex(@"^\s*(.+?)\s*\((.+?)\)\s*$");

        /// <summary>
        /// Sequential layout keeps the field order that WM_COPYDATA expects when the struct is
        /// marshalled to unmanaged memory.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public IntPtr cbData;
            public IntPtr lpData;
        }


        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern IntPtr SendMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);

        #endregion

        #region Public Functions

        /// <summary>
        /// Uses the exception's top frame. File name, line and column come only from debug symbols,
        /// so without them they are empty or zero.
        /// </summary>
        public static void ExDebugInfo(Exception ex, IServer system = null)
        {
            var st = new StackTrace(ex, true);
            var frame = st.GetFrame(0);

            var msg = "Exc. caught at " +
                 frame.GetFileName() + ": " +                         // filename
                 frame.GetMethod().Name + ":" +                       // method name
                 frame.GetFileLineNumber() + "[" +                    // line number
                 frame.GetFileColumnNumber() + "]: " +                // col number
                 ex.Message;

            // With no server passed, the message is built and dropped, so nothing is logged.
            if(system != null) {
                system.LogFile.WriteEntry(msg, EventLogEntryType.Information);
            }
        }
        public static string GetInstalledFolder()
        {
            var location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            return location;
        }

        public static string GetLicensePath()
        {
            // The license always lives in a fixed subfolder under the folder that holds the
            // executing assembly.
            return Path.Combine(GetInstalledFolder(), @"H7Engine\H7Engine.lic");
        }

        public static bool IsAdministrator()
        {
            // Don't test for pre-vista versions
            if(Environment.OSVersion.Version.Major < 6) {
                // Returns true before any identity lookup, so older systems never take the
                // elevation path in CopyLicense.
                return true;
            }

            var id = WindowsIdentity.GetCurrent();
            var principal = new WindowsPrincipal(id);
            if(principal == null) {
                throw new Exception("Could not get current identity.");
            }

            var result = principal.IsInRole(WindowsBuiltInRole.Administrator);
            return result;
        }

        /// <summary>
        /// Returns the value of the first CustomerID element in the root element's namespace. It
        /// throws if the element is missing, and uint.Parse throws if the value is not a plain
        /// number.
        /// </summary>
        private static uint GetCustomer(string filename)
        {
            var doc = XDocument.Load(filename);
            var customer = doc.Descendants(doc.Root.Name.Namespace + "CustomerID").FirstOrDefault();
            if(customer == null) {
                throw new Exception("Invalid Customer ID");
            }

            return uint.Parse(customer.Value);
        }



        /// <summary>
        /// Every check runs before any file is written. An installed license for a different
        /// customer blocks the copy. The copy is done in this process only when it runs as
        /// administrator; otherwise an elevated copy of the application runs with the --license
        /// argument.
        /// </summary>
        public static void CopyLicense(string filename)
        {
            var doc = new XmlDocument();
            // Whitespace must be kept exactly as it was when the file was signed, or the content
            // that is checked no longer matches the signature.
            doc.PreserveWhitespace = true;
            doc.Load(filename);
            if(!doc.VerifySignature(PassportPublicKey)) {
                throw new Exception("Invalid or corrupted license file.");
            }

            var location = GetLicensePath();
            var cust = GetCustomer(filename);

            // On a first install there is nothing to compare, so any customer ID is accepted.
            if(File.Exists(location)) {
                var cur = GetCustomer(location);
                if(cur != cust) {
                    throw new Exception("The company identifier contained in the " +
                        "license file does not match the id of the current database " +
                        "file.\r\n\r\nPlease contact technical support for the more " +
                        "information.");
                }
            }

            if(!IsAdministrator()) {
                // Launch another process to obtain administrator rights.
                var start_info = new ProcessStartInfo();
                // The runas verb needs ShellExecute, which may show an elevation prompt; declining
                // it makes Process.Start throw.
                start_info.UseShellExecute = true;
                start_info.WorkingDirectory = Environment.CurrentDirectory;
                start_info.FileName = Application.ExecutablePath;
                start_info.Verb = "runas";


                // Strips quote, angle-bracket and pipe characters so the path stays one quoted
                // argument after --license.
                filename = filename.Replace("\"", "")
                                    .Replace("<", "")
                                    .Replace(">", "")
                                    .Replace("|", "");

                start_info.Arguments = "--license \"" + filename + "\"";

                var process = Process.Start(start_info);
                // Blocks until the elevated process exits. Any exit code other than zero counts as
                // failure.
                process.WaitForExit();

                if(process.ExitCode != 0) {
                    throw new Exception("License installation failed.");
                }
            }
            else {
                var path = GetLicensePath();
                // Create the folder before copying the file for first time installs.
                var folders = Directory.GetParent(path);
                if (!Directory.Exists(folders.FullName))
                {
                    Directory.CreateDirectory(folders.FullName);
                }
                // Overwrites any existing license, which the customer check above has already
                // matched.
                File.Copy(filename, path, true);
            }
        }

        #endregion

        #region String Conversions

        /// <summary>
        /// Turns one ID into an inclusive range [StartNodeID, EndNodeID]. The domain and node
        /// fields are filled with 255 and 1048575 to make the upper bound for local, section and
        /// ring/group scopes, and a full node ID gives a one-element range.
        /// </summary>
        public static void GetStartEndNodeID(ulong value, ref ulong StartNodeID, ref ulong EndNodeID)
        {
            if(value == 0) {
                // Local.
                StartNodeID = 0;
                // Zero means the local scope, which is widened to span every JPAX ID.
                EndNodeID = NodeID.Pack(PathType.PATH_JPAX, 255, 1048575); // All JPAX.
            }
            else if(NodeID.GetDomain(value) == 0 && NodeID.GetNode(value) == 0) {
                // SONET/SDH or T1MX/E1MX.
                StartNodeID = value;
                // Domain and node are both zero, so the value is a whole section; the range keeps
                // its path type and covers every domain and node.
                EndNodeID = NodeID.Pack(NodeID.GetType(value), 255, 1048575);
            }
            else if(NodeID.GetNode(value) == 0) {
                // Ring or Group.
                StartNodeID = value;
                // Only the node field is zero, so the range covers every node in this one domain.
                EndNodeID = NodeID.Pack(NodeID.GetType(value),
                    NodeID.GetDomain(value), 1048575);
            }
            else {
                // Node.
                StartNodeID = EndNodeID = value;
            }
        }

        public static string GetNodeIDTypeName(ulong value, FibreFormats FibreFormat = FibreFormats.Indefinite)
        {
            return GetSectionName(NodeID.GetType(value), FibreFormat);
        }

        /// <summary>
        /// Keeps the upper 32 bits, e.g. 0x0000000500000007 gives 5.
        /// </summary>
        public static ulong GetAlarmUnitID(ulong value)
        {
            return ((value >> 32) & 0xffffffff);
        }

        /// <summary>
        /// Checks in a fixed priority: zero is disconnected, bit 30 is dead, then the 4-bit field
        /// at bits 24-27 is tested for major, then minor, then ack. Only when none are set is the
        /// node green.
        /// </summary>
        public static NodeAlarmTypes GetAlarmStatus(ulong status)
        {
            if( status == 0 ) {
                return NodeAlarmTypes.NodeDisconnected;
            }

            if( ((status >> 30) & 1) != 0 ) {    // node dead
                return NodeAlarmTypes.NodeDead;
            }
            else {
                // determine service-unit-control-alarm.
                var su_alarm = (ServiceUnitAlarm) ((status >> 24) & 0xf);

                if( ( su_alarm & ServiceUnitAlarm.major ) != 0 ) {
                    return NodeAlarmTypes.NodeMajorAlarm;
                }

                if( ( su_alarm & ServiceUnitAlarm.minor ) != 0 ) {
                    return NodeAlarmTypes.NodeMinorAlarm;
                }

                if( ( su_alarm & ServiceUnitAlarm.ack ) != 0 ) {
                    return NodeAlarmTypes.NodeYellow;
                }

                return NodeAlarmTypes.NodeGreen;
            }
        }

        /// <summary>
        /// A zero domain names the whole section, a zero node names a ring (R) or group (G), and
        /// otherwise the node string is added, e.g. "R3/N" plus the node text. JPAX IDs show only
        /// the node string.
        /// </summary>
        public static string GetNodeIDString(ulong value)
        {
            var type = NodeID.GetType(value);
            var domain = NodeID.GetDomain(value);
            var node = NodeID.GetNode(value);

            switch(type) {
                case PathType.PATH_LOCAL:
                    return "LOCAL";

                case PathType.PATH_SONET:
                    if(domain == 0) {
                        return "SONET/SDH";
                    }
                    else if(node == 0) {
                        return "R" + domain.ToString();
                    }
                    else {
                        return "R" + domain.ToString() + "/N" +
                            NodeID.GetNodeString(value);
                    }

                case PathType.PATH_T1:
                    if(domain == 0) {
                        return "T1MX/E1MX";
                    }
                    else if(node == 0) {
                        return "G" + domain.ToString();
                    }
                    else {
                        return "G" + domain.ToString() + "/N" +
                            NodeID.GetNodeString(value);
                    }

                case PathType.PATH_JPAX:
                    return NodeID.GetNodeString(value);

                default:
                    return "Unknown Type: " + type.ToString();
            }
        }

        /// <summary>
        /// Keeps the upper 32 bits of a tree-node value, as GetAlarmUnitID does.
        /// </summary>
        public static ulong GetNodeIDFromTreeNodeID(ulong value)
        {
            return (value >> 32) & 0xffffffff;
        }

        /// <summary>
        /// The fibre format picks the regional name. Sonet gives the North American names, the SDH
        /// variants give the international ones, and any other format, including Indefinite, gives
        /// both names joined by a slash. An unknown path type throws.
        /// </summary>
        public static string GetSectionName(PathType type, FibreFormats FibreFormat)
        {
            switch(type) {
                case PathType.PATH_LOCAL: return "LOCAL";
                case PathType.PATH_SONET:
                    switch(FibreFormat) {
                        case FibreFormats.Sonet: return "SONET";
                        case FibreFormats.SDH:
                        case FibreFormats.SDHe:
                        case FibreFormats.SdhSDHe: return "SDH";
                        default: return "SONET/SDH";
                    }
                case PathType.PATH_T1:
                    switch(FibreFormat) {
                        case FibreFormats.Sonet: return "T1MX";
                        case FibreFormats.SDH:
                        case FibreFormats.SDHe:
                        case FibreFormats.SdhSDHe: return "E1MX";
                        default: return "T1MX/E1MX";
                    }
                case PathType.PATH_JPAX: return "NG";
                default: throw new ArgumentOutOfRangeException("invalid path type");

            }
        }
        /// <summary>
        /// Compares without regard to case, and both regional names map to the same path type. Any
        /// other name falls back to PATH_LOCAL, and a null argument throws because Equals is called
        /// on it.
        /// </summary>
        public static PathType GetPathTypeFromNetworkName(string network)
        {
            if(network.Equals("T1MX", StringComparison.InvariantCultureIgnoreCase)) {
                return PathType.PATH_T1;

            }
            else if(network.Equals("E1MX", StringComparison.InvariantCultureIgnoreCase)) {
                return PathType.PATH_T1;

            }
            else if(network.Equals("SONET", StringComparison.InvariantCultureIgnoreCase)) {
                return PathType.PATH_SONET;

            }
            else if(network.Equals("SDH", StringComparison.InvariantCultureIgnoreCase)) {
                return PathType.PATH_SONET;

            }
            return PathType.PATH_LOCAL;
        }

        /// <summary>
        /// Scope name
        /// </summary>
        /// <param name="selected">Selection</param>
        /// <param name="scope">Scope</param>
        public static string ScopeName(IServer system, TreeNodeTypes selected, UInt64 scope, FibreFormats fibre, Func<string, string> translate)
        {
            uint domain = 0;
            string node = "";
            string nodeAlias = string.Empty;
            switch(selected) {

                case TreeNodeTypes.Root: return translate("Network");
                case TreeNodeTypes.SonetSdh: return GetSectionName(PathType.PATH_SONET, fibre);
                case TreeNodeTypes.T1Mx: return GetSectionName(PathType.PATH_T1, fibre);

                case TreeNodeTypes.Ring:
                    domain = NodeID.GetDomain(scope);
                    if(system != null) {
                        var ring = system.RingByID(scope);
                        if(ring != null) {
                            nodeAlias = ring.Alias;
                        }
                    }
                    if(!string.IsNullOrEmpty(nodeAlias)) {
                        return string.Format("{0} ({1} {2})", nodeAlias, translate("Ring"), domain);
                    }
                    else {
                        return string.Format("{0} {1}", translate("Ring"), domain);
                    }

                case TreeNodeTypes.T1Group:
                    domain = NodeID.GetDomain(scope);
                    if(system != null) {
                        var ring = system.RingByID(scope);
                        if(ring != null) {
                            nodeAlias = ring.Alias;
                        }
                    }
                    if(!string.IsNullOrEmpty(nodeAlias)) {
                        return string.Format("{0} ({1} {2})", nodeAlias, translate("Group"), domain);
                    }
                    else {
                        return string.Format("{0} {1}", translate("Group"), domain);
                    }

                case TreeNodeTypes.Node:
                    domain = NodeID.GetDomain(scope);
                    node = NodeID.GetNodeString(scope);
                    if(system != null) {
                        var nodeEntity = system.NodeByID(scope);
                        if(nodeEntity != null) {
                            nodeAlias = nodeEntity.Alias;
                        }
                    }
                    if(!string.IsNullOrEmpty(nodeAlias)) {
                        return string.Format("{0} ({1} {2} {3} {4})", nodeAlias, translate("Ring"),
                            domain, translate("Node"), node);
                    }
                    else {
                        return string.Format("{0} {1} {2} {3}", translate("Ring"),
                            domain, translate("Node"), node);
                    }

                case TreeNodeTypes.T1Node:
                    domain = NodeID.GetDomain(scope);
                    node = NodeID.GetNodeString(scope);
                    if(system != null) {
                        var nodeEntity = system.NodeByID(scope);
                        if(nodeEntity != null) {
                            nodeAlias = nodeEntity.Alias;
                        }
                    }
                    if(!string.IsNullOrEmpty(nodeAlias)) {
                        return string.Format("{0} ({1} {2} {3} {4})", nodeAlias, translate("Group"),
                            domain, translate("Node"), node);
                    }
                    else {
                        return string.Format("{0} {1} {2} {3}", translate("Group"),
                            domain, translate("Node"), node);
                    }

                // A network unit is named as a node of its path type. Types other than SONET and
                // T1 fall back to the generic network label.
                case TreeNodeTypes.NetworkUnit:
                    var type = NodeID.GetType(scope);
                    switch(type) {
                        case PathType.PATH_SONET:
                            domain = NodeID.GetDomain(scope);
                            node = NodeID.GetNodeString(scope);
                            if(system != null) {
                                var nodeEntity = system.NodeByID(scope);
                                if(nodeEntity != null) {
                                    nodeAlias = nodeEntity.Alias;
                                }
                            }
                            if(!string.IsNullOrEmpty(nodeAlias)) {
                                return string.Format("{0} ({1} {2} {3} {4})", nodeAlias, translate("Ring"),
                                    domain, translate("Node"), node);
                            }
                            else {
                                return string.Format("{0} {1} {2} {3}", translate("Ring"),
                                    domain, translate("Node"), node);
                            }
                        case PathType.PATH_T1:
                            domain = NodeID.GetDomain(scope);
                            node = NodeID.GetNodeString(scope);
                            if(system != null) {
                                var nodeEntity = system.NodeByID(scope);
                                if(nodeEntity != null) {
                                    nodeAlias = nodeEntity.Alias;
                                }
                            }
                            if(!string.IsNullOrEmpty(nodeAlias)) {
                                return string.Format("{0} ({1} {2} {3} {4})", nodeAlias, translate("Group"),
                                    domain, translate("Node"), node);
                            }
                            else {
                                return string.Format("{0} {1} {2} {3}", translate("Group"),
                                    domain, translate("Node"), node);
                            }
                        default:
                            return translate("Network");
                    }

                default:
                    return translate("Network");
            }
        }

        /// <summary>
        /// The counter i is captured by the lambda and advances once per pattern element in order,
        /// so bit i is tested against letter i. For example, 0b00101 gives "RP". Bits above bit 4
        /// are ignored.
        /// </summary>
        public static string AccessAsString(byte value)
        {
            var i = 0;
            return string.Join(m_AccessSeperator, m_AccessPattern.Where(n => (value & (1 << i++)) != 0));
        }

        /// <summary>
        /// Folds the password into eight byte lanes: character i plus its index is added to lane i
        /// % 8, wrapping modulo 256. The lanes are then packed little-endian, so "ab" gives
        /// lane0=97 and lane1=98+1=99, which is 0x6361. An empty password gives 0.
        /// </summary>
        public static ulong GetPsw(string password)
        {
            byte[] p = new byte[8] { 0, 0, 0, 0, 0, 0, 0, 0 };
            for (int i = 0; i < password.Length; i++)
            {
                // The cast keeps only the low byte of each UTF-16 character.
                var c = (byte)password[i];
                p[i % 8] += (byte)(c + i);
            }

            return (ulong)(p[7]) << 56 | (ulong)(p[6]) << 48
                 | (ulong)(p[5]) << 40 | (ulong)(p[4]) << 32
                 | (ulong)(p[3]) << 24 | (ulong)(p[2]) << 16
                 | (ulong)(p[1]) << 8 | (ulong)p[0];
        }

        /// <summary>
        /// Zero is treated as "no time" and returns default(DateTime), not the epoch. Other values
        /// count seconds from the UTC epoch, so 86400 is one day after it.
        /// </summary>
        public static DateTime FromUnixTime(double UnixTime)
        {
            if (UnixTime == 0)
            {
                return new DateTime();
            }

            return m_UnixEpoch.AddSeconds(UnixTime);
        }

        /// <summary>
        /// "a=1&amp;b=x%20y" gives {a:"1", b:"x y"}. Only values are unescaped, not keys. An empty
        /// string gives an empty dictionary. A segment without '=', including the empty one after a
        /// trailing '&amp;', throws. A repeated key makes Dictionary.Add throw.
        /// </summary>
        public static Dictionary<string, string> SplitQueryString(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            var result = new Dictionary<string, string>();
            if (value != "")
            {
                foreach (var arg in value.Split('&'))
                {
                    int i = arg.IndexOf('=');
                    if (i == -1)
                    {
                        throw new ArgumentOutOfRangeException("value", "Invalid Query String Format");
                    }

                    result.Add(arg.Substring(0, i), Uri.UnescapeDataString(arg.Substring(i + 1)));
                }
            }

            return result;
        }

        /// <summary>
        /// The reverse of SplitQueryString: values are escaped and keys are written as they are.
        /// The pair order follows the dictionary's key enumeration.
        /// </summary>
        public static string JoinQueryString(Dictionary<string, string> qs)
        {
            return string.Join("&", Array.ConvertAll(qs.Keys.ToArray(), (s) =>
            {
                return s + "=" + Uri.EscapeDataString(qs[s]);
            }));
        }

        public static bool CheckEngineID(string value)
        {
            return m_HexMatch.IsMatch(value);
        }

        /// <summary>
        /// Values starting with "&amp;h" in either case are read as hex, e.g. "&amp;h1F" gives 31.
        /// Anything else must be plain decimal, or uint.Parse throws.
        /// </summary>
        public static uint XmlVal(string value)
        {
            if (!value.ToLower().StartsWith("&h"))
            {
                return uint.Parse(value);
            }
            else
            {
                return uint.Parse(value.Substring(2),
                    System.Globalization.NumberStyles.HexNumber);
            }
        }


        /// <summary>
        /// Packs release, revision and build into one uint at bit offsets 20, 13 and 0, e.g.
        /// "1-2-3" gives 1048576 | 16384 | 3 = 1064963. The fields are ORed without masking, so an
        /// oversized part sets bits in its neighbour's range. A failed match returns false, but a
        /// group too large for uint makes Parse throw.
        /// </summary>
        public static bool TryParseSerialNumber(string sn, out uint result)
        {
            Match m = m_SerialNumberRegex.Match(sn);
            if (m == null || !m.Success)
            {
                result = 0;
                return false;
            }

            uint release = uint.Parse(m.Groups[1].Captures[0].Value);
            uint revision = uint.Parse(m.Groups[2].Captures[0].Value);
            uint build = uint.Parse(m.Groups[3].Captures[0].Value);
            result = (release << 20) | (revision << 13) | build;

            return true;
        }

        /// <summary>
        /// Tries the dd-dd-dddd serial form first, e.g. "x/12-34-5678" packs to 12867118. Only then
        /// does it try the 0x plus eight-hex-digit form, e.g. "0x0000ABCD" gives 43981. A name
        /// matching neither throws.
        /// </summary>
        public static uint ParseUnitName(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            Match m = m_UnitSerialNumberRegex.Match(name);
            if (m.Success)
            {
                uint result;
                if (!TryParseSerialNumber(m.Groups[1].Value, out result))
                {
                    throw new ArgumentOutOfRangeException("name is in the incorrect format");
                }

                return result;
            }
            else
            {
                m = m_UnitRandomIDRegex.Match(name);
                if (m.Success)
                {
                    return uint.Parse(m.Groups[1].Value, System.Globalization.NumberStyles.HexNumber);
                }
            }

            throw new ArgumentOutOfRangeException("name is in the incorrect format");
        }

        /// <summary>
        /// Returns 0 when the string carries no Unit token. A plain "1-2-3" has no tokens, so it
        /// falls back to the default "Unit" key and packs to 1064963. A tagged unit serial that
        /// fails to parse throws.
        /// </summary>
        public static uint PackSerialNumber(string sn)
        {
            if (sn == null)
            {
                throw new ArgumentNullException("sn");
            }

            var map = SplitVersionTokens(sn, "Unit", "Serial Number");
            if (!map.ContainsKey("Unit Serial Number"))
            {
                return 0;
            }

            uint result;
            if (!TryParseSerialNumber(map["Unit Serial Number"], out result))
            {
                throw new ArgumentOutOfRangeException("sn");
            }

            return result;
        }

        /// <summary>
        /// Packs release 1 to 8 into the top three bits as release-1, and revision 0 to 31 into the
        /// low five bits, e.g. "2.5" gives (1&lt;&lt;5)|5 = 37 and "8.31" gives 255. Values outside
        /// those ranges throw.
        /// </summary>
        public static byte PackVersionNumber(string version)
        {
            Match m = m_VersionRegex.Match(version);
            if (m == null || !m.Success)
            {
                throw new ArgumentOutOfRangeException("version");
            }

            uint release = uint.Parse(m.Groups[1].Captures[0].Value);
            uint revision = uint.Parse(m.Groups[2].Captures[0].Value);

            if (release == 0 || release > 8 || revision > 31)
            {
                throw new ArgumentOutOfRangeException("version");
            }

            var result = (((release - 1) << 5) | revision);
            return (byte)result;
        }

        /// <summary>
        /// "1.2 (Boot)" gives the key "Boot" and the value "1.2". The token becomes the key so
        /// callers can build a name from it.
        /// </summary>
        public static KeyValuePair<string, string> SplitVersionToken(string version)
        {
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            Match m = m_VersionTokenRegex.Match(version);
            if (m == null || !m.Success)
            {
                throw new ArgumentOutOfRangeException("version");
            }

            var token = m.Groups[2].Captures[0].Value;
            var text = m.Groups[1].Captures[0].Value;

            return new KeyValuePair<string, string>(token, text);
        }

        /// <summary>
        /// Splits on ", " and maps each "text (token)" part to the key "token token_name". For
        /// example, "1.2 (Boot), 3.4 (App)" with "Version" gives "Boot Version" and "App Version".
        /// Untagged input, or any part that fails to parse or repeats a key, falls back to one
        /// entry keyed "default_token token_name" holding the whole string.
        /// </summary>
        public static IDictionary<string, string> SplitVersionTokens(string version,
            string default_token, string token_name)
        {
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            if (default_token == null)
            {
                throw new ArgumentNullException("default_token");
            }

            if (token_name == null)
            {
                throw new ArgumentNullException("token_name");
            }

            try
            {
                var tokens = version.Split(new string[] { ", " },
                    StringSplitOptions.None);

                var valid = true;
                // A single part is tested up front so an untagged value takes the fallback without
                // an exception.
                if (tokens.Length == 1)
                {
                    var m = m_VersionTokenRegex.Match(tokens[0]);
                    valid = m != null && m.Success;
                }

                if (valid)
                {
                    var result = new Dictionary<string, string>();
                    foreach (var token in tokens)
                    {
                        var kvp = SplitVersionToken(token);
                        result.Add(string.Format("{0} {1}", kvp.Key, token_name), kvp.Value);
                    }

                    return result;
                }
            }
            catch
            {
            }

            return new Dictionary<string, string>() {{
				string.Format("{0} {1}", default_token, token_name), version }};
        }

        /// <summary>
        /// Builds display rows from raw device strings. Serial tokens are merged first, the unit
        /// serial is renamed to "Serial Number", and the MAC serials are taken out and added back
        /// under address names after the firmware tokens. Blank inputs are skipped. Any key
        /// repeated across the merged parts makes ToDictionary or Add throw.
        /// </summary>
        public static IDictionary<string, string> SplitInfos(string sn,
            string hardware, string firmware, string software)
        {
            IDictionary<string, string> result = new Dictionary<string, string>();
            if (!string.IsNullOrWhiteSpace(sn))
            {
                // Concat plus ToDictionary makes a new dictionary each time, so result is replaced
                // rather than changed in place.
                result = result.Concat(SplitVersionTokens(sn, "Unit",
                    "Serial Number")).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            }

            string serial, macsn = null;
            if (result.ContainsKey("Unit Serial Number"))
            {
                serial = result["Unit Serial Number"];
                result.Remove("Unit Serial Number");
                result.Add("Serial Number", serial);
            }

            if (result.ContainsKey("MAC Serial Number"))
            {
                macsn = result["MAC Serial Number"];
                result.Remove("MAC Serial Number");
            }

            string macsnf = null;
            if (result.ContainsKey("MAC-F Serial Number"))
            {
                macsnf = result["MAC-F Serial Number"];
                result.Remove("MAC-F Serial Number");
            }

            string macsnr = null;
            if (result.ContainsKey("MAC-R Serial Number")) {
                macsnr = result["MAC-R Serial Number"];
                result.Remove("MAC-R Serial Number");
            }

            if (!string.IsNullOrWhiteSpace(firmware))
            {
                result = result.Concat(SplitVersionTokens(firmware, "Firmware",
                    "Version")).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            }

            if (!string.IsNullOrWhiteSpace(macsn))
            {
                result.Add("MAC Address", macsn);
            }

            if (!string.IsNullOrWhiteSpace(macsnf))
            {
                result.Add("MAC Address (Front)", macsnf);
            }

            if (!string.IsNullOrWhiteSpace(macsnr))
            {
                result.Add("MAC Address (Rear)", macsnr);
            }

            if (!string.IsNullOrWhiteSpace(hardware))
            {
                result.Add("Hardware Version", hardware);
            }

            if (!string.IsNullOrWhiteSpace(software))
            {
                result.Add("Software Version", software);
            }

            return result;
        }

        /// <summary>
        /// Reads four bytes at an absolute offset and converts them with the machine's byte order,
        /// which is little-endian on the usual Windows targets and matches the PE format. A short
        /// read throws.
        /// </summary>
        private static uint ReadUInt32(FileStream f, long offset)
        {
            f.Seek(offset, SeekOrigin.Begin);
            var bytes = new byte[4] { 0, 0, 0, 0 };
            if (f.Read(bytes, 0, bytes.Length) != bytes.Length)
            {
                throw new Exception("could not read integer value");
            }

            return BitConverter.ToUInt32(bytes, 0);
        }

        // NOTE: Can be used for any PE binary (i.e. .exe or .dll).
        public static DateTime LinkerTimestamp(string path)
        {
            // Reads the PE header offset stored at 0x3c, then the 32-bit TimeDateStamp 8 bytes
            // past the PE signature. A zero stamp gives default(DateTime) through FromUnixTime.
            using (var f = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                // get offset to PE header from DOS header.
                uint pe_offset = ReadUInt32(f, 0x3c);

                // get linker timestamp from file header.
                uint stamp = ReadUInt32(f, pe_offset + 8);

                return FromUnixTime(stamp);
            }
        }

        /// <summary>
        /// Sends the UTF-8 bytes of the message, with no terminator, to the process's main window.
        /// SendMessage waits until the receiver has handled WM_COPYDATA, so both buffers can be
        /// freed in the finally blocks right after it returns. A process with no main window gives
        /// a zero handle.
        /// </summary>
        public static void SendCopyData(Process process, string message)
        {
            var window = process.MainWindowHandle;
            var bytes = Encoding.UTF8.GetBytes(message);

            var lpData = Marshal.AllocCoTaskMem(bytes.Length);
            try
            {
                Marshal.Copy(bytes, 0, lpData, bytes.Length);
                COPYDATASTRUCT cds = new COPYDATASTRUCT()
                {
                    dwData = IntPtr.Zero,
                    cbData = (IntPtr)bytes.Length,
                    lpData = lpData
                };

                var cdsPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(cds));
                try
                {
                    // fDeleteOld is true on freshly allocated memory. The struct holds only IntPtr
                    // fields, so nothing is released by it.
                    Marshal.StructureToPtr(cds, cdsPtr, true);

                    // Send message
                    const uint WM_COPYDATA = 0x004a;
                    var lResult = SendMessage(window, WM_COPYDATA, IntPtr.Zero, cdsPtr);
                }
                finally
                {
                    Marshal.FreeCoTaskMem(cdsPtr);
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(lpData);
            }
        }

        /// <summary>
        /// Must run while WM_COPYDATA is being handled, because the sender frees the buffer once
        /// SendMessage returns. Lengths outside 0 to 65535 throw, and the bytes are decoded as
        /// UTF-8 to match SendCopyData.
        /// </summary>
        public static string ReceiveCopyData(IntPtr cdsPtr)
        {
            var cds = (COPYDATASTRUCT)Marshal.PtrToStructure(cdsPtr,
                typeof(COPYDATASTRUCT));

            int len = (int)cds.cbData;
            if (len < 0 || len > 65535)
            {
                throw new Exception("Invalid callback data length.");
            }

            var bytes = new byte[len];
            Marshal.Copy(cds.lpData, bytes, 0, len);
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// Finds other running processes with the same name as this one, which are candidates for
        /// SendCopyData. The current process is excluded by its ID.
        /// </summary>
        public static Process[] GetPriorInstances()
        {
            string procname = Process.GetCurrentProcess().ProcessName;
            return Process.GetProcessesByName(procname).Where(prcs =>
                prcs.Id != Process.GetCurrentProcess().Id).ToArray();
        }

        /// <summary>
        /// Maps each action to a fixed English label; unmapped values give an empty string.
        /// </summary>
        public static string GetActionTypeString(ActionType aType)
        {
            switch (aType)
            {
                case ActionType.actionConfiguration:
                    return "Unit Config";
                case ActionType.actionDiscovery:
                    return "Discovery";
                case ActionType.actionErase:
                    return "Erase";
                case ActionType.actionLogin:
                    return "Log In/Out";
                case ActionType.actionStartup:
                    return "Startup";
                case ActionType.actionUnitReset:
                    return "Unit Reset";
                case ActionType.actionUserConfig:
                    return "User Config";
                case ActionType.actionCertificate:
                    return "Certificate";
                case ActionType.actionAdminConfig:
                    return "Admin Config";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Gives a per-user folder under the roaming application data folder, built from two fixed
        /// subfolder names. The folder is not created here.
        /// </summary>
        public static string GetAppDataFolder()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "Northwind", "VistaNET");
        }

        #endregion
    }
}
