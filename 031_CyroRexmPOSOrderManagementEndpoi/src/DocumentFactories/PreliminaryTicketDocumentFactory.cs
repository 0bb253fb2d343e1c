/*
 * Lays out a preliminary bill for a ticket through an IDocumentBuilder: a heading, the ticket,
 * time and employee, one block per merged item, totals, a VAT breakdown and blank lines for tip,
 * total and signature. Create writes into the builder passed to the constructor, from
 * BeginDocument through EndDocument, and returns the result of Build, so calling it twice on one
 * builder appends a second bill to the same content.
 */
using System;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.OrderManagement.Endpoints.Generic.Extensions;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic.DocumentFactories
{
    internal sealed class PreliminaryTicketDocumentFactory : IDocumentFactory
    {
        public PreliminaryTicketDocumentFactory(IDocumentBuilder builder, Ticket ticket, UserInfo employee)
        {
            Builder = builder ?? throw new ArgumentNullException(nameof(builder));
            Ticket = ticket ?? throw new ArgumentNullException(nameof(ticket));
            Employee = employee ?? throw new ArgumentNullException(nameof(employee));
        }

        private IDocumentBuilder Builder { get; }

        private Ticket Ticket { get; }

        private UserInfo Employee { get; }

        public IDocument Create()
        {
            var ticket = Ticket;
            var employee = Employee;

            Builder.BeginDocument();
            Builder.AddText("* * * Predbežný účet * * *", null, Models.TextAlignment.Center);

            Builder.AddLine();

            Builder.AddTextFormat("Účet: {0}", ticket.Name);
            Builder.AddTextFormat("Dátum a čas: {0:dd.MM.yyyy HH:mm}", DateTime.Now);
            Builder.AddTextFormat("Zamestnanec: {0}", employee.Name);

            // This header is 40 characters wide, the same as the item line below
            // (9+1+3+1+8+1+3+1+9+1+3 columns for quantity, unit, unit price, currency, total and
            // currency).
            Builder.AddText("-----množstvo-------j.cena----------suma");

            var items = ticket.GetMergedItems();
            var currencyLabel = ticket.CurrencyLabel;

            foreach (var item in items)
            {
                var itemTotalAmountBrutto = item.TotalPriceBrutto;
                var itemUnitDiscount = item.DiscountAmount;
                var itemUnitPriceNetto = item.UnitPriceNetto;
                // The description is used when it is not empty; otherwise the PLU name is printed.
                var itemDescription = !String.IsNullOrEmpty(item.Plu?.Description) ? item.Plu.Description : item.Plu.Name;

                // The description takes its own line, and the indexes 1, 3, 2, 5, 4, 5 order the
                // columns so that a currency follows each amount.
                Builder.AddTextFormat("{0}" + Environment.NewLine +
									        "{1,9:N3} {3,-3} {2,8:N2} {5,3} {4,9:N2} {5,3}",
                    itemDescription,
                    item.Quantity.Amount,
                    item.UnitPriceBrutto.Amount,
                    item.Quantity.Unit,
                    itemTotalAmountBrutto.Amount,
                    currencyLabel);

                // The discount line appears only for discounted items and shows the discount
                // negated, so 0.50 prints as -0.50.
                if (itemUnitDiscount.Amount != 0)
                {
                    Builder.AddTextFormat("zľava {0,6:N2}% {1,8:N2} {3,3} {2,8:N2} {3,3}",
                        item.DiscountRate,
                        itemUnitPriceNetto.Amount,
                        itemUnitDiscount.Amount * (-1),
                        currencyLabel);
                }
            }

            Builder.AddSeparator();

            var totalAmountNetto = ticket.TotalAmountNetto;
            var totalAmountBrutto = ticket.TotalAmountBrutto;
            var totalDiscountAmount = ticket.DiscountAmount;

            // The subtotal and discount lines appear only when the ticket has an overall discount.
            if (totalDiscountAmount.Amount != 0)
            {
                Builder.AddTextFormat("SPOLU / SUBTOTAL:         {0,10:N2} {1,3}",
                    totalAmountBrutto.Amount,
                    totalAmountBrutto.CurrencyLabel);

                Builder.AddTextFormat("ZĽAVA / DISCOUNT:         {0,10:N2} {1,3}",
                    totalDiscountAmount.Amount * (-1),
                    totalDiscountAmount.CurrencyLabel);
            }

            // The sum is printed double width, so only half the line width fits. With 42 columns
            // that gives 21, and a 13-character amount such as "    12.50 EUR" leaves 21-6-13 = 2
            // spaces; with 32 columns, 16-6-13 is negative and Math.Max keeps the padding at zero.
            var maxColumnWidth = Builder.Options.CharactersPerLine / 2;
            var sumLabel = "SUMA: ";
            var sum = String.Format(Builder.FormatProvider, "{0,9:N2} {1,3}", totalAmountNetto.Amount, totalAmountNetto.CurrencyLabel);
            var sumSpaces = new string(' ', System.Math.Max(0, (int)maxColumnWidth - sumLabel.Length - sum.Length));

            Builder.AddText(sumLabel + sumSpaces + sum, Models.TextFormat.Bold | Models.TextFormat.DoubleWidth | Models.TextFormat.DoubleHeight);

            Builder.AddSeparator();

            var vatSummary = ticket.GetVatSummary();

            foreach (var vatSummaryItem in vatSummary)
            {
                // VAT rates with a zero amount are skipped, while the total row below is always
                // printed.
                if (vatSummaryItem.Amount.Amount != 0)
                {
                    // Each row is 42 characters wide (6+11+1+11+1+12), the default line width.
                    Builder.AddTextFormat("{0,4:N0}% {1,11:N2} {2,11:N2} {3,12:N2}",
                        vatSummaryItem.Rate,
                        vatSummaryItem.VatBase.Amount,
                        vatSummaryItem.VatAmount.Amount,
                        vatSummaryItem.Amount.Amount);
                }
            }

            Builder.AddTextFormat("Spolu {0,11:N2} {1,11:N2} {2,12:N2}",
                vatSummary.TotalVatBase.Amount,
                vatSummary.TotalVatAmount.Amount,
                vatSummary.TotalAmount.Amount);

            Builder.AddSeparator();
            // The blank lines leave room to write the tip, total and signature by hand.
            Builder.AddLine();
            Builder.AddLine();
            Builder.AddLine();
            Builder.AddText("+ TIP:              ................ " + currencyLabel);

            Builder.AddLine();
            Builder.AddLine();
            Builder.AddLine();
            Builder.AddText("= CELKOM / TOTAL:   ................ " + currencyLabel);
            Builder.AddLine();
            Builder.AddLine();
            Builder.AddLine();
            Builder.AddText("        .........................");
            Builder.AddText("          (PODPIS / SIGNATURE)");

            Builder.EndDocument();

            // Build wraps the builder's stream with the copy count from the options.
            return Builder.Build("Predbezny ucet");
        }
    }
}
