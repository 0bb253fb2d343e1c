namespace Exchange;

internal sealed class PcPokladnicaData
{
}
