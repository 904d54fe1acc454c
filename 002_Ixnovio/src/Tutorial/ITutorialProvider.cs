/*
 * Loads tutorial flows through promises, either all of them or one by its Guid.
 */
using System;
using System.Collections.Generic;
using RSG;

namespace Ixnovio.Tutorial
{
    public interface ITutorialProvider
    {
        IPromise<IEnumerable<ITutorialFlow>> GetAllTutorialFlows();
        IPromise<ITutorialFlow> GetTutorialFlow(Guid guid);
    }
}
