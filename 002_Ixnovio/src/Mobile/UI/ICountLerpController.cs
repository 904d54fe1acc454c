/*
 * Counts a displayed number from startingValue to desiredValue over timeToTake, passing values to
 * setValue; int and decimal overloads each return a promise.
 */
using System;
using RSG;

namespace Ixnovio.Mobile.UI
{
    public interface ICountLerpController
    {
        IPromise CountTo(Action<int> setValue, int startingValue, int desiredValue, float timeToTake);
        IPromise CountTo(Action<decimal> setValue, decimal startingValue, decimal desiredValue, float timeToTake);
    }
}
