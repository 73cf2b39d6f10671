/*
 * Sums the tax over a list of modifier items, taxing each one on its own ResultSum and TaxPercent.
 */
using System.Collections.Generic;

using Resto.Front.Api.Data.Orders;

namespace Resto.Front.Api.MelviTia.ItemFactory
{
    internal class OrderModifierItemFactory : BaseFactory
    {
        internal static decimal CalculateTax(IReadOnlyList<IOrderModifierItem> orderModifierItems)
        {
            var result = 0m;
            // An empty list returns 0, while a null list throws on enumeration.
            foreach (var assignedModifier in orderModifierItems)
            {
                result += GetTaxesSum(assignedModifier.ResultSum, assignedModifier.TaxPercent);
            }

            return result;
        }
    }
}
