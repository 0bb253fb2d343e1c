namespace Utilities;

internal interface IPrinterStatusRepository
{
}
