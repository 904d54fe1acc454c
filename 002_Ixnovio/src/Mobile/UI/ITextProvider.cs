/*
 * Looks up text by key, singly or in batches through params, as plain keys or TextWithArgs; Setup
 * returns its own promise.
 */
using System.Collections.Generic;
using RSG;

namespace Ixnovio.Mobile.UI
{
    public interface ITextProvider
    {
        IPromise<string> GetText(string key);
        IPromise<List<string>> GetText(params string[] keys);
        IPromise<string> GetText(TextWithArgs key);
        IPromise<List<string>> GetText(params TextWithArgs[] keys);
        IPromise Setup();
    }
}
