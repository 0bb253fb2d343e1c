/*
 * Fixes the windows-1250 encoding and tab field separator shared by documents.
 */
using System.Text;

namespace CyroRex.KrosOmegaClient.Resources
{
    internal static class DocumentConstants
    {
        public static Encoding Encoding { get; private set; }

        public const char FieldSeparator = '\t';

        static DocumentConstants()
        {
            Encoding = Encoding.GetEncoding("windows-1250");
        }
    }
}
