namespace App.Serialization;

internal readonly struct PrintToken
{
}
