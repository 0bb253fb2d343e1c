namespace App.Printing2;

internal sealed class EscPosCommandWriter
{
}
