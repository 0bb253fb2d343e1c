/*
 * Holds immutable settings for an NV image: a visibility flag exposed as Enabled, a one-byte image
 * index and an NVImageMode. DeepClone rebuilds an instance from the same three values, and the
 * untyped IDeepCloneable method returns that same result.
 */
using CyroRex.EscPos;
using System;

namespace App.Receipts.Printing
{
  internal class NvImageSettings : IDeepCloneable<NvImageSettings>, IDeepCloneable
  {
    private readonly bool isVisible;
    private readonly byte primaryLogoId;
    private readonly NVImageMode primaryLogoMode;

    public NvImageSettings(bool isVisible, byte primaryLogoId, NVImageMode primaryLogoMode)
    {
      this.isVisible = isVisible;
      this.primaryLogoId = primaryLogoId;
      this.primaryLogoMode = primaryLogoMode;
    }

    public bool Enabled => isVisible;
    public byte Index => primaryLogoId;
    public NVImageMode Mode => primaryLogoMode;

    public NvImageSettings DeepClone()
    {
      return new NvImageSettings(Enabled, Index, Mode);
    }

    object IDeepCloneable.DeepClone()
    {
      return DeepClone();
    }
  }
}
