/*
 * Carries a plu's packaging settings (a measured volume, the id of a separate package plu and a
 * flag for using that plu on sale) between serializable and model form. Create builds the DTO from
 * a Models.PluPackaging, ToModel converts it back, and DeepClone gives new nested objects through
 * their own DeepClone.
 */
using CyroRex.Data;
using System;

namespace CyroRex.Portos.Core.DTOs
{
    public class PluPackagingDto : IDeepCloneable<PluPackagingDto>
    {
        public MeasureQuantityDto Volume { get; set; }

        public PluIdDto PackagePluId { get; set; }

        public bool UsePackagePluOnSale { get; set; }


        public Models.PluPackaging ToModel()
        {
            // A null Volume or PackagePluId becomes null in the model rather than throwing, so a
            // packaging that sets only the flag converts too.
            return new Models.PluPackaging()
            {
                Volume = Volume?.ToModel(),
                PackagePluId = PackagePluId?.ToModel(),
                UsePackagePluOnSale = UsePackagePluOnSale,
            };
        }

        public static PluPackagingDto Create(Models.PluPackaging model)
        {
            if (model == null) throw new ArgumentNullException(nameof(model));

            var volume = model.Volume != null ? MeasureQuantityDto.Create(model.Volume) : null;
            // PackagePluId is a nullable value on the model, so an absent id becomes a null DTO
            // reference here and turns back into a null PluId in ToModel.
            var packagePluId = model.PackagePluId.HasValue ? PluIdDto.Create(model.PackagePluId.Value) : null;


            return new PluPackagingDto()
            {
                Volume = volume,
                PackagePluId = packagePluId,
                UsePackagePluOnSale = model.UsePackagePluOnSale,
            };
        }

        public PluPackagingDto DeepClone()
        {
            return new PluPackagingDto()
            {
                Volume = Volume?.DeepClone(),
                PackagePluId = PackagePluId?.DeepClone(),
                UsePackagePluOnSale = UsePackagePluOnSale,
            };
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
