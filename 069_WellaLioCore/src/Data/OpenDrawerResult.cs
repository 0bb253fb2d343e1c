/*
 * Carries a nullable flag from a drawer-open attempt; true, false and null are all kept as given.
 */
namespace WellaLio.Core.Data
{
    public sealed class OpenDrawerResult
    {
        public OpenDrawerResult(bool? opened) => this.opened = opened;

        private readonly bool? opened;

        public bool? Opened => opened;
    }
}
