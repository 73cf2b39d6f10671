/*
 * Tax for a product line is its own ResultSum taxed at its TaxPercent, plus the summed tax of its
 * assigned modifiers.
 */
using Resto.Front.Api.Data.Orders;

namespace Resto.Front.Api.MelviTia.ItemFactory
{
    internal class OrderProductItemFactory : BaseFactory
    {
        public static decimal CalculateTax(IOrderProductItem productItem)
        {
            var taxSum = GetTaxesSum(productItem.ResultSum, productItem.TaxPercent);
            // The check keeps null or empty modifier lists out of the sum.
            if (productItem.AssignedModifiers != null && productItem.AssignedModifiers.Count > 0)
            {
                taxSum += OrderModifierItemFactory.CalculateTax(productItem.AssignedModifiers);
            }

            return taxSum;
        }
    }
}
