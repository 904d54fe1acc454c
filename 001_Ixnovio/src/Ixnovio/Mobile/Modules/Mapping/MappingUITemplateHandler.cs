/*
 * On injection, copies the main UI's scale, pivot, position and size onto this object. It then
 * moves every child of its template transform under the main UI's template transform and destroys
 * itself, so it works only as a one-time carrier of templates.
 */
using UnityEngine;
using Zenject;
using Ixnovio.Mobile.Modules.Main;

namespace Ixnovio.Mobile.Modules.Mapping
{
    public class MappingUITemplateHandler : MonoBehaviour
    {
        [SerializeField] private Transform _templateTransform;

        [Inject]
        public void Inject(MainUIViewModel mainUIViewModel)
        {
            transform.localScale = mainUIViewModel.transform.localScale;
            transform.GetComponent<RectTransform>().pivot = mainUIViewModel.GetComponent<RectTransform>().pivot;
            transform.position = mainUIViewModel.transform.position;
            transform.GetComponent<RectTransform>().sizeDelta = mainUIViewModel.GetComponent<RectTransform>().sizeDelta;
            
            Transform parent = mainUIViewModel.TemplateTransform;

            // Always moves child 0, because each SetParent removes that child from
            // _templateTransform and shifts the rest down; the counter fixes only how many moves
            // happen. With 3 children, child 0 is moved three times.
            for (int i = _templateTransform.childCount; i > 0; --i)
            {
                _templateTransform.GetChild(0).SetParent(parent);

            }

            // The children have already been moved out, so they are not destroyed along with this
            // object.
            Destroy(gameObject);
        }
    }
}
