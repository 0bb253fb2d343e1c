using FluentValidation;
using Newtonsoft.Json;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

/// <summary>
/// Zákazník.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public sealed class CustomerDTO
{
    /// <summary>
    /// Vytvára novú inštanciu triedy <see cref="CustomerDTO"/>.
    /// </summary>
    public CustomerDTO()
    {
    }

    /// <summary>
    /// Vytvára novú inštanciu triedy <see cref="CustomerDTO"/>.
    /// </summary>
    /// <param name="customer">Zákazník.</param>
    public CustomerDTO(Customer customer) : this()
    {
        // Fails at once on a null customer instead of leaving Id and Type unset.
        if (customer == null)
        {
            throw new ArgumentNullException(nameof(customer));
        }

        // Only Id and Type are carried over, the same two values ToModel passes back.
        Id = customer.Id;
        Type = customer.Type;
    }

    /// <summary>
    /// Identifikátor zákazníka.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public string Id { get; set; }

    /// <summary>
    /// Typ identifikátora zákazníka.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public CustomerIdType Type { get; set; }

    /// <summary>
    /// Konvertuje aktuálnu hodnotu do modelového objektu.
    /// </summary>
    /// <returns>Modelový objekt.</returns>
    public Customer ToModel()
    {
        // No validation runs here; callers check the object with CustomerDTOValidator before
        // converting.
        return new Customer(Id, Type);
    }
}
