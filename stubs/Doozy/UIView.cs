// Stand-in for Doozy UI's views (Doozy.Engine.UI.UIView): a screen section placed in a scene with a category
// and a name. A view is visible while its object is active and the component enabled; Show/Hide switch the
// object at once (no animation) and raise OnShow/OnHide.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Doozy.Engine.UI
{
    public class UIView : MonoBehaviour
    {
        /// <summary>Every view now visible, in the order they became visible.</summary>
        public static readonly List<UIView> VisibleViews = new List<UIView>();

        public string ViewCategory = "General";
        public string ViewName = "";
        /// <summary>Raised after Show made the view visible.</summary>
        public UnityEvent OnShow = new UnityEvent();
        /// <summary>Raised after Hide made the view invisible.</summary>
        public UnityEvent OnHide = new UnityEvent();

        public static bool IsViewVisible(string viewCategory, string viewName)
        {
            foreach (UIView view in VisibleViews)
            {
                if (view.ViewCategory == viewCategory && view.ViewName == viewName)
                {
                    return true;
                }
            }
            return false;
        }

        public void Show()
        {
            if (VisibleViews.Contains(this))
            {
                return;
            }
            enabled = true;
            gameObject.SetActive(true);
            Raise(OnShow);
        }

        public void Hide()
        {
            if (!VisibleViews.Contains(this))
            {
                return;
            }
            gameObject.SetActive(false);
            Raise(OnHide);
        }

        private static void Raise(UnityEvent e)
        {
            try
            {
                e.Invoke();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        private void OnEnable()
        {
            if (!VisibleViews.Contains(this))
            {
                VisibleViews.Add(this);
            }
        }

        private void OnDisable()
        {
            VisibleViews.Remove(this);
        }
    }
}
