/*
 * Provides entry points that take JSON strings, validate config addresses or certificate material,
 * and answer with AccountConfigCallbackResponse envelopes. The three validation methods catch
 * every exception and turn it into a failure or an invalid result, so their callers get a response
 * object rather than an exception. Store discovery results go out through static event handlers:
 * one CreateDummyProviderHandler event per discovered store, then a single SwitchProviderHandler
 * event for the chosen store. Subscribers must therefore be attached before
 * SetAddressDiscoveredStoreURLs runs.
 */
using Dazzle;
using Dazzle.Logger;
using Dazzle.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SentryCrashReportingHelper;
using System;
using System.Collections.Generic;
using System.Runtime.Versioning;

namespace AccountConfigLib
{
    public class AccountConfigCommon
    {
        public static EventHandler GetAccountsHandler { get; set; }
        /// <summary>
        /// CreateDummyProviderHandler and SwitchProviderHandler are raised with a null sender, and
        /// when unset the ?.Invoke calls skip them without error.
        /// </summary>
        public static EventHandler CreateDummyProviderHandler { get; set; }

        public static EventHandler SwitchProviderHandler { get; set; }

        /// <summary>
        /// Deserializes a ConfigSettingsRequest, treats type "url" in any case as URL validation
        /// and any other type as the other address form, then asks ConfigUtils for the settings. A
        /// false status becomes failure code MULTIPLECONFIGSTORESFOUND, while malformed JSON or a
        /// null type ends in the catch as UNKNOWNERROR with the exception message.
        /// </summary>
        public static AccountConfigCallbackResponse ValidateConfigSettings(string jsonParams)
        {
            AccountConfigCallbackResponse callbackResponse;

            try
            {
                ConfigSettingsRequest req = JsonConvert.DeserializeObject<ConfigSettingsRequest>(jsonParams);
                var isValidatingUrl = req.type.Equals("url", StringComparison.OrdinalIgnoreCase);

                Tracer.AccountConfig.Trace("ValidateConfigSettings " + req.type + " : " + req.address);
                // Returns a tuple: Item1 is the success flag and Item2 the chosen store URL, which
                // is only passed on when Item1 is true.
                var response = ConfigUtils.FetchAppConfigSettings(req.address, req.storeUrls, isValidatingUrl);
                var status = response.Item1;
                var selectedStoreUrl = response.Item2;
                if (status)
                {
                    callbackResponse = AccountConfigCallbackResponse.GenerateSuccessCallbackPayload(new ValidateConfigSettingsCallbackPayload { selectedStoreUrl = selectedStoreUrl });
                }
                else
                {
                    callbackResponse = AccountConfigCallbackResponse.GenerateFailureCallbackPayload((int)ErrorStatus.MULTIPLECONFIGSTORESFOUND, "Multiple Config Stores Found", "");
                }
            }
            catch (Exception exception)
            {
                Tracer.AccountConfig.Trace($"Exception validating config settings {exception}");
                callbackResponse = AccountConfigCallbackResponse.GenerateFailureCallbackPayload((int)ErrorStatus.UNKNOWNERROR, exception.Message, "");
            }
            return callbackResponse;
        }

        /// <summary>
        /// Validates a certificate string to be a valid base 64 encoded certificate
        /// </summary>
        /// <param name="certificate"></param>
        /// <returns>success or failure callback response</returns> 
        public static AccountConfigCallbackResponse ValidateCertChain(string certificate)
        {
            try
            {
                Tracer.AccountConfig.Trace("ValidatePublicCertChain");
                // Any return other than ErrorStatus.SUCCESS counts as failure and maps to
                // PUBLICCERTIFICATECHAINERROR, whereas exceptions map to UNKNOWNERROR instead.
                if (ConfigUtils.VerifyCertificateChain(certificate) == (int)ErrorStatus.SUCCESS)
                {
                    return AccountConfigCallbackResponse.GenerateSuccessCallbackPayload();
                }
                else
                {
                    return AccountConfigCallbackResponse.GenerateFailureCallbackPayload((int)ErrorStatus.PUBLICCERTIFICATECHAINERROR, "Public Certificate Chain Validation Failed", "");
                }
            }
            catch (Exception exception)
            {
                Tracer.AccountConfig.Trace($"Exception validating public certificate chain {exception}");
                return AccountConfigCallbackResponse.GenerateFailureCallbackPayload((int)ErrorStatus.UNKNOWNERROR, exception.Message, "");
            }
        }

        /// <summary>
        /// Validates a certificate chain and whether the signature on the payload was done using the leaf certificate of the passed in certificate chain
        /// </summary>
        /// <param name="jsonParams">Contains base64 encoded certificate chain and payload as a json string</param>
        /// <returns>success callback response telling whether the chain and payload are valid</returns> 
        public static AccountConfigCallbackResponse ValidateCertChainAndPayload(string jsonParams)
        {
            AccountConfigCallbackResponse callbackResponse;
            try
            {
                Tracer.AccountConfig.Trace("ValidateCertChainAndPayload");
                var certificateAndPayloadParams = JsonConvert.DeserializeObject<ValidateCertChainAndPayloadParams>(jsonParams);
                // Unlike ValidateCertChain, every outcome here, including a thrown exception,
                // yields a success envelope. The verdict lives only in isValid, so that flag must
                // be read rather than the status.
                if (ConfigUtils.VerifyCertificateChainV2(certificateAndPayloadParams.signature, certificateAndPayloadParams.payload) == (int)ErrorStatus.SUCCESS)
                {
                    callbackResponse = AccountConfigCallbackResponse.GenerateSuccessCallbackPayload(new ValidateCertificateAndPayloadCallback { isValid = true });
                }
                else
                {
                    callbackResponse = AccountConfigCallbackResponse.GenerateSuccessCallbackPayload(new ValidateCertificateAndPayloadCallback { isValid = false });
                }
            }
            catch (Exception exception)
            {
                Tracer.AccountConfig.Trace($"Exception validating certificate chain and payload {exception}");
                callbackResponse = AccountConfigCallbackResponse.GenerateSuccessCallbackPayload(new ValidateCertificateAndPayloadCallback { isValid = false });
            }
            return callbackResponse;
        }

        /// <summary>
        /// Parses the discovery JSON, resolves the GACS settings endpoints once and records a
        /// crash-reporting breadcrumb. It then raises CreateDummyProviderHandler for each store URL
        /// in list order, followed by one SwitchProviderHandler event for the selected store.
        /// Exceptions are not caught here and reach the caller.
        /// </summary>
        public static void SetAddressDiscoveredStoreURLs(string storeUrlWithAddress)
        {
            Tracer.AccountConfig.Trace("CreateDummyProvider called ");
            DiscoveredStoreWithAddress discoveredStoreUrlWithAddress = JsonConvert.DeserializeObject<DiscoveredStoreWithAddress>(storeUrlWithAddress);
            string configuredByAdmin = discoveredStoreUrlWithAddress.configuredByAdmin;
            List<AddressDiscoveredStore> storeUrls = discoveredStoreUrlWithAddress.storeUrls;

            var gacsPublicEndpoint = string.Empty;
            var gacsPrivateEndpoint = string.Empty;

            // Without gacsSettingsEndpoints both endpoints stay empty strings, and a missing
            // public or private entry passes a null URL into GetWorkspaceGacsSettingsEndPoint
            // through ?. instead.
            if (discoveredStoreUrlWithAddress.gacsSettingsEndpoints != null)
            {
                gacsPublicEndpoint = ConfigUtils.GetWorkspaceGacsSettingsEndPoint(discoveredStoreUrlWithAddress.gacsSettingsEndpoints.publicEndPoint?.url);
                gacsPrivateEndpoint = ConfigUtils.GetWorkspaceGacsSettingsEndPoint(discoveredStoreUrlWithAddress.gacsSettingsEndpoints.privateEndPoint?.url);
            }

            if (discoveredStoreUrlWithAddress.isEmail)
            {
                SentryCrashReporting.AddBreadCrumb($"{storeUrls?.Count} Email Discovery store added", category: "SelfService", level: SentryCrashReporting.BreadcrumbLevel.Info);
            }
            else
            {
                SentryCrashReporting.AddBreadCrumb($"{storeUrls?.Count} Url Discovery store added", category: "SelfService", level: SentryCrashReporting.BreadcrumbLevel.Info);
            }

            // The first store flagged isSelected wins, and with none flagged the first store is
            // used; e.g. flags [false, true, true] pick index 1 and [false, false] pick index 0.
            // The list must hold at least one entry for storeUrls[index] to succeed.
            int index = storeUrls.FindIndex(x => x.isSelected);
            if (index == -1)
            {
                index = 0;
            }

            var selectedStoreUrl = storeUrls[index].storeUrl;

            // Each store, selected or not, gets its own provider event carrying the shared
            // address, email flag, endpoints and configuredByAdmin plus that store's own allow
            // type.
            for (int i = 0; i < storeUrls.Count; i++)
            {
                CreateDummyProviderHandler?.Invoke(null, new CreateDummyProviderArgs()
                {
                    storeUrl = storeUrls[i].storeUrl,
                    sourceAddress = discoveredStoreUrlWithAddress.address,
                    isEmail = discoveredStoreUrlWithAddress.isEmail,
                    publicGACSEndpoint = gacsPublicEndpoint,
                    privateGACSEndpoint = gacsPrivateEndpoint,
                    gacsStoreAllowType = storeUrls[i].gacsStoreAllowType,
                    configuredByAdmin = configuredByAdmin
                });
            }

            // Raised only after all provider events, so the switch names a store whose provider
            // event has already gone out.
            SwitchProviderHandler?.Invoke(null, new SwitchStoreArgs() { switchUsingConfigUrl = selectedStoreUrl });
        }
    }
}
