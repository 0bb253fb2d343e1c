using System;
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs{public class StockTakingItemDto{public QuantityDto ExpectedQuantity{get;set;}public QuantityDto ActualQuantity{get;set;}public StockTakingItemPluDto Plu{get;set;}public StockTakingItem ToModel(){var expectedQuantity=this.ExpectedQuantity?.ToQuantity()??default;var actualQuantity=this.ActualQuantity?.ToQuantity();var plu=this.Plu?.ToModel();return new StockTakingItem(){ExpectedQuantity=expectedQuantity,ActualQuantity=actualQuantity,Plu=plu,};}public static StockTakingItemDto Create(StockTakingItem item){if(item==null){throw new ArgumentNullException(nameof(item));}var expectedQuantity=QuantityDto.Create(item.ExpectedQuantity);var actualQuantity=QuantityDto.Create(item.ActualQuantity);var plu=item.Plu.IfNotNull(StockTakingItemPluDto.Create);return new StockTakingItemDto{ExpectedQuantity=expectedQuantity,ActualQuantity=actualQuantity,Plu=plu,};}}}
