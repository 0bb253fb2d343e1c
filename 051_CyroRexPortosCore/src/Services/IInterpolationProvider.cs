/*
 * CanInterpolate tells whether a token is handled; Interpolate returns that token's text from a
 * stock transfer number context.
 */
using CyroRex.Portos.Core.Models;
using System;

namespace CyroRex.Portos.Core.Services
{
    public interface IInterpolationProvider
    {
        Boolean CanInterpolate(String token, StockTransferFormattedNumberProviderContext context);

        String Interpolate(String token, StockTransferFormattedNumberProviderContext context);
    }
}
