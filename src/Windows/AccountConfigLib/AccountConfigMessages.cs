/*
 * Declares event argument classes that carry account and store data to the handlers of
 * account-setup events. Several carry an Action<string, string> Callback, while
 * AddNewCustomPortalProviderEventArgs carries a ready AccountConfigCallbackResponse instead.
 */
using Dazzle.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace AccountConfigLib
{
    // Event Handle arguments
    public class GetAccountsEventArgs : EventArgs
    {
        public string Id;
        /// <summary>
        /// A delegate taking two strings, passed along so the receiving handler has a way to
        /// respond.
        /// </summary>
        public Action<string, string> Callback;
    }

    public class AddAccountWithoutUIErrorEventArgs : EventArgs
    {
        public string StoreUrl;
    }

    public class AddNewCloudProviderEventArgs : EventArgs
    {
        public string Id;
        public IDictionary<string, string> DiscoveryEndpointsJson;
        public IDictionary<string, string> RoamingAccountsEndpointsJson;
        public string RawRoamingAccountsResponse;
        public JToken IdpClientConfig;
        /// <summary>
        /// Defaults to true, so credential UI stays allowed unless whoever raises the event clears
        /// it.
        /// </summary>
        public bool AllowCredUi = true;
        public string Digest;
        public string FTUUrl;
        public GacsSettingsEndPoints GACSSettingsEndpointsJson;
        public Action<string, string> Callback;
        public string ConfiguredByAdmin;
        public string GACSStoreAllowType;
    }

    public class AddNewCustomPortalProviderEventArgs : EventArgs
    {
        public string Id;
        public string Url;
        public string FTUUrl;
        public AccountConfigCallbackResponse CallbackResponse;
        public GacsSettingsEndPoints gacsSettingsEndPoints;
        public string configuredByAdmin;
        public bool isSelected;
        public string GACSStoreAllowType;
        public string storeID;
    }


    public class AddNewOnPremProviderEventArgs : EventArgs
    {
        public string Id;
        public IDictionary<string, string> DiscoveryEndpointsJson;
        /// <summary>
        /// Typed as RoamingAccountsEndpoints here, whereas the cloud variant's field of the same
        /// name is a string dictionary.
        /// </summary>
        public RoamingAccountsEndpoints RoamingAccountsEndpointsJson;
        public string RawRoamingAccountsResponse;
        public string StoreType;
        public string FtuUrl;
        public bool AllowCredUi = true;
        public Action<string, string> Callback;
        public GacsSettingsEndPoints GACSSettingsEndpoints;
        public string GACSStoreAllowType;
    }

    public class AddEndpointsEventArgs : EventArgs
    {
        /// <summary>
        /// Endpoints are plain strings here, unlike the GacsSettingsEndPoints object that the
        /// provider argument classes carry.
        /// </summary>
        public string PublicGACSEndpoint;
        public string PrivateGACSEndpoint;
        public string FtuUrl;
        public string DiscoveryUrl;
        public string AccountId;
        public string GACSStoreAllowType;
    }

    public class ToggleStoreByGACSArgs : EventArgs
    {
        public string ServiceRecordID;
        public string GACSStoreAllowType;
    }
}
