// Stand-in for Doozy UI's pop-ups (Doozy.Engine.UI): UIPopup, its content references (Data) and the
// UIPopupManager queue. A pop-up is a prefab the start program registers at Resources path "Popups/<name>";
// GetPopup makes a hidden (inactive) copy under a pop-up canvas, Show activates it at once (no animation),
// Hide deactivates and destroys it (a pop-up is made for one showing). The queue shows one queued pop-up at
// a time; the next one shows when the visible queued one hides.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Doozy.Engine.UI
{
    /// <summary>The labels, images and buttons a pop-up prefab lists, in the order the game fills them.</summary>
    [Serializable]
    public class UIPopupContentReferences
    {
        public List<GameObject> Labels = new List<GameObject>();
        public List<Image> Images = new List<Image>();
        public List<UIButton> Buttons = new List<UIButton>();

        /// <summary>Sets the text of label i (its TextMeshPro or Text component) to texts[i].</summary>
        public void SetLabelsTexts(params string[] texts)
        {
            for (int i = 0; i < texts.Length && i < Labels.Count; i++)
            {
                GameObject label = Labels[i];
                if (label == null)
                {
                    continue;
                }
                TMP_Text tmp = label.GetComponent<TMP_Text>();
                if (tmp != null)
                {
                    tmp.text = texts[i];
                    continue;
                }
                Text text = label.GetComponent<Text>();
                if (text != null)
                {
                    text.text = texts[i];
                }
            }
        }

        public void SetImagesSprites(params Sprite[] sprites)
        {
            for (int i = 0; i < sprites.Length && i < Images.Count; i++)
            {
                if (Images[i] != null)
                {
                    Images[i].sprite = sprites[i];
                }
            }
        }

        /// <summary>Button i runs callbacks[i] when clicked (replacing a callback set before), then its own OnClick wiring.</summary>
        public void SetButtonsCallbacks(params UnityAction[] callbacks)
        {
            for (int i = 0; i < callbacks.Length && i < Buttons.Count; i++)
            {
                if (Buttons[i] != null)
                {
                    Buttons[i].popupCallback = callbacks[i];
                }
            }
        }
    }

    public class UIPopup : MonoBehaviour
    {
        /// <summary>Every pop-up now showing, oldest first.</summary>
        public static readonly List<UIPopup> VisiblePopups = new List<UIPopup>();

        private static GameObject popupCanvas;

        /// <summary>The name it was created under (GetPopup sets it).</summary>
        public string PopupName;
        public UIPopupContentReferences Data = new UIPopupContentReferences();
        /// <summary>Raised right after the pop-up became visible (the prefab's show wiring).</summary>
        public UnityEvent OnShow = new UnityEvent();
        /// <summary>Raised when the pop-up hides, before it is deactivated and destroyed (the prefab's hide wiring).</summary>
        public UnityEvent OnHide = new UnityEvent();

        internal bool shown;
        internal bool finished;

        /// <summary>A hidden copy of the prefab at Resources "Popups/" + popupName; null (with an error) if none is registered.</summary>
        public static UIPopup GetPopup(string popupName)
        {
            GameObject prefab = Resources.Load<GameObject>("Popups/" + popupName);
            if (prefab == null)
            {
                Debug.LogError("UIPopup.GetPopup: no pop-up prefab registered at Popups/" + popupName);
                return null;
            }
            if (popupCanvas == null)
            {
                popupCanvas = new GameObject("PopupCanvas", typeof(RectTransform));
                popupCanvas.AddComponent<Canvas>();
            }
            // Made under an inactive holder, so no message reaches the copy until it is shown.
            GameObject holder = new GameObject("PopupHolder");
            holder.SetActive(false);
            GameObject go = Instantiate(prefab, holder.transform);
            go.SetActive(false);
            go.transform.SetParent(popupCanvas.transform, false);
            DestroyImmediate(holder);
            go.name = popupName;
            UIPopup popup = go.GetComponent<UIPopup>();
            if (popup == null)
            {
                popup = go.AddComponent<UIPopup>();
            }
            popup.PopupName = popupName;
            return popup;
        }

        /// <summary>Hides the pop-up (at once; there is no animation) and destroys it. A pop-up still waiting in
        /// the queue is dropped from it and destroyed without showing.</summary>
        public void Hide(bool instantAction = false)
        {
            if (finished)
            {
                return;
            }
            finished = true;
            if (!shown)
            {
                UIPopupManager.Forget(this);
                Destroy(gameObject);
                return;
            }
            shown = false;
            VisiblePopups.Remove(this);
            bool wasQueued = UIPopupManager.Forget(this);
            try
            {
                OnHide.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            gameObject.SetActive(false);
            Destroy(gameObject);
            if (wasQueued)
            {
                UIPopupManager.ShowNext();
            }
        }

        internal void ShowNow()
        {
            if (shown || finished || this == null)
            {
                return;
            }
            shown = true;
            VisiblePopups.Add(this);
            gameObject.SetActive(true);
            try
            {
                OnShow.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>What the player can tap on this pop-up, in hierarchy order (depth first): every active object under
        /// it with an enabled UIButton or an interactable Button. The start program's `tap popup n` uses it.</summary>
        public List<GameObject> GetButtons()
        {
            List<GameObject> list = new List<GameObject>();
            Collect(transform, list);
            return list;
        }

        /// <summary>Taps the n-th object of GetButtons(); false when there is none.</summary>
        public bool ClickButton(int index)
        {
            List<GameObject> buttons = GetButtons();
            if (index < 0 || index >= buttons.Count)
            {
                return false;
            }
            GameObject target = buttons[index];
            UIButton uiButton = target.GetComponent<UIButton>();
            if (uiButton != null)
            {
                uiButton.Press();
            }
            Button button = target.GetComponent<Button>();
            if (button != null)
            {
                button.Press();
            }
            return true;
        }

        private static void Collect(Transform t, List<GameObject> list)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            UIButton uiButton = t.GetComponent<UIButton>();
            Button button = t.GetComponent<Button>();
            if ((uiButton != null && uiButton.enabled) || (button != null && button.IsInteractable()))
            {
                list.Add(t.gameObject);
            }
            for (int i = 0; i < t.childCount; i++)
            {
                Collect(t.GetChild(i), list);
            }
        }

        private void OnDestroy()
        {
            VisiblePopups.Remove(this);
            if (!finished)
            {
                // Destroyed without Hide (e.g. with its scene): the queue moves on next frame.
                finished = true;
                if (UIPopupManager.Forget(this))
                {
                    UIPopupManager.ShowNextLater();
                }
            }
        }
    }

    /// <summary>Shows pop-ups, alone or through the one-at-a-time queue.</summary>
    public static class UIPopupManager
    {
        private static readonly List<UIPopup> queue = new List<UIPopup>();

        /// <summary>True when no pop-up is showing from the queue or waiting in it.</summary>
        public static bool QueueIsEmpty
        {
            get
            {
                Prune();
                return queue.Count == 0;
            }
        }

        public static UIPopup GetPopup(string popupName)
        {
            return UIPopup.GetPopup(popupName);
        }

        /// <summary>Without the queue the pop-up shows at once; with it, it shows when the queued ones before it have hidden.</summary>
        public static void ShowPopup(UIPopup popup, bool addToPopupQueue = true, bool instantAction = false)
        {
            if (popup == null)
            {
                Debug.LogError("UIPopupManager.ShowPopup: the pop-up is null");
                return;
            }
            if (popup.shown || popup.finished)
            {
                return;
            }
            if (!addToPopupQueue)
            {
                popup.ShowNow();
                return;
            }
            if (!queue.Contains(popup))
            {
                queue.Add(popup);
            }
            ShowNext();
        }

        /// <summary>Takes the pop-up out of the queue; if it was the one showing and showNextInQueue is set, the next shows.</summary>
        public static void RemoveFromQueue(UIPopup popup, bool showNextInQueue = true)
        {
            if (Forget(popup) && showNextInQueue)
            {
                ShowNext();
            }
        }

        /// <summary>Removes the pop-up from the queue; true when it was in it.</summary>
        internal static bool Forget(UIPopup popup)
        {
            return queue.Remove(popup);
        }

        /// <summary>Shows the first queued pop-up unless one from the queue is already showing.</summary>
        internal static void ShowNext()
        {
            Prune();
            foreach (UIPopup p in queue)
            {
                if (p.shown)
                {
                    return;
                }
            }
            if (queue.Count > 0)
            {
                queue[0].ShowNow();
            }
        }

        internal static void ShowNextLater()
        {
            EngineLoop.FrameUpdate -= ShowNextOnce;
            EngineLoop.FrameUpdate += ShowNextOnce;
        }

        private static void ShowNextOnce()
        {
            EngineLoop.FrameUpdate -= ShowNextOnce;
            ShowNext();
        }

        private static void Prune()
        {
            queue.RemoveAll(p => p == null || p.finished);
        }
    }
}
