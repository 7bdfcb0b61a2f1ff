/*
 * Builds the folder and file names used to store captured unit configuration files, archives files
 * from the Current tree into timestamped Archive folders, and works out which nodes of a connected
 * system count as licenced. GetFolderName, GetFileName and SanitizeFilename produce path segments,
 * and GetCurrentFilename and GetArchiveFilename join them with backslashes. MoveToArchive reads a
 * file's timestamp through ExtractTimestampVux and turns it into a folder name with
 * SanitizeTimestamp. GetAllNodes builds a Network/Ring/Node tree from the system's Root and sets
 * each node's IsLicenced flag. MarkLicenced copies those flags onto a capture tree, and
 * RemoveUnlicenced prunes that tree. All members are static and share no mutable state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using VALREVEX.Service.Extensions;
using VALREVEX.Service.Data;
using System.Text.RegularExpressions;

namespace VALREVEX.UnitCapture
{
    public class Utility
    {
        public const bool AutoLicenceT1Spurs = true;

        // Folder name constant for backwards-compatibility
        public const string old_CurrentConfigFolderName = "Current Unit Config Files";
        /// <summary>
        /// Folder names of the older layout, which nests each unit's archive files under a folder
        /// named after the unit.
        /// </summary>
        public const string old_ArchiveFolderName = "Archived Unit Config Files";
        public const string old_TrafficAnalyzerFolderName = "Traffic Analyzer Files";
        public const string old_CaptureLogFolderName = "Capture Logs";

        // Folder name constants
        public const string CurrentConfigFolderName = "Current";
        /// <summary>
        /// MoveToArchive builds its paths from the literals "\\Current" and "\\Archive", not from
        /// these constants, so renaming the constants does not move its folders.
        /// </summary>
        public const string ArchiveFolderName = "Archive";
        public const string TrafficAnalyzerFolderName = "Traffic Analyzer";
        public const string CaptureLogFolderName = "Capture Logs";

        /// <summary>
        /// Used for the LastWriteTime fallback in ExtractTimestampVux. The colons it produces
        /// become underscores when SanitizeTimestamp turns the value into a folder name.
        /// </summary>
        public const string TimestampFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// Moves the specified file path to the archive directory
        /// </summary>
        public static void MoveToArchive(string basePath, string subPath, bool deleteOriginal)
        {
            // Get paths
            string current = basePath + "\\Current";
            string archive = basePath + "\\Archive";
            // subPath is relative to Current and may contain folders; the same relative folder is
            // recreated under Archive.
            string filename = current + "\\" + subPath;
            // If the source file is missing this returns null, so the "No timestamp" branch is
            // taken and the later File.Move or File.Copy throws to the caller.
            string timestamp = ExtractTimestampVux(filename);

            // Sanitize data - can only have _ and - in the timestamp subfolder
            string sanitized_timestamp = (timestamp == null) ? "No timestamp" : SanitizeTimestamp(timestamp);
            string sub_directory = Path.GetDirectoryName(subPath);
            string clean_filename = Path.GetFileName(subPath);
            string file_no_ext = Path.GetFileNameWithoutExtension(subPath);
            string ext = Path.GetExtension(subPath);

            // If there's not a timestamp, save it to a "No timestamp" folder, numbering the file if that name is taken
            string archive_filename = archive + "\\" + sub_directory + "\\" + sanitized_timestamp + "\\" + clean_filename;
            // The numbering loop runs only when there is no timestamp. It tries the plain name,
            // then "name-2.ext", then "name-3.ext", and so on; if "a.vux" and "a-2.vux" already
            // exist, the file is stored as "a-3.vux".
            int num = 1;
            while ((timestamp == null) && File.Exists(archive_filename))
            {
                num++;
                archive_filename = archive + "\\" + sub_directory + "\\" + sanitized_timestamp + "\\" + file_no_ext + "-" + num + ext;
            }

            // A clash can only remain here when a timestamp was found. The existing archive file
            // is kept, not overwritten, and with deleteOriginal the source is still removed.
            if (File.Exists(archive_filename))
            {
                // There is a file with that timestamp already - doing nothing (this can be changed if user feedback wants anything else)
                if (deleteOriginal)
                {
                    FileInfo source = new FileInfo(filename);
                    source.Delete();
                }
            }
            else
            {
                // Create folder
                new DirectoryInfo(Path.GetDirectoryName(archive_filename)).Create();

                // The destination was checked not to exist just above, so neither Move nor Copy
                // needs an overwrite option.
                if (deleteOriginal)
                    File.Move(filename, archive_filename);
                else
                    File.Copy(filename, archive_filename);
            }
        }

        /// <summary>
        /// Returns the text between "[timestamp=" and the first following "]" on the file's first
        /// line, e.g. "[timestamp=X] rest" gives "X". Otherwise it returns the file's LastWriteTime
        /// formatted with TimestampFormat, or null if the file does not exist or every attempt
        /// throws.
        /// </summary>
        public static string ExtractTimestampVux(string filename)
        {
            try
            {
                FileInfo file = new FileInfo(filename);
                if (file.Exists)
                {
                    // First, try to get it from the VUX file itself
					try
					{
						using (StreamReader reader = new StreamReader(filename))
						{
							// An empty file gives a null first line, which makes Regex.Match
							// throw. The inner catch swallows that, and the LastWriteTime fallback
							// is used instead.
							string firstLine = reader.ReadLine();
                            Match m = Regex.Match(firstLine, @"\[timestamp\=(?<timestamp>.+?)\]");
                            if (m.Success)
                            {
                                return m.Groups["timestamp"].Value;
                            }
						}
					}
					catch {}
					
                    // If that fails, try the LastWriteTime
                    try
                    {
                        return file.LastWriteTime.ToString(TimestampFormat);
                    }
                    catch {}
                }
            }
            catch {}

            return null;
        }

        /// <returns>The original filename if number is less than two, or the filename with -number as a suffix</returns>
        private static string GetNumberedFilename(string filename, int number)
        {
            // For example ("unit", 1) gives "unit" and ("unit", 3) gives "unit-3". The number is
            // appended to the whole string, including any extension.
            return filename + (number >= 2 ? "-" + number.ToString() : "");
        }

        /// <summary>
        /// Removes invalid characters from the given string.
        /// Invalid characters (\,/) will be replaced with dashes (-)
        /// Colons are replaced with @, and all other characters that are not alphanumeric or one of " []@-()," are removed.
        /// If allow_spaces is false, spaces are replaced with underscores (_)
        /// </summary>
        public static string SanitizeFilename(string name, bool allow_spaces)
        {
            // Replace slashes with dashes
            string ret = Regex.Replace(name, @"[\\/]", "-");

            // Replace colons with @
            ret = Regex.Replace(ret, @"[:]", "@");

            // Replace spaces with underscores
            if (!allow_spaces)
            {
                // Spaces are replaced before the final filter, so the underscores survive it
                // because they are word characters.
                ret = Regex.Replace(ret, @" ", "_");
            }

            // Remove all weird non-printable characters
            ret = Regex.Replace(ret, @"[^\w \[\]@\-(),]", "");

            return ret;
        }

        /// <summary>
        /// Returns a string with underscores in place of every character that is not alphanumeric, a space or a dash
        /// </summary>
        public static string SanitizeTimestamp(string timestamp)
        {
            // For example "12:30:05" becomes "12_30_05", while digits, spaces and dashes are kept.
            // The caller must pass a non-null string.
            return Regex.Replace(timestamp, @"[^\w -]", "_");
        }

        public static string GetFolderName(INetwork network)
        {
            // Spaces are kept in network folder names, and only leading and trailing ones are
            // trimmed.
            return SanitizeFilename(network.DisplayNameShort(), true).Trim();
        }

        public static string GetFolderName(IRing ring, bool old_format = false)
        {
            string ret;
            // Takes bits 28 to 31 of the ring ID. For example 0x30000005 shifted right by 28 and
            // masked with 15 gives 3, so the ring is named as a group.
            bool is_group = (((uint)ring.ID >> 28) & 15u) == 3u;
            if (old_format)
            {
                // The old format gives e.g. "Ring 5", or "East [Ring 5]" when the sanitized alias
                // is not blank. An alias made only of removed characters leaves the plain name.
                ret = (is_group ? "Group " : "Ring ") + ring.RingNo();
                string alias = SanitizeFilename(ring.Alias, true);
                if (!String.IsNullOrWhiteSpace(alias))
                {
                    ret = alias + " [" + ret + "]";
                }
            }
            else
            {
                // The new format ignores the alias and gives e.g. "G5" or "R5", so renaming a ring
                // does not move its files.
                ret = (is_group ? "G" : "R") + ring.RingNo();
            }

            return ret.Trim();
        }

        public static string GetFolderName(INode node, bool old_format = false)
        {
            // In the old format this becomes "Alias [Node 7]" when an alias exists; in the new
            // format it is overwritten with e.g. "N7".
            string ret = "Node " + node.NodeNo();
            if (old_format)
            {
                string alias = SanitizeFilename(node.Alias, true);
                if (!String.IsNullOrWhiteSpace(alias))
                {
                    ret = alias + " [" + ret + "]";
                }
            }
            else
            {
                ret = "N" + node.NodeNo();
            }
            return ret.Trim();
        }

        public static string GetFileName(IUnit unit, List<string> UsedFilenames = null, bool old_format = false)
        {
            string unitname = unit.Alias;
            // A blank alias falls back to the model name alone; otherwise the result has the form
            // "Alias(Model)".
            unitname = !String.IsNullOrWhiteSpace(unitname) ? unitname + "(" + unit.ModelName + ")" : unit.ModelName;
            string filename = string.Format("{0}:{1}", unitname, unit.Address);
    		// The colon becomes "@" and the spaces become underscores. Dots in the address are
    		// removed, so "Main(M):1.2.3" becomes "Main(M)@123".
    		filename = SanitizeFilename(filename, false);

            string ret = filename;
            int count = 1;
            // The comparison ignores case, and numbering starts at 2: "x", then "x-2", then "x-3".
            // The method does not add the name it returns to UsedFilenames, so the caller must add
            // it to avoid reuse.
            while (UsedFilenames != null && UsedFilenames.Any((string fn) => fn.ToLower() == ret.ToLower()))
            {
                count++;
                ret = GetNumberedFilename(filename, count);
            }

            return ret.Trim();
        }

        public static string GetArchiveFilename(bool old_format, string network_folder, string ring_folder, string node_folder, string unit_filename, string sanitized_timestamp)
        {
            string path = network_folder + "\\" + ring_folder + "\\" + node_folder;
            return old_format ? (path + "\\" + unit_filename + "\\" + sanitized_timestamp + "\\" + unit_filename)
                              : (path + "\\" + sanitized_timestamp + "\\" + unit_filename);
        }

        public static string GetCurrentFilename(string network_folder, string ring_folder, string node_folder, string unit_filename)
        {
            // Same relative path as the archive file but without a timestamp level, so the Current
            // and Archive trees line up.
            return network_folder + "\\" + ring_folder + "\\" + node_folder + "\\" + unit_filename;
        }

        public static List<Network> MarkLicenced(List<Network> entityList, IServer system, int numLicences)
        {
            // Returns null for any missing input instead of an unmarked list.
            if (system == null || system.Root == null || entityList == null)
                return null;

            int numUnlicenced = 0;
            // Licence state is recomputed from the live system; the unlicenced count it reports is
            // not used here.
            List<Network> sysList = GetAllNodes(system, numLicences, ref numUnlicenced);

            foreach (Network cap_network in entityList.Where(x => x != null && x.Rings != null))
            {
                // Networks are matched by Name, rings by Number and nodes by Number. A capture
                // node with no counterpart at any level ends up unlicenced.
                Network system_network = (sysList == null) ? null : sysList.FirstOrDefault((ln) => ln.Name == cap_network.Name);

                foreach (Ring cap_ring in cap_network.Rings.Where(x => x != null && x.Nodes != null))
                {
                    Ring system_ring = (system_network != null && system_network.Rings != null) ?
                                        system_network.Rings.FirstOrDefault((lr) => lr.Number == cap_ring.Number) : null;

                    foreach (Node cap_node in cap_ring.Nodes.Where((x) => x != null))
                    {
                        // Each capture node is overwritten, so earlier IsLicenced values on the
                        // input are discarded.
                        Node system_node = (system_ring != null && system_ring.Nodes != null) ?
                                           system_ring.Nodes.FirstOrDefault((ln) => ln.Number == cap_node.Number) : null;

                        // Set licencing
                        cap_node.IsLicenced = (system_node != null) && system_node.IsLicenced;
                    }
                }
            }

            // The same list is returned, with its nodes changed in place.
            return entityList;
        }

        public static List<Network> GetAllNodes(IServer system, int numLicences, ref int numUnlicenced)
        {
            if (system == null || system.Root == null)
                return null;

            List<Network> networkList = new List<Network>();

            // Maps each node to the serial numbers of its licence units. Nodes are split by
            // whether their network's path type is T1, so the two groups can be paired later.
            Dictionary<NodePath, List<string>> T1Nodes = new Dictionary<NodePath, List<string>>();
            Dictionary<NodePath, List<string>> OtherNodes = new Dictionary<NodePath, List<string>>();

            // Fill it from the current connected system
            IPhysicalEntity _node = system.Root;
            // Walks Root, then networks, then rings, then nodes, and skips any child that is not
            // of the expected interface type.
            foreach (KeyValuePair<int, IPhysicalEntity> _networkKeyPair in _node.Children)
            {
                INetwork _network = _networkKeyPair.Value as INetwork;
                if (_network != null)
                {
                    Network newNetwork = new Network();
                    newNetwork.Name = _network.Name;
                    newNetwork.DisplayName = _network.DisplayName(false);

                    foreach (KeyValuePair<int, IPhysicalEntity> _ringKeyPair in _network.Children)
                    {
                        IRing _ring = _ringKeyPair.Value as IRing;
                        if (_ring != null)
                        {
                            Ring newRing = new Ring();
                            newRing.Number = (int)_ring.RingNo();
                            newRing.DisplayName = _ring.DisplayName(false);

                            foreach (KeyValuePair<int, IPhysicalEntity> _nodeKeyPair in _ring.Children)
                            {
                                INode _pnode = _nodeKeyPair.Value as INode;
                                if (_pnode != null)
                                {
                                    Node newNode = new Node();
                                    newNode.Number = (int)_pnode.NodeNo();
                                    newNode.DisplayName = _pnode.DisplayName(false);
                                    // Each node starts licenced and keeps that flag unless the
                                    // node count exceeds what the licences and linked pairs cover.
                                    newNode.IsLicenced = true;

                                    Dictionary<NodePath, List<string>> dict = (_network.Type() == Service.Enums.PathType.PATH_T1 ? T1Nodes : OtherNodes);
                                    NodePath nodePath = new NodePath(newNetwork.Name, newRing.Number, newNode.Number);

                                    // Only units with a non-blank serial are recorded, and a node
                                    // without such units gets no entry in the dictionary.
                                    foreach (IUnit _unit in ((IPhysicalEntity)_pnode).GetUnits())
                                    {
                                        // 86486 is the base code of the software licences unit
                                        if (_unit.BaseCodeNumber() == 86486 && !String.IsNullOrWhiteSpace(_unit.SerialNumber))
                                        {
                                            if (!dict.ContainsKey(nodePath))
                                            {
                                                dict.Add(nodePath, new List<string>());
                                            }
                                            dict[nodePath].Add(_unit.SerialNumber);
                                        }
                                    }

                                    newRing.Nodes.Add(newNode);
                                }
                            }

                            newNetwork.Rings.Add(newRing);
                        }
                    }

                    networkList.Add(newNetwork);
                }
            }

            // Find the nodes that are licenced on both sides
            List<Tuple<NodePath, NodePath>> linkedNodes = new List<Tuple<NodePath,NodePath>>();
            // A T1 node is paired with the first non-T1 node that shares any serial, and the break
            // limits each T1 node to one pair. A non-T1 node can still pair with several T1 nodes.
            foreach (KeyValuePair<NodePath, List<string>> T1NodePair in T1Nodes)
            {
                foreach (KeyValuePair<NodePath, List<string>> OtherNodePair in OtherNodes)
                {
                    if (T1NodePair.Value.Intersect(OtherNodePair.Value).Any())
                    {
                        linkedNodes.Add(Tuple.Create(T1NodePair.Key, OtherNodePair.Key));
                        break;
                    }
                }
            }

            int totalCount = networkList.Sum((net) => net.Rings.Sum((r) => r.Nodes.Count));

            // For example 10 nodes, 2 linked pairs and 5 licences give 10 - 2 - 5 = 3. A negative
            // result is clamped to 0, which leaves every node licenced.
            numUnlicenced = totalCount - linkedNodes.Count - numLicences;
            if (numUnlicenced < 0)
                numUnlicenced = 0;

            if (numUnlicenced > 0)
            {
                List<NodePath> unlicencedNodes = new List<NodePath>();
                foreach (Network net in networkList)
                {
                    foreach (Ring ring in net.Rings)
                    {
                        foreach (Node node in ring.Nodes)
                        {
                            // Only the T1 side of each pair is excluded, so linked non-T1 nodes
                            // compete for licences like unlinked nodes.
                            if (!linkedNodes.Any((t) => t.Item1.Network == net.Name && t.Item1.Ring == ring.Number && t.Item1.Node == node.Number))
                            {
                                unlicencedNodes.Add(new NodePath(net.Name, ring.Number, node.Number));
                            }
                        }
                    }
                }

                unlicencedNodes.Sort(new NodePath.LicencingComparer());
                // After sorting, the list holds the nodes that will be licenced; the first
                // numLicences entries are kept.
                unlicencedNodes = unlicencedNodes.Take(numLicences).ToList();

                foreach (Tuple<NodePath, NodePath> linkedNodePair in linkedNodes)
                {
                    // A T1 node joins the licenced set when its paired non-T1 node was kept, so
                    // the pair uses one licence. In the example, 8 candidates are cut to 5, and
                    // one kept partner brings the total to 6.
                    if (unlicencedNodes.Any((node2) => node2.CompareTo(linkedNodePair.Item2) == 0))
                    {
                        unlicencedNodes.Add(linkedNodePair.Item1);
                    }
                }

                // Fill our returned dictionary
                foreach (Network net in networkList)
                {
                    foreach (Ring ring in net.Rings)
                    {
                        foreach (Node node in ring.Nodes)
                        {
                            NodePath curNodePath = new NodePath(net.Name, ring.Number, node.Number);
                            // A node is licenced exactly when its path matches an entry of the
                            // kept list; every other node is set to false.
                            node.IsLicenced = unlicencedNodes.Any((node2) => node2.CompareTo(curNodePath) == 0);
                        }
                    }
                }
            }

            return networkList;
        }


        /// <summary>
        /// Filters the treenodes so that only licenced nodes remain
        /// </summary>
        public static List<Network> RemoveUnlicenced(List<Network> entityList)
        {
            foreach (Network net in entityList)
            {
                foreach (Ring ring in net.Rings)
                {
                    // Modifies the input in place by replacing each ring's Nodes list and each
                    // network's Rings list.
                    ring.Nodes = ring.Nodes.Where(n => n.IsLicenced).ToList();
                }

                net.Rings = net.Rings.Where(r => r.Nodes.Count > 0).ToList();
            }

            // This is done last so that any networks left without rings will be excluded from final result
            return entityList.Where(n => n.Rings.Count > 0).ToList();
        }


        /// <summary>
        /// day_of_week follows System.DayOfWeek, where 0 is Sunday. week_of_month is zero-based,
        /// and 4 picks the last occurrence in the month. An invalid year makes the DateTime
        /// constructor throw.
        /// </summary>
        public static int GetDayOfMonth(int year, int month, int day_of_week, int week_of_month)
        {
            if (month < 1 || month > 12 || day_of_week < 0 || day_of_week > 6 || 
                week_of_month < 0 || week_of_month > 4)
            {
                throw new ArgumentOutOfRangeException("Error calculating day of month (invalid arguments)");
            }
    
            DateTime first_of_month = new DateTime(year, month, 1);
    
            // Finds the first occurrence in the month. If the month starts on a Wednesday (3) and
            // Monday (1) is wanted, 1 - 3 + 1 = -1, plus 7 gives the 6th.
            int ret = day_of_week - (int)first_of_month.DayOfWeek + 1;
            if (ret <= 0)
                ret += 7;
            // Continuing the example, week_of_month 2 gives 6 + 14 = 20.
            ret += 7 * week_of_month;
    
            // week_of_month 4 gives 34, which is past any month's end, so 7 is taken off and the
            // result is the last Monday, the 27th.
            if (ret > DateTime.DaysInMonth(year, month))
                ret -= 7;
    
            return ret;
        }
    }
}
