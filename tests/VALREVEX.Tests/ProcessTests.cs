/*
 * Exercises Static's process helpers: decoding a WM_COPYDATA payload, reading the linker timestamp
 * from a PE file, finding prior instances and folders, and logging caught exceptions. Receive and
 * Stamp wrap the unmanaged buffer and the temporary file these helpers need. Both release them in
 * finally blocks, even when the helper throws.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using ManagementService;
using Xunit;

namespace VALREVEX.Tests
{
    public class ProcessTests
    {
        /// <summary>
        /// Lays out a COPYDATASTRUCT (dwData, cbData, lpData) the way WM_COPYDATA hands it over.
        /// </summary>
        private static string Receive(byte[] data, int length)
        {
            // At least one byte is allocated, so lpData is a real block even for an empty array.
            // The length is passed separately, so callers can claim a size the buffer does not
            // have.
            var lpData = Marshal.AllocHGlobal(Math.Max(data.Length, 1));
            var cds = Marshal.AllocHGlobal(3 * IntPtr.Size);
            try
            {
                Marshal.Copy(data, 0, lpData, data.Length);
                Marshal.WriteIntPtr(cds, 0, IntPtr.Zero);
                Marshal.WriteIntPtr(cds, IntPtr.Size, (IntPtr)length);
                Marshal.WriteIntPtr(cds, 2 * IntPtr.Size, lpData);
                return Static.ReceiveCopyData(cds);
            }
            finally
            {
                // Both blocks are freed whether or not ReceiveCopyData throws.
                Marshal.FreeHGlobal(cds);
                Marshal.FreeHGlobal(lpData);
            }
        }

        private static DateTime Stamp(byte[] image)
        {
            // LinkerTimestamp takes a path, so the bytes go to a temporary file that is deleted
            // afterwards.
            var file = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(file, image);
                return Static.LinkerTimestamp(file);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ProcessHelpersJob()
        {
            var message = Encoding.UTF8.GetBytes("--license \"Lizenz für Ring 2.lic\"");
            // The ü survives the round trip, so the payload is decoded as UTF-8.
            Assert.Equal("--license \"Lizenz für Ring 2.lic\"", Receive(message, message.Length));

            // A PE image: the header offset at 0x3C, the linker timestamp 8 bytes into the header.
            var image = new byte[0x90];
            // The header sits at 0x80, so its timestamp lands at 0x80 + 8 = 0x88.
            BitConverter.GetBytes(0x80).CopyTo(image, 0x3C);
            // 86400 × 365 seconds after the Unix epoch is exactly 1 January 1971 UTC, since 1970
            // has 365 days.
            BitConverter.GetBytes(86400 * 365).CopyTo(image, 0x88);
            Assert.Equal(new DateTime(1971, 1, 1, 0, 0, 0, DateTimeKind.Utc), Stamp(image));

            // The current process is left out of the prior instances.
            Assert.DoesNotContain(Static.GetPriorInstances(), p => p.Id == Process.GetCurrentProcess().Id);
            Assert.Equal(Path.GetDirectoryName(typeof(Static).Assembly.Location), Static.GetInstalledFolder());
            var appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            Assert.Equal(Path.Combine(appData, "Northwind", "VistaNET"), Static.GetAppDataFolder());
            Assert.Equal(Path.Combine(appData, "VistaNET", "UnitCaptures.xml"), ConfigurationFiles.UnitCaptures);
        }

        [Fact]
        public void ExceptionsAreLoggedWhereTheyWereThrown()
        {
            var server = new Server();
            try
            {
                throw new InvalidOperationException("boom");
            }
            catch (Exception ex)
            {
                // Only the overload that is given a server writes to its log, so the two calls
                // leave a single entry.
                Static.ExDebugInfo(ex, server);
                Static.ExDebugInfo(ex);
            }

            var entry = ((Log)server.LogFile).Entries.Single();
            Assert.Equal(EventLogEntryType.Information, entry.Item2);
            // The entry names the method where the exception was thrown, then a number and a
            // bracketed number, then the message.
            Assert.Matches(@"^Exc\. caught at .*: ExceptionsAreLoggedWhereTheyWereThrown:\d+\[\d+\]: boom$", entry.Item1);
        }

        [Fact]
        public void CopyDataLengthIsBounded()
        {
            // A zero length yields an empty string, while 65536 and -1 both fail with the same
            // message.
            Assert.Equal("", Receive(new byte[0], 0));
            Assert.Equal("Invalid callback data length.", Assert.ThrowsAny<Exception>(() => Receive(new byte[1], 65536)).Message);
            Assert.Equal("Invalid callback data length.", Assert.ThrowsAny<Exception>(() => Receive(new byte[1], -1)).Message);
        }

        [Fact]
        public void TruncatedImageHasNoTimestamp()
        {
            // The header offset points past the end of this 0x50-byte image, and a 0x10-byte file
            // cannot even hold the offset at 0x3C. Both fail while reading an integer.
            var image = new byte[0x50];
            BitConverter.GetBytes(0x80).CopyTo(image, 0x3C);

            Assert.Equal("could not read integer value", Assert.ThrowsAny<Exception>(() => Stamp(image)).Message);
            Assert.Equal("could not read integer value", Assert.ThrowsAny<Exception>(() => Stamp(new byte[0x10])).Message);
        }
    }
}
