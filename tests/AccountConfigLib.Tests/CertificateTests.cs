/*
 * Tests chain and signed-payload validation against a real chain. Each test builds a fresh ECDSA
 * root trusted in the user's Root store, plus leaves whose CRL distribution point is a local HTTP
 * listener serving a root-signed CRL that revokes one leaf. Revocation is checked online, so the
 * listener must be serving before any check, and Dispose must take the root out of the store
 * again.
 */
using AccountConfigLib;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace AccountConfigLib.Tests
{
    /// <summary>
    /// Each test makes its own root, trusted in the current user's Root store until the test ends,
    /// and serves the root's revocation list, which revokes one certificate, on 127.0.0.1.
    /// </summary>
    public class CertificateTests : IDisposable
    {
        private readonly X509Certificate2 root;
        private readonly X509Certificate2 revoked;
        private readonly X509Store rootStore = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
        /// <summary>
        /// Chosen before any certificate is made, since CreateCertificate writes it into every
        /// issued leaf.
        /// </summary>
        private readonly string crlUrl = $"http://127.0.0.1:{GacsTests.FreePort()}/";
        private readonly HttpListener crlServer = new HttpListener();

        public CertificateTests()
        {
            // The GUID gives each test's root a distinct subject in the shared user store.
            root = CreateCertificate("CN=AccountConfigLib Test Root " + Guid.NewGuid(), null);
            revoked = CreateCertificate("CN=revoked.example.com", root);
            rootStore.Open(OpenFlags.ReadWrite);
            // A copy loaded from RawData goes into the store, so the stored certificate carries no
            // private key.
            rootStore.Add(X509CertificateLoader.LoadCertificate(root.RawData));

            var crl = new CertificateRevocationListBuilder();
            crl.AddEntry(revoked);
            // CRL number 1, valid for a day and signed by the root so that chain building can
            // check it.
            var crlBytes = crl.Build(root, 1, DateTimeOffset.UtcNow.AddDays(1), HashAlgorithmName.SHA256);
            crlServer.Prefixes.Add(crlUrl);
            crlServer.Start();
            // Answers every request with the same CRL bytes; the loop only stops when GetContext
            // throws after Close in Dispose.
            Task.Run(() =>
            {
                while (true)
                {
                    var context = crlServer.GetContext();
                    context.Response.OutputStream.Write(crlBytes);
                    context.Response.Close();
                }
            });
        }

        public void Dispose()
        {
            crlServer.Close();
            rootStore.Remove(X509CertificateLoader.LoadCertificate(root.RawData));
            rootStore.Dispose();
        }

        private X509Certificate2 CreateCertificate(string subject, X509Certificate2 issuer)
        {
            var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
            var request = new CertificateRequest(subject, key, HashAlgorithmName.SHA256);
            var notBefore = DateTimeOffset.UtcNow.AddDays(-1);
            if (issuer == null)
            {
                // Marks the root as a certificate authority, which chain building needs before it
                // accepts the certificates it issued.
                request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
                request.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(request.PublicKey, false));
                return request.CreateSelfSigned(notBefore, notBefore.AddDays(30));
            }
            request.CertificateExtensions.Add(CertificateRevocationListBuilder.BuildCrlDistributionPointExtension(new[] { crlUrl }));
            // Leaves get a GUID as serial number and keep their key so Sign can use them; their
            // ten days lie within the root's thirty.
            return request.Create(issuer, notBefore, notBefore.AddDays(10), Guid.NewGuid().ToByteArray()).CopyWithPrivateKey(key);
        }

        private static string Sign(X509Certificate2 signer, string payload)
        {
            var signedCms = new SignedCms(new ContentInfo(Encoding.UTF8.GetBytes(payload)), true);
            // The content is left out of the encoding (detached), matching how
            // VerifyCertificateChainV2 takes the payload separately.
            signedCms.ComputeSignature(new CmsSigner(signer));
            return Convert.ToBase64String(signedCms.Encode());
        }

        private static bool IsValid(string signature, string payload)
        {
            var response = AccountConfigCommon.ValidateCertChainAndPayload(JsonConvert.SerializeObject(new { signature, payload }));
            Assert.Equal(ResponseStatusEnum.Success, response.status);
            // A bad signature or chain still gives a Success status here; the verdict is the
            // isValid flag.
            return ((ValidateCertificateAndPayloadCallback)response.payload).isValid;
        }

        [Fact]
        public void ValidateCertChain()
        {
            var issued = CreateCertificate("CN=store.example.com", root);
            var untrusted = CreateCertificate("CN=untrusted.example.com", null);

            Assert.Equal(ResponseStatusEnum.Success, AccountConfigCommon.ValidateCertChain(Convert.ToBase64String(issued.RawData)).status);
            var failure = AccountConfigCommon.ValidateCertChain(Convert.ToBase64String(untrusted.RawData));
            Assert.Equal(ResponseStatusEnum.Failure, failure.status);
            // An untrusted root fails with this code, a revoked leaf also fails, and malformed
            // base 64 gives a different code.
            Assert.Equal(43, ((CallbackFailurePayload)failure.payload).errorCode);
            Assert.Equal(ResponseStatusEnum.Failure, AccountConfigCommon.ValidateCertChain(Convert.ToBase64String(revoked.RawData)).status);
            Assert.Equal(7, ((CallbackFailurePayload)AccountConfigCommon.ValidateCertChain("not base 64!").payload).errorCode);
        }

        [Fact]
        public void ValidateCertChainAndPayload()
        {
            var signer = CreateCertificate("CN=gacs.example.com", root);
            var signature = Sign(signer, "{\"workspace\":{}}");

            Assert.True(IsValid(signature, "{\"workspace\":{}}"));
            // Changing the payload breaks the detached signature, and an untrusted or revoked
            // signer fails even with a matching payload.
            Assert.False(IsValid(signature, "{\"workspace\":{\"changed\":true}}"));
            Assert.False(IsValid(Sign(CreateCertificate("CN=untrusted.example.com", null), "{}"), "{}"));
            Assert.False(IsValid(Sign(revoked, "{}"), "{}"));
        }
    }
}
