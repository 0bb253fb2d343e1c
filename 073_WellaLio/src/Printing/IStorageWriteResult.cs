namespace WellaLio.Core.Data;

internal interface IStorageWriteResult
{
}
