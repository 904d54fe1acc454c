/*
 * Walks a set of tutorial stages as an enumerator keyed by stage number rather than by array
 * position. The current stage number starts at the lowest number present, and Current resolves it
 * to the stage object and caches that object. MoveNext asks the current stage for its first
 * triggered ending trigger and jumps to that trigger's NextStage. SetStage jumps directly, and
 * Reset rewinds to the lowest number and resets every trigger. The cached stage and stage number
 * are not serialized; only the stages and the identifiers are.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Tutorial.Serialization;
using UnityEngine;

namespace Ixnovio.Tutorial
{
    [TutorialSerializerType("0a7841a7-f3b7-4be1-b9eb-e25d41c2e5e7")]
    [JsonObject(MemberSerialization.OptIn)]
    public class TutorialFlow : ITutorialFlow, IEnumerator<ITutorialStage>, IDisposable, IEnumerator
    {
        private ITutorialStage _current;
        /// <summary>
        /// Stage number, not array index; null means no stage is selected yet or the flow has
        /// ended.
        /// </summary>
        private uint? _curStage;

        [JsonConverter(typeof(TutorialSerializerTypeConverter))]
        [JsonProperty]
        private ITutorialStage[] _tutorialStages;

        [JsonProperty]
        public Guid Identifier { get; set; }

        public ITutorialStage Current
        {
            get
            {
                if (_current == null)
                {
                    // A null stage number makes Current pick the lowest stage again, so reading
                    // Current after MoveNext has returned false starts over at the first stage.
                    if (_curStage == null)
                    {
                        if (_tutorialStages != null && _tutorialStages.Any())
                        {
                            _curStage = _tutorialStages.Min((ITutorialStage ts) => ts.TutorialStage);
                        }
                        else
                        {
                            return null; //We are done.
                        }
                    }
                    // Yields null when no stage carries the current number, which is how MoveNext
                    // detects a jump to a missing stage.
                    _current = _tutorialStages.FirstOrDefault((ITutorialStage ts) => ts.TutorialStage == _curStage);
                }
                return _current;
            }
        }

        object IEnumerator.Current { get { return Current; } }

        [JsonProperty]
        public uint FinalStage { get; private set; }

        public TutorialFlow(uint finalStage, params ITutorialStage[] tutorialStages)
        {
            Identifier = Guid.NewGuid();
            FinalStage = finalStage;
            _tutorialStages = tutorialStages;
            if (_tutorialStages != null)
            {
                // With stages 3, 5 and 9 this selects 3. A params call with no stages passes an
                // empty array, on which Min throws InvalidOperationException.
                _curStage = _tutorialStages.Min((ITutorialStage ts) => ts.TutorialStage);
            }
            else
            {
                _curStage = null;
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Succeeds only for an existing stage number; it clears the cached stage and leaves all
        /// trigger state untouched.
        /// </summary>
        public bool SetStage(uint stageId)
        {
            var sc = _tutorialStages.FirstOrDefault(ts => ts.TutorialStage == stageId);
            if (sc != null)
            {
                _curStage = stageId;
                _current = null;
                //We won't do the callbacks here.
                return true;
            }

            return false;
        }

        public bool MoveNext()
        {
            // Needs a current stage, since EndingTriggers is read from it without a null check.
            // Example with stages 3, 5 and 9: a triggered entry with NextStage 5 moves to stage 5
            // and returns true, while NextStage 8 finds no stage, ends the flow and returns false.
            ITutorialStageTrigger curTriggered = Current.EndingTriggers.FirstOrDefault(et => et.IsTriggered);
            _current = null;
            if (curTriggered != null)
            {
                _curStage = curTriggered.NextStage;
                if (Current != null)
                {
                    return true;
                }
            }

            _curStage = null;
            return false;
        }

        /// <summary>
        /// Reading EndingTriggers here builds any lazy trigger caches, so the reset instances are
        /// the ones MoveNext polls later. Like the constructor, this throws on an empty stage
        /// array.
        /// </summary>
        public void Reset()
        {
            if (_tutorialStages != null)
            {
                _curStage = _tutorialStages.Min((ITutorialStage ts) => ts.TutorialStage);
            }
            else
            {
                _curStage = null;
            }
            _current = null;
            if (_tutorialStages == null)
            {
                return;
            }
            foreach (ITutorialStage curTutorialStage in _tutorialStages)
            {
                foreach (ITutorialStageTrigger stageTrigger in curTutorialStage.EndingTriggers)
                {
                    stageTrigger.Reset();
                }
            }
        }
    }
}
