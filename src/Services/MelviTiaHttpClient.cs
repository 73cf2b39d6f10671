/*
 * Posts a stored order model to the configured server as XML. The URL is checked once, when the
 * client is built. A relative or non-HTTP address throws a settings exception, which stops
 * construction of everything that depends on this client. Sending serializes the model with
 * XmlSerializer, strips the two namespace declarations the serializer adds to the root, and posts
 * the text as UTF-8 text/xml.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Resto.Front.Api.MelviTia.Interfaces;
using Resto.Front.Api.MelviTia.Models;
using Resto.Front.Api.MelviTia.Properties;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Exceptions;

#pragma warning disable CS0168
#nullable enable

namespace Resto.Front.Api.MelviTia.Services
{
    internal class MelviTiaHttpClient : IMelviTiaHttpClient
    {
        private readonly HttpClient _httpClient;
        private readonly Uri _serverUrl;
        public MelviTiaHttpClient(HttpClient httpClient, ISettingsProvider settingsProvider)
        {
            _httpClient = httpClient;
            // Set in the constructor, before this singleton sends anything, because HttpClient
            // rejects property changes after its first request.
            _httpClient.Timeout = TimeSpan.FromSeconds(30);
            _serverUrl = VerifyUri(settingsProvider.ServerURL);
        }

        public async Task SendTransactionData(Models.Order transactionOrderData)
        {
            PluginContext.Log.Info("SendTransactionData start");

            PluginContext.Log.Info(JsonConvert.SerializeObject(transactionOrderData, Newtonsoft.Json.Formatting.Indented));

            // Every failure is logged and swallowed, including serialization errors, timeouts and
            // non-success status codes. Callers never see a failed send, and nothing is retried.
            try
            {
                string stringXml = SerializeToXml(transactionOrderData);
                stringXml = RemovingAttributes(stringXml);

                PluginContext.Log.Info($"Api URL to send {_serverUrl}");

                var response = await _httpClient.PostAsync(_serverUrl, new StringContent(stringXml, Encoding.UTF8, "text/xml"));

                if (!response.IsSuccessStatusCode)
                {
                    // The status code name becomes the logged message; for example, a 500 response
                    // logs InternalServerError.
                    throw new Exception($"{response.StatusCode}");
                }
            }
            catch (Exception e)
            {
                PluginContext.Log.Error($"SendTransactionData, {e.Message} ");
            }
            PluginContext.Log.Info("SendTransactionData end");
        }

        private string RemovingAttributes(string stringXml)
        {
            var xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(stringXml);
            var root = xmlDocument.DocumentElement;
            root!.RemoveAttribute("xmlns:xsd");
            root.RemoveAttribute("xmlns:xsi");
            return xmlDocument.OuterXml;
        }
        private static string SerializeToXml(Models.Order order)
        {
            using (var stringWriter = new StringWriter())
            {
                var serializer = new XmlSerializer(order.GetType());
                serializer.Serialize(stringWriter, order);
                return stringWriter.ToString();
            }
        }
        private static Uri VerifyUri(string uriName)
        {
            // Only absolute URIs with an http or https scheme pass; a relative path or any other
            // scheme falls through to the error.
            if (Uri.TryCreate(uriName, UriKind.Absolute, out var uri)
                && (uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeHttp))
            {
                return uri;
            }
            PluginContext.Log.ErrorFormat($"Check {nameof(MelviTia)} setting in app.config");
            throw new PluginSettingsException(Resources.Check_MelviTia_setting_in_app_config);
        }
    }
}
