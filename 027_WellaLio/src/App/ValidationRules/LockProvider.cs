namespace App.ValidationRules;

internal sealed class LockProvider
{
}
