/*
 * Checks the static text helpers that turn unit serials, firmware version strings, info lists,
 * password text, Unix times, query strings, engine IDs and XML numbers into values and back. Each
 * test calls the helpers directly with literal input and compares the result with a fixed value.
 * The cases therefore also record which input formats are accepted and which inputs raise which
 * exception.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace VALREVEX.Tests
{
    public class TextTests
    {
        /// <summary>
        /// Packs the three dash-separated fields of 12-03-0005 with shifts of 20 and 13. UnitTests
        /// expects the same layout from a unit named 12-03-0010.
        /// </summary>
        private const uint Serial_12_03_0005 = (12u << 20) | (3u << 13) | 5u;

        [Fact]
        public void SerialsVersionsAndTextJob()
        {
            uint serial;
            // Surrounding spaces are trimmed before the serial is read.
            Assert.True(Static.TryParseSerialNumber(" 12-03-0005 ", out serial));
            Assert.Equal(Serial_12_03_0005, serial);
            // Only the part after the slash is read as the serial.
            Assert.Equal(Serial_12_03_0005, Static.ParseUnitName("Ring 2/12-03-0005"));
            // From a comma list of tagged tokens, only the value tagged (Unit) is packed and the
            // MAC token is ignored.
            Assert.Equal(Serial_12_03_0005, Static.PackSerialNumber("12-03-0005 (Unit), 00:0A:0B (MAC)"));
            // The asserts here and below fit the major number minus one in the top three bits and
            // the minor in the low five bits: 2.5 gives (1 << 5) | 5 = 37.
            Assert.Equal(37, Static.PackVersionNumber("2.5"));
            // The name in parentheses becomes the key, and the number before it becomes the value.
            Assert.Equal(new KeyValuePair<string, string>("Micro", "3.1"), Static.SplitVersionToken("3.1 (Micro)"));
            // 'a' (0x61) plus position 0 fills the low byte, and 'b' (0x62) plus 1 gives 0x63 in
            // the next byte, so the result is 0x6361 = 25441.
            Assert.Equal(25441UL, Static.GetPsw("ab"));
            Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc), Static.FromUnixTime(86400));
            // Values are percent-decoded, so %20 comes back as a space.
            Assert.Equal("x y", Static.SplitQueryString("a=1&b=x%20y")["b"]);
            Assert.Equal("a=1&b=x%20y", Static.JoinQueryString(new Dictionary<string, string> { { "a", "1" }, { "b", "x y" } }));
            Assert.True(Static.CheckEngineID("0x80001F88"));
            // The &H prefix marks hexadecimal, so 1F reads as 31.
            Assert.Equal(31u, Static.XmlVal("&H1F"));
        }

        [Fact]
        public void UnitNamesTakeASerialOrARandomId()
        {
            uint serial;
            // Two fields are not enough for a serial, and the out value is still set to zero on
            // failure.
            Assert.False(Static.TryParseSerialNumber("12-03", out serial));
            Assert.Equal(0u, serial);
            // A 0x hexadecimal id after the slash is accepted in place of a serial.
            Assert.Equal(0xDEADBEEFu, Static.ParseUnitName("node/0xdeadbeef"));
            // A name with no slash carries neither a serial nor an id and is rejected.
            Assert.Throws<ArgumentOutOfRangeException>(() => Static.ParseUnitName("Service"));
            Assert.Throws<ArgumentNullException>(() => Static.ParseUnitName(null));
        }

        [Fact]
        public void PackedSerialsNeedTheUnitToken()
        {
            // Input with no tagged tokens at all is read as the serial itself.
            Assert.Equal(Serial_12_03_0005, Static.PackSerialNumber("12-03-0005"));
            // Without a (Unit) token the result is zero rather than an error.
            Assert.Equal(0u, Static.PackSerialNumber("00:0A:0B (MAC)"));
            Assert.Throws<ArgumentOutOfRangeException>(() => Static.PackSerialNumber("unknown (Unit)"));
            Assert.Throws<ArgumentNullException>(() => Static.PackSerialNumber(null));
        }

        [Fact]
        public void VersionNumbersFitThreeAndFiveBits()
        {
            // 8.31 is the largest value that fits: (7 << 5) | 31 = 255.
            Assert.Equal(255, Static.PackVersionNumber("8.31"));
            // Major 0 and major 9 fall outside the three bits, minor 32 falls outside the five
            // bits, and non-numeric text is refused with the same exception.
            Assert.Throws<ArgumentOutOfRangeException>(() => Static.PackVersionNumber("0.1"));
            Assert.Throws<ArgumentOutOfRangeException>(() => Static.PackVersionNumber("9.0"));
            Assert.Throws<ArgumentOutOfRangeException>(() => Static.PackVersionNumber("1.32"));
            Assert.Throws<ArgumentOutOfRangeException>(() => Static.PackVersionNumber("one"));
            Assert.Throws<ArgumentOutOfRangeException>(() => Static.SplitVersionToken("3.1"));
        }

        [Fact]
        public void VersionTokensFallBackToTheDefaultToken()
        {
            // An untagged version is stored under the default token joined to the suffix with a
            // space.
            var plain = Static.SplitVersionTokens("3.1", "Micro", "Version");
            Assert.Equal("3.1", plain["Micro Version"]);
            // When the list does not parse cleanly, the whole string is kept under the default key
            // instead of being partly split.
            var broken = Static.SplitVersionTokens("3.1 (Micro), 2.0", "Micro", "Version");
            Assert.Equal("3.1 (Micro), 2.0", broken["Micro Version"]);
            Assert.Throws<ArgumentNullException>(() => Static.SplitVersionTokens("3.1", null, "Version"));
        }

        [Fact]
        public void InfosRenameSerialAndMacKeys()
        {
            // The first argument holds serial and MAC tokens and the third holds firmware tokens.
            // The second and fourth are plain hardware and software strings.
            var infos = Static.SplitInfos("12-03-0005 (Unit), 00:0A (MAC), 00:0B (MAC-F), 00:0C (MAC-R)",
                "H2", "3.1 (Micro), 1.0 (Boot)", "S4");

            // Unit becomes Serial Number, the MAC-F and MAC-R tags become Front and Rear, and each
            // firmware name gets Version appended.
            Assert.Equal(new Dictionary<string, string>
            {
                { "Serial Number", "12-03-0005" }, { "Micro Version", "3.1" }, { "Boot Version", "1.0" },
                { "MAC Address", "00:0A" }, { "MAC Address (Front)", "00:0B" }, { "MAC Address (Rear)", "00:0C" },
                { "Hardware Version", "H2" }, { "Software Version", "S4" }
            }, infos);
            // Blank, empty and null inputs add no entries.
            Assert.Empty(Static.SplitInfos(" ", null, "", null));
        }

        [Fact]
        public void PasswordHashFoldsEveryEighthCharacter()
        {
            // Byte i holds character i plus its position; the ninth character ('i' + 8) adds onto
            // the first byte ('a' + 0).
            Assert.Equal(0x6F6D6B69676563D2UL, Static.GetPsw("abcdefghi"));
            // Zero maps to a default DateTime, not to the 1970 epoch that 86400 counts from above.
            Assert.Equal(new DateTime(), Static.FromUnixTime(0));
        }

        [Fact]
        public void QueryStringsRejectMissingValues()
        {
            Assert.Empty(Static.SplitQueryString(""));
            // A pair with no = and value is rejected.
            Assert.Throws<ArgumentOutOfRangeException>(() => Static.SplitQueryString("a=1&b"));
            Assert.Throws<ArgumentNullException>(() => Static.SplitQueryString(null));
            // & and = inside a value are escaped, so the result splits back into the same single
            // pair.
            Assert.Equal("a=%26%3D", Static.JoinQueryString(new Dictionary<string, string> { { "a", "&=" } }));
        }

        [Fact]
        public void EngineIdsAreWholeHexBytes()
        {
            Assert.True(Static.CheckEngineID("0102"));
            // Three digits leave half a byte, so the check fails; 66 digits below make 33 bytes,
            // which is too long.
            Assert.False(Static.CheckEngineID("012"));
            Assert.False(Static.CheckEngineID("0x" + new string('A', 66)));
            Assert.False(Static.CheckEngineID("zz"));
            Assert.Equal(42u, Static.XmlVal("42"));
            // Bad digits after &H throw instead of returning a value.
            Assert.Throws<FormatException>(() => Static.XmlVal("&Hzz"));
        }
    }
}
