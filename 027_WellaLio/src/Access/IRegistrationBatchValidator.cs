namespace Access;

internal interface IRegistrationBatchValidator
{
}
