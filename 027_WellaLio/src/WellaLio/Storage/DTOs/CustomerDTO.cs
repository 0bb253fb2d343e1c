/*
 * Maps a Customer to a storable record of a string id and its type; ToModel rebuilds the Customer
 * from those two values.
 */
using System;

namespace WellaLio.Storage.DTOs;

internal sealed class CustomerDTO
{
    /// <summary>
    /// Leaves both properties unset so they can be filled through their setters.
    /// </summary>
    public CustomerDTO() { }

    public CustomerDTO(Customer model)
    {
        if (model == null)
        {
            throw new ArgumentNullException(nameof(model));
        }

        Id = (string)model.Id;
        Type = model.Type;
    }

    public string Id { get; set; }
    public CustomerIdType Type { get; set; }

    public Customer ToModel()
    {
        return new Customer((CustomerId)Id, Type);
    }
}
