using CyroRex.Data;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs;

public class PluOrderingItemDto : IDeepCloneable<PluOrderingItemDto>, IDeepCloneable
{
    #region Properties

    /// <summary>
    /// Current order origin on this PLU.
    /// </summary>
    public OrderOrigin OrderOrigin { get; set; }

    /// <summary>
    /// Indicates whether this PLU is paused.
    /// </summary>
    public bool Paused { get; set; }

    /// <summary>
    /// Indicates whether this PLU is enabled or not.
    /// </summary>
    public bool Enabled { get; set; } = true;

    #endregion

    #region Methods

    /// <summary>
    /// Enabled is passed through, so a DTO never given a value yields an enabled model.
    /// </summary>
    public PluOrderingItem ToModel()
    {
        return new PluOrderingItem
        {
            OrderOrigin = OrderOrigin,
            Paused = Paused,
            Enabled = Enabled
        };
    }

    /// <summary>
    /// A null model throws NullReferenceException, since its properties are read without a check.
    /// </summary>
    public static PluOrderingItemDto Create(PluOrderingItem model)
    {
        return new PluOrderingItemDto
        {
            OrderOrigin = model.OrderOrigin,
            Paused = model.Paused,
            Enabled = model.Enabled
        };
    }

    #endregion

    #region IDeepCloneable<PluOrderingItemDto> Members

    /// <summary>
    /// Any property added to this class must also be copied here, in ToModel and in Create, or
    /// clones and conversions will silently drop it.
    /// </summary>
    public PluOrderingItemDto DeepClone()
    {
        return new PluOrderingItemDto
        {
            OrderOrigin = OrderOrigin,
            Paused = Paused,
            Enabled = Enabled
        };
    }

    #endregion

    /// <inheritdoc cref="IDeepCloneable{T}.DeepClone"/>
    object IDeepCloneable.DeepClone() => DeepClone();
}
