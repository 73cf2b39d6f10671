/*
 * Provides shared constants and numeric helpers: tolerant integer conversion, conversion of
 * amounts to cents, and extraction of the tax part from a tax-inclusive sum.
 */
using System;

namespace Resto.Front.Api.MelviTia.Services
{
    internal static class Utilities
    {
        internal const int DEFAULT_ZERO = 0;

        internal const int REMOVED_PRODUCT = 1;

        internal const decimal TAX_PERCENTAGE = 100;

        internal const int CENTS_PER_EURO = 100;

        internal const string DEFAULT_DATE_TIME = "00000000000000";

        private const int ROUNDING_ACCURACY = 2;

        internal static int ConvertToInt(object input)
        {
            int result = DEFAULT_ZERO;
            // Only int, string, double and decimal are converted. Any other type, null included,
            // yields 0, and a failed conversion is logged and also yields 0.
            if (input is int)
            {
                result = (int)input;
            }
            else if (input is string || input is double || input is decimal)
            {
                try
                {
                    result = Convert.ToInt32(input);
                }
                catch (Exception ex)
                {
                    PluginContext.Log.Error($"ConvertToInt {ex.Message}");
                    result = DEFAULT_ZERO;
                }
            }

            return result;
        }

        internal static int ConvertToMoney(decimal input)
        {
            // For example, 12.345 becomes 1234.5, which rounds half to even to 1234.
            return ConvertToInt(input * CENTS_PER_EURO);
        }

        internal static decimal CalculateTaxAmount(decimal sum, decimal? taxPercent = DEFAULT_ZERO)
        {
            // This gives the tax contained in a gross sum, for example 110 at 10% is 110 * 10 /
            // 110 = 10. A null percent makes the expression null, giving 0.
            decimal taxAmount = ((sum * taxPercent) / (TAX_PERCENTAGE + taxPercent)).GetValueOrDefault();
            return Math.Round(taxAmount, ROUNDING_ACCURACY);
        }
    }
}
