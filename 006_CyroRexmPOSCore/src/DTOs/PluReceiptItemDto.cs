using System;
using CyroRex.Common.Extensions;
using CyroRex.Data;
using CyroRex.Math;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs{public sealed class PluReceiptItemDto:IDeepCloneable<PluReceiptItemDto>{internal PluIdDto pluId;public PluIdDto PluId{get=>pluId;set=>pluId=value;}internal PluDto plu;public PluDto Plu{get=>plu;set=>plu=value;}internal QuantityDto quantity;public QuantityDto Quantity{get=>quantity;set=>quantity=value;}public PluReceiptItemDto DeepClone(){return new PluReceiptItemDto{pluId=pluId?.DeepClone(),plu=plu?.DeepClone(),quantity=quantity?.DeepClone(),};}public PluReceiptItem ToModel(){var p=Plu?.ToModel();var pluId=PluId?.ToModel()??default(PluId);var quantity=Quantity?.ToQuantity()??default(Quantity);return new PluReceiptItem(pluId,p,quantity);}public static PluReceiptItemDto Create(PluReceiptItem item){if(item==null){throw new ArgumentNullException(nameof(item));}var plu=item.Plu.IfNotNull(PluDto.Create);var pluId=PluIdDto.Create(item.PluId);var quantity=QuantityDto.Create(item.Quantity);return new PluReceiptItemDto{plu=plu,pluId=pluId,quantity=quantity,};}object IDeepCloneable.DeepClone()=>DeepClone();}}
