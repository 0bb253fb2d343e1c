namespace App.ValidationRules;

internal abstract class TimeZoneHolder
{
}
