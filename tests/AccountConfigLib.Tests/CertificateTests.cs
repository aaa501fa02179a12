using AccountConfigLib;
using Newtonsoft.Json;
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Xunit;

namespace AccountConfigLib.Tests
{
    /// <summary>
    /// Each test makes its own root, trusted in the current user's Root store until the test ends.
    /// </summary>
    public class CertificateTests : IDisposable
    {
        private readonly X509Certificate2 root = CreateCertificate("CN=AccountConfigLib Test Root", null);
        private readonly X509Store rootStore = new X509Store(StoreName.Root, StoreLocation.CurrentUser);

        public CertificateTests()
        {
            rootStore.Open(OpenFlags.ReadWrite);
            rootStore.Add(X509CertificateLoader.LoadCertificate(root.RawData));
        }

        public void Dispose()
        {
            rootStore.Remove(X509CertificateLoader.LoadCertificate(root.RawData));
            rootStore.Dispose();
        }

        private static X509Certificate2 CreateCertificate(string subject, X509Certificate2 issuer)
        {
            var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
            var request = new CertificateRequest(subject, key, HashAlgorithmName.SHA256);
            var notBefore = DateTimeOffset.UtcNow.AddDays(-1);
            if (issuer == null)
            {
                request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
                return request.CreateSelfSigned(notBefore, notBefore.AddDays(30));
            }
            return request.Create(issuer, notBefore, notBefore.AddDays(10), Guid.NewGuid().ToByteArray()).CopyWithPrivateKey(key);
        }

        private static string Sign(X509Certificate2 signer, string payload)
        {
            var signedCms = new SignedCms(new ContentInfo(Encoding.UTF8.GetBytes(payload)), true);
            signedCms.ComputeSignature(new CmsSigner(signer));
            return Convert.ToBase64String(signedCms.Encode());
        }

        private static bool IsValid(string signature, string payload)
        {
            var response = AccountConfigCommon.ValidateCertChainAndPayload(JsonConvert.SerializeObject(new { signature, payload }));
            Assert.Equal(ResponseStatusEnum.Success, response.status);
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
            Assert.Equal(43, ((CallbackFailurePayload)failure.payload).errorCode);
            Assert.Equal(7, ((CallbackFailurePayload)AccountConfigCommon.ValidateCertChain("not base 64!").payload).errorCode);
        }

        [Fact]
        public void ValidateCertChainAndPayload()
        {
            var signer = CreateCertificate("CN=gacs.example.com", root);
            var signature = Sign(signer, "{\"workspace\":{}}");

            Assert.True(IsValid(signature, "{\"workspace\":{}}"));
            Assert.False(IsValid(signature, "{\"workspace\":{\"changed\":true}}"));
            Assert.False(IsValid(Sign(CreateCertificate("CN=untrusted.example.com", null), "{}"), "{}"));
        }
    }
}
