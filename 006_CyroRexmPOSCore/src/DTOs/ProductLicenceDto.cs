using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs{public sealed class ProductLicenceDto{public uint CertificateId{get;set;}public List<string>DKPs{get;set;}public List<string>Modules{get;set;}public DateTime ActivationDate{get;set;}public DateTime ExpirationDate{get;set;}public byte MaxDevicesCount{get;set;}public static ProductLicenceDto Create(ProductLicence licence){if(licence==null){throw new ArgumentNullException(nameof(licence));}var dkps=licence.DKPs?.ToList();var modules=licence.Modules?.ToList();return new ProductLicenceDto{CertificateId=licence.CertificateId,DKPs=dkps,Modules=modules,ActivationDate=licence.ActivationDate,ExpirationDate=licence.ExpirationDate,MaxDevicesCount=licence.MaxDevicesCount,};}public ProductLicence ToModel(){var data=new ProductLicenceData{CertificateId=CertificateId,ActivationDate=ActivationDate,ExpirationDate=ExpirationDate,MaxDevicesCount=MaxDevicesCount,};data.DKPs.AddRange(DKPs);data.Modules.AddRange(Modules);return new ProductLicence(data);}}}
