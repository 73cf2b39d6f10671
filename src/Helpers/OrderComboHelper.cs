/*
 * Turns each combo in a front-end order into an Item whose child Items are the order's product
 * lines that belong to that combo. GetComboOrders maps the order's combos to ComboOrder records
 * and pairs each one with its product lines. AddCombo builds the combo Item through
 * OrderItemsHelper.CreateItem and fills its children through GetComboItems, which converts each
 * line with OrderItemsHelper.GetOrderItem. The result is logged as indented JSON before it is
 * returned.
 */
using Resto.Front.Api.MelviTia.Models;
using Resto.Front.Api.MelviTia.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Resto.Front.Api.MelviTia.Helpers
{
    internal sealed class OrderComboHelper
    {
        internal static IEnumerable<Item> AddCombo(Data.Orders.IOrder order)
        {
            PluginContext.Log.Info($"AddCombo start for order.Id {order.Id}");

            var combos = GetComboOrders(order);
            // Starts empty, so an order with no combos, or one whose combos could not be read,
            // yields an empty sequence rather than null.
            var response = Enumerable.Empty<Models.Item>();
            foreach (var comboItem in combos)
            {
                var tranComboItem = OrderItemsHelper.CreateItem(
                                                        comboItem.Id,
                                                        comboItem.Code,
                                                        comboItem.Name,
                                                        string.Empty,
                                                        comboItem.Price,
                                                        comboItem.Cost,
                                                        comboItem.Category,
                                                        null,
                                                        comboItem.Amount
                                                        );
                // The children are copied into a list, so the item holds a fixed set rather than a
                // query over the order.
                tranComboItem.Items = GetComboItems(comboItem)?.ToList();

                response = response.Concat(new[] { tranComboItem });
            }
            PluginContext.Log.Info(Newtonsoft.Json.JsonConvert.SerializeObject(response, Newtonsoft.Json.Formatting.Indented));
            PluginContext.Log.Info($"AddCombo end for order.Id {order.Id}");
            return response;
        }

        /// <summary>
        /// Получает позиции заказа, входящие в комбо.
        /// </summary>
        /// <param name="combo">Комбо.</param>
        /// <returns>Список позиций комбо.</returns>
        private static IEnumerable<Item> GetComboItems(ComboOrder combo)
        {
            var items = new List<Item>();
            foreach (var orderItem in combo.OrderItems)
            {
                items.Add(OrderItemsHelper.GetOrderItem(orderItem));
            }
            return items;
        }

        /// <summary>
        /// Получает спиок всех комбо в заказе сающихся блюда.
        /// </summary>
        /// <param name="order">Транзакция.</param>
        /// <returns>Список комбо в заказе.</returns>
        private static IEnumerable<ComboOrder> GetComboOrders(Data.Orders.IOrder order)
        {
            try
            {
                // Combos is materialized with ToList, but the Select over it is lazy, so the
                // ComboOrder records are built only as AddCombo enumerates them. A product line
                // belongs to a combo when its Id equals one of the values in the combo's
                // OrderRootItemsByGroups. Compound and service lines are never included.
                return order.Combos.ToList().Select(combo => new ComboOrder
                {
                    Id = combo.Id,
                    Amount = combo.Amount,
                    Name = combo.Name,
                    Price = combo.Price,
                    Cost = combo.Price,
                    OrderItems = order.Items.Where(x => x is Data.Orders.IOrderProductItem).Cast<Data.Orders.IOrderProductItem>().Where(orderItem => combo.OrderRootItemsByGroups.Any(guid => guid.Value == orderItem.Id))
                });
            }
            catch (Exception e)
            {
                PluginContext.Log.Error($"Function GetComboOrders :: message error " + e.Message);
                // An exception raised here is logged, and the method then gives an empty set of
                // combos.
                return Array.Empty<ComboOrder>();
            }
        }

    }
}
