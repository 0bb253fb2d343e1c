/*
 * Creates a VatModel for the default VAT category with the default rate, both held in
 * VatFactoryOptions. Unlike the other factory options, these values are stored without any
 * validation, so the category and rate are used exactly as given.
 */
using System;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Business.Models.Synchronization;
using CyroRex.Portos.Link.Modules.Plus.Configuration;
using CyroRex.Portos.Link.Modules.Plus.Models;

namespace CyroRex.Portos.Link.Modules.Plus.Factories
{
    internal sealed class VatFactory : IFactory<VatModel>
    {
        private readonly VatFactoryOptions options;

        public VatFactory(VatFactoryOptions options)
        {
            this.options = options ?? throw new ArgumentNullException(nameof(options));
        }

        public VatModel Create()
        {
            // The category goes through the VatModel constructor, while the rate is set afterwards
            // by the object initializer.
            return new VatModel(options.DefaultVatCategory)
            {
                Rate = options.DefaultVatRate
            };
        }
    }

    internal sealed class VatFactoryOptions
    {
        public VatFactoryOptions(
            VatCategory defaultVatCategory,
            VatRate defaultVatRate)
        {
            DefaultVatCategory = defaultVatCategory;
            DefaultVatRate = defaultVatRate;
        }

        public VatCategory DefaultVatCategory { get; }
        public VatRate DefaultVatRate { get; }
    }
}
