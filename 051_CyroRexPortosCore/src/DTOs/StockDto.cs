/*
 * Maps a Stock, keyed by Name, to and from a DTO that carries the name, description and version.
 */
namespace CyroRex.Portos.Core.DTOs
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using CyroRex.Portos.Core.Models;

    public class StockDto : VersionableObjectDto
    {
        [Key]
        public string? Name { get; set; }

        public string? Description { get; set; }

        public Stock ToModel()
        {
            return new Stock
            {
                Name = Name,
                Description = Description
            }.SetVersionFrom(this);
        }

        public static StockDto Create(Stock stock)
        {
            if (stock == null) throw new ArgumentNullException(nameof(stock));

            // The version is read before the DTO is built and is written afterwards with
            // SetVersion, instead of through the SetVersionFrom call that ToModel uses.
            var version = stock.GetVersion();

            var result = new StockDto
            {
                Name = stock.Name,
                Description = stock.Description
            };

            result.SetVersion(version);

            return result;
        }
    }
}
