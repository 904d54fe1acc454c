/*
 * Gives keyboard focus to the InputField on the same GameObject whenever the bound
 * InputFieldActive flag is set to true; Awake caches that field and must run before the flag is
 * set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class BaseNameInputFieldController : MonoBehaviour
    {
        private InputField _baseNameInputField;

        public void Awake() 
        {
            _baseNameInputField = gameObject.GetComponent<InputField>();
        }

        private bool _inputFieldActive;

        [Binding]
        public bool InputFieldActive
        {
            get => _inputFieldActive;
            set
            {
                _inputFieldActive = value;
                SelectInputField();
            }
        }

        public void SelectInputField() 
        {
            // Setting the flag to false only skips focusing; a field that is already active stays
            // active.
            if(!InputFieldActive) return;
            
            _baseNameInputField.ActivateInputField();
            _baseNameInputField.Select();
        }
    }
}
