/*
 * Serves university research items, bonuses, the current item, scholar costs and scholar count
 * through promises with change events. The current item has two events of one handler type, one
 * for a change and one for finishing research. Setup takes UniversityInfo or returns a promise.
 */
using System.Collections.Generic;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Mobile.Bridge {
    public interface IUniversityProvider {
        IPromise<List<ResearchItem>> GetResearchItems();
        event ResearchItemsEventHandler OnResearchItemsChanged;

        IPromise<List<ResearchBonus>> GetResearchBonuses();
        event ResearchBonusesEventHandler OnResearchBonusesChanged;

        IPromise<ResearchItem> GetCurrentResearchItem();
        event CurrentResearchItemEventHandler OnCurrentResearchItemChanged;
        event CurrentResearchItemEventHandler OnCurrentResearchItemFinishResearching;

        IPromise<List<Resource>> GetScholarCostList();
        event ScholarCostCollectionEventHandler OnScholarCostChanged;
        IPromise<uint> GetScholarCount();
        event ScholarCountEventHandler OnScholarCountChanged;
        IPromise PurchaseScholar();

        IPromise StartResearch(ResearchTypeEnum researchItemType);
        /// <summary>
        /// Checks several research types at once and resolves to a single bool.
        /// </summary>
        IPromise<bool> HasResearched(params ResearchTypeEnum[] researchItemType);

        void Setup(UniversityInfo universityInfo);
        IPromise Setup();
    }
}
