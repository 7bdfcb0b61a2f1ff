/*
 * Tests Utility's capture-file helpers on real files under a temporary base folder with a Current
 * and an Archive subtree. MoveToArchive takes the base and a path relative to Current, reads a
 * timestamp from the file's first-line tag or, failing that, its last write time, and puts the
 * file under Archive/<network>/<sanitized timestamp>/<name>. The other tests check the pure name
 * builders: filename and timestamp sanitizing, numbering against names already used, and the old
 * and new folder-name formats.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ManagementService;
using VALREVEX.Service.Enums;
using VALREVEX.UnitCapture;
using Xunit;

namespace VALREVEX.Tests
{
    public class CaptureFileTests : IDisposable
    {
        /// <summary>
        /// Each test class instance gets its own GUID-named base, and Dispose deletes it with
        /// everything under it, so no test sees another's files.
        /// </summary>
        private readonly string m_base = Path.Combine(Path.GetTempPath(), "valrevex-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(m_base))
                Directory.Delete(m_base, true);
        }

        /// <summary>
        /// Writes the given first line followed by a second configuration line, creating the
        /// folders first; the archive tests compare whole file contents, so the second line shows
        /// that the entire file was archived.
        /// </summary>
        private string Current(string name, string firstLine)
        {
            var path = Path.Combine(m_base, "Current", "SONET", name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, firstLine + "\nconfiguration\n");
            return path;
        }

        /// <summary>
        /// Only builds the expected archive path; nothing is created here.
        /// </summary>
        private string Archived(string timestamp, string name)
        {
            return Path.Combine(m_base, "Archive", "SONET", timestamp, name);
        }

        [Fact]
        public void CaptureFilesJob()
        {
            var current = Current("OC-12@10.1.2.3.vux", "[timestamp=2026-12-14 08:05:09] unit data");

            // With false the current file stays in place and a copy is archived, as the next
            // checks show; with true it is moved.
            Utility.MoveToArchive(m_base, @"SONET\OC-12@10.1.2.3.vux", false);

            Assert.Equal("2026-12-14 08:05:09", Utility.ExtractTimestampVux(current));
            Assert.True(File.Exists(current));
            Assert.Equal(File.ReadAllText(current), File.ReadAllText(Archived("2026-12-14 08_05_09", "OC-12@10.1.2.3.vux")));
            // Colons become underscores, so "08:05:09" gives "08_05_09" and the result can serve
            // as a folder name.
            Assert.Equal("2026-12-14 08_05_09", Utility.SanitizeTimestamp("2026-12-14 08:05:09"));
            Assert.Equal("West(OC-12)@10123", Utility.SanitizeFilename("West(OC-12):10.1.2.3", false));
            Assert.Equal(@"SONET\R2\N5\2026-12-14 08_05_09\Unit", Utility.GetArchiveFilename(false, "SONET", "R2", "N5", "Unit", "2026-12-14 08_05_09"));
            // With true, a folder named for the unit is inserted before the timestamp folder.
            Assert.Equal(@"SONET\R2\N5\Unit\ts\Unit", Utility.GetArchiveFilename(true, "SONET", "R2", "N5", "Unit", "ts"));
            Assert.Equal(@"SONET\R2\N5\Unit", Utility.GetCurrentFilename("SONET", "R2", "N5", "Unit"));
        }

        [Fact]
        public void ArchiveMovesOnceAndFallsBackToTheWriteTime()
        {
            var current = Current("Unit.vux", "no tag here");
            // The first line has no timestamp tag, so the archive folder name comes from this
            // write time: "2026-03-04 05_06_07".
            File.SetLastWriteTime(current, new DateTime(2026, 3, 4, 5, 6, 7));

            Utility.MoveToArchive(m_base, @"SONET\Unit.vux", true);
            Assert.False(File.Exists(current));
            Assert.True(File.Exists(Archived("2026-03-04 05_06_07", "Unit.vux")));

            Current("Unit.vux", "[timestamp=2026-03-04 05:06:07]");
            Utility.MoveToArchive(m_base, @"SONET\Unit.vux", false);
            // The archived file already existed for that timestamp, so copying again left the
            // earlier content in place.
            Assert.Equal("no tag here\nconfiguration\n", File.ReadAllText(Archived("2026-03-04 05_06_07", "Unit.vux")));
            Utility.MoveToArchive(m_base, @"SONET\Unit.vux", true);
            Assert.False(File.Exists(current));

            // A current file that does not exist throws FileNotFoundException rather than being
            // skipped.
            Assert.Throws<FileNotFoundException>(() => Utility.MoveToArchive(m_base, @"SONET\Gone.vux", false));
            // Reading a file that no longer exists gives null; an empty file falls back to its
            // write time, giving "2026-03-04 05:06:08".
            Assert.Null(Utility.ExtractTimestampVux(current));
            File.WriteAllText(current, "");
            File.SetLastWriteTime(current, new DateTime(2026, 3, 4, 5, 6, 8));
            Assert.Equal("2026-03-04 05:06:08", Utility.ExtractTimestampVux(current));
        }

        [Fact]
        public void FileNamesAreSanitizedAndNumbered()
        {
            // With true, "/" and "\" become "-", ":" becomes "@", "*" and "?" are dropped and
            // spaces, brackets, commas and parentheses are kept; with false a space becomes "_".
            Assert.Equal("a-b-c@d e[1],(x)", Utility.SanitizeFilename(@"a/b\c:d e[1],(x)*?", true));
            Assert.Equal("a_b", Utility.SanitizeFilename("a b", false));

            var unit = new UnitEntity { Alias = "West", ModelName = "OC-12", Address = "10.1.2.3" };
            var used = new List<string> { "west(oc-12)@10123", "West(OC-12)@10123-2" };
            Assert.Equal("West(OC-12)@10123", Utility.GetFileName(unit));
            // The used list is compared without regard to case, so "west(oc-12)@10123" blocks the
            // base name and "-2" is taken as well, which gives "-3".
            Assert.Equal("West(OC-12)@10123-3", Utility.GetFileName(unit, used));
            unit.Alias = " ";
            // An alias of only whitespace is ignored, leaving the model name and address;
            // "OC-12@10123" is not in the used list, so it gets no number.
            Assert.Equal("OC-12@10123", Utility.GetFileName(unit, used));
        }

        [Fact]
        public void FolderNamesInTheOldAndNewFormats()
        {
            var tree = new Tree();
            var sonet = tree.Network(PathType.PATH_SONET);
            var ring = tree.Ring(sonet, 2);
            ring.Alias = "North/East";
            var group = tree.Ring(tree.Network(PathType.PATH_T1), 3);
            group.Alias = "";
            var node = tree.Node(ring, 5);
            node.Alias = "Exchange";
            tree.Link();

            // The old format gives the network name, "R" plus the number for a SONET ring, "G" for
            // a T1 group and "N" for a node; the new format gives the alias with "/" turned into
            // "-" and the number in brackets, or "Group 3" alone when the alias is empty.
            Assert.Equal("SONET", Utility.GetFolderName(sonet));
            Assert.Equal("R2", Utility.GetFolderName(ring));
            Assert.Equal("North-East [Ring 2]", Utility.GetFolderName(ring, true));
            Assert.Equal("G3", Utility.GetFolderName(group));
            Assert.Equal("Group 3", Utility.GetFolderName(group, true));
            Assert.Equal("N5", Utility.GetFolderName(node));
            Assert.Equal("Exchange [Node 5]", Utility.GetFolderName(node, true));
        }
    }
}
