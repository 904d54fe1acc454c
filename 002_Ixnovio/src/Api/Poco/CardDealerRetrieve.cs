/*
 * Holds the card dealer's next reset time and current cost, converted implicitly from the dealer
 * response. A null cost list becomes an empty list; otherwise Cost converts each entry lazily on
 * enumeration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Poco
{
    public class CardDealerRetrieve
    {
        public DateTime NextReset { get; set; }
        public IEnumerable<Resource> Cost { get; set; }
        
        public static implicit operator CardDealerRetrieve(GetDealerProtoResponse dto) {
            var cardDealerRetrieve = new CardDealerRetrieve
            {
                NextReset = dto.NextReset,
                Cost = dto.Cost != null ? dto.Cost.Select(rp => (Resource) rp) : new List<Resource>()
            };

            return cardDealerRetrieve;
        }
    }
}
