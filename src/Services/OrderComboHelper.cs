/*
 * Builds one item per combo on an order, with the combo's member product items as its children.
 * GetComboOrders pairs each combo with the product items whose ids appear among its root item
 * group values. AddCombo then converts those products through OrderItemsHelper. If reading the
 * combos throws, the error is logged and the order gets no combo items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Resto.Front.Api.MelviTia.Models;
using Resto.Front.Api.Data.Orders;

namespace Resto.Front.Api.MelviTia.Services
{
    internal static class OrderComboHelper
    {
        internal static IEnumerable<Item> AddCombo(IOrder order)
        {
            PluginContext.Log.Info($"AddCombo start for order.Id {order.Id}");
            var combos = GetComboOrders(order);

            var items = Enumerable.Empty<Item>();

            foreach (var combo in combos)
            {
                var item = OrderItemsHelper.CreateItem(combo.Id, combo.Code, combo.Name, string.Empty, combo.Price, combo.Cost, combo.Category, null, combo.Amount);


                // GetComboItems enumerates the deferred OrderItems filter here, and ToList fixes
                // the children for this item.
                item.Items = GetComboItems(combo)?.ToList();

                // Concat stays lazy; the log call below is the first full enumeration of the
                // chained sequence.
                items = items.Concat(new[] { item });
            }
            PluginContext.Log.Info(JsonConvert.SerializeObject(items, Formatting.Indented));
            PluginContext.Log.Info($"AddCombo end for order.Id {order.Id}");
            return items;
        }
        private static IEnumerable<Item> GetComboItems(ComboOrder combo)
        {
            var items = new List<Item>();
            foreach (var orderItem in combo.OrderItems)
            {
                items.Add(OrderItemsHelper.GetOrderItem(orderItem));
            }
            return items;
        }
        private static IEnumerable<ComboOrder> GetComboOrders(IOrder order)
        {
            try
            {
                // ToList copies the combos at this point, while the Select projection runs only
                // when the caller enumerates the result.
                return order.Combos.ToList().Select(combo =>
                    new ComboOrder
                    {
                        Id = combo.Id,
                        Amount = combo.Amount,
                        Name = combo.Name,
                        Price = combo.Price,
                        Cost = combo.Price,
                        OrderItems = order.Items.Where(x => x is IOrderProductItem).Cast<IOrderProductItem>()
                        .Where(orderItem => combo.OrderRootItemsByGroups.Any(guid => guid.Value == orderItem.Id)),
                    }
                );
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error($"Function GetComboOrders :: message error {ex.Message}");
                return Array.Empty<ComboOrder>();
            }
        }
    }
}
