/*
 * Turns front-API order modifier items into Modifier models, merges a fresh modifier list into an
 * earlier one, and sums modifier taxes. GetModifiersList keeps only items whose product type is
 * Modifier. CreateModifier then looks up the item's modifier group through
 * PluginContext.Operations to get a category, and converts cost and price to integer cents.
 * UpdateModifiersList keeps the old entries in their order and voids those missing from the new
 * list. It then appends new entries that a Modifier instance, used as the comparer, finds absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api.MelviTia.Models;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Orders;

namespace Resto.Front.Api.MelviTia.Services
{
    internal static class OrderModifiersHelper
    {
        internal static IEnumerable<Modifier> GetModifiersList(IReadOnlyList<IOrderModifierItem> orderModifierItems)
        {
            // A null input list filters to an empty sequence, so the result is then an empty list.
            var assignedModifiers = FilterModifierItems(orderModifierItems, ProductType.Modifier);
            var modifiers = new List<Modifier>();

            foreach (var modifierItem in assignedModifiers)
            {
                var modifier = CreateModifier(modifierItem);
                modifiers.Add(modifier);
            }

            return modifiers;
        }

        internal static IEnumerable<IOrderModifierItem> FilterModifierItems(IReadOnlyList<IOrderModifierItem> assignedModifiers, ProductType productType)
        {
            // The Where runs lazily, so product types are read only when the caller enumerates.
            return assignedModifiers?.Where(modifierItem => modifierItem.Product.Type == productType) ?? Enumerable.Empty<IOrderModifierItem>();
        }

        internal static IEnumerable<Modifier> UpdateModifiersList(List<Modifier> newModifiers, List<Modifier> oldModifiers)
        {
            // With no old entries there is nothing to void, so the new list instance itself is
            // returned.
            if (oldModifiers.Count == 0)
            {
                return newModifiers;
            }

            // Left outer join on Id: each old modifier keeps its place. One missing from the new
            // list comes out with Qty 0 and its quantity voided, keeping its old code, names and prices.
            // Category and ShortName always come from the old entry.
            List<Modifier> modifiers = oldModifiers
                .GroupJoin(
                    newModifiers,
                    oldX => new { oldX.Id },
                    newY => new { newY.Id },
                    (x, y) => new { x, y })
                .SelectMany(
                    xy => xy.y.DefaultIfEmpty(),
                    (xy, y) => CreateModifier(y?.Id ?? xy.x.Id, y?.Code ?? xy.x.Code, xy.x.Category, y?.Qty ?? 0, y?.VoidedQty ?? xy.x.VoidedQty + xy.x.Qty, xy.x.ShortName, y?.LongName ?? xy.x.LongName, y?.UnitPrice ?? xy.x.UnitPrice,
                        y?.Price ?? xy.x.Price, y?.PromoRef ?? xy.x.PromoRef, false))
                .ToList();

            // Except also removes duplicates among the appended entries, and what counts as
            // already present depends on the Modifier comparer.
            modifiers = modifiers
                .Concat(
                    newModifiers.Except(modifiers, new Modifier())
                )
                .ToList();

            return modifiers;
        }

        internal static decimal? GetModifiersTaxesSum(IReadOnlyList<IOrderModifierItem> assignedModifiers)
        {
            // Starting at 0 rather than null keeps the sum non-null. For example, a ResultSum of
            // 12.10 at 10% adds 12.10 * 10 / 110 = 1.10.
            decimal? total = 0;

            foreach (IOrderModifierItem modifier in assignedModifiers)
            {
                decimal tax = Utilities.CalculateTaxAmount(modifier.ResultSum, modifier.TaxPercent);
                total += tax;
            }

            return total;
        }

        private static Modifier CreateModifier(IOrderModifierItem modifierItem)
        {
            IGroupModifier modifierGroup = GetModifierGroup(modifierItem);
            // A product number such as "105" becomes 105, and a missing or unparsable one becomes
            // 0.
            int code = Utilities.ConvertToInt(modifierItem.Product?.Number);
            int category = Utilities.ConvertToInt(modifierGroup?.ProductGroup?.Number);
            // Convert.ToInt32 rounds half to even, so an amount of 2.5 gives a Qty of 2.
            int qty = Utilities.ConvertToInt(modifierItem.Amount);

            // Fresh items start with 0 voided and PromoRef 0, and Cost is passed as the unit
            // price.
            return CreateModifier(modifierItem.Id, code, category, qty, 0, modifierItem.Product?.Name, modifierItem.Product?.FullName, modifierItem.Cost, modifierItem.Price, 0);
        }

        private static Modifier CreateModifier(Guid id, int code, int category, int qty, int voidedQty, string shortName, string longName,
            decimal unitPrice, decimal price, int promoRef, bool needConvertToMoney = true)
        {
            // Amounts become cents, for example 3.50 becomes 350. The merge in UpdateModifiersList
            // passes false because its old and new values are already converted.
            if (needConvertToMoney)
            {
                price = Utilities.ConvertToMoney(price);
                unitPrice = Utilities.ConvertToMoney(unitPrice);
            }

            // An empty long name falls back to the short name.
            return new Modifier(id, code, category, qty, voidedQty, shortName,
                string.IsNullOrEmpty(longName) ? shortName : longName, unitPrice, price, promoRef);
        }

        private static IGroupModifier GetModifierGroup(IOrderModifierItem modifierItem)
        {
            // The first group listing a product with the same Id wins. With none, null is returned
            // and the category then converts to 0.
            foreach (IGroupModifier groupModifier in PluginContext.Operations.GetGroupModifiers(modifierItem.Product))
            {
                if (groupModifier.Items.Any(modifier => modifier.Product.Id == modifierItem.Product.Id))
                {
                    return groupModifier;
                }
            }
            return null;
        }
    }
}
