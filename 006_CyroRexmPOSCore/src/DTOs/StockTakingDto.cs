using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.DTOs.Extensions;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs{public class StockTakingDto:VersionableObjectDto{[Key]public string Id{get;set;}public DateTime CreatedAt{get;set;}public DateTime?ClosedAt{get;set;}public UserInfoDto CreatedBy{get;set;}public UserInfoDto ClosedBy{get;set;}public string CurrencyLabel{get;set;}public List<StockTakingItemDto>Items{get;set;}public StockTaking ToModel(){var createdBy=CreatedBy?.ToModel();var closedBy=ClosedBy?.ToModel();var currencyLabel=CurrencyLabel;var items=Items?.ToStockTakingItems();var taking=new StockTaking();taking.BeginInit();taking.Id=Id;taking.CreatedAt=CreatedAt;taking.ClosedAt=ClosedAt;taking.CreatedBy=createdBy;taking.ClosedBy=closedBy;taking.CurrencyLabel=currencyLabel;taking.Items=items;taking.SetVersionFrom(this);taking.EndInit();return taking;}public static StockTakingDto Create(StockTaking taking){if(taking==null){throw new ArgumentNullException(nameof(taking));}var version=taking.GetVersion();var createdBy=taking.CreatedBy.IfNotNull(UserInfoDto.Create);var closedBy=taking.ClosedBy.IfNotNull(UserInfoDto.Create);var items=taking.Items?.Select(StockTakingItemDto.Create).ToList();var dto=new StockTakingDto{Id=taking.Id,CreatedAt=taking.CreatedAt,ClosedAt=taking.ClosedAt,CreatedBy=createdBy,ClosedBy=closedBy,CurrencyLabel=taking.CurrencyLabel,Items=items,};dto.SetVersion(version);return dto;}}}
