using System;
using CyroRex.Data;
using CyroRex.Math;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs{public sealed class PluPriceHistoryItemDto:IDeepCloneable<PluPriceHistoryItemDto>{internal DateTime date;public DateTime Date{get=>date;set=>date=value;}internal MoneyDto retailPrice;public MoneyDto RetailPrice{get=>retailPrice;set=>retailPrice=value;}public PluPriceHistoryItemDto DeepClone(){return new PluPriceHistoryItemDto{date=date,retailPrice=retailPrice};}public PluPriceHistoryItem ToModel(){var money=RetailPrice?.ToMoney()??default(Money);return new PluPriceHistoryItem(money,Date);}public static PluPriceHistoryItemDto Create(PluPriceHistoryItem item){var money=MoneyDto.Create(item.RetailPrice);return new PluPriceHistoryItemDto{date=item.Date,retailPrice=money,};}object IDeepCloneable.DeepClone()=>DeepClone();}}
