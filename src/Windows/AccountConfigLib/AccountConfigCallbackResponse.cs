/*
 * Defines the envelope that account-configuration operations return: a status plus a payload
 * object, built through two factory methods. Failures always carry a CallbackFailurePayload
 * holding a numeric code, a text description and a dictionary with a commonName entry. Successes
 * carry whichever payload class fits the operation, such as the store lists, validity flags and
 * discovered URLs declared below, or an empty object when none is given.
 */
using System.Collections.Generic;

namespace AccountConfigLib
{
    public class AccountConfigCallbackResponse
    {
        /// <summary>
        /// Set only to Failure or Success by the two factory methods below, and that choice also
        /// decides what type payload holds.
        /// </summary>
        public ResponseStatusEnum status { get; set; }

        public object payload { get; set; }

        /// <summary>
        /// commonName defaults to an empty string, so the nested dictionary always has that key;
        /// e.g. GenerateFailureCallbackPayload(104, "x") gives a dictionary mapping commonName to
        /// "".
        /// </summary>
        public static AccountConfigCallbackResponse GenerateFailureCallbackPayload(int errorCode, string errorDescription, string commonName = "")
        {
            return new AccountConfigCallbackResponse
            {
                status = ResponseStatusEnum.Failure,
                payload = new CallbackFailurePayload
                {
                    errorCode = errorCode,
                    errorDescription = errorDescription,
                    payload = new Dictionary<string, object>()
                    {
                        { "commonName", commonName }
                    }
                }
            };
        }

        /// <summary>
        /// A null payload is replaced by a fresh empty object, so payload is never null on a
        /// success response.
        /// </summary>
        public static AccountConfigCallbackResponse GenerateSuccessCallbackPayload(object payload = null)
        {
            return new AccountConfigCallbackResponse
            {
                payload = (payload == null) ? new object() : payload,
                status = ResponseStatusEnum.Success
            };
        }
    }

    /// <summary>
    /// Holds only integer constants, which run in sequence from 100 to 111.
    /// </summary>
    public sealed class FailureCodes
    {
        public const int REFRESH_FLOW_ERROR = 100;
        public const int LEGACY_FLOW_ERROR = 101;
        public const int CLOUD_FLOW_ERROR = 102;
        public const int GET_ACCOUNTS_ERROR = 103;
        public const int NO_TRUSTABLE_ACCOUNT = 104;
        public const int CUSTOM_PORTAL_FLOW_ERROR = 105;
        public const int ONPREM_FLOW_ERROR = 106;
        public const int GATEWAY_FLOW_ERROR = 107;
        public const int GENERAL_ERROR = 108;
        public const int ADD_ACCOUNT_WITHOUT_UI_ERROR = 109;
        public const int PERFORM_GACS_DISCOVERY_ERROR = 110;
        public const int GET_ALL_GACS_HYBRID_STORES_INFO_ERROR = 111;
    }

    public class CallbackFailurePayload
    {
        public int errorCode;
        public string errorDescription { get; set; }
        public Dictionary<string, object> payload;
    }

    public class GetAccountsCallbackPayload
    {
        public List<AccountDetails> accounts;
    }

    public class LegacyStoreCallbackPayload
    {
        public List<Account> accounts;
    }

    public class ShouldAddAccountProceedCallbackPayload
    {
        public bool status;
    }

    public class ValidateCertificateAndPayloadCallback
    {
        public bool isValid;
    }

    public class IsSwitchViewAllowedOnAuthUICallbackPayload
    {
        public bool status;
    }

    public class ValidateConfigSettingsCallbackPayload
    {
        public string selectedStoreUrl;
    }

    public class GetEmailDiscoveredUrlUsingDNSandDHCPCallbackPayload
    {
        public string discoveredUrl;
    }

    /// <summary>
    /// Combines several results of app-config discovery: the store URL list, allowed web stores, a
    /// preferred URL and the client handle, plus the store-addition allow type carried as a string.
    /// </summary>
    public class GetAppConfigDiscoveryDocumentCallbackPayload
    {
        public bool status;
        public GacsClientHandle gacsClientHandle;
        public List<ServiceUrl> storeUrls;
        public List<AllowedWebStoreUrl> allowedWebStores;
        public PreferredURL preferredUrl;
		public string storeAdditionAllowType;
        public bool isGACSConfiguredForWorkspace;
    }

    public class GacsClientHandle
    {
        public string id;
        public string type;
    }

    public class ServiceUrl
    {
        public string url;
        public string type;
        public bool isSelected;
        public string settingsAvailability;
		public string gacsStoreAllowType;
    }

    public class AllowedWebStoreUrl
    {
        public string url;
        public string type;
    }

    public class PreferredURL
    {
        public string url;
        public string type;
    }

    public class GetAllGACSHybridStoresInfoPayload
    {
        public List<GACSHybridStoreInfoModel> stores;
    }
}
