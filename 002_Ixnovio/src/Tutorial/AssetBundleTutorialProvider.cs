using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using RSG;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Tutorial.Serialization;
using UnityEngine;

namespace Ixnovio.Tutorial
{
    /// <summary>
    /// Reads every text asset of the Tutorial asset bundle as a flow in JSON (its root carries the
    /// TutorialFlow "$type" id, see TutorialSerializerTypeConverter) once, and keeps them. Assets
    /// that are not flows are logged and left out.
    /// </summary>
    public class AssetBundleTutorialProvider : ITutorialProvider
    {
        private IPromise<IEnumerable<ITutorialFlow>> _tutorialFlows;

        /// <summary>
        /// A failed load is not kept, so the next call tries the bundle again.
        /// </summary>
        public IPromise<IEnumerable<ITutorialFlow>> GetAllTutorialFlows()
        {
            var tutorialFlows = _tutorialFlows;
            if (tutorialFlows == null)
            {
                tutorialFlows = _tutorialFlows = AssetBundleProvider.Tutorial()
                    .Then(assetBundle => assetBundle.FetchAllAssets<TextAsset>())
                    .Then(textAssets => ReadTutorialFlows(textAssets));
                tutorialFlows.Catch(ex =>
                {
                    Log.Exception(ex.ToString(), "AssetBundleTutorialProvider.GetAllTutorialFlows() Failed");
                    _tutorialFlows = null;
                });
            }
            return tutorialFlows;
        }

        public IPromise<ITutorialFlow> GetTutorialFlow(Guid guid)
        {
            return GetAllTutorialFlows()
                .Then(tutorialFlows =>
                {
                    var tutorialFlow = tutorialFlows.FirstOrDefault(flow => flow.Identifier == guid);
                    return tutorialFlow != null
                        ? Promise<ITutorialFlow>.Resolved(tutorialFlow)
                        : Promise<ITutorialFlow>.Rejected(new Exception($"No tutorial flow {guid} in the Tutorial asset bundle"));
                });
        }

        private static IEnumerable<ITutorialFlow> ReadTutorialFlows(IEnumerable<TextAsset> textAssets)
        {
            var tutorialFlows = new List<ITutorialFlow>();
            foreach (var textAsset in textAssets)
            {
                try
                {
                    var tutorialFlow = JsonConvert.DeserializeObject<ITutorialFlow>(textAsset.text, new TutorialSerializerTypeConverter());
                    if (tutorialFlows.Any(flow => flow.Identifier == tutorialFlow.Identifier))
                    {
                        Log.Exception($"Tutorial flow {tutorialFlow.Identifier} of {textAsset.name} is already loaded", "AssetBundleTutorialProvider");
                        continue;
                    }
                    tutorialFlows.Add(tutorialFlow);
                }
                catch (Exception e)
                {
                    Log.Exception($"{textAsset.name} is not a tutorial flow: {e.Message}", "AssetBundleTutorialProvider");
                }
            }
            return tutorialFlows;
        }
    }
}
