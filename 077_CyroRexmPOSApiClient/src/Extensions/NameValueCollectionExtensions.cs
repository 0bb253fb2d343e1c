/*
 * Flattens a NameValueCollection into key/value pairs, one pair per value: key a holding 1 and 2
 * yields (a,1) and (a,2).
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace CyroRex.mPOS.ApiClient.Extensions
{
    static class NameValueCollectionExtensions
    {
        public static List<KeyValuePair<string, string>> ToKeyValuePairList(this NameValueCollection self)
        {
            return self.AllKeys.SelectMany(self.GetValues, (k, v) => new KeyValuePair<string, string>(k, v)).ToList();
        }
    }
}
