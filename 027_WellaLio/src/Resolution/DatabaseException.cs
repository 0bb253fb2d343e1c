namespace Resolution;

internal abstract class DatabaseException
{
}
