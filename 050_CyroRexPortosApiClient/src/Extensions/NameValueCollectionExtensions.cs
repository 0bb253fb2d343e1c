/*
 * Flattens the collection into one pair per value, so a key with several values appears several
 * times; for example, a=1&a=2 gives two pairs with key a.
 */
using System.Linq;
using System.Collections.Specialized;
using System.Collections.Generic;
namespace CyroRex.Portos.ApiClient.Extensions {
  internal static class NameValueCollectionExtensions {
    public static List<KeyValuePair<string, string>> ToKeyValuePairList(this NameValueCollection self) {
      return self.AllKeys.SelectMany(self.GetValues, (k, v) => new KeyValuePair<string, string>(k, v)).ToList();
    }
  }
}
