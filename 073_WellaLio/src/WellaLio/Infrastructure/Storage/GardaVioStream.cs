namespace WellaLio.Infrastructure.Storage;

internal sealed class GardaVioStream
{
}
