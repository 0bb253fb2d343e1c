namespace Conversions;

internal sealed class FormattingParameters
{
}
