using CyroRex.Data;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs{public class PluPurchaseTypeDto:IDeepCloneable<PluPurchaseTypeDto>{public PurchaseType PurchaseType{get;set;}public bool Enabled{get;set;}public int? VatCategory{get;set;}public PluPurchaseType ToModel(){return new PluPurchaseType{PurchaseType=PurchaseType,Enabled=Enabled,VatCategory=VatCategory,};}public static PluPurchaseTypeDto Create(PluPurchaseType model){return new PluPurchaseTypeDto{Enabled=model.Enabled,PurchaseType=model.PurchaseType,VatCategory=model.VatCategory,};}public PluPurchaseTypeDto DeepClone(){return new PluPurchaseTypeDto{PurchaseType=PurchaseType,Enabled=Enabled,VatCategory=VatCategory,};}object IDeepCloneable.DeepClone()=>DeepClone();}}
