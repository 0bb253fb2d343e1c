/*
 * Configures how the notification client gets its transport and how it converts between the core
 * DTOs and models. The transport comes from a factory delegate, and Use turns a ready-made
 * instance into such a factory. A default AutoMapper mapper is built for each new options object
 * and can be replaced through Mapper.
 */
using System;
using AutoMapper;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Notifications.Client;

namespace CyroRex.Portos.ApiClient;

public class PortosClientNotificationsTransportOptions
{
    /// <summary>
    /// Null until it is assigned directly or through Use.
    /// </summary>
    public Func<INotificationClientTransport> Factory { get; set; }

    public void Use(INotificationClientTransport transport)
    {
        if (transport == null)
        {
            throw new ArgumentNullException(nameof(transport));
        }

        // The lambda captures the given instance, so every call to Factory returns that same
        // transport rather than a new one.
        Factory = () => transport;
    }

    public IMapper Mapper { get; set; } = CreateDefaultMapper();

    private static IMapper CreateDefaultMapper()
        => new MapperConfiguration(cfg =>
        {
            // Core.DTOs <--> Core.Models
            cfg.CreateMap<CustomerDto, Core.Models.Customer.CreateCustomer>();

            cfg.CreateMap<CustomerAddressDto, CreateUpdateCustomerAddress>();

            // Include sends a map from the base card DTO to the matching derived map when the
            // runtime source is a physical or general card DTO.
            cfg.CreateMap<CustomerCardDto, CustomerCard>()
                .Include<CustomerPhysicalCardDto, CustomerPhysicalCard>()
                .Include<CustomerGeneralCardDto, CustomerGeneralCard>();

            cfg.CreateMap<CustomerPhysicalCardDto, CustomerPhysicalCard>();

            cfg.CreateMap<CustomerGeneralCardDto, CustomerGeneralCard>();

            // Each list element goes through the single-transaction map below, and the resulting
            // list is wrapped in the collection model.
            cfg.CreateMap<List<CustomerCreditTransactionDto>, CustomerCreditTransactions>()
                .ConvertUsing((dto, model, ctx) => new CustomerCreditTransactions(
                                                ctx.Mapper.Map<List<CustomerCreditTransactionDto>, List<CustomerCreditTransaction>>(dto)));

            cfg.CreateMap<CustomerCreditTransactionDto, CreateCustomerCreditTransaction>();

            // Conversion is delegated to ToModel, and a null DTO maps to null.
            cfg.CreateMap<CustomerCreditTransactionDto, CustomerCreditTransaction>()
                .ConvertUsing((x, y) => x?.ToModel()!);

            cfg.CreateMap<CustomerCreditTransaction, CustomerCreditTransactionDto>();

            // ReverseMap also registers the CustomerInfoDto to CustomerInfo direction.
            cfg.CreateMap<CustomerInfo, CustomerInfoDto>().ReverseMap();
        })
        .CreateMapper();
}
