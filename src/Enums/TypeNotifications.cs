/*
 * Kinds of order notification passed with an order; zero means none.
 */
namespace Resto.Front.Api.MelviTia.Enums
{
    internal enum TypeNotifications
    {
        None = 0,
        PaymentScreen = 1,
        ChequePrinted = 2,
    }
}
