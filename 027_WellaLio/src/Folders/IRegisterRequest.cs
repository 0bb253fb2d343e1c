using WellaLio.Core.Data;

namespace Folders;

/// <summary>
/// A registration request on its way: its result once it has been processed.
/// </summary>
internal interface IRegisterRequest
{
    RegistrationResult? Result { get; }
}

/// <summary>
/// A registration request whose result has a known type.
/// </summary>
internal interface IRegisterRequest<T> : IRegisterRequest
{
    new T Result { get; }
}
