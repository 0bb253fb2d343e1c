/*
 * Computes a 32-bit FNV-1a hash over UTF-16 chars; null yields 0, empty text yields the offset
 * basis.
 */
namespace FaultDetails {
    internal sealed class Fnv1aHasher {
        internal static uint ComputeHash(string text) {
            uint hash = 0;
            if (text != null) {
                hash = 2166136261;
                for (int i = 0; i < text.Length; i++) {
                    hash = (text[i] ^ hash) * 16777619;
                }
            }
            return hash;
        }
    }
}
