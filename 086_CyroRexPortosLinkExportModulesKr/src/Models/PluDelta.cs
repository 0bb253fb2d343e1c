/*
 * Works out what one point-of-sale PLU needs in order to match a stock item read from Kros Omega,
 * and then applies that through the Portos API. The constructor pairs a remote StockItem with a
 * local Plu and fixes State once. A missing remote item means Deletion, and a missing local one
 * means Creation with a Plu built by CreatePlu. When both exist, GetUpdateRequirement compares
 * them field by field and edits the local Plu in place. Synchronize later turns LocalPlu into a
 * DTO and makes the single create, delete or update call that State selects, or no call for None.
 */
using CyroRex.KrosOmegaClient.Models;
using CyroRex.mPOS.ApiClient;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.ExportModules.KrosOmega.Converters;
using CyroRex.Common.Extensions;
using CyroRex.Math;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Link.ExportModules.KrosOmega.Extensions;

namespace CyroRex.Portos.Link.ExportModules.KrosOmega.Models
{
    public class PluDelta
    {
        private readonly VATCategoryConverter vatCategoryConverter;
        /// <summary>
        /// Fallbacks for a null FreeItem or MeasurementUnit, shared by creation and update so both
        /// produce the same label and unit.
        /// </summary>
        private const string DefaultArticleCategoryLabel = "XXX";
        private const string DefaultUnit = "ks";

        public PluDelta(StockItem remotePlu, Plu localPlu, string currencyLabel, string localStockName, VATCategoryConverter vatCategoryConverter)
        {
            // With two nulls there is nothing to compare or sync, so the pair is rejected before
            // any state is set.
            if (remotePlu is null && localPlu is null)
            {
                throw new ArgumentException("At least one PLU (local or remote) must be provided to compose plu delta.", nameof(remotePlu));
            }

            this.RemotePlu = remotePlu;
            this.LocalPlu = localPlu;
            this.vatCategoryConverter = vatCategoryConverter ?? throw new ArgumentNullException(nameof(vatCategoryConverter));

            if (remotePlu is null)
            {
                // The existing local Plu stays as LocalPlu so that Synchronize can delete it by
                // its Id.
                this.State = PluDeltaState.Deletion;
            }
            else if (localPlu is null)
            {
                // Cancellation passes through unchanged; any other failure, for example from a
                // converter, is rewrapped with the stock item's Id, name and code so the failing
                // record can be found.
                try
                {
                    this.LocalPlu = CreatePlu(remotePlu, currencyLabel, localStockName);
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException($"Cannot create new PLU from Kros Omega Stock Item, with ID '{remotePlu.Id}', name: '{remotePlu.Name}' and code '{remotePlu.Code}'.", ex);
                }

                this.State = PluDeltaState.Creation;
            }
            else
            {
                bool updateRequired;
                try
                {
                    // GetUpdateRequirement changes the passed Plu object itself, so the caller's
                    // instance holds the merged values and Synchronize later sends them.
                    updateRequired = GetUpdateRequirement(remotePlu, this.LocalPlu);
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException($"Cannot determine update requirement for Kros Omega Stock Item, with ID '{remotePlu.Id}', name: '{remotePlu.Name}' and code '{remotePlu.Code}'.", ex);
                }
                // False means every compared field already matched, so this delta needs no API
                // call.
                this.State = updateRequired ? PluDeltaState.Update : PluDeltaState.None;
            }
        }

        public PluDeltaState State { get; }
        public Plu LocalPlu { get; }
        public StockItem RemotePlu { get; }
        /// <summary>
        /// True for Creation, Deletion and Update, the three states for which Synchronize calls the
        /// API.
        /// </summary>
        public bool IsSynchronizationPending => this.State != PluDeltaState.None;

        public async Task Synchronize(PluApiClient pluApi, CancellationToken cancellationToken)
        {
            if (pluApi == null)
            {
                throw new ArgumentNullException(nameof(pluApi));
            }

            // Checked before the DTO is built so that a cancelled run makes no request.
            cancellationToken.ThrowIfCancellationRequested();

            // Built for every state, even None; Deletion uses only its Id, while Update sends the
            // whole DTO under that Id.
            var dto = PluDto.Create(this.LocalPlu);

            switch (this.State)
            {
                case PluDeltaState.Creation:
                    await pluApi.Create(dto, cancellationToken);
                    break;
                case PluDeltaState.Deletion:
                    await pluApi.Delete(dto.Id, cancellationToken);
                    break;
                case PluDeltaState.Update:
                    await pluApi.Update(dto.Id, dto, cancellationToken);
                    break;
                case PluDeltaState.None:
                    break;
            }
        }

        #region Creation

        /// <summary>
        /// None means local and remote already agree; each of the other three names the API call
        /// that Synchronize makes.
        /// </summary>
        public enum PluDeltaState
        {
            None,
            Creation,
            Deletion,
            Update
        }

        /// <summary>
        /// Maps a Kros stock item to a new Plu. The stock item's Id becomes the Plu Code and its
        /// Code becomes the only entry in Codes. The price is the first retail price with VAT, or
        /// 0, and IsActive holds when Inactive equals 0. Fields with no Kros counterpart get fixed
        /// values, such as discount allowed and price not fixed.
        /// </summary>
        private Plu CreatePlu(StockItem rawPlu, string currencyLabel, string localStockName)
        {
            var artCatLabel = rawPlu.FreeItem?.Trim().Crop(3).AsNullIfEmpty() ?? DefaultArticleCategoryLabel;
            var pluType = PluTypeConverter.Convert(rawPlu.Type.Value);
            var unit = rawPlu.MeasurementUnit?.Trim().Crop(3).AsNullIfEmpty() ?? DefaultUnit;
            // Type.Value and VATRate.Value are read without a check; any exception from them
            // reaches the constructor, which rewraps it.
            var vatCategory = this.vatCategoryConverter.Convert(rawPlu.VATRate.Value);
            var stockValue = rawPlu.StockQuantity ?? 0.0m;
            // Only the StockItem type carries a quantity, in the resolved unit, and a null remote
            // quantity counts as 0. Remote 12 with unit ks gives 12 ks, while any other type gets
            // null.
            var stockQuantity = pluType == PluType.StockItem ? new Quantity(stockValue, unit) : default(Quantity?);

            var retailPrice = rawPlu.GetFirstRetailPriceWithVATOrDefault() ?? 0m;
            var retailPriceMoney = new Money(retailPrice, currencyLabel);

            return new Plu
            {
                ArticleCategoryLabel = artCatLabel,
                Code = rawPlu.Id,
                Codes = new PluCodes(new List<string>() { rawPlu.Code }),
                Color = null,
                CourseNumber = null,
                Description = null,
                IsActive = rawPlu.Inactive == 0,
                IsDiscountAllowed = true,
                IsPriceFixed = false,
                IsSplittable = true,
                Name = rawPlu.Name,
                OrderEndpointNames = new OrderEndpointNames(),
                Type = pluType,
                PriceHistory = new PluPriceHistory(),
                RetailPrice = retailPriceMoney,
                Receipt = null,
                StockName = localStockName,
                StockValue = new Money(currencyLabel),
                StockQuantity = stockQuantity,
                MinStockQuantity = default,
                Unit = unit,
                VatCategory = vatCategory,
            };
        }

        /// <summary>
        /// Copies each differing remote value onto plu and returns true if at least one changed, so
        /// the result is both a flag and an edited Plu. Every field is checked even after a first
        /// difference, so all changes go out in the same update.
        /// </summary>
        private bool GetUpdateRequirement(StockItem rawPlu, Plu plu)
        {
            if (rawPlu is null)
            {
                throw new ArgumentNullException(nameof(rawPlu));
            }
            if (plu is null)
            {
                throw new ArgumentNullException(nameof(plu));
            }

            bool isUpdateNeeded = false;

            //PLU: ArticleCategoryLabel
            if (!string.IsNullOrEmpty(rawPlu.FreeItem))
            {
                // Runs only when FreeItem has text; a null or empty FreeItem leaves the existing
                // label as it is rather than resetting it to the default.
                string artCatLabel = rawPlu.FreeItem?.Trim().Crop(3).AsNullIfEmpty() ?? DefaultArticleCategoryLabel;
                if (plu.ArticleCategoryLabel != artCatLabel)
                {
                    plu.ArticleCategoryLabel = artCatLabel;
                    isUpdateNeeded = true;
                }
            }

            //PLU: Name
            if (plu.Name != rawPlu.Name)
            {
                plu.Name = rawPlu.Name;
                isUpdateNeeded = true;
            }

            //PLU: RetailPrice
            decimal retailPrice = rawPlu.GetFirstRetailPriceWithVATOrDefault() ?? 0m;
            if (plu.RetailPrice.Amount != retailPrice)
            {
                // The new price keeps the local currency label; only the amount comes from Kros.
                plu.RetailPrice = new Money(retailPrice, plu.RetailPrice.CurrencyLabel);
                isUpdateNeeded = true;
            }

            //PLU: Unit
            var unit = rawPlu.MeasurementUnit?.Trim().Crop(3).AsNullIfEmpty() ?? DefaultUnit;
            if (plu.Unit != unit)
            {
                plu.Unit = unit;
                if (plu.StockQuantity.HasValue)
                {
                    // The stored quantity is relabelled with the new unit and its amount is kept,
                    // so 4 ks becomes 4 of the new unit.
                    plu.StockQuantity = new Quantity(plu.StockQuantity.Value.Amount, unit);
                }

                isUpdateNeeded = true;
            }

            //PLU: VatCategory
            var vatCategory = this.vatCategoryConverter.Convert(rawPlu.VATRate.Value);
            if (plu.VatCategory != vatCategory)
            {
                plu.VatCategory = vatCategory;
                isUpdateNeeded = true;
            }

            //PLU: IsActive
            bool active = (rawPlu.Inactive == 0);
            if (plu.IsActive != active)
            {
                plu.IsActive = active;
                isUpdateNeeded = true;
            }

            //PLU: Type
            var pluType = PluTypeConverter.Convert(rawPlu.Type.Value);
            if (plu.Type != pluType)
            {
                plu.Type = pluType;
                isUpdateNeeded = true;
            }

            //PLU: Code
            if (plu.Code != rawPlu.Id)
            {
                plu.Code = rawPlu.Id;
                isUpdateNeeded = true;
            }

            //PLU: Codes
            if (plu.Codes?.Contains(rawPlu.Code) != true)
            {
                // When the remote code is absent, Codes is replaced by a collection holding only
                // that code, which drops any other local codes; a null Codes counts as absent.
                plu.Codes = new PluCodes();
                plu.Codes.Add(rawPlu.Code);
                isUpdateNeeded = true;
            }

            // Quantity is synced only for a Plu that already has one, so a Plu without a quantity
            // still has none even if Type just changed. This step runs after the unit step, so a
            // new quantity uses the updated plu.Unit. A null remote quantity becomes 0, so a local
            // 5 ks turns into 0 ks and marks an update.
            if (plu.StockQuantity.HasValue)
            {
                var stockQty = rawPlu.StockQuantity ?? 0;
                if (!plu.StockQuantity.HasValue || plu.StockQuantity.Value.Amount != stockQty)
                {
                    plu.StockQuantity = new Quantity(stockQty, plu.Unit);
                    isUpdateNeeded = true;
                }
            }

            return isUpdateNeeded;
        }

        #endregion

        #region Info

        public override string ToString()
        {
            // The null-conditional access lets a Deletion delta, which has no remote item, still
            // print.
            return $"[{State}] Remote ID: '{RemotePlu?.Id}', local ID: '{LocalPlu?.Id}'";
        }

        #endregion
    }
}
