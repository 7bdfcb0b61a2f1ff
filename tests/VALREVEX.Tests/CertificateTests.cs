/*
 * Tests when ShowCertificateWarning warns about certificate files and what it says. Each test
 * writes self-signed PEM certificates into SSL/Certs beside the library's assembly and sets
 * Registry.Root.LastCertificateWarning, then collects the message texts through Boxes.Shown. The
 * numbers used show the rules: an expired file warns on every call, one expiring within two weeks
 * repeats after six hours and reads "in N days", one up to sixty days out repeats daily and names
 * the date, and one at 100 days is left out. Each warning shown moves the last-warning time to
 * now.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Mono.Security.X509;
using Xunit;

namespace VALREVEX.Tests
{
    public class CertificateTests : IDisposable
    {
        private const string Caption = "VistaNET Certificate Expiry Warning: ";
        /// <summary>
        /// Dispose deletes the SSL folder above Certs, so each test starts with no certificate
        /// files.
        /// </summary>
        private static readonly string Folder = Path.Combine(Path.GetDirectoryName(typeof(Static).Assembly.Location), "SSL", "Certs");
        private readonly SavedSettings m_saved = new SavedSettings();

        public void Dispose()
        {
            if (Directory.Exists(Folder))
                Directory.Delete(Path.GetDirectoryName(Folder), true);
            m_saved.Dispose();
        }

        private static void Write(string name, DateTime notAfter)
        {
            Directory.CreateDirectory(Folder);
            using (var rsa = new RSACryptoServiceProvider(1024))
            {
                // Issuer and subject are the same name and the certificate is signed with its own
                // key, so it is self-signed; only NotAfter varies between the files.
                var builder = new X509CertificateBuilder(3)
                {
                    SerialNumber = new byte[] { 1 },
                    IssuerName = "CN=" + name,
                    SubjectName = "CN=" + name,
                    NotBefore = DateTime.Now.AddYears(-1),
                    NotAfter = notAfter,
                    SubjectPublicKey = rsa,
                    Hash = "SHA256"
                };
                File.WriteAllText(Path.Combine(Folder, name), "-----BEGIN CERTIFICATE-----\n" +
                    Convert.ToBase64String(builder.Sign(rsa), Base64FormattingOptions.InsertLineBreaks) + "\n-----END CERTIFICATE-----\n");
            }
        }

        /// <summary>
        /// Both files expire the given number of days from now, and the last warning is set the
        /// given number of hours back.
        /// </summary>
        private static void Expiring(double caDays, double serverDays, double hoursSinceWarning)
        {
            Write("ca.pem", DateTime.Now.AddDays(caDays));
            Write("server.pem", DateTime.Now.AddDays(serverDays));
            Registry.Root.LastCertificateWarning = DateTime.Now.AddHours(-hoursSinceWarning);
        }

        [Fact]
        public void CertificateWarningJob()
        {
            var expiry = DateTime.Now.AddDays(10.5);
            Expiring(10.5, 100, 0);
            // MinValue makes the warning due no matter how close the expiry is.
            Registry.Root.LastCertificateWarning = DateTime.MinValue;

            var shown = Boxes.Shown(VALREVEX.Extensions.Extensions.ShowCertificateWarning);

            // 10.5 days is written as "10 days", so the count is rounded down; server.pem at 100
            // days is not mentioned.
            Assert.StartsWith(Caption + "The ca.pem certificate file will expire in 10 days.", Assert.Single(shown));
            Assert.DoesNotContain("server.pem", shown[0]);
            Assert.InRange(DateTime.Now - Registry.Root.LastCertificateWarning, TimeSpan.Zero, TimeSpan.FromMinutes(1));
            // CertificateExpiryDate reads back the certificate's NotAfter, here to within a
            // second.
            Assert.InRange(VALREVEX.Extensions.Extensions.CertificateExpiryDate("ca.pem") - expiry, TimeSpan.FromSeconds(-1), TimeSpan.FromSeconds(1));
        }

        [Fact]
        public void UnderTwoWeeksTheWarningRepeatsEverySixHours()
        {
            Expiring(10.5, 5.5, 5);
            var lastWarning = Registry.Root.LastCertificateWarning;
            Assert.Empty(Boxes.Shown(VALREVEX.Extensions.Extensions.ShowCertificateWarning));
            // With the nearest expiry 5.5 days away, five hours is too soon: nothing is shown and
            // the stored time is not touched.
            Assert.Equal(lastWarning, Registry.Root.LastCertificateWarning);

            Registry.Root.LastCertificateWarning = DateTime.Now.AddHours(-6.5);
            var shown = Boxes.Shown(VALREVEX.Extensions.Extensions.ShowCertificateWarning);
            Assert.Contains("ca.pem certificate file will expire in 10 days.", shown[0]);
            // After 6.5 hours both files are listed in one message, separated by a blank line.
            Assert.Contains("\r\n\r\nThe server.pem certificate file will expire in 5 days.", shown[0]);
        }

        [Fact]
        public void UpToSixtyDaysTheWarningRepeatsDaily()
        {
            var expiry = DateTime.Now.AddDays(30);
            Expiring(100, 30, 23);
            // The nearest expiry is 30 days away, so 23 hours is too soon and 25 hours is enough.
            Assert.Empty(Boxes.Shown(VALREVEX.Extensions.Extensions.ShowCertificateWarning));

            Registry.Root.LastCertificateWarning = DateTime.Now.AddHours(-25);
            var shown = Boxes.Shown(VALREVEX.Extensions.Extensions.ShowCertificateWarning);
            Assert.StartsWith(Caption + "The server.pem certificate file will expire on " + expiry.ToShortDateString() + ".", shown[0]);
        }

        [Fact]
        public void ExpiredCertificateWarnsOnEveryCall()
        {
            // The last warning is set to now, yet the expired file is still reported.
            Expiring(-1, 100, 0);

            var shown = Boxes.Shown(VALREVEX.Extensions.Extensions.ShowCertificateWarning);

            Assert.StartsWith(Caption + "The ca.pem certificate file has expired.", shown[0]);
        }

        [Fact]
        public void MissingCertificateShowsTheError()
        {
            Registry.Root.LastCertificateWarning = DateTime.MinValue;

            var shown = Boxes.Shown(VALREVEX.Extensions.Extensions.ShowCertificateWarning);

            Assert.StartsWith("Error when reading certificates: ", Assert.Single(shown));
            // A failed read shows the error but leaves the last-warning time unchanged.
            Assert.Equal(DateTime.MinValue, Registry.Root.LastCertificateWarning);
        }
    }
}
