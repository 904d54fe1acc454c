/*
 * Loads localized strings from the first text asset in the text asset bundle that parses as XML,
 * and serves them by key through promises. Setup reads each child element of the root element.
 * Plain elements become entries whose {n} placeholders are counted. Composite elements are
 * expanded afterwards by splicing in the stored text of other entries. Every lookup lower-cases
 * the key. A GetText call made before setup ends polls a PromiseTimer until _isSetup is true and
 * then repeats the lookup; _isSetup is also set when setup fails, so waiting callers then get a
 * missing-key rejection instead of waiting on.
 */
using RSG;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Ixnovio.Common;
using Ixnovio.Extensions;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.UI
{
    public class AssetBundleTextProvider : ITextProvider, IInitializable
    {
        /// <summary>
        /// Holds one stored string and the number of positional arguments it takes, computed once
        /// at construction.
        /// </summary>
        private class TextValueWithArgs
        {
            public string OriginalValue { get; }

            public int ArgumentCount { get; }

            public TextValueWithArgs(string originalValue)
            {
                OriginalValue = originalValue;
                ArgumentCount = GetArgumentCount(OriginalValue);
            }

            /// <summary>
            /// Replaces each literal {i}, for i below ArgumentCount, with args[i], or with an empty
            /// string when fewer args are given; extra args are ignored. Example: "{0} of {1}" with
            /// args ["3"] gives "3 of ".
            /// </summary>
            public string GetValueWithArguments(params string[] args)
            {
                // A string without placeholders is returned as it is, whatever args holds.
                if (ArgumentCount > 0)
                {
                    var stringBuilder = new System.Text.StringBuilder(OriginalValue);
                    for(int i = 0; i < ArgumentCount; i++)
                    {
                        // The doubled braces make string.Format produce the literal token, for
                        // example "{1}" when i is 1.
                        stringBuilder.Replace(string.Format("{{{0}}}", i), i < args.Length ? args[i] : string.Empty);
                    }
                    return stringBuilder.ToString();
                }
                else
                {
                    return OriginalValue;
                }
            }

            /// <summary>
            /// The result is the highest index found plus one, not the number of matches: "{0} and
            /// {2}" gives 3, and "{0}{0}" gives 1. A digit run too large for int makes int.Parse
            /// throw.
            /// </summary>
            private int GetArgumentCount(string valueWithArguments)
            {
                var matches = Regex.Matches(valueWithArguments, _argumentRegexPattern);

                if (matches.Count > 0)
                {
                    var arr = new int[matches.Count];
                    for(int i = 0; i < matches.Count; i++)
                    {
                        var match = matches[i];
                        arr[i] = int.Parse(match.Groups[1].Value);
                    }

                    return arr.Max() + 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Matches a brace-wrapped run of digits such as {12} and captures the digits.
        /// </summary>
        private const string _argumentRegexPattern = @"{([0-9]+)}";
        /// <summary>
        /// Matches {{ followed by one or more characters other than }, then }}, as in {{some_key}}.
        /// </summary>
        private const string _compositeEntryRegexPattern = @"{{[^}}]+}}";
        /// <summary>
        /// Maps a lower-cased key to its entry. Setup only adds entries and never replaces them, so
        /// on a repeated Setup the earlier value for a key stays.
        /// </summary>
        private Dictionary<string, TextValueWithArgs> _allText = new Dictionary<string, TextValueWithArgs>();
        /// <summary>
        /// True once a Setup attempt has ended, whether it succeeded or failed; every GetText
        /// overload waits on it.
        /// </summary>
        private bool _isSetup = false;

        /// <summary>
        /// Entry point through Zenject's IInitializable; the promise that Setup returns is dropped
        /// here.
        /// </summary>
        public void Initialize()
        {
            Setup();
        }

        /// <summary>
        /// Resolves after all entries are stored. Rejects when no asset parses as XML, when
        /// processing the document throws outside a single node, or when fetching the bundle or its
        /// assets fails.
        /// </summary>
        public IPromise Setup()
        {
            var setupPromise = new Promise();
            // Lowered again so that GetText calls made during a repeated setup wait for it to
            // finish.
            _isSetup = false;

            AssetBundleProvider.Text()
            .Then(assetBundle => assetBundle.FetchAllAssets<TextAsset>())
            .Done(allTextAssets =>
            {
                var xml = new XmlDocument();

                // Only the first asset that LoadXml accepts is used. Later assets are skipped
                // without parsing, and assets that throw are passed over.
                var isLoaded = false;
                foreach (var textAsset in allTextAssets)
                {
                    if (!isLoaded)
                    {
                        try
                        {
                            xml.LoadXml(textAsset.text);
                            isLoaded = true;
                        }
                        catch (Exception)
                        {
                            isLoaded = false;
                        }
                    }
                }

                if (!isLoaded)
                {
                    // _isSetup is still raised so pending GetText calls stop waiting and reject on
                    // the missing key.
                    setupPromise.Reject(new Exception("No text document found!"));
                    _isSetup = true;
                    return;
                }

                try
                {
                    // Composite sources are held back until every plain entry is stored, so their
                    // references to plain entries resolve wherever those entries sit in the
                    // document.
                    var compositeTextEntriesToCreate = new Dictionary<string, string>();
                    for (int i = 0, max = xml.DocumentElement.ChildNodes.Count; i < max; i++)
                    {
                        var node = xml.DocumentElement.ChildNodes[i];
                        // Comments, text and other non-element nodes are skipped.
                        if (node.NodeType == XmlNodeType.Element)
                        {
                            try
                            {
                                // An element without a key attribute throws here, and the catch
                                // below logs it and moves on. Keys are compared lower-cased, so
                                // "Title" and "title" collide and the first one in document order
                                // wins.
                                var key = node.Attributes["key"].Value.ToLowerInvariant();
                                if (node.Name.Equals("composite"))
                                {
                                    if(!compositeTextEntriesToCreate.ContainsKey(key))
                                    {
                                        // Regex.Unescape turns escapes such as \n in the text into
                                        // real characters.
                                        compositeTextEntriesToCreate.Add(key, Regex.Unescape(node.InnerText));
                                    }
                                }
                                else
                                { 
                                    if (!_allText.ContainsKey(key))
                                    {
                                        var textValueWithArgs = new TextValueWithArgs(Regex.Unescape(node.InnerText));
                                        _allText.Add(key, textValueWithArgs);
                                    }
                                }
                            }
                            catch(Exception ex)
                            {
                                Log.Exception(ex.ToString(), "Failed to add text asset bundle key");
                            }
                        }
                    }

                    // Each placeholder is replaced by the referenced entry's raw stored text,
                    // before any argument substitution, so any {n} tokens that text carries become
                    // arguments of the composite. An unknown key becomes empty. A composite whose
                    // key already exists as a plain entry is dropped.
                    foreach(var compositeEntry in compositeTextEntriesToCreate)
                    {
                        if (!_allText.ContainsKey(compositeEntry.Key))
                        {
                            var textValueWithArgs = new TextValueWithArgs(
                                Regex.Replace(
                                    compositeEntry.Value,
                                    _compositeEntryRegexPattern,
                                    (match) =>
                                    {
                                        TextValueWithArgs entry;
                                        // Strips the braces and lower-cases the name to match how
                                        // keys were stored: "{{Intro}}" looks up "intro".
                                        var key = match.Value.ToString().Replace("{{", string.Empty).Replace("}}", string.Empty).ToLowerInvariant();
                                        if(_allText.TryGetValue(key, out entry))
                                        {
                                            return entry.OriginalValue;
                                        }
                                        return string.Empty;
                                    }
                                )
                            );
                            // Composites added here are visible to later composites in this loop,
                            // so one composite can include another only if that one was added
                            // first.
                            _allText.Add(compositeEntry.Key, textValueWithArgs);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Entries stored before the failure stay in _allText, and this rejection keeps
                    // the Resolve below from running.
                    Log.Exception(e.ToString(), "Failed to load text asset bundle");
                    setupPromise.Reject(e);
                }

                _isSetup = true;
                // Prevents resolving a promise that the catch above has already rejected.
                if (setupPromise.CurState == PromiseState.Pending)
                {
                    setupPromise.Resolve();
                }

            }, (ex) => {
                // Reached when fetching the bundle or its text assets rejects.
                Log.Exception(string.Format("Couldnt setup! {0}", ex.Message), "AssetBundleTextProvider Constructor failed!");
                _isSetup = true;
                setupPromise.Reject(ex);
            }
            );

            return setupPromise;
        }

        /// <summary>
        /// Returns the stored text without argument substitution, so any {n} tokens come back
        /// literally. Before setup ends it polls a PromiseTimer until _isSetup is true, calls Stop
        /// on the timer, and then calls itself again, which now takes the lookup branch.
        /// </summary>
        public IPromise<string> GetText(string key)
        {
            var getTextPromise = new Promise<string>();

            if (_isSetup)
            {
                TextValueWithArgs entry;
                if (_allText.TryGetValue(key.ToLowerInvariant(), out entry))
                {
                    getTextPromise.Resolve(entry.OriginalValue);
                }
                else
                {
                    getTextPromise.Reject(new Exception(string.Format("{0} key does not exsist!", key)));
                }
            }
            else
            {
                var promiseTimer = new PromiseTimer().Run();
                promiseTimer
                .WaitUntil((timeData) => _isSetup)
                .Then(()=> promiseTimer.Stop())
                .Then(() => GetText(key))
                .Done((value) => {
                    getTextPromise.Resolve(value);
                },(ex) => {
                    getTextPromise.Reject(ex);
                });
            }

            return getTextPromise;
        }

        /// <summary>
        /// Results follow the order of keys, duplicates included. If any key is missing, the whole
        /// call rejects and no partial list is returned. An empty keys array resolves with an empty
        /// list.
        /// </summary>
        public IPromise<List<string>> GetText(params string[] keys)
        {
            var getTextPromise = new Promise<List<string>>();
            var returnKeys = new List<string>();

            if (_isSetup)
            {
                foreach(var key in keys)
                {
                    TextValueWithArgs entry;
                    if (_allText.TryGetValue(key.ToLowerInvariant(), out entry))
                    {
                        returnKeys.Add(entry.OriginalValue);
                    }
                }

                if(returnKeys.Count != keys.Length)
                {
                    getTextPromise.Reject(new Exception("One or more keys does not exist!"));
                }
                else
                {
                    getTextPromise.Resolve(returnKeys);
                }
            }
            else
            {
                var promiseTimer = new PromiseTimer().Run();
                promiseTimer
                .WaitUntil((timeData) => _isSetup)
                .Then(() => promiseTimer.Stop())
                .Then(() => GetText(keys))
                .Done((value) => {
                    getTextPromise.Resolve(value);
                }, (ex) => {
                    getTextPromise.Reject(ex);
                });
            }

            return getTextPromise;
        }

        /// <summary>
        /// Does the same lookup as the string overload, but fills the entry's {n} placeholders from
        /// key.Args through GetValueWithArguments.
        /// </summary>
        public IPromise<string> GetText(TextWithArgs key)
        {
            var getTextPromise = new Promise<string>();

            if (_isSetup)
            {
                TextValueWithArgs entry;
                if (_allText.TryGetValue(key.Key.ToLowerInvariant(), out entry))
                {
                    getTextPromise.Resolve(entry.GetValueWithArguments(key.Args));
                }
                else
                {
                    getTextPromise.Reject(new Exception(string.Format("{0} key does not exsist!", key)));
                }
            }
            else
            {
                var promiseTimer = new PromiseTimer().Run();
                promiseTimer
                .WaitUntil((timeData) => _isSetup)
                .Then(() => promiseTimer.Stop())
                .Then(() => GetText(key))
                .Done((value) => {
                    getTextPromise.Resolve(value);
                }, (ex) => {
                    getTextPromise.Reject(ex);
                });
            }

            return getTextPromise;
        }

        /// <summary>
        /// Combines the list behaviour of the string[] overload with per-key argument substitution,
        /// using each TextWithArgs's own Args.
        /// </summary>
        public IPromise<List<string>> GetText(params TextWithArgs[] keys)
        {
            var getTextPromise = new Promise<List<string>>();
            var returnKeys = new List<string>();

            if (_isSetup)
            {
                foreach (var key in keys)
                {
                    TextValueWithArgs entry;
                    if (_allText.TryGetValue(key.Key.ToLowerInvariant(), out entry))
                    {
                        returnKeys.Add(entry.GetValueWithArguments(key.Args));
                    }
                }

                if (returnKeys.Count != keys.Length)
                {
                    getTextPromise.Reject(new Exception("One or more keys does not exist!"));
                }
                else
                {
                    getTextPromise.Resolve(returnKeys);
                }
            }
            else
            {
                var promiseTimer = new PromiseTimer().Run();
                promiseTimer
                .WaitUntil((timeData) => _isSetup)
                .Then(() => promiseTimer.Stop())
                .Then(() => GetText(keys))
                .Done((value) => {
                    getTextPromise.Resolve(value);
                }, (ex) => {
                    getTextPromise.Reject(ex);
                });
            }

            return getTextPromise;
        }
    }
}
