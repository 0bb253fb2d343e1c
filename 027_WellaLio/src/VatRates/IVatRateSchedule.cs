/*
 * Declares VAT rate lookups that check validity, return rate info or give an integer percentage.
 * Validity and info can be asked for at one timestamp or across an activity period, while the
 * percentage has only a timestamp overload.
 */
#nullable enable
using System;
using WellaLio;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;

namespace VatRates
{
	internal interface IVatRateSchedule
	{
		bool IsRateValid(VatRate vatRate, DateTimeOffset timestamp);
		bool IsRateValid(VatRate vatRate, DateTimeOffsetRange activityPeriod);
		VatRateInfo GetRate(VatRate vatRate, DateTimeOffset timestamp);
		VatRateInfo GetRate(VatRate vatRate, DateTimeOffsetRange activityPeriod);
		int GetRatePercent(VatRate vatRate, DateTimeOffset timestamp);
	}
}
