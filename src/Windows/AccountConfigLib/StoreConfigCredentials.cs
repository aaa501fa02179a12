/*
 * Holds authentication and account models: an abstract AuthInfo with on-prem and cloud variants,
 * JSON shapes for cloud endpoint replies, and the legacy and EDT account records. AccountDetails
 * also reads the current user's registry to map each account id to the manager key it sits under.
 */
using Dazzle;
using Dazzle.BaseClassLibrary.Network;
using Dazzle.Logger;
using Dazzle.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Runtime.Versioning;

namespace AccountConfigLib
{
    public abstract class AuthInfo
    {
        /// <summary>
        /// Empty-string defaults here and in the subclasses keep these tokens and URLs non-null
        /// until they are set.
        /// </summary>
        public string SecondaryToken { get; set; } = string.Empty;
    }

    public class AuthInfoOnPrem : AuthInfo
    {
        public StoreReachabilityMode NetworkType { get; set; }
        public string NgsCookie { get; set; } = string.Empty;
        public string GatewayUrl { get; set; } = string.Empty;
    }

    public class AuthInfoCloud : AuthInfo
    {
        [JsonProperty("serviceEnabled")]
        public bool ServiceEnabled { get; set; }

        /// <summary>
        /// Initialised to an empty list, so a JSON reply without customerEndpoints still yields a
        /// usable, empty collection.
        /// </summary>
        [JsonProperty("customerEndpoints")]
        public List<SrCloudEndpoint> CustomerEndpoints { get; set; } = new List<SrCloudEndpoint>();
    }

    public class SrCloudEndpoint
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "url")]
        public string Url { get; set; }
    }

    public class SrCloudEndpointResponse
    {
        [JsonProperty("customerEndpoints")]
        public List<SrCloudEndpoint> CustomerEndpoints { get; set; } = new List<SrCloudEndpoint>();
    }

    public class CallHomeProperties
    {
        [JsonProperty("endpointRecordingEnabled")]
        public bool EndpointRecordingEnabled { get; set; }
    }

    public class SrCloudCallHomeResponse
    {
        [JsonProperty("properties")]
        public CallHomeProperties Properties { get; set; }
    }
    #region LEGACY

    public class AccountDetails : IAccountDetails
    {
        public string storeName { get; set; }
        public string storeID { get; set; }
        public string storeURL { get; set; }
        public string ctxAccountId { get; set; }
        public bool enabled { get; set; }
        public bool allAccounts { get; set; }
        public bool isCurrentStore { get; set; }
        public string storeAdditionAllowType { get; set; }

        /// <summary>
        /// Walks two registry levels under HKEY_CURRENT_USER: each first-level subkey name is a
        /// manager id, and each of its subkey names is an account id. This gives a map such as {
        /// acct1 → mgrA, acct2 → mgrA, acct3 → mgrB }. A missing root key yields an empty
        /// dictionary, and any exception is traced while whatever was gathered so far is returned.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public static IDictionary<string, string> GetCtxAccountIds()
        {
            var ctxAccountIds = new Dictionary<string, string>();

            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Obrotro\\Receiver\\CtxAccount"))
                {
                    if (key != null)
                    {
                        foreach (var managerId in key.GetSubKeyNames())
                        {
                            var subKey = key.OpenSubKey(managerId);
                            if (subKey != null)
                            {

                                foreach (var ctxAccountId in subKey.GetSubKeyNames())
                                {
                                    // Assignment through the indexer means an account id found
                                    // under two managers keeps the manager enumerated last instead
                                    // of throwing.
                                    ctxAccountIds[ctxAccountId] = managerId;
                                }
                                subKey.Close();
                            }
                        }

                        key.Close();
                    }
                }
            }
            catch (Exception e)
            {
                Tracer.AccountConfig.Trace("GetCtxAccountIds failed with exception " + e.Message);
            }

            return ctxAccountIds;
        }
    }
    #endregion

    #region EDT

    public class Account
    {
        public string storeName;
        // used to identify an account - example - Store_MyStore
        public string description;

        // used to identify an account - example - uniqueID_Store_MyStore_{machine}_{GUID}
        public string ctxAccountId;

        // used for storeURL
        public string storeURL;

        // used for ftuURL
        public string ftuURL;

        /// <summary>
        /// Every string field starts empty, so an Account built with no data never has null
        /// members.
        /// </summary>
        public Account()
        {
            ctxAccountId = "";
            storeName = "";
            description = "";
            storeURL = "";
            ftuURL = "";
        }
    }
    #endregion
}
