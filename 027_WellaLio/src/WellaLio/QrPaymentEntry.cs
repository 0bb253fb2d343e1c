/*
 * One received payment: its amount and when it arrived.
 */
using System;


namespace WellaLio
{
	public readonly record struct QrPaymentEntry(Amount Amount, DateTimeOffset ReceivedAt);
}
