/*
 * A string-to-string dictionary with no members of its own.
 */
using System.Collections.Generic;

namespace Dazzle.Model
{
    public class RoamingAccountsEndpoints : Dictionary<string, string>
    {
    }
}
