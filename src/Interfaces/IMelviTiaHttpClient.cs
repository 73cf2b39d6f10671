/*
 * Asynchronous contract that sends an Order model of transaction data and returns a Task.
 */
using System.Threading.Tasks;
using Resto.Front.Api.MelviTia.Models;

namespace Resto.Front.Api.MelviTia.Interfaces
{
    internal interface IMelviTiaHttpClient
    {
        Task SendTransactionData(Order transactionOrderData);
    }
}
