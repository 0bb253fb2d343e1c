namespace Conversions;

internal abstract class FormattingParameters
{
}
