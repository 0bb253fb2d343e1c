namespace App.Printing2;

internal readonly struct DocumentValidationResult
{
}
