/*
 * Creates a new Stock whose only assigned property is the name taken from StockFactoryOptions. The
 * options constructor rejects null, empty or whitespace names, so every stock this factory returns
 * has a non-blank name.
 */
using System;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Business.Models.Synchronization;

namespace CyroRex.Portos.Link.Modules.Plus.Factories
{
    internal sealed class StockFactory : IFactory<Stock>
    {
        private readonly StockFactoryOptions options;

        public StockFactory(StockFactoryOptions options)
        {
            this.options = options ?? throw new ArgumentNullException(nameof(options));
        }

        public Stock Create()
        {
            // Each call returns a new instance, and only Name is assigned here.
            return new Stock
            {
                Name = options.DefaultName
            };
        }
    }

    internal sealed class StockFactoryOptions
    {
        public StockFactoryOptions(string defaultName)
        {
            if (string.IsNullOrWhiteSpace(defaultName))
            {
                throw new ArgumentException($"'{nameof(defaultName)}' cannot be null or whitespace.", nameof(defaultName));
            }

            DefaultName = defaultName;
        }

        public string DefaultName { get; }
    }
}
