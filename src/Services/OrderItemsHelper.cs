/*
 * Turns a front order's lines into the plugin's Item records and merges a fresh set of them into a
 * cached list. GetOrderItems turns product, compound and service lines into Items through the
 * CreateItem overloads and appends combo entries; product lines that sit in a combo are left to
 * the combo part. UpdateExistingItems and AddNewItems then reconcile by Id: missing lines are
 * voided rather than deleted, matched lines take the new values, and unseen lines are appended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Resto.Front.Api.MelviTia.ItemFactory;
using Resto.Front.Api.MelviTia.Models;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Orders;

namespace Resto.Front.Api.MelviTia.Services
{
    // ReSharper disable once InconsistentNaming
    internal static class OrderItemsHelper
    {
        /// <summary>
        /// Updates the existing items in the local order
        /// </summary>
        /// <param name="oldItems">The old items.</param>
        /// <param name="newItems">The new items.</param>
        internal static void UpdateExistingItems(IEnumerable<Item> oldItems, IEnumerable<Item> newItems)
        {
            foreach (var oldItem in oldItems)
            {
                // Matching is by Id only and takes the first hit; newItems is enumerated again for
                // each old item. A voided line that comes back is revived with the new Qty.
                var newItem = newItems.FirstOrDefault(x => x.Id == oldItem.Id);

                if (newItem is null)
                {
                    RemoveItem(oldItem);
                }
                else
                {
                    UpdateItemProperties(oldItem, newItem);
                }
            }
        }

        internal static void AddNewItems(List<Item> oldItems, IEnumerable<Item> newItems)
        {
            foreach (var item in newItems)
            {
                // The check runs against the growing list, so a repeated Id in newItems is
                // appended only once.
                if (!oldItems.Any(x => x.Id == item.Id))
                {
                    oldItems.Add(item);
                    PluginContext.Log.Info($"Add a new product to the order:\n{JsonConvert.SerializeObject(item, Formatting.Indented)}");
                }
            }
        }

        /// <summary>
        /// We want to see if we have a product in this order, or what goods does this order have right now
        /// </summary>
        /// <param name="order">The current order.</param>
        internal static IEnumerable<Item> GetOrderItems(IOrder order)
        {
            var items = Enumerable.Empty<Item>();

            if (order.Items != null && order.Items.Count > 0)
            {
                items = ProcessOrderItems(order);
            }

            // Combo entries are appended after the ordinary lines; with no lines and no combos the
            // result is empty.
            if (order.Combos.Any())
            {
                var comboItems = OrderComboHelper.AddCombo(order);
                items = items.Concat(comboItems);
            }
            return items;
        }

        internal static Item CreateItem(Guid id, int code, string shortName, string longName, decimal price,
            decimal unitPrice, int category, IReadOnlyList<IOrderModifierItem> orderModifierItems, decimal amount)
        {
            // Amount becomes an integer quantity, an empty long name falls back to the short name,
            // and goods-type modifiers become nested Items while the rest go to the modifier list.
            return new Item(id, code, category, Utilities.ConvertToInt(amount), 0, shortName,
                string.IsNullOrEmpty(longName) ? shortName : longName, Utilities.ConvertToMoney(unitPrice),
                Utilities.ConvertToMoney(price), 0, OrderModifiersHelper.GetModifiersList(orderModifierItems), GetItemsAsModifier(orderModifierItems));
        }

        internal static Item GetOrderItem(IOrderProductItem orderItem)
        {
            return CreateItem(orderItem);
        }

        private static Item GetOrderItem(IOrderServiceItem orderServiceItem)
        {
            var product = orderServiceItem.Service;
            // A service line always counts as quantity 1 and carries no modifiers.
            return CreateItem(orderServiceItem.Id, product, Array.Empty<IOrderModifierItem>(), 1);
        }

        private static Item GetOrderItem(IOrderCompoundItem compoundItem)
        {
            var product = compoundItem.PrimaryComponent.Product;
            // A compound line is named and priced by its primary component's product and carries
            // the common modifiers.
            return CreateItem(compoundItem.Id, product, compoundItem.CommonModifiers, compoundItem.Amount);
        }

        private static IEnumerable<Item> ProcessOrderItems(IOrder order)
        {
            List<Item> orderItems = new List<Item>();
            foreach (var item in order.Items)
            {
                // Lines of any other type fall through the switch and are dropped without error.
                switch (item)
                {
                    // if the order contains 'Product' we will add it 
                    case IOrderProductItem orderProductItem:
                    {
                        // Skipped when its Id is one of the values in any combo's
                        // OrderRootItemsByGroups, so the combo part of GetOrderItems covers it
                        // instead.
                        if (!order.Combos.Any(combo => combo.OrderRootItemsByGroups.Any(guid => guid.Value == item.Id)))
                        {
                            var orderItem = GetOrderItem(orderProductItem);
                            orderItems.Add(orderItem);
                        }
                        break;
                    }
                    // if the order contains an assembled 'Product' we will add it 
                    case IOrderCompoundItem compoundItem:
                    {
                        var orderItem = GetOrderItem(compoundItem);
                        orderItems.Add(orderItem);
                        break;
                    }
                    // if the order contains a 'Service' we will add it 
                    case IOrderServiceItem serviceItem:
                    {
                        var orderItem = GetOrderItem(serviceItem);
                        orderItems.Add(orderItem);
                        break;
                    }
                }
            }
            return orderItems;
        }

        private static Item CreateItem(IOrderProductItem orderItem)
        {
            var product = orderItem.Product;
            return CreateItem(orderItem.Id, product, orderItem.AssignedModifiers, orderItem.Amount);
        }

        private static Item CreateItem(Guid id, IProduct product, IReadOnlyList<IOrderModifierItem> orderModifierItems, decimal amount)
        {
            var category = Utilities.ConvertToInt(GetProductGroup(product)?.Number);
            var code = Utilities.ConvertToInt(product.Number);
            var shortName = product.Name;
            var longName = product.FullName;
            // Both price and unit price are the product's catalogue price, not the line's sum, so
            // the quantity does not scale them.
            var price = product.Price;
            var unitPrice = product.Price;

            return CreateItem(id, code, shortName, longName, price, unitPrice, category, orderModifierItems, amount);
        }

        private static void RemoveItem(Item oldItem)
        {
            // For example Qty 2 with VoidedQty 1 becomes Qty 0 and VoidedQty 3; a second call adds
            // nothing because Qty is already 0.
            oldItem.VoidedQty += oldItem.Qty;
            oldItem.Qty = 0;
        }

        private static void UpdateItemProperties(Item oldItem, Item newItem)
        {
            // Id and VoidedQty are kept, so a line that was voided and comes back still carries
            // its earlier voided count.
            oldItem.Category = newItem.Category;
            oldItem.ShortName = newItem.ShortName;
            oldItem.LongName = newItem.LongName;
            oldItem.Items = newItem.Items;
            oldItem.UnitPrice = newItem.UnitPrice;
            oldItem.Price = newItem.Price;
            oldItem.Code = newItem.Code;
            oldItem.PromoRef = newItem.PromoRef;
            oldItem.Qty = newItem.Qty;
            // Modifiers are merged from the new and old lists by OrderModifiersHelper rather than
            // copied; a null result leaves Modifiers null.
            oldItem.Modifiers = OrderModifiersHelper.UpdateModifiersList(newItem.Modifiers, oldItem.Modifiers)?.ToList();

        }

        private static IProductGroup GetProductGroup(IProduct product)
        {
            // Asks each product group for its children until one contains the product; the first
            // such group wins and null means none.
            return PluginContext.Operations.GetProductGroups().FirstOrDefault(item =>
                PluginContext.Operations.GetChildProductsByProductGroup(item).Any(pr => pr.Id == product.Id));
        }

        private static IEnumerable<Item> GetItemsAsModifier(IReadOnlyList<IOrderModifierItem> assignedModifiers)
        {
            var modifierItems = OrderModifiersHelper.FilterModifierItems(assignedModifiers, ProductType.Goods);

            var modifiers = new List<Item>();

            foreach (var item in modifierItems)
            {
                // Nested items are built with no modifier list of their own.
                modifiers.Add(CreateItem(item.Id, item.Product, null, item.Amount));
            }
            return modifiers;
        }

    }
}
