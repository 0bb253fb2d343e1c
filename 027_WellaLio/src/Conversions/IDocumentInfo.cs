namespace Conversions;

internal interface IDocumentInfo
{
}
