/*
 * Holds an order item's product entry by name, numeric code and stock name, copied one to one
 * between the model and this DTO.
 */
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class OrderItemPluDto
    {
        public string Name { get; set; }

        public int Code { get; set; }

        public string StockName { get; set; }

        #region To model methods
        public OrderItemPlu ToModel()
        {
            // Arguments go in the constructor order Name, Code, StockName.
            return new OrderItemPlu(Name, Code, StockName);
        }

        #endregion

        #region Create methods
        public static OrderItemPluDto Create(OrderItemPlu plu)
        {
            return new OrderItemPluDto
            {
                Name = plu.Name,
                Code = plu.Code,
                StockName = plu.StockName,
            };
        }
        #endregion
    }
}
