/*
 * Plain data holder: a request type, store URLs and an address.
 */
using System.Collections.Generic;

namespace AccountConfigLib
{
    public class ConfigSettingsRequest
    {
        public string type;

        public List<string> storeUrls;

        public string address;
    }
}
