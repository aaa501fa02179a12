/*
 * Drives the library once against the GACS URL given as the first argument. It registers console
 * handlers for provider creation and switching, then feeds a discovery document with two store
 * URLs. It then validates the settings for an email address against GACS and prints the account
 * chosen from one account record.
 */
using AccountConfigLib;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Example
{
    /// <summary>
    /// Does the caller's part: sets the GACS URL and the handlers, then calls the library's jobs.
    /// Usage: dotnet run --project example -- http://127.0.0.1:5089/
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            // A missing argument throws here. FetchAppConfigSettings only queries GACS when this
            // is an absolute http or https URL, and it trims a trailing slash.
            ConfigUtils.GacsSettingsUrl = args[0];

            AccountConfigCommon.CreateDummyProviderHandler = (sender, e) =>
            {
                var provider = (CreateDummyProviderArgs)e;
                Console.WriteLine($"Create provider: {provider.storeUrl} (from {provider.sourceAddress}, GACS {provider.publicGACSEndpoint})");
            };
            AccountConfigCommon.SwitchProviderHandler = (sender, e) =>
            {
                Console.WriteLine($"Switch provider: {((SwitchStoreArgs)e).switchUsingConfigUrl}");
            };

            var storeUrls = new List<string> { "https://apps.example.com/Store/discovery", "https://files.example.com/Store/discovery" };
            // Serialized as written, so @public becomes the JSON key "public" and
            // configuredByAdmin stays a string.
            var discovery = new
            {
                address = "user@example.com",
                isEmail = true,
                configuredByAdmin = "false",
                storeUrls = new[]
                {
                    new { storeUrl = storeUrls[0], isSelected = false },
                    new { storeUrl = storeUrls[1], isSelected = true }
                },
                gacsSettingsEndpoints = new { @public = new { url = args[0] } }
            };
            AccountConfigCommon.SetAddressDiscoveredStoreURLs(JsonConvert.SerializeObject(discovery));

            var request = new ConfigSettingsRequest { type = "email", address = discovery.address, storeUrls = storeUrls };
            var response = AccountConfigCommon.ValidateConfigSettings(JsonConvert.SerializeObject(request));
            Console.WriteLine("ValidateConfigSettings: " + JsonConvert.SerializeObject(response));

            var accountInfo = new AccountInfo();
            // The fields are joined by "<|>" as id, name, description and store URL, so the absent
            // ftu URL comes out empty.
            accountInfo.HandleAccountInfo("uniqueID_Store_Apps<|>Apps<|>Store_Apps<|>" + storeUrls[0]);
            Console.WriteLine("Selected account: " + accountInfo.GetSelectedAccountId());
        }
    }
}
