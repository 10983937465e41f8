/*
 * A single shared popup with a message and one or two buttons, reached through static helpers. The
 * instance is found lazily among the navigation controller's children, inactive ones included, and
 * then cached. Every helper funnels into ShowPopup, which rewires the buttons from scratch and
 * then shows the popup through the navigation controller.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Game.UI
{
    public class ConfirmationPopup : Screen
    {
        private static ConfirmationPopup instance;
        static ConfirmationPopup Instance
        {
            get
            {
                if (instance == null) instance = NavigationController.Instance.GetComponentInChildren<ConfirmationPopup>(true);
                return instance;
            }
        }

        [SerializeField] private Text message;
        [SerializeField] private Button firstButton;
        [SerializeField] private Button secondButton;
        public static void ShowMessage(string message, UnityAction onClick)
        {
            // The OK button runs Back, then onClick, then Hide, in the order the listeners are
            // added in ShowPopup.
            Instance.ShowPopup(message, "OK", () =>
            {
                onClick.Invoke();
                Instance.Hide();
            });
        }

        public static void ShowMessage(string message)
        {
            Instance.ShowPopup(message, "OK", Instance.Hide);
        }

        public static void ConfirmPurchasing(string message, string price, UnityAction onPurchase)
        {
            // Cancel gets no callback, so it only navigates back.
            Instance.ShowPopup(message, price, onPurchase, "Cancel");
        }

        public static void ShowQuestion(string text, string firstButtonText, UnityAction onFirstButton, string secondButtonText, UnityAction onSecondButton=null)
        {
            Instance.ShowPopup(text, firstButtonText, onFirstButton, secondButtonText, onSecondButton);
        }

        public void ShowPopup(string text, string firstButtonText, UnityAction onFirstButton, string secondButtonText = "", UnityAction onSecondButton = null)
        {
            message.text = text;
            firstButton.GetComponentInChildren<Text>().text = firstButtonText;
            // Listeners are cleared on each call because every call reuses the same buttons. Back
            // is added before the caller's action, so the popup leaves the navigation stack before
            // that action runs.
            firstButton.onClick.RemoveAllListeners();
            firstButton.onClick.AddListener(NavigationController.Instance.Back);
            firstButton.onClick.AddListener(onFirstButton);
            // An empty or null second label hides the second button entirely.
            secondButton.gameObject.SetActive(!string.IsNullOrEmpty(secondButtonText));
            if (!string.IsNullOrEmpty(secondButtonText))
            {
                secondButton.GetComponentInChildren<Text>().text = secondButtonText;
                secondButton.onClick.RemoveAllListeners();
                // On the second button the caller's action runs before Back, which is the reverse
                // of the first button.
                if (onSecondButton != null)
                {
                    secondButton.onClick.AddListener(onSecondButton);
                }
                secondButton.onClick.AddListener(NavigationController.Instance.Back);
            }
            NavigationController.Instance.Show(this);
        }
    }
}
