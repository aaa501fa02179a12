/*
 * Tests the GACS side of the library. SetAddressDiscoveredStoreURLs should raise one create event
 * per discovered store and one switch event for the selected store. ValidateConfigSettings should
 * query each store URL at a local Stubs.GacsServer loaded from gacs-settings.json. Both tests set
 * static handlers and the static GacsSettingsUrl.
 */
using AccountConfigLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace AccountConfigLib.Tests
{
    public class GacsTests
    {
        private const string Apps = "https://apps.example.com/Store/discovery";
        private const string Desktops = "https://desktops.example.com/Store/discovery";
        private const string Files = "https://files.example.com/Store/discovery";

        [Fact]
        public void SetAddressDiscoveredStoreURLsCreatesProvidersAndSwitchesToSelected()
        {
            var created = new List<CreateDummyProviderArgs>();
            var switched = new List<SwitchStoreArgs>();
            // The handlers are static, so these assignments replace whatever another test or the
            // host registered.
            AccountConfigCommon.CreateDummyProviderHandler = (sender, e) => created.Add((CreateDummyProviderArgs)e);
            AccountConfigCommon.SwitchProviderHandler = (sender, e) => switched.Add((SwitchStoreArgs)e);

            AccountConfigCommon.SetAddressDiscoveredStoreURLs(@"{
                ""address"": ""user@example.com"", ""isEmail"": true, ""configuredByAdmin"": ""true"",
                ""storeUrls"": [ { ""storeUrl"": """ + Apps + @""" }, { ""storeUrl"": """ + Files + @""", ""isSelected"": true, ""storeAdditionAllowType"": ""any"" } ],
                ""gacsSettingsEndpoints"": { ""public"": { ""url"": ""https://gacs.example.com/settings/"" } } }");

            Assert.Equal(new[] { Apps, Files }, created.ConvertAll(args => args.storeUrl));
            foreach (var args in created)
            {
                Assert.Equal("user@example.com", args.sourceAddress);
                Assert.True(args.isEmail);
                Assert.Equal("true", args.configuredByAdmin);
                // The trailing slash of the public endpoint is trimmed, and the missing private
                // endpoint comes out empty.
                Assert.Equal("https://gacs.example.com/settings", args.publicGACSEndpoint);
                Assert.Equal("", args.privateGACSEndpoint);
            }
            // Only the second store gives storeAdditionAllowType, and the switch goes to the store
            // marked isSelected.
            Assert.Equal("any", created[1].gacsStoreAllowType);
            Assert.Equal(Files, Assert.Single(switched).switchUsingConfigUrl);
        }

        [Fact]
        public void ValidateConfigSettingsAgainstGacs()
        {
            var port = FreePort();
            ConfigUtils.GacsSettingsUrl = $"http://127.0.0.1:{port}/";
            var oneStore = "{\"type\": \"email\", \"address\": \"user@example.com\", \"storeUrls\": [\"" + Apps + "\"]}";
            using (Stubs.GacsServer.Start(Path.Combine(AppContext.BaseDirectory, "gacs-settings.json"), ConfigUtils.GacsSettingsUrl))
            {
                // Of the three stores only Apps gets a 200, so FetchAppConfigSettings returns it
                // as the selection; the others answer 404 and are skipped.
                var success = AccountConfigCommon.ValidateConfigSettings("{\"type\": \"email\", \"address\": \"user@example.com\", \"storeUrls\": [\"" + Files + "\", \"" + Apps + "\", \"https://other.example.com\"]}");
                Assert.Equal(ResponseStatusEnum.Success, success.status);
                Assert.Equal(Apps, ((ValidateConfigSettingsCallbackPayload)success.payload).selectedStoreUrl);

                // no store has settings: a typed URL stays the selection
                var typed = AccountConfigCommon.ValidateConfigSettings("{\"type\": \"url\", \"address\": \"https://typed.example.com\", \"storeUrls\": [\"" + Files + "\"]}");
                // Files has no settings, so the result falls back to the typed address through the
                // (true, address) branch of FetchAppConfigSettings.
                Assert.Equal("https://typed.example.com", ((ValidateConfigSettingsCallbackPayload)typed.payload).selectedStoreUrl);

                // Apps and Desktops both have settings, so more than one store matches and the
                // request fails with code 41.
                Assert.Equal(41, ((CallbackFailurePayload)AccountConfigCommon.ValidateConfigSettings("{\"type\": \"url\", \"address\": \"" + Apps + "\", \"storeUrls\": [\"" + Apps + "\", \"" + Desktops + "\", \"" + Files + "\"]}").payload).errorCode);
                // Dropping the type field makes the request fail with code 7, the same code a
                // refused connection gives below.
                Assert.Equal(7, ((CallbackFailurePayload)AccountConfigCommon.ValidateConfigSettings(oneStore.Replace("\"type\": \"email\", ", "")).payload).errorCode);
            }

            // GACS no longer answers: the refused connection is error 7
            Assert.Equal(7, ((CallbackFailurePayload)AccountConfigCommon.ValidateConfigSettings(oneStore).payload).errorCode);
        }

        /// <summary>
        /// Binding to port 0 makes the OS choose a free loopback port; the listener is stopped at
        /// once so the caller can bind that port.
        /// </summary>
        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
