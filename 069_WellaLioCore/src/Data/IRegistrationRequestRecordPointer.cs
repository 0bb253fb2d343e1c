using WellaLio.Core.Data.Queries;

namespace WellaLio.Core.Data
{
    /// <summary>
    /// Points at a stored registration request record; its context holds the indexed values.
    /// </summary>
    public interface IRegistrationRequestRecordPointer :
        IRecordPointer<RegistrationRequestRecord>,
        IDataPointer<IRegistrationRequestRecordPointerContext, RegistrationRequestRecord>
    {
    }
}
