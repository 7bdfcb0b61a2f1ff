/*
 * Checks that Passport reads counts, names and dates out of its licence XML, and that
 * ShowLicenceExpiryWarning decides correctly when to pop a message box. Expiring plants a licence
 * that holds only an expiry date and backdates Registry.Root.LastLicenceWarning. Warn runs the
 * check while Boxes.Shown collects whatever boxes appear, and each fact then asserts the result,
 * the box text and the stored warning time. xUnit builds a fresh instance for each fact and calls
 * Dispose afterwards, so every fact gets its own SavedSettings and Passport.
 */
using System;
using ManagementService;
using VALREVEX.Service.Extensions;
using Xunit;

namespace VALREVEX.Tests
{
    public class PassportTests : IDisposable
    {
        /// <summary>
        /// Every box text begins with this caption, so the message assertions append their sentence
        /// to it.
        /// </summary>
        private const string Caption = "VistaNET License expiry warning: ";
        private readonly SavedSettings m_saved = new SavedSettings();
        private readonly Passport m_passport = new Passport();

        public void Dispose()
        {
            m_saved.Dispose();
        }

        /// <summary>
        /// The expiry is written in the sortable "s" format, days from now, and hoursSinceWarning
        /// moves the last warning back. Expiring(10.5, 1000) puts expiry ten and a half days ahead
        /// and the last warning about 41 days ago.
        /// </summary>
        private void Expiring(double days, double hoursSinceWarning)
        {
            m_passport.License = "<License><LicenseExpiryDate>" + DateTime.Now.AddDays(days).ToString("s") + "</LicenseExpiryDate></License>";
            Registry.Root.LastLicenceWarning = DateTime.Now.AddHours(-hoursSinceWarning);
        }

        private bool Warn(out string shown)
        {
            bool result = false;
            // The lambda keeps the return value through the captured result, while Shown gathers
            // the boxes that the call raised.
            var boxes = Boxes.Shown(() => result = m_passport.ShowLicenceExpiryWarning());
            // Assert.Single fails if the check raised two or more boxes; no box yields null.
            shown = boxes.Count == 0 ? null : Assert.Single(boxes);
            return result;
        }

        [Fact]
        public void PassportLicenceJob()
        {
            // The root carries an xmlns, yet every element below it is still found. Yes/No
            // elements count as 1 or 0, and numeric elements are read as numbers.
            m_passport.License = "<License xmlns='urn:example:licence'><CustomerName>Acme</CustomerName><VSNMP>Yes</VSNMP>" +
                "<ALTTRF>Yes</ALTTRF><BULKRSS>No</BULKRSS><CLEARCOUNTERS>Yes</CLEARCOUNTERS><VNI>Yes</VNI><PORTS>2</PORTS>" +
                "<TM>40</TM><VSA>3</VSA><PinExpiryDate>2027-01-31</PinExpiryDate><LicenseExpiryDate>2027-06-30</LicenseExpiryDate>" +
                "<TN1U>Yes</TN1U></License>";

            Assert.Equal("Acme", m_passport.Customer());
            Assert.Equal(1, m_passport.NumberOfSnmpLicenses());
            Assert.Equal(1, m_passport.NumberOfBackupLicenses());
            Assert.Equal(0, m_passport.NumberOfBulkRssLicenses());
            Assert.Equal(1, m_passport.NumberOfClearCountersLicenses());
            Assert.Equal(1, m_passport.NumberOfNetworkLicenses());
            Assert.Equal(2, m_passport.NumberOfLocalLicenses());
            Assert.Equal(40, m_passport.NumberOfTrafficLicenses());
            Assert.Equal(3, m_passport.NumberOfVsaLicenses());
            Assert.Equal(new DateTime(2027, 1, 31), m_passport.PinExpiryDate());
            Assert.Equal(new DateTime(2027, 6, 30), m_passport.LicenseExpiryDate());
            Assert.True(m_passport.TN1U());

            string shown;
            // Ten and a half days shows as "in 10 days", so the half day is dropped.
            Expiring(10.5, 1000);
            Assert.True(Warn(out shown));
            Assert.StartsWith(Caption + "VistaNET's license file will expire in 10 days.", shown);
            // A shown warning stamps LastLicenceWarning with the current time.
            Assert.InRange(DateTime.Now - Registry.Root.LastLicenceWarning, TimeSpan.Zero, TimeSpan.FromMinutes(1));
        }

        [Fact]
        public void MissingElementsGiveDefaultsAndMissingDatesFail()
        {
            // Only "Yes" counts, so a lowercase "yes" gives 0. "many" in a numeric element throws
            // instead of falling back to a default.
            m_passport.License = "<License><VSNMP>yes</VSNMP><TM>many</TM></License>";

            Assert.Equal("", m_passport.Customer());
            Assert.Equal(0, m_passport.NumberOfSnmpLicenses());
            Assert.Equal(0, m_passport.NumberOfVsaLicenses());
            Assert.False(m_passport.TN1U());
            Assert.Throws<FormatException>(() => m_passport.NumberOfTrafficLicenses());
            Assert.Equal("Invalid License File", Assert.ThrowsAny<Exception>(() => m_passport.PinExpiryDate()).Message);
            Assert.Equal("Invalid License File", Assert.ThrowsAny<Exception>(() => m_passport.LicenseExpiryDate()).Message);
            // A licence that was never set fails with its own message. A null Passport reference
            // gives ArgumentNullException, so Customer is still reached on null rather than
            // failing at the call.
            Assert.Equal("passport.License is NULL", Assert.ThrowsAny<Exception>(() => new Passport().Customer()).Message);
            Assert.Throws<ArgumentNullException>(() => ((Passport)null).Customer());
        }

        [Fact]
        public void UnderTwoWeeksTheWarningRepeatsEverySixHours()
        {
            string shown;
            // Five hours after the last warning nothing is shown and the stored time stays put; at
            // six and a half hours the box comes back.
            Expiring(10.5, 5);
            var lastWarning = Registry.Root.LastLicenceWarning;
            Assert.False(Warn(out shown));
            Assert.Null(shown);
            Assert.Equal(lastWarning, Registry.Root.LastLicenceWarning);

            Expiring(10.5, 6.5);
            Assert.True(Warn(out shown));
        }

        [Fact]
        public void UpToSixtyDaysTheWarningRepeatsDaily()
        {
            string shown;
            var expiry = DateTime.Now.AddDays(30);
            // 23 hours is too soon and 25 is enough. At this range the text names the date instead
            // of counting the days.
            Expiring(30, 23);
            Assert.False(Warn(out shown));

            Expiring(30, 25);
            Assert.True(Warn(out shown));
            Assert.StartsWith(Caption + "VistaNET's license file will expire on " + expiry.ToShortDateString() + ".", shown);

            // Sixty-two days out, even a warning 1000 hours old stays silent.
            Expiring(62, 1000);
            Assert.False(Warn(out shown));
            Assert.Null(shown);
        }

        [Fact]
        public void ExpiredOrMissingLicencesShowNoWarning()
        {
            string shown;
            // A past expiry, a null licence and a null Passport all return false without a box.
            // This differs from Customer, which throws on a missing licence.
            Expiring(-1, 1000);
            Assert.False(Warn(out shown));
            m_passport.License = null;
            Assert.False(Warn(out shown));
            Assert.Null(shown);
            Assert.False(((Passport)null).ShowLicenceExpiryWarning());
        }
    }
}
