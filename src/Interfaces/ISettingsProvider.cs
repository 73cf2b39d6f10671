/*
 * Read-only settings: restaurant sections to include, two workstation ids, an exit-from-status
 * flag, a server URL and a POD type string.
 */
using System.Collections.Generic;

namespace Resto.Front.Api.MelviTia.Interfaces
{
    internal interface ISettingsProvider
    {
        IEnumerable<string> IncludeRestaurantSectionsList { get; }
        int OriginatorWorkstationID { get; }
        bool ExitFromOrderStatus { get; }
        int WorstationID { get; }
        string ServerURL { get; }
        string PODType { get; }
    }
}
