using WellaLio.Core.Data.Queries;

namespace WellaLio.Core.Data
{
    /// <summary>
    /// Points at the stored response record of a registration; FetchAsync gives null while the
    /// request has no response.
    /// </summary>
    public interface IRegistrationResponseRecordPointer :
        IRecordPointer<RegistrationResponseRecord>,
        IDataPointer<IRegistrationResponseRecordPointerContext, RegistrationResponseRecord>
    {
    }
}
