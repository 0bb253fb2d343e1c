/*
 * Builds one order slip from an EndpointOrderContext by writing into an IDocumentBuilder. Create
 * writes a header first: the order number, ticket, user, an optional table and the device time.
 * Then it writes the non-negative items grouped by course, a separate section for negative
 * quantities, and an optional customer block built by GetDeliveryInfo. Layout switches come from
 * the builder's Options, and each Create call writes into the one builder held by the instance.
 */
using System;
using System.Linq;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.OrderManagement.Endpoints.Generic.DocumentBuilders;
using CyroRex.mPOS.OrderManagement.Endpoints.Generic.Extensions;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic.DocumentFactories
{
    using TextAlignment = Models.TextAlignment;
    using TextFormat = Models.TextFormat;

    internal sealed class OrderDocumentFactory : IDocumentFactory
    {
        private readonly string documentName;
        
        public OrderDocumentFactory(IDocumentBuilder builder, EndpointOrderContext context)
        {
            Builder = builder ?? throw new ArgumentNullException(nameof(builder));
            Context = context ?? throw new ArgumentNullException(nameof(context));
            // The document name is fixed here from the order number and handed to Build; for
            // example, 42 gives "Order #42".
            documentName = $"Order #{Context.Number}";
        }

        private IDocumentBuilder Builder { get; }
        private EndpointOrderContext Context { get;  }

        public IDocument Create()
        {
            var builder = Builder;
            var options = builder.Options;
            var charactersPerLine = (int)options.CharactersPerLine;
            var context = Context;

            // Every addition below sits between BeginDocument and EndDocument, and Build comes
            // after both.
            builder.BeginDocument();

            // The order number is always double width and height; the highlight option adds bold
            // and inverted on top of that.
            var numberFormat = TextFormat.DoubleWidth | TextFormat.DoubleHeight;
            if (options.HighlightOrderNumber)
            {
                numberFormat |= TextFormat.Bold | TextFormat.Inverted;
            }

            // {0,3} right-aligns the number in three characters, so 7 prints as " #  7 " and 1234
            // prints unpadded.
            builder.AddTextFormat(numberFormat, TextAlignment.Center, " #{0,3} ", context.Number);
            builder.AddLine();

            builder.AddTextFormat("Účet: {0}, {1}", context.TicketInfo.Name.ToUpper(), context.UserInfo.Name);

            // The type pattern also rejects a null location, so the table line appears only when a
            // location is set.
            if (context.TicketInfo.Location is TicketLocation location)
            {
                builder.AddTextFormat("Stôl: {0}/{1}", location.ZoneName.ToUpper(), location.TableName.ToUpper());
            }

            // Uses the local time of the machine building the slip, for example "05.03. 14:07".
            builder.AddTextFormat("Pokladňa: {0}, {1}", context.DeviceName, DateTime.Now.ToString("dd.MM. HH:mm"));

            // When this option is set, both item sections are skipped, while the header and the
            // customer block still print.
            if (!options.SkipItemsPrinting)
            {
                builder.AddSeparator();

                // Items are materialized once, grouped by course number and sorted by it. Items
                // without a course form a null group, which sorts first and gets no course header.
                foreach (var courseItems in context.GetPositiveOrZeroQuantityItems().ToArray().GroupBy(i => i.Plu.CourseNumber).OrderBy(i => i.Key))
                {
                    var course = courseItems.Key;
                    if (course.HasValue)
                    {
                        // Pads the header to the line width with dashes. For example, course 2 at
                        // 32 characters gives "---- 2. chod " plus 19 dashes, and text that is
                        // already longer stays as is.
                        string value = string.Format(builder.FormatProvider, "---- {0}. chod ", course.Value).PadRight(charactersPerLine, '-');

                        builder.AddLine();
                        builder.AddText(value);
                    }

                    foreach (var item in courseItems)
                    {
                        if (!item.HasZeroQuantity())
                        {
                            // G29 drops trailing decimal zeros, so 2.500 prints as 2.5 and 1.0
                            // prints as 1.
                            builder.AddTextFormat("{0:G29}x {1}", item.Quantity.Amount, item.Plu.Name);
                        }
                        else
                        {
                            // Zero-quantity items pass the non-negative filter, so they get a
                            // warning line instead of a quantity.
                            builder.AddTextFormat("Pozor, nulové množstvo: {0}", item.Plu.Name);
                        }
                        // poznamka k polozke
                        if (!string.IsNullOrEmpty(item.Comment))
                        {
                            builder.AddText("Pozn.:" + item.Comment);
                        }
                    }
                }

                // Negative quantities are listed after all courses in one section and keep their
                // sign, for example -1x.
                var negativeQuantityItems = context.GetNegativeQuantityItems().ToArray();
                if (negativeQuantityItems.Length != 0)
                {
                    builder.AddLine();
                    builder.AddText("-- STORNO ".PadRight(charactersPerLine, '-'));
                    foreach (var item in negativeQuantityItems)
                    {
                        builder.AddTextFormat("{0:G29}x {1}", item.Quantity.Amount, item.Plu.Name);
                        // poznamka k polozke
                        if (!string.IsNullOrEmpty(item.Comment))
                        {
                            builder.AddText("Pozn.:" + item.Comment);
                        }
                    }
                }
            }

            var purchaseType = context.TicketInfo.PurchaseType;
            // The customer block needs the option, a delivery or take-away purchase and a
            // customer; with any other purchase type nothing prints here.
            if(options.IsDeliveryInfoEnabled &&
                (purchaseType == PurchaseType.Delivery || purchaseType == PurchaseType.TakeAway) &&
                context.TicketInfo.Customer != null)
            {
                builder.AddLine();
                builder.AddText("-- ZÁKAZNÍK ".PadRight(charactersPerLine, '-'));
                builder.AddLine();

                var deliveryInfo = GetDeliveryInfo(context.TicketInfo.Customer, context.TicketInfo.PurchaseType);
                builder.AddText(deliveryInfo);
            }

            builder.EndDocument();
            return builder.Build(documentName);
        }

        private string GetDeliveryInfo(CustomerInfo customer, PurchaseType purchaseType)
        {
            if(customer is null)
            {
                throw new ArgumentNullException(nameof(customer));
            }

            string result = " - Meno: " + customer.Name;

            var contact = customer.Contact;
            if (contact != null)
            {
                result += System.Environment.NewLine + " - Kontakt: ";

                // Mobile takes precedence over Phone; if both are blank, the contact label is
                // printed with no number.
                if (!string.IsNullOrWhiteSpace(contact.Mobile))
                {
                    result = result + contact.Mobile.Trim();
                }
                else if (!string.IsNullOrWhiteSpace(contact.Phone))
                {
                    result = result + contact.Phone.Trim();
                }
            }

            // Take-away adds a pickup line and never the address, while delivery adds the address
            // when one is set.
            if(purchaseType == PurchaseType.TakeAway)
            {
                result += System.Environment.NewLine + " - Osobný odber";
            }
            else if(purchaseType == PurchaseType.Delivery)
            {
                var address = customer.Address;
                if(address != null)
                {
                    result += System.Environment.NewLine + " - Adresa: ";

                    // Address parts are appended as street, ", city", " zip", each only when
                    // non-empty, for example "Main 1, Town 12345".
                    if(!string.IsNullOrEmpty(address.Street))
                    {
                        result += address.Street;
                    }

                    if(!string.IsNullOrEmpty(address.City))
                    {
                        result = result + ", " + address.City;
                    }

                    if(!string.IsNullOrEmpty(address.ZipCode))
                    {
                        result = result + " " + address.ZipCode;
                    }
                }
            }
            return result;
        }
    }
}
