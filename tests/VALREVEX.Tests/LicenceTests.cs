/*
 * Signs a small licence XML with throwaway RSA keys and checks two things. Static.CopyLicense
 * refuses unsigned or foreign-signed files and does not install them. VerifySignature holds only
 * for the signing key and unchanged text.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using VALREVEX.Extensions;
using Xunit;

namespace VALREVEX.Tests
{
    public class LicenceTests
    {
        private const string Licence = "<License><CustomerID>7</CustomerID><TM>4</TM></License>";

        private static XmlDocument Signed(string xml, RSA key)
        {
            // Whitespace is kept so the saved and reloaded file hashes to the same digest. The
            // empty reference URI signs the whole document, and the enveloped transform leaves the
            // signature element out of the digest, so appending it afterwards keeps the signature
            // valid.
            var doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml(xml);
            var signed = new SignedXml(doc) { SigningKey = key };
            var reference = new Reference("");
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            signed.AddReference(reference);
            signed.ComputeSignature();
            doc.DocumentElement.AppendChild(doc.ImportNode(signed.GetXml(), true));
            return doc;
        }

        private static Exception CopyLicense(XmlDocument doc)
        {
            // The licence goes through a temp file that is deleted in finally. Record.Exception
            // returns the thrown exception, or null, instead of failing the test.
            var file = Path.GetTempFileName();
            try
            {
                doc.Save(file);
                return Record.Exception(() => Static.CopyLicense(file));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void LicenceCheckJob()
        {
            using (var other = new RSACryptoServiceProvider(1024))
            {
                var ex = CopyLicense(Signed(Licence, other));

                Assert.Equal("Invalid or corrupted license file.", ex.Message);
                // A refused licence never reaches the install path, which lies under the installed
                // folder.
                Assert.False(File.Exists(Static.GetLicensePath()));
                Assert.StartsWith(Static.GetInstalledFolder(), Static.GetLicensePath());
                Assert.EndsWith("H7Engine.lic", Static.GetLicensePath());
                // IsAdministrator is expected to match whether the current user is root.
                Assert.Equal(Environment.UserName == "root", Static.IsAdministrator());
            }
        }

        [Fact]
        public void UnsignedLicenceIsRefused()
        {
            var doc = new XmlDocument();
            doc.LoadXml(Licence);

            var ex = CopyLicense(doc);

            Assert.IsType<CryptographicException>(ex);
            Assert.Contains("No Signature", ex.Message);
        }

        [Fact]
        public void SignatureHoldsOnlyForItsKeyAndItsText()
        {
            using (var key = new RSACryptoServiceProvider(1024))
            using (var other = new RSACryptoServiceProvider(1024))
            {
                var doc = Signed(Licence, key);
                Assert.True(doc.VerifySignature(key));
                Assert.False(doc.VerifySignature(other));
                // A key the licence was not signed with, the passport public key included, gives
                // false.
                Assert.False(doc.VerifySignature(Static.PassportPublicKey));

                doc.GetElementsByTagName("TM")[0].InnerText = "400";
                Assert.False(doc.VerifySignature(key));

                var twice = Signed(Licence, key);
                twice.DocumentElement.AppendChild(twice.GetElementsByTagName("Signature")[0].Clone());
                // Two Signature elements make verification throw rather than return false. A null
                // key or a null document throws ArgumentException.
                Assert.Throws<CryptographicException>(() => twice.VerifySignature(key));
                Assert.Throws<ArgumentException>(() => twice.VerifySignature(null));
                Assert.Throws<ArgumentException>(() => ((XmlDocument)null).VerifySignature(key));
            }
        }
    }
}
