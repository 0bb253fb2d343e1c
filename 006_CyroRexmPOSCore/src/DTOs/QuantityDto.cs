using CyroRex.Data;
using CyroRex.Math;

namespace CyroRex.mPOS.Core.DTOs{public sealed class QuantityDto:IDeepCloneable<QuantityDto>{internal decimal amount;public decimal Amount{get=>amount;set=>amount=value;}internal string unit;public string Unit{get=>unit;set=>unit=value;}public QuantityDto DeepClone(){return new QuantityDto{amount=amount,unit=unit,};}public Quantity ToQuantity(){return new Quantity(amount,unit);}public static QuantityDto Create(Quantity quantity){return new QuantityDto{amount=quantity.Amount,unit=quantity.Unit,};}public static QuantityDto Create(Quantity?quantity){if(quantity==null){return null;}return Create(quantity.Value);}object IDeepCloneable.DeepClone()=>DeepClone();}}
