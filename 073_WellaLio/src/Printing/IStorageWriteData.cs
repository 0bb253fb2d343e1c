namespace WellaLio.Core.Data;

internal interface IStorageWriteData
{
}
