using System;
using Newtonsoft.Json;
using WellaLio;
using WellaLio.Core.Data;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    /// <summary>
    /// Data transfer object for seller information.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class SellerDTO
    {
        /// <summary>
        /// Creates new instance of the <see cref="SellerDTO"/>.
        /// </summary>
        public SellerDTO() { }


        /// <summary>
        /// Creates new instance of the <see cref="SellerDTO"/>.
        /// </summary>
        public SellerDTO(Seller seller)
        {
            // A null seller fails at once rather than producing a DTO whose required "id" and
            // "type" would be missing when serialized.
            if (seller is null)
            {
                throw new ArgumentNullException(nameof(seller));
            }

            Id = seller.Id;
            Type = seller.Type;
        }


        /// <summary>
        /// Seller identification number.
        /// </summary>
        [JsonProperty("id", Required = Required.Always)]
        public string Id { get; set; }

        /// <summary>
        /// Seller identification type.
        /// </summary>
        [JsonProperty("type", Required = Required.Always)]
        public SellerIdType Type { get; set; }


        /// <summary>
        /// Converts this instance to <see cref="Seller"/>.
        /// </summary>
        internal Seller ToModel()
        {
            // This mirrors the copying constructor, so a DTO built from a Seller gives back an
            // equal Id and Type.
            return new Seller(Id, Type);
        }
    }
}
