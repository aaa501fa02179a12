/*
 * Defines data shapes exchanged with the account-configuration flows, mostly bound to JSON by
 * Newtonsoft attributes whose names differ from the C# members in places. Discovery results in
 * DiscoveredStoreWithAddress and its AddressDiscoveredStore entries feed store creation. The flow
 * parameter classes carry GACS endpoints and discovery data into each add-store flow, and the
 * completion responses wrap an integer status with a typed payload. Two similarly named endpoint
 * models coexist: GacsSettingsEndPoints with fixed public and private slots, and
 * GacsSettingsEndpoints holding a list of named endpoints.
 */
using Dazzle.BaseClassLibrary.Network;
using Dazzle.Logger;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.Versioning;
using Microsoft.Win32;

namespace AccountConfigLib
{

    public class GetRefreshDiscoveryDocEventArgs : EventArgs
    {
        public string Id;
        public string DiscoveryUrl;
        public bool AllowCredUi;
        public IAccountConfigRequestContext ReqContext;
    }

    public class CreateDummyProviderArgs : EventArgs
    {
        public string storeUrl { get; set; }
        public string sourceAddress { get; set; }
        public bool isEmail { get; set; }
        /// <summary>
        /// A string rather than a bool, defaulting to "false" when left unset;
        /// SetAddressDiscoveredStoreURLs always assigns it, possibly to null taken from the JSON.
        /// </summary>
        public string configuredByAdmin { get; set; } = "false";
        public string publicGACSEndpoint { get; set; }
        public string privateGACSEndpoint { get; set; }
        public string gacsStoreAllowType { get; set; }
    }

    public class SwitchStoreArgs : EventArgs
    {
        /// <summary>
        /// Either a store id or a config URL names the target store, and
        /// SetAddressDiscoveredStoreURLs fills only the URL.
        /// </summary>
        public string switchUsingStoreId { get; set; }
        public string switchUsingConfigUrl { get; set; }
    }

    public class AddressDiscoveredStore
    {
        [JsonProperty("storeUrl")]
        public string storeUrl;
        [JsonProperty("isSelected")]
        public bool isSelected;
        [JsonProperty("settingsAvailability")]
        public string settingsAvailability;
        [JsonProperty("type")]
        public string type;
        /// <summary>
        /// The JSON key storeAdditionAllowType binds to the gacsStoreAllowType field, and the same
        /// renaming recurs in the parameter classes below. The wire name comes from the attribute,
        /// so renaming the field alone does not change the JSON.
        /// </summary>
        [JsonProperty("storeAdditionAllowType")]
        public string gacsStoreAllowType;
    }
    public class DiscoveredStoreWithAddress
    {
        [JsonProperty("storeUrls")]
        public List<AddressDiscoveredStore> storeUrls;
        [JsonProperty("address")]
        public string address;
        /// <summary>
        /// Chooses which breadcrumb text SetAddressDiscoveredStoreURLs records, and is forwarded on
        /// each provider event.
        /// </summary>
        [JsonProperty("isEmail")]
        public bool isEmail;
        [JsonProperty("configuredByAdmin")]
        public string configuredByAdmin;
        [JsonProperty("gacsSettingsEndpoints")]
        public GacsSettingsEndPoints gacsSettingsEndpoints;
    }

    // for FetchGacsSettingsV2
    public class FetchGACSSettingsV2Params
    {
        [JsonProperty("storeUrl")]
        public string storeUrl;
        [JsonProperty("gacsSettingsEndpoints")]
        public GacsSettingsEndPoints gacsSettingsEndpoints;
        /// <summary>
        /// isStorefront and isPrivate are plain bools, so absent keys deserialize to false.
        /// </summary>
        [JsonProperty("isStorefront")]
        public bool isStorefront;
        [JsonProperty("isPrivate")]
        public bool isPrivate;
    }

    // for startCloudStoreFlow DLL API
    public class StartCloudStoreFlowParams
    {
        [JsonProperty("configuredByAdmin")]
        public string configuredByAdmin;
        [JsonProperty("storeAdditionAllowType")]
        public string gacsStoreAllowType;

        [JsonProperty("endpointsInfo")]
        public Dictionary<string, string> EndpointsInfo { get; set; }

        [JsonProperty("parsedAccountsXML")]
        public Dictionary<string, string> ParsedAccountsXML { get; set; }

        [JsonProperty("rawAccountsXML")]
        public string RawAccountsXML { get; set; }

        [JsonProperty("userInput")]
        public string UserInput { get; set; }

        [JsonProperty("idpClientConfig")]
        public string IdpClientConfig { get; set; }

        [JsonProperty("isSelectedStore")]
        public bool IsSelectedStore { get; set; }

        [JsonProperty("digest")]
        public string Digest { get; set; }

        [JsonProperty("gacsSettingsEndpoints")]
        public GacsSettingsEndPoints GacsSettingsEndpoints { get; set; }

        /// <summary>
        /// Nullable, so a request without allowCredUi can be told apart from one that sends false.
        /// </summary>
        [JsonProperty("allowCredUi")]
        public bool? AllowCredUi { get; set; }
        [JsonProperty("gacsDiscoveryInfo")]
        public GacsDiscoveryModel GacsDiscoveryInfo { get; set; }
    }
    
    // For perform GACS Discovery
	public class PerformGACSDiscoveryResponse
    {
        [JsonProperty("storeUrls")]
        public List<AddressDiscoveredStore> StoreUrls;

        [JsonProperty("errorCode")]
        public int ErrorCode;

        [JsonProperty("errorDescription")]
        public string ErrorDescription { get; set; }

        [JsonProperty("gacsSettingsEndpoints")]
        public GacsSettingsEndPoints GacsSettingsEndpoints { get; set; }

        /// <summary>
        /// Signature and RawDiscoveryResponse match the GacsDiscoveryModel properties of the same
        /// names, which the flow parameter classes carry.
        /// </summary>
        [JsonProperty("signature")]
        public string Signature { get; set; }
        [JsonProperty("rawDiscoveryResponse")]
        public string RawDiscoveryResponse { get; set; }
        [JsonProperty("statusCode")]
        public int StatusCode { get; set; }
    }

    /// <summary>
    /// A completion wrapper pairing an integer status with the discovery result it describes; the
    /// network-location response below uses the same shape.
    /// </summary>
    public class OnPerformGACSDiscoveryCompleteResponse
    {
        [JsonProperty("status")]
        public int status { get; set; }
        [JsonProperty("payload")]
        public PerformGACSDiscoveryResponse payload { get; set; }
    }

    public class GetNetworkLocationResponse
    {
        [JsonProperty("errorCode")]
        public int ErrorCode;

        [JsonProperty("errorDescription")]
        public string ErrorDescription { get; set; }

        [JsonProperty("location")]
        public string Location { get; set; }
    }

    public class OnGetNetworkLocationCompleteResponse
    {
        [JsonProperty("status")]
        public int status { get; set; }
        [JsonProperty("payload")]
        public GetNetworkLocationResponse payload { get; set; }
    }

    /// <summary>
    /// Fixed public and private slots, which SetAddressDiscoveredStoreURLs reads only for their
    /// url, and either slot may be null.
    /// </summary>
    public class GacsSettingsEndPoints
    {
        [JsonProperty("public")]
        public GACSPublicEndPoint publicEndPoint;
        [JsonProperty("private")]
        public GACSPrivateEndPoint privateEndPoint;
    }

    public class GACSPublicEndPoint
    {
        [JsonProperty("url")]
        public string url;
        [JsonProperty("authenticationType")]
        public string authenticationType;
    }

    public class GACSPrivateEndPoint
    {
        [JsonProperty("url")]
        public string url;
        [JsonProperty("authenticationType")]
        public string authenticationType;
    }

    public class AddAccountWithoutUIParams
    {
        public string storeUrl;
        public string storeID;
        public bool isDiscoveredByEmail;
        public string sourceAddress;
        public string configuredByAdmin;

        /// <summary>
        /// Credential UI is allowed by default, matching the event argument classes.
        /// </summary>
        public bool allowCredUi = true;
    }

    // For StartCustomNameFlow //
    public class CustomPortalFlowParams
    {
        [JsonProperty("storeUrl")]
        public string storeUrl;
        [JsonProperty("userInput")]
        public string userInput;
        /// <summary>
        /// The key is spelled gacsSettingsEndPoints here but gacsSettingsEndpoints in the other
        /// classes. Newtonsoft's case-insensitive fallback accepts either spelling on input, but
        /// serialization writes this exact casing.
        /// </summary>
        [JsonProperty("gacsSettingsEndPoints")]
        public GacsSettingsEndPoints gacsSettingsEndPoints;
        [JsonProperty("configuredByAdmin")]
        public string configuredByAdmin;
        [JsonProperty("storeAdditionAllowType")]
        public string gacsStoreAllowType;
        [JsonProperty("storeID")]
        public string storeID;
        [JsonProperty("gacsDiscoveryInfo")]
        public GacsDiscoveryModel GacsDiscoveryInfo { get; set; }
    }

    // For certificate and payload ------------------//
    public class ValidateCertChainAndPayloadParams
    {
        /// <summary>
        /// Filled from the JSON given to ValidateCertChainAndPayload, which passes signature and
        /// payload unchanged to ConfigUtils.VerifyCertificateChainV2.
        /// </summary>
        [JsonProperty("signature")]
        public string signature;
        [JsonProperty("payload")]
        public string payload;
    }

    // For AddSelectedStore

    public class AddSelectedStoreParams
    {
        [JsonProperty("ctxAccountId")]
        public string ctxAccountId;
        [JsonProperty("gacsSettingsEndpoints")]
        public GacsSettingsEndPoints gacsSettingsEndPoints;
        [JsonProperty("storeAdditionAllowType")]
        public string gacsStoreAllowType;
        [JsonProperty("gacsDiscoveryInfo")]
        public GacsDiscoveryModel GacsDiscoveryInfo { get; set; }
    }

    // For startLegacyStoreFlow

    public class StartLegacyStoreFlowParams
    {
        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("isSelectedStore")]
        public bool IsSelectedStore { get; set; }
        [JsonProperty("type")]
        public string Type { get; set; }
        [JsonProperty("isStoreFront")]
        public bool IsStoreFront { get; set; }
        [JsonProperty("gacsSettingsEndpoints")]
        public GacsSettingsEndPoints GacsSettingsEndpoints { get; set; }
        [JsonProperty("storeAdditionAllowType")]
        public string GacsStoreAllowType { get; set; }

        [JsonProperty("gacsDiscoveryInfo")]
        public GacsDiscoveryModel GacsDiscoveryInfo { get; set; }
        [JsonProperty("configuredByAdmin")]
        public string ConfiguredByAdmin { get; set; }
    }

    // model definition for GetAllGACSHybridStoresInfo API
    public class GACSHybridStoreInfoModel
    {
        /// <summary>
        /// The JSON uses storeURL and gatewayURL with a capital URL, unlike the camel-cased keys
        /// elsewhere.
        /// </summary>
        [JsonProperty("storeURL")]
        public string StoreURL { get; set; }

        [JsonProperty("gatewayURL")]
        public string GatewayURL { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }
    }

    public class GacsDiscoveryModel
    {
        [JsonProperty("signature")]
        public string Signature { get; set; }
        [JsonProperty("rawDiscoveryResponse")]
        public string RawDiscoveryResponse { get; set; }

        [JsonProperty("address")]
        public string Address { get; set; }
        /// <summary>
        /// Nullable but initialised to 0, so it is null only when the JSON carries an explicit
        /// null, and an absent key leaves 0.
        /// </summary>
        [JsonProperty("statusCode")]
        public int? StatusCode { get; set; } = 0;
    }

    public class DiscoveryResponseModel
    {

        /// <summary>
        /// The properties are renamed from the short JSON keys clientInput, exp and iat. exp and
        /// iat stay strings, so no date parsing happens during deserialization.
        /// </summary>
        [JsonProperty("clientInput")]
        public string ClientInputUrl { get; set; }

        [JsonProperty("exp")]
        public string Expiry { get; set; }

        [JsonProperty("iat")]
        public string IssuedAt { get; set; }

        /// <summary>
        /// Nests a GacsSettingsEndpoints whose list sits under its own gacsSettingsEndpoints key,
        /// giving the JSON path workspace.gacsSettingsEndpoints[].
        /// </summary>
        [JsonProperty("workspace")]
        public GacsSettingsEndpoints Workspace { get; set; }
    }

    public class GacsSettingsEndpoints
    {
        [JsonProperty("gacsSettingsEndpoints")]
        public List<GacsSettingsEndpoint> GacsSettingsEndpointsList { get; set; }
    }

    public class GacsSettingsEndpoint
    {
        [JsonProperty("authenticationType")]
        public string AuthenticationType { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
