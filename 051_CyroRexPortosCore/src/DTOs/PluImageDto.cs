using CyroRex.Data;

namespace CyroRex.Portos.Core.DTOs
{
    /// <summary>
    /// Represents Plu image information.
    /// </summary>
    public class PluImageDto : IDeepCloneable<PluImageDto>
    {
        /// <summary>
        /// Image URL.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Image alt.
        /// </summary>
        public string Alt { get; set; }


        /// <summary>
        /// Convert data into <see cref="Models.PluImage"/> object.
        /// </summary>
        /// <returns>The object.</returns>
        public Models.PluImage ToModel()
        {
            // Copies both strings unchanged; a null Url or Alt is carried over as null.
            return new Models.PluImage()
            {
                Alt = Alt,
                Url = Url,
            };
        }


        /// <summary>
        /// No null check is made, so a null model throws a NullReferenceException instead of an
        /// ArgumentNullException.
        /// </summary>
        public static PluImageDto Create(Models.PluImage model)
        {
            return new PluImageDto()
            {
                Alt = model.Alt,
                Url = model.Url,
            };
        }


        /// <inheritdoc/>
        public PluImageDto DeepClone()
        {
            // Strings are immutable, so copying them is enough for a deep clone.
            return new PluImageDto()
            {
                Url = Url,
                Alt = Alt,
            };
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
