/*
 * Carries the PLU reference of an order line (name, code, stock name and optional course number),
 * handed to the OrderItemPlu constructor in ToModel and read back member by member in Create.
 */
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
    public class OrderItemPluDto
    {
        public string Name { get; set; }

        public int Code { get; set; }

        public string StockName { get; set; }

        public int? CourseNumber { get; set; }

        public OrderItemPlu ToModel()
        {
            return new OrderItemPlu(Name, Code, StockName, CourseNumber);
        }

        /// <summary>
        /// No null check here; OrderItemDto.Create reaches this only through IfNotNull.
        /// </summary>
        public static OrderItemPluDto Create(OrderItemPlu plu)
        {
            return new OrderItemPluDto
            {
                Name = plu.Name,
                Code = plu.Code,
                StockName = plu.StockName,
                CourseNumber = plu.CourseNumber
            };
        }
    }
}
