// The namespace the certificate manager contract imports; no file holds a type of it and the contract uses none.
namespace ExceptionContracts
{
}
