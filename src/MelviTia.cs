/*
 * Starts the plugin: it builds a dependency container, resolves the subscription and validation
 * services, then checks the license, the configuration and the terminal, in that order, before
 * subscribing to front notifications. Any exception in this sequence is caught. That includes a
 * bad server URL rejected while the HTTP client is built. On failure the plugin context is shut
 * down and a warning message is shown. Dispose releases whatever subscriptions were obtained.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using Resto.Front.Api.MelviTia.Interfaces;
using Resto.Front.Api.MelviTia.Services;
using Resto.Front.Api.MelviTia.Subscriptions;
using Resto.Front.Api.MelviTia.Properties;
using Resto.Front.Api.Attributes;
using Resto.Front.Api.Exceptions;

#nullable enable

namespace Resto.Front.Api.MelviTia
{
    [PluginLicenseModuleId(21060701)]
    public sealed class MelviTia : IFrontPlugin
    {
        private readonly IServiceProvider _serviceProvider;
        private readonly IServiceCollection _services;
        /// <summary>
        /// Starts as an empty array, so Dispose has nothing to release when startup fails before
        /// subscriptions are created.
        /// </summary>
        private readonly IEnumerable<IDisposable> _subscriptions = Array.Empty<IDisposable>();
        private readonly ISubscription _subscription;
        private readonly IValidate _validate;
        public MelviTia()
        {
            PluginContext.Log.Info($"Initializing {nameof(MelviTia)}");
            try
            {
                _services = DependencyInjection.ConfigureService();
                _serviceProvider = _services.BuildServiceProvider();

                // Resolving this builds the whole handler chain, so configuration errors thrown by
                // its dependencies surface here and land in the catch below.
                _subscription = _serviceProvider.GetRequiredService<ISubscription>();
                _validate = _serviceProvider.GetRequiredService<IValidate>();

                if (!_validate.IsLicenseValid())
                    throw new PluginSettingsException(Resources.DeveloperLicenseIsNotSupported);
                // The config check's own message is discarded and a fixed resource text is shown
                // instead, while the terminal check's message is passed through as is.
                if (!_validate.ValidConfig(out var confirmMessage))
                    throw new PluginSettingsException(Resources.Check_MelviTia_setting_in_app_config);
                if (!_validate.CanWorkOnTerminal(out confirmMessage))
                    throw new PluginSettingsException(confirmMessage);

                _subscriptions = _subscription.GetSubscriptions();

                PluginContext.Operations.AddNotificationMessage(string.Format(Resources.PluginIsStartSuccessfully ?? "", nameof(MelviTia), ThisAssembly.AssemblyVersion), nameof(MelviTia));
                PluginContext.Log.Info($"{nameof(MelviTia)} started");
            }
            catch (Exception e)
            {
                PluginContext.Shutdown();
                PluginContext.Operations.AddWarningMessage(string.Format(Resources.PluginIsStartUnsuccessfully, nameof(MelviTia), ThisAssembly.AssemblyVersion), nameof(MelviTia));
                PluginContext.Log.Error($"{nameof(MelviTia)} started Unsuccessfully: {e.Message}");
            }
        }
        public void Dispose()
        {
            foreach (var disposable in _subscriptions)
                disposable.Dispose();
        }
    }
}
