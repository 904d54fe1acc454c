/*
 * Reads the tutorial checkpoint and the assigned Guid, updates the checkpoint, and sets up from
 * TutorialInfo or by promise.
 */
using System;
using RSG;
using Ixnovio.Api.Poco;

namespace Ixnovio.Mobile.Bridge {
    public interface ITutorialInfoService {
        IPromise<uint> GetTutorialCheckpoint();
        IPromise<Guid> GetAssignedTutorialId();
        IPromise UpdateCheckpoint(uint newCheckpoint);

        IPromise Setup();
        void Setup(TutorialInfo tutorialInfo);
    }
}
