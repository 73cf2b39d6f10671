/*
 * Base for the item tax factories, giving them one shared helper that passes the tax calculation
 * to Utilities.
 */
using System.Xml.Serialization;

using Resto.Front.Api.MelviTia.Services;

namespace Resto.Front.Api.MelviTia.ItemFactory
{
    internal class BaseFactory
    {
        protected static decimal GetTaxesSum(decimal resultSum, decimal? taxPercent = 0)
            => Utilities.CalculateTaxAmount(resultSum, taxPercent);
    }
}
