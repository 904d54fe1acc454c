/*
 * Holds the result of buying from the card dealer: the next reset time, the cost, the card
 * received and whether it is new to the player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Poco
{
    public class CardDealerPurchase
    {
        public DateTime NextReset { get; set; }
        public IEnumerable<Resource> Cost { get; set; }

        public Card CollectedCard { get; set; }

        public bool IsNewCard { get; set; }
        /// <summary>
        /// A null proto card becomes new Card(), whose UpgradeCost stays null because Card sets no
        /// default; Cost is a deferred Select over the proto list.
        /// </summary>
        public static implicit operator CardDealerPurchase(PurchaseDealerProtoResponse dto) {
            var cardDealerPurchase = new CardDealerPurchase
            {
                NextReset = dto.NextReset,
                Cost = dto.Cost != null ? dto.Cost.Select(rp => (Resource) rp) : new List<Resource>(),
                CollectedCard = dto.Card != null ? (Card) dto.Card : new Card(),
                IsNewCard = dto.NewCard
            };

            return cardDealerPurchase;
        }
    }
}
