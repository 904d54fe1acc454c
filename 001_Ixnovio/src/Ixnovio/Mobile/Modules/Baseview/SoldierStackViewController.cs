/*
 * Shows up to three card objects according to StackAmount, and setting the property refreshes
 * them. Any positive amount shows the card at index 2, 10 or more adds index 1, and 20 or more
 * adds index 0.
 */
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class SoldierStackViewController : MonoBehaviour
    {
        [SerializeField] 
        private Transform[] _cardTransforms;
        private int _stackAmount;
        
        public int StackAmount
        {
            get => _stackAmount;
            set
            {
                _stackAmount = value;
                ActivateCards();
            }
        }

        public void ActivateCards()
        {
            // _cardTransforms needs at least three entries. For example, an amount of 15 shows
            // indices 2 and 1 and hides 0.
            if(_stackAmount > 0)
                _cardTransforms[2].gameObject.SetActive(true);
            else
                _cardTransforms[2].gameObject.SetActive(false);

            if(_stackAmount >= 10)
                _cardTransforms[1].gameObject.SetActive(true);
            else
                _cardTransforms[1].gameObject.SetActive(false);

            if(_stackAmount >= 20)
               _cardTransforms[0].gameObject.SetActive(true);
            else
               _cardTransforms[0].gameObject.SetActive(false);
        }
    }
}
