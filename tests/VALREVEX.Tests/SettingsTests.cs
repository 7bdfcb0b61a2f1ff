/*
 * Checks the registry-backed settings in VALREVEX.Registry and the Extensions read and save
 * helpers. Values written through the properties read back unchanged, missing keys and values give
 * defaults, and each value lands under a known subkey. A zero warning time reads as
 * DateTime.MinValue, and a stored value that will not convert throws. The constructor deletes the
 * settings tree under the current user, so every fact starts from an empty tree.
 */
using System;
using System.Net;
using VALREVEX.Registry;
using Xunit;

namespace VALREVEX.Tests
{
    public class SettingsTests : IDisposable
    {
        /// <summary>
        /// Root settings live directly under this key; the others live in subkeys of it.
        /// </summary>
        private const string Prefix = @"HKEY_CURRENT_USER\Software\GE\H7Engine";
        /// <summary>
        /// The field initializer creates this before the constructor deletes the tree, and it is
        /// disposed after each fact.
        /// </summary>
        private readonly SavedSettings m_saved = new SavedSettings();

        public SettingsTests()
        {
            // With false, a tree that is already absent raises no error.
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(@"Software\GE", false);
        }

        public void Dispose()
        {
            m_saved.Dispose();
        }

        [Fact]
        public void UserSettingsJob()
        {
            Chat.Sound = true;
            DirectPort.Width = 640;
            Login.User = "operator";
            // 3000000000 is above int.MaxValue and still reads back as an unsigned value.
            Login.Time = 3000000000;
            MainForm.ShowPaths = true;
            Root.ActivityTimeOut = 120;
            Sync.MasterPath = @"\\master\share";
            View.RingNumber = 4;
            VSA.PreferredIP = IPAddress.Parse("10.0.0.200");
            Extensions.Extensions.SaveFailLoginCount(3);
            Extensions.Extensions.SaveToRegistry(Prefix + @"\Tools", "Editor", "vi");

            Assert.True(Chat.Sound);
            // Popup was never set, so it reads false.
            Assert.False(Chat.Popup);
            Assert.Equal(640, DirectPort.Width);
            Assert.Equal("operator", Login.User);
            Assert.Equal(3000000000u, Login.Time);
            Assert.True(MainForm.ShowPaths);
            Assert.Equal(120, Root.ActivityTimeOut);
            Assert.Equal(@"\\master\share", Sync.MasterPath);
            Assert.Equal(4u, View.RingNumber);
            Assert.Equal(IPAddress.Parse("10.0.0.200"), VSA.PreferredIP);
            Assert.Equal(3, Extensions.Extensions.ReadFailLoginCount());
            Assert.Equal("vi", Extensions.Extensions.ReadFromRegistry(Prefix + @"\Tools", "Editor", "ed"));
        }

        [Fact]
        public void MissingKeysAndValuesGiveTheDefaults()
        {
            // With the tree deleted, every read falls back to its default.
            Assert.Equal(9UL, Login.MaxSessionHours);
            Assert.Equal("", Login.Admin);
            Assert.Equal(600, Root.ActivityTimeOut);
            Assert.Equal(IPAddress.Any, VSA.PreferredIP);
            Assert.Equal(0, Extensions.Extensions.ReadFailLoginCount());

            Login.User = "operator";
            // Creating the Login key by writing User still leaves MaxSessionHours at its default.
            // Writing a value under the prefix still leaves Editor missing there.
            Assert.Equal(9UL, Login.MaxSessionHours);
            Root.AlarmsSound = true;
            Assert.Equal("ed", Extensions.Extensions.ReadFromRegistry(Prefix, "Editor", "ed"));
        }

        [Fact]
        public void ValuesLieUnderTheirKeyOrThePrefixItself()
        {
            Root.AlarmsSound = true;
            View.ViewSelection = 2;
            MainForm.Top = 15;

            // AlarmsSound is stored as the string "True" under the name AlarmSound at the prefix
            // itself. ViewSelection and Top are stored as numbers under the View and Position
            // subkeys, with different value names.
            Assert.Equal("True", Microsoft.Win32.Registry.GetValue(Prefix, "AlarmSound", null));
            Assert.Equal(2, Microsoft.Win32.Registry.GetValue(Prefix + @"\View", "ViewType", null));
            Assert.Equal(15, Microsoft.Win32.Registry.GetValue(Prefix + @"\Position", "Top", null));
        }

        [Fact]
        public void ZeroWarningTimeMeansNever()
        {
            // An unset warning time reads as DateTime.MinValue, a set one round-trips, and a
            // stored 0 reads as MinValue again.
            Assert.Equal(DateTime.MinValue, Root.LastLicenceWarning);
            var when = new DateTime(2026, 12, 1, 8, 30, 0, DateTimeKind.Local);
            Root.LastLicenceWarning = when;
            Root.LastCertificateWarning = when.AddDays(1);
            Assert.Equal(when, Root.LastLicenceWarning);
            Assert.Equal(when.AddDays(1), Root.LastCertificateWarning);

            Extensions.Extensions.SaveToRegistry(Prefix, "LastLicenceWarning", 0L);
            Assert.Equal(DateTime.MinValue, Root.LastLicenceWarning);
        }

        [Fact]
        public void AStoredValueThatWillNotConvertThrows()
        {
            Extensions.Extensions.SaveToRegistry(Prefix + @"\Chat", "Sound", "loud");
            // "loud" cannot become a bool, so it throws. An unconvertible failed-login count, by
            // contrast, reads as 0.
            Assert.Throws<FormatException>(() => Chat.Sound);

            Extensions.Extensions.SaveToRegistry(@"HKEY_CURRENT_USER\Software\GE\VistaNET\CountDlg", "Count", "many");
            Assert.Equal(0, Extensions.Extensions.ReadFailLoginCount());
        }
    }
}
