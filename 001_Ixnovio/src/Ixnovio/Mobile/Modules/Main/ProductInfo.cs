/*
 * Holds one in-app product's purchase type together with its store-localized price, title,
 * description and ISO currency code as a mutable value type.
 */
using RSG;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using UnityEngine;
using UnityEngine.Purchasing;
using Zenject;

namespace Ixnovio.Mobile.Modules.Main
{
    public struct ProductInfo
    {
        public InAppPurchaseTypeEnum ProductType { get; set; }
        public string LocalizedPriceString { get; set; }
        public string LocalizedTitle { get; set; }
        public string LocalizedDescription { get; set; }
        public string IsoCurrencyCode { get; set; }
        /// <summary>
        /// The numeric price, kept alongside the preformatted LocalizedPriceString.
        /// </summary>
        public decimal LocalizedPrice { get; set; }
    }
}
