using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api.MelviTia.Models;
using Resto.Front.Api.MelviTia.Services;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.MelviTia;


namespace Resto.Front.Api.MelviTia.Helpers
{
    internal sealed class OrderHelper
    {
        /// <summary>
        /// The item list for each order, kept across calls and shared by all callers of this
        /// helper. ChangeOrder merges new items into it.
        /// </summary>
        static readonly Dictionary<System.Guid, List<Item>> _itemsByOrder = new Dictionary<System.Guid, List<Item>>();

        internal static bool IsRestaurantSectionsToIncludes(IOrder order)
        {
            PluginContext.Log.Info($"Function IsRestaurantSectionsToIncludes ");
            // Section names are compared without regard to case. The order is included if any of
            // its tables lies in any configured section.
            var response = Settings.Default.IncludeRestaurantSectionsList.Cast<string>().Any(item => order.Tables.Any(x => x.RestaurantSection.Name.ToLower() == item.ToLower()));
            PluginContext.Log.Info($"Is RestaurantSectionsTo Includes {response}");
            return response;
        }

        /// <summary>
        /// Метод, создающий новую транзакцию с открытым счетом или закрытым счетом на печать.
        /// </summary> 
        internal static void CreateOrder(IOrder order, Dictionary<System.Guid, Models.Order> orders)
        {
            PluginContext.Log.Info($"CreateOrder started for order.Id {order.Id}");
            // An order with no items creates no model, so later calls to ChangeOrder for it find
            // nothing in orders.
            if (order.Items == null || order.Items.Count == Utilities.DEFAULT_ZERO)
            {
                PluginContext.Log.Info($"order.Items.Count == DEFAULT_ZERO");
                return;
            }
            var transactingOrderItems = OrderItemsHelper.GetOrderItems(order);
            // Dictionary.Add throws if this order Id is already in orders.
            orders.Add(order.Id, new Models.Order
            {
                Header = OrderHeaderHelper.GetOrderHeader(order),
                Items = transactingOrderItems?.ToList(),
            });
            // The stored item list is replaced if it already exists, so creating the order again
            // resets the merge base.
            if (!_itemsByOrder.TryGetValue(order.Id, out _))
            {
                _itemsByOrder.Add(order.Id, transactingOrderItems.ToList());
            }
            else
            {
                _itemsByOrder[order.Id] = transactingOrderItems.ToList();
            }
            PluginContext.Log.Info(Newtonsoft.Json.JsonConvert.SerializeObject(orders, Newtonsoft.Json.Formatting.Indented));
            PluginContext.Log.Info($"CreateOrder End for order.Id {order.Id}");
        }


        /// <summary>
        /// Метод смены статуса транзакции.
        /// </summary> 
        internal static void ChangeOrder(IOrder order, Dictionary<System.Guid, Models.Order> orders, bool isPaymentScreen = false)
        {
            PluginContext.Log.Info($"ChangeOrder Start for order.Id {order.Id}");
            // Orders missing from the dictionary are left unchanged.
            if (orders.TryGetValue(order.Id, out Models.Order model))
            {
                model.Header = OrderHeaderHelper.GetOrderHeader(order, isPaymentScreen);

                var transactingOrderItems = OrderItemsHelper.GetOrderItems(order);
                if (_itemsByOrder.TryGetValue(order.Id, out List<Item> items))
                {
                    UpdateItems(transactingOrderItems, items);
                }
                // The model shares the same list instance as _itemsByOrder, so later merges show up
                // in the model without reassigning it.
                model.Items = items;

            }
            PluginContext.Log.Info($"ChangeOrder End for order.Id {order.Id}");
        }
        /// <summary>
        /// Existing items are updated before new ones are added, so the items just added are not
        /// processed a second time as existing ones.
        /// </summary>
        static void UpdateItems(IEnumerable<Item> newItems, List<Item> oldListItem)
        {
            OrderItemsHelper.UpdateExistingItems(oldListItem, newItems);
            OrderItemsHelper.AddNewItems(oldListItem, newItems);
        }

    }
}
