/*
 * Maps the configured ESC/POS logo mode onto the library's NV image mode. Normal, double width,
 * double height and quadruple map to their same-named values; any other value throws
 * NotImplementedException naming the mode.
 */
using System;
using WellaLio.Infrastructure.Printing.Configuration;
using CyroRex.EscPos;

namespace App.Receipts.Printing
{
	internal static class LogoModeMapper
	{
		public static NVImageMode ToNvImageMode(this EscPosLogoMode mode)
		{
			switch (mode)
			{
        case EscPosLogoMode.Normal:
          return CyroRex.EscPos.NVImageMode.Normal;

        case EscPosLogoMode.DoubleWidth:
          return CyroRex.EscPos.NVImageMode.DoubleWidth;

        case EscPosLogoMode.DoubleHeight:
          return CyroRex.EscPos.NVImageMode.DoubleHeight;

        case EscPosLogoMode.Quadruple:
          return CyroRex.EscPos.NVImageMode.Quadruple;

        default:
          throw new NotImplementedException(string.Format("Logo mode {0} is not implemented.", mode));
			}
		}
	}
}
