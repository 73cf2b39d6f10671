/*
 * Reads plugin settings from Settings.Default behind ISettingsProvider, fetching the current value
 * on every property access.
 */
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api.MelviTia.Interfaces;

namespace Resto.Front.Api.MelviTia.Services
{
    internal class SettingsProvider : ISettingsProvider
    {
        /// <summary>
        /// A missing list becomes an empty sequence, so validation of it can only fail on
        /// emptiness.
        /// </summary>
        public IEnumerable<string> IncludeRestaurantSectionsList => Settings.Default.IncludeRestaurantSectionsList?.Cast<string>() ?? new string[] { };

        public int OriginatorWorkstationID => Settings.Default.OriginatorWorkstationID;

        public bool ExitFromOrderStatus => Settings.Default.ExitFromOrderStatus;

        public int WorstationID => Settings.Default.WorstationID;

        public string ServerURL => Settings.Default.ServerURL;

        public string PODType => Settings.Default.PODType;
    }
}
