// Stand-in for Doozy UI's button (Doozy.Engine.UI.UIButton): a clickable that runs the callback a pop-up's
// Data.SetButtonsCallbacks gave it, then its own OnClick wiring. Press() is what a tap does.
using UnityEngine;
using UnityEngine.Events;

namespace Doozy.Engine.UI
{
    public class UIButton : MonoBehaviour
    {
        /// <summary>The button's own wiring (the start program adds listeners or persistent calls).</summary>
        public UnityEvent OnClick = new UnityEvent();

        internal UnityAction popupCallback;

        /// <summary>A tap: nothing happens while the button is disabled or its object inactive.</summary>
        public void Press()
        {
            if (!isActiveAndEnabled)
            {
                return;
            }
            if (popupCallback != null)
            {
                popupCallback();
            }
            OnClick.Invoke();
        }
    }
}
