/*
 * When injected, it copies scale, pivot, position and size from the main UI view onto this object.
 * It then moves every child of its template container under the main UI's template parent and
 * destroys itself, so it acts only as a one-time carrier of templates.
 */
using Ixnovio.Mobile.Modules.Main;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class BaseViewUITemplateHandler : MonoBehaviour
    {
        [SerializeField] 
        private Transform _templateTransform;
        
        [Inject]
        public void Inject(MainUIViewModel mainUIViewModel)
        {
            transform.localScale = mainUIViewModel.transform.localScale;
            transform.GetComponent<RectTransform>().pivot = mainUIViewModel.GetComponent<RectTransform>().pivot;
            transform.position = mainUIViewModel.transform.position;
            transform.GetComponent<RectTransform>().sizeDelta = mainUIViewModel.GetComponent<RectTransform>().sizeDelta;

            var mainUITemplateParent = mainUIViewModel.TemplateTransform;

            // Reparenting removes the child at index 0 and shifts the rest down, so each pass
            // takes index 0, once per original child.
            for(var i = _templateTransform.childCount; i > 0; i--) 
            {
                _templateTransform.GetChild(0).SetParent(mainUITemplateParent);
            }
            
            Destroy(gameObject);
        }
    }
}
