/*
 * Holds one popup text line for binding, with the alpha of both colors always taken from
 * Transparency rather than from the assigned color. Setting Transparency reassigns each color to
 * itself, so its setter re-applies the new alpha and raises a change notification. For example,
 * Transparency 0.5 turns white text into (1, 1, 1, 0.5).
 */
using UnityEngine;

namespace Ixnovio.Mobile.UI.DialogService.ViewModels
{
    [UnityWeld.Binding.Binding]
    public class PopupTextEntryViewModel : ViewModel
    {

        private string _text = "";
        [UnityWeld.Binding.Binding]
        public string Text
        {
            set
            {
                _text = value;
                OnPropertyChanged("Text");
            }
            get { return _text; }
        }

        private Color _textColor = new Color(1f, 1f, 1f, 1f);

        [UnityWeld.Binding.Binding]
        public Color TextColor
        {
            set
            {
                // An incoming alpha is discarded: assigning alpha 1 while Transparency is 0.3
                // stores 0.3.
                var color = new Color(value.r, value.g, value.b, Transparency);
                _textColor = color;
                OnPropertyChanged("TextColor");
            }
            get { return _textColor; }
        }

        private Color _outlineColor = new Color(0f, 0f, 0f, 1f);

        [UnityWeld.Binding.Binding]
        public Color OutlineColor
        {
            set
            {
                var color = new Color(value.r, value.g, value.b, Transparency);
                _outlineColor = color;
                OnPropertyChanged("OutlineColor");
            }
            get { return _outlineColor; }
        }

        private float _transparency = 1f;

        /// <summary>
        /// Not bound itself and raises no notification of its own; views see the change through the
        /// two colors.
        /// </summary>
        public float Transparency
        {
            set
            {
                _transparency = value;
                
                // * Triggering color setters to change transparency manually further up the chain *
                OutlineColor = OutlineColor;
                TextColor = TextColor;
            }
            get { return _transparency; }
        }
    }
}
