/*
 * A tutorial flow is an IEnumerator over its stages, so MoveNext and Current walk through it;
 * SetStage jumps to a stage id and reports success as a bool.
 */
using System;
using System.Collections.Generic;

namespace Ixnovio.Tutorial
{
    public interface ITutorialFlow: IEnumerator<ITutorialStage>
    {
        Guid Identifier { get; set; }

        bool SetStage(uint stageId);

        uint FinalStage { get; }
    }
}
