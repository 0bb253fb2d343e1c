namespace App.Printing.Storage;

internal readonly struct TrailerDigest
{
}
