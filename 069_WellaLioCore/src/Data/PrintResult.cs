/*
 * Holds one nullable flag, set once at construction and exposed unchanged through Printed.
 */
namespace WellaLio.Core.Data
{
    public sealed class PrintResult
    {
        private readonly bool? _printed;

        public PrintResult(bool? printed)
        {
            _printed = printed;
        }

        public bool? Printed => _printed;
    }
}
