namespace App.Printing.Storage;

internal abstract class SpaceInfo
{
}
