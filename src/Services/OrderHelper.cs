/*
 * Keeps a local copy of each front order as a header plus an item list, and reports whether an
 * update changed it. CreateOrder builds both parts and seeds a static per-order item cache.
 * ChangeOrder then rebuilds both parts from the live order, merges item changes into the cached
 * list in place and hands that same list to the local order. Items are compared only for orders
 * whose cache CreateOrder seeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Resto.Front.Api.MelviTia.Enums;
using Resto.Front.Api.MelviTia.Models;
using Resto.Front.Api.Data.Orders;

namespace Resto.Front.Api.MelviTia.Services
{
    internal static class OrderHelper
    {
        /// <summary>
        /// Item lists per order Id, shared across calls and never cleared here; voided lines stay
        /// in them with Qty 0, so each list is the running record that ChangeOrder merges into.
        /// </summary>
        private static readonly Dictionary<Guid, List<Item>> _itemsByOrder = new Dictionary<Guid, List<Item>>();

        /// <summary>
        /// We check whether a table of the current order belongs to one of
        /// the restaurant sections which are specified in 'Settings.Default.IncludeRestaurantSectionsList'
        /// </summary>
        /// <param name="order">The current order.</param>
        internal static bool IsRestaurantSectionsToIncludes(IOrder order)
        {
            PluginContext.Log.Info($"Function IsRestaurantSectionsToIncludes ");
            // Section names are lowered on both sides, so the match ignores case; an empty setting
            // list gives false.
            var includes = Settings.Default.IncludeRestaurantSectionsList.Cast<string>()
                .Any(item => order.Tables.Any(x => x.RestaurantSection.Name.ToLower() == item.ToLower()));
            PluginContext.Log.Info($"Is RestaurantSectionsTo Includes {includes}");
            return includes;
        }

        /// <summary>
        /// Creates the local order
        /// </summary>
        /// <param name="order">The current order</param>
        /// <param name="orders">Orders dictionary</param>
        internal static bool CreateOrder(IOrder order, Dictionary<Guid, Order> orders)
        {
            PluginContext.Log.Info($"CreateOrder started for order.Id {order.Id}");

            if (order.Items is null || order.Items.Count == Utilities.DEFAULT_ZERO)
            {
                PluginContext.Log.Info($"order.Items.Count == DEFAULT_ZERO");
                return false;
            }

            var items = OrderItemsHelper.GetOrderItems(order);

            // Dictionary.Add throws if the order Id is already present, so a second CreateOrder
            // for the same Id fails here.
            orders.Add(order.Id, new Order
            {
                Header = OrderHeaderHelper.GetOrderHeader(order, TypeNotifications.None),
                Items = items?.ToList()
            });

            // Re-creating an order replaces its cached items with a fresh list rather than merging
            // into the old one.
            if (!_itemsByOrder.TryGetValue(order.Id, out _))
            {
                _itemsByOrder.Add(order.Id, items.ToList());
            }
            else
            {
                _itemsByOrder[order.Id] = items.ToList();
            }

            PluginContext.Log.Info("CreateOrder End for order.Id");
            return true;
        }

        /// <summary>
        /// We update the local order if something changed otherwise we don't update it
        /// </summary>
        /// <param name="order">The current order.</param>
        /// <param name="orders">Orders dictionary</param>
        internal static bool ChangeOrder(IOrder order, Dictionary<Guid, Order> orders, TypeNotifications typeNotifications)
        {
            var isSomethingChanged = false;

            if (orders.TryGetValue(order.Id, out var localOrder))
            {
                var newHeader = OrderHeaderHelper.GetOrderHeader(order, typeNotifications);
                // A local order without a header is never given one here; only an existing header
                // that differs is replaced whole.
                if (localOrder.Header != null && !localOrder.Header.SequenceEqual(newHeader))
                {
                    isSomethingChanged = true;
                    localOrder.Header = newHeader;
                }

                var newItems = OrderItemsHelper.GetOrderItems(order);
                if (_itemsByOrder.TryGetValue(order.Id, out var oldItems))
                {
                    // Voided lines (Qty 0) are left out of the comparison, so an item removed
                    // earlier does not count as a change again.
                    var oldListItem = oldItems.Where(x => x.Qty > 0).ToList();
                    if (!newItems.SequenceEqual(oldListItem))
                    {
                        isSomethingChanged = true;
                        // For example, cached A qty 2 and B qty 1 against new A qty 3 and C qty 1
                        // leaves A at 3, B at Qty 0 with VoidedQty 1, and appends C.
                        UpdateItems(newItems, oldItems);
                    }
                }

                if (isSomethingChanged)
                {
                    // The local order now shares the cached list, voided lines included.
                    localOrder.Items = oldItems;
                }
            }

            return isSomethingChanged;
        }


        private static void UpdateItems(IEnumerable<Item> newItems, List<Item> oldListItem)
        {
            OrderItemsHelper.UpdateExistingItems(oldListItem, newItems);
            OrderItemsHelper.AddNewItems(oldListItem, newItems);
        }

    }
}
