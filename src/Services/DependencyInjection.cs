/*
 * Registers every plugin service as a singleton in a fresh collection, so each interface resolves
 * to one shared instance per built provider. The HTTP client, the settings and the order handler
 * are therefore shared by all notification handlers.
 */
using System.Net.Http;
using Microsoft.Extensions.DependencyInjection;
using Resto.Front.Api.MelviTia.Interfaces;
using Resto.Front.Api.MelviTia.Subscriptions;
using Resto.Front.Api.MelviTia.Services;

#nullable enable

namespace Resto.Front.Api.MelviTia.Services
{
    internal class DependencyInjection
    {
        internal static IServiceCollection ConfigureService()
        {
            var services = new ServiceCollection();

            services.AddSingleton<INavigatingToPaymentScreen, NavigatingToPaymentScreen>();
            services.AddSingleton<IMelviTiaHttpClient, MelviTiaHttpClient>();
            services.AddSingleton<IPluginContextWrapper, PluginContextWrapper>();
            services.AddSingleton<IServiceChequePrinted, ServiceChequePrinted>();
            services.AddSingleton<IPaymentScreenUpdated, PaymentScreenUpdated>();
            services.AddSingleton<IHandleOrderUpdates, HandleOrderUpdates>();
            services.AddSingleton<ISettingsProvider, SettingsProvider>();
            services.AddSingleton<ISubscription, Subscription>();
            services.AddSingleton<IValidate, Validate>();
            // Registered as a concrete singleton, so MelviTiaHttpClient receives it through its
            // constructor and sets its timeout there.
            services.AddSingleton<HttpClient>();

            return services;
        }
    }
}
