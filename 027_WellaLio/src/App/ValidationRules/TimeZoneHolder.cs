namespace App.ValidationRules;

internal sealed class TimeZoneHolder
{
}
