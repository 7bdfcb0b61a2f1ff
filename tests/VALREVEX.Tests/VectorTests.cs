/*
 * Tests the string vector helpers, which split text on newlines into records and on tabs into
 * fields and join them back. The tests also cover FindIndex, the OID prefix helpers Match,
 * StartsWith and AppendInstance, and how the test Log records errors. Null and empty input and
 * partial OID matches each get their own test.
 */
using System;
using System.Linq;
using System.Diagnostics;
using ManagementService;
using Lextm.SharpSnmpLib;
using VALREVEX.Extensions;
using Xunit;

namespace VALREVEX.Tests
{
    public class VectorTests
    {
        /// <summary>
        /// sysName from the standard MIB-2 system group serves as the prefix in the OID checks.
        /// </summary>
        private static readonly ObjectIdentifier SysName = new ObjectIdentifier("1.3.6.1.2.1.1.5");

        [Fact]
        public void VectorsAndOidsJob()
        {
            // Newlines separate records and tabs separate fields, so records may have different
            // field counts.
            var records = "a\tb\nc".SplitVector2();

            Assert.Equal(new[] { new[] { "a", "b" }, new[] { "c" } }, records);
            Assert.Equal("a\tb\nc", records.JoinVector2());
            Assert.Equal("a\tb\nc", records.JoinVector());
            Assert.Equal(new[] { "x", "y" }, "x\ny".SplitVector());
            Assert.Equal("x\ny", new[] { "x", "y" }.JoinVector1());
            // Returns the first index whose element matches the predicate: 5, at index 1.
            Assert.Equal(1, new[] { 4, 5, 6 }.FindIndex(v => v > 4));

            uint[] instance;
            var sysName0 = SysName.AppendInstance(0);
            // Match hands back the arcs that follow the prefix, here the single 0.
            Assert.True(sysName0.Match(SysName, out instance));
            Assert.Equal(new uint[] { 0 }, instance);
            Assert.True(sysName0.StartsWith(SysName));
            Assert.False(SysName.StartsWith(sysName0));

            var log = new Log();
            log.LogError(new TimeoutException("no reply from 10.1.2.3"));
            // Log keeps the exception message together with the Error entry type.
            Assert.Equal(Tuple.Create("no reply from 10.1.2.3", EventLogEntryType.Error), log.Entries.Single());
        }

        [Fact]
        public void EmptyAndNullVectors()
        {
            // Null input stays null, while empty text gives no records and empty lines between
            // records are kept.
            Assert.Null(((string)null).SplitVector());
            Assert.Empty("".SplitVector());
            Assert.Null(((string)null).SplitVector2());
            Assert.Empty("".SplitVector2());
            Assert.Equal("", new string[0][].JoinVector2());
            Assert.Equal(new[] { "a", "", "b" }, "a\n\nb".SplitVector());
            Assert.Equal(-1, new[] { 4, 5 }.FindIndex(v => v > 9));
        }

        [Fact]
        public void MatchNeedsEveryArcOfThePrefix()
        {
            uint[] instance;
            Assert.True(SysName.Match(SysName, out instance));
            Assert.Empty(instance);
            // A shorter OID fails and leaves the instance null, whereas an exact match gives an
            // empty instance.
            Assert.False(new ObjectIdentifier("1.3.6.1").Match(SysName, out instance));
            Assert.Null(instance);
            // Neighbouring arcs 4 and 6 at the prefix's last position do not match.
            Assert.False(new ObjectIdentifier("1.3.6.1.2.1.1.4.0").Match(SysName));
            Assert.False(new ObjectIdentifier("1.3.6.1.2.1.1.6.0").Match(SysName));
            Assert.False(new ObjectIdentifier("1.3.6.2.2.1.1.5").StartsWith(SysName));
            Assert.True(SysName.StartsWith(SysName));
            // Null arguments throw instead of returning false.
            Assert.Throws<ArgumentNullException>(() => SysName.Match(null, out instance));
            Assert.Throws<ArgumentNullException>(() => ((ObjectIdentifier)null).StartsWith(SysName));
            Assert.Throws<ArgumentNullException>(() => ((ObjectIdentifier)null).AppendInstance(1));
        }
    }
}
