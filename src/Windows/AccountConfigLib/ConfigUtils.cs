using Dazzle.Logger;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace AccountConfigLib
{
    public static class ConfigUtils
    {
        /// <summary>
        /// One client serves every call. Send blocks the calling thread until GACS answers.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient();

        /// <summary>
        /// URL of the GACS settings service, set by the hosting app
        /// </summary>
        public static string GacsSettingsUrl { get; set; }

        /// <summary>
        /// Verifies that a base 64 DER certificate chains to a trusted root and is not revoked
        /// </summary>
        /// <returns>SUCCESS when valid, else PUBLICCERTIFICATECHAINERROR</returns>
        public static int VerifyCertificateChain(string certificate)
        {
            // Text that is not base 64 throws FormatException here; ValidateCertChain reports that
            // as error code 7.
            using (var cert = X509CertificateLoader.LoadCertificate(Convert.FromBase64String(certificate)))
            {
                // With an empty extra store, the chain is built only from the certificate and the
                // machine's stores.
                return VerifyChain(cert, new X509Certificate2Collection());
            }
        }

        /// <summary>
        /// Verifies a base 64 detached CMS signature over the payload, and the chain of its signer certificate
        /// </summary>
        /// <returns>SUCCESS when valid, else PUBLICCERTIFICATECHAINERROR; throws when the signature does not check</returns>
        public static int VerifyCertificateChainV2(string signature, string payload)
        {
            // The signature is detached (true), so it must cover exactly these UTF-8 bytes.
            // Changing one character of the payload fails CheckSignature.
            var signedCms = new SignedCms(new ContentInfo(Encoding.UTF8.GetBytes(payload)), true);
            signedCms.Decode(Convert.FromBase64String(signature));
            // true checks only the signature math; trust and revocation are left to VerifyChain
            // below.
            signedCms.CheckSignature(true);
            // Only the first signer is checked. Certificates carried in the CMS serve as
            // intermediates.
            return VerifyChain(signedCms.SignerInfos[0].Certificate, signedCms.Certificates);
        }

        private static int VerifyChain(X509Certificate2 certificate, X509Certificate2Collection extraStore)
        {
            using (var chain = new X509Chain())
            {
                // Each certificate's CRL is fetched; if it can't be fetched, revocation is unknown
                // and Build returns false.
                chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                chain.ChainPolicy.ExtraStore.AddRange(extraStore);
                return chain.Build(certificate) ? (int)ErrorStatus.SUCCESS : (int)ErrorStatus.PUBLICCERTIFICATECHAINERROR;
            }
        }

        /// <summary>
        /// Gives the url as an absolute http(s) URL without a trailing '/', or string.Empty
        /// </summary>
        public static string GetWorkspaceGacsSettingsEndPoint(string url)
        {
            // Relative URLs and other schemes such as ftp give string.Empty.
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                return url.TrimEnd('/');
            }
            return string.Empty;
        }

        /// <summary>
        /// Fetches the app config settings of each store url from GACS
        /// </summary>
        /// <returns>(false, "") when more than one store has settings, else (true, the selected store url)</returns>
        public static Tuple<bool, string> FetchAppConfigSettings(string address, List<string> storeUrls, bool isValidatingUrl)
        {
            var endpoint = GetWorkspaceGacsSettingsEndPoint(GacsSettingsUrl);
            var storesWithSettings = new List<string>();
            // With no usable endpoint, no store counts as having settings and the result falls
            // through to the last return.
            if (endpoint != string.Empty)
            {
                foreach (var storeUrl in storeUrls)
                {
                    // The store URL is escaped so its own '?', '&' or '/' can't break the query. A
                    // refused connection throws here.
                    using (var response = httpClient.Send(new HttpRequestMessage(HttpMethod.Get, endpoint + "?storeUrl=" + Uri.EscapeDataString(storeUrl))))
                    {
                        // 200 means the store has settings and 404 means none; any other status
                        // aborts the whole lookup.
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            storesWithSettings.Add(storeUrl);
                        }
                        else if (response.StatusCode != HttpStatusCode.NotFound)
                        {
                            throw new HttpRequestException($"GACS answered {(int)response.StatusCode} for {storeUrl}");
                        }
                    }
                }
            }

            Tracer.AccountConfig.Trace($"FetchAppConfigSettings: {storesWithSettings.Count} of {storeUrls.Count} stores have settings: {string.Join(", ", storesWithSettings)}");
            if (storesWithSettings.Count > 1)
            {
                return Tuple.Create(false, string.Empty);
            }
            if (storesWithSettings.Count == 1)
            {
                return Tuple.Create(true, storesWithSettings[0]);
            }
            // When no store has settings, a typed URL (isValidatingUrl) stays the selection and an
            // email gives "".
            return Tuple.Create(true, isValidatingUrl ? address : string.Empty);
        }
    }
}
