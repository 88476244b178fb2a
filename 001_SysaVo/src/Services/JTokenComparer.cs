/*
 * Compares JSON tokens by the string value of one named property, so operations such as Distinct
 * treat tokens sharing that value as duplicates.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace SysaVo.Services
{
    class JTokenComparer : IEqualityComparer<JToken>
    {
        readonly string Property;
        public JTokenComparer(string property)
        {
            Property = property;
        }

        public bool Equals(JToken x, JToken y)
        {
            return x[Property].Value<string>() == y[Property].Value<string>();
        }
        public int GetHashCode(JToken obj)
        {
            // A missing or JSON null Property hashes to 0.
            return obj[Property]?.Value<string>()?.GetHashCode() ?? 0;
        }
    }
}
