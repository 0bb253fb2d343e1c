using System.ComponentModel.DataAnnotations;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs{public class StockDto:VersionableObjectDto{[Key]public string Name{get;set;}public string Description{get;set;}public Stock ToModel(){var stock=new Stock();stock.BeginInit();stock.Name=Name;stock.Description=Description;stock.SetVersionFrom(this);stock.EndInit();return stock;}public static StockDto Create(Stock stock){if(stock==null){throw new System.ArgumentNullException(nameof(stock));}var version=stock.GetVersion();var dto=new StockDto{Name=stock.Name,Description=stock.Description,};dto.SetVersion(version);return dto;}}}
