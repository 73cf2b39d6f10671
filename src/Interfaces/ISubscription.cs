/*
 * Returns disposables that stand for subscriptions, which the caller ends by disposing.
 */
using System.Collections.Generic;

namespace Resto.Front.Api.MelviTia.Interfaces
{
    internal interface ISubscription { IEnumerable<System.IDisposable> GetSubscriptions(); }
}
