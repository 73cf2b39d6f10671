/*
 * Decides whether the plugin may run. ValidConfig requires a non-empty section list, a PODType and
 * a ServerURL, and gathers every missing setting name into one error string. CanWorkOnTerminal
 * refuses the main terminal when ExitFromOrderStatus is set. Both methods log their start and
 * outcome.
 */
using System;
using System.Linq;
using Resto.Front.Api.MelviTia.Extensions;
using Resto.Front.Api.MelviTia.Interfaces;

namespace Resto.Front.Api.MelviTia.Services
{
    internal class Validate : IValidate
    {
        private readonly IOperationService _operationService;
        private readonly ISettingsProvider _settings;
        private readonly ILog _log;

        public Validate(IPluginContextWrapper pluginContext, ISettingsProvider settingsProvider)
        {
            _operationService = pluginContext.OperationService;
            _settings = settingsProvider;
            _log = pluginContext.Log;
        }

        /// <summary>
        /// Returns true without reading any license data.
        /// </summary>
        public bool IsLicenseValid()
        { 
            return true;
        }

        public bool ValidConfig(out string error)
        {
            _log.DebugInfo("Start");
            error = string.Empty;

            bool result = true;

            // Each missing setting appends its name. With all three missing, the error reads
            // "IncludeRestaurantSectionsList,\nPODType,\nServerURL,".
            if (_settings.IncludeRestaurantSectionsList == null || !_settings.IncludeRestaurantSectionsList.Any())
            {
                error = "IncludeRestaurantSectionsList,";
            }

            if (string.IsNullOrEmpty(_settings.PODType))
            {
                error += "\nPODType,";
            }

            if (string.IsNullOrEmpty(_settings.ServerURL))
            {
                error += "\nServerURL,";

                _log.DebugError("Check ServerURL setting");
            }


            // The result turns false only when at least one name was appended.
            if (!string.IsNullOrEmpty(error))
            {
                _log.DebugError("Config is not implemented", error);
                result = false;
            }

            // An exception while logging the settings is caught, so it cannot change the returned
            // result.
            try
            {
                _log.DebugInfo($"Finished,\nPODType is {_settings.PODType},\nServerURL is {_settings.ServerURL}\n" +
                    $"ExitFromOrderStatus is {_settings.ExitFromOrderStatus}\n" +
                    $"IncludeRestaurantSectionsList is", _settings?.IncludeRestaurantSectionsList);
            }
            catch (Exception e)
            {
                _log.DebugError("Error", e);
            }

            return result;
        }

        public bool CanWorkOnTerminal(out string error)
        {
            _log.DebugInfo("Start");
            error = string.Empty;
            var exitFromOrderStatus = _settings.ExitFromOrderStatus;
            bool isMainTerminal = _operationService.GetHostTerminalSettings().IsMainTerminal;

            // False only when the flag is set and this is the main terminal. For example, a flag
            // of false on the main terminal gives true.
            bool result = !exitFromOrderStatus || !isMainTerminal;
            if (!result)
            {
                error = "The plugin is disabled on this terminal.";
            }

            _log.DebugInfo($"Finished,{error},exitFromOrderStatus is:{exitFromOrderStatus},isMainTerminal:{isMainTerminal}  result is :", result);

            return result;
        }
    }
}
