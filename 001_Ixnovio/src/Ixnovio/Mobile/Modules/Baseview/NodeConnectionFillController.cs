/*
 * Unity component that only holds a parent and a child research node view model.
 */
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class NodeConnectionFillController : MonoBehaviour
    {
        public ResearchNodeViewModel ParentNodeViewModel;
        public ResearchNodeViewModel ChildNodeViewModel;
    }
}
