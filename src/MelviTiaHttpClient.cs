using Resto.Front.Api.MelviTia.Models;
using Resto.Front.Api.MelviTia.Properties;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reactive.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Resto.Front.Api.MelviTia
{
    /// <summary>
    /// Класс реализующий методы передачи данных транзакции в Ralmeno Connector.
    /// </summary>
    public class MelviTiaHttpClient
    {
        /// <summary>
        /// HTTP клиент.
        /// </summary>
        #region Fields

        private protected HttpClient _httpClient = new HttpClient();

        /// <summary>
        /// URI адрес сервера.
        /// </summary>
        private protected readonly Uri _serverUrl = VerifyUri(Settings.Default.ServerURL);

        #endregion Fields

        #region constructor

        /// <summary>
        /// Конструктор класса HTTP клиента.
        /// </summary>
        public MelviTiaHttpClient()
        {
            // Requests that get no response within 30 seconds are cancelled, and the cancellation
            // is caught and logged below as a failed send.
            this._httpClient.Timeout = TimeSpan.FromSeconds(30d);
        }

        #endregion constructor

        /// <summary>
        /// Метод отправляющий POST запрос с информацией по транзакции на уровень сервера.
        /// </summary>
        /// <param name="transactionOrderData">Модель с данными по выполненной транзакции.</param>
        public async void SendTransactionData(Models.Order transactionOrderData)
        {
            PluginContext.Log.Info($"SendTransactionData start");
            // The whole order model is logged as indented JSON before it is sent, so the log holds
            // the payload even when the send fails.
            PluginContext.Log.Info(Newtonsoft.Json.JsonConvert.SerializeObject(transactionOrderData, Newtonsoft.Json.Formatting.Indented));
            try
            {
                // Serialization and the namespace stripping run inside the try, so a malformed
                // model is logged instead of thrown.
                var content = SerializeToXml(transactionOrderData);
                content = RemovingAttributes(content);
                PluginContext.Log.Info($"Api URL to send {this._serverUrl}");
                // The body is sent as UTF-8 with the text/xml media type.
                HttpResponseMessage response = await this._httpClient.PostAsync(_serverUrl, new StringContent(content, Encoding.UTF8, "text/xml"));
                // Any non-2xx status is turned into an exception so it ends up on the same error
                // log path as a network failure.
                if (!response.IsSuccessStatusCode)
                    throw new Exception($"{response.StatusCode}");

            }
            catch (Exception e)
            {
                PluginContext.Log.Error($"SendTransactionData, " + e.Message + " ");
            }
            // This line is written on success and on failure alike, because the catch above
            // swallows every exception.
            PluginContext.Log.Info($"SendTransactionData end");

        }

        /// <summary>
        /// XmlSerializer adds xsi and xsd namespace declarations on the root by default. Only those
        /// two are removed from the root element, and the rest of the document is kept as it is.
        /// </summary>
        private string RemovingAttributes(string stringXml)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(stringXml);
            XmlElement elmRoot = xmlDoc.DocumentElement;
            elmRoot.RemoveAttribute("xmlns:xsd");
            elmRoot.RemoveAttribute("xmlns:xsi");
            return xmlDoc.OuterXml;
        }

        /// <summary>
        /// Сериализует объект в строку в формате Xml.
        /// </summary>
        /// <param name="order">Значение сериализуемого свойства.</param>
        /// <returns>Возвращает строковое значение свойства.</returns>
        private static string SerializeToXml(Models.Order order)
        {
            using (var stringWriter = new StringWriter())
            {
                // The serializer is built from the runtime type, so a subclass of Order is
                // serialized with its own members.
                var serializer = new XmlSerializer(order.GetType());
                serializer.Serialize(stringWriter, order);
                return stringWriter.ToString();
            }
        }

        /// <summary>
        /// Проверяет URI на валидность.
        /// </summary>
        /// <param name="uriName">URI адрес сервера.</param>
        /// <returns>Возвращает URI в виде объекта.</returns>
        private static Uri VerifyUri(string uriName)
        {
            Uri uri;
            // Only absolute http or https addresses are accepted. A relative path or any other
            // scheme fails here when the field is initialized.
            if (Uri.TryCreate(uriName, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeHttp))
                return uri;

            PluginContext.Log.ErrorFormat("Check MelviTia setting in app.config");
            // The exception is thrown from a field initializer, so the constructor of
            // MelviTiaHttpClient fails as well.
            throw new Resto.Front.Api.Exceptions.PluginSettingsException(Resources.Check_MelviTia_setting_in_app_config);
        }

    }

}
