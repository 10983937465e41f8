/*
 * Asks the player to type a name for a design, showing the product name and the design sprite.
 * SetData clears the input each time, and OnFinish hands the typed text, which may be empty, to
 * the stored callback.
 */
using Game.Model;
using System;
using UnityEngine;

namespace Game.UI
{
    public class DesignCustomizationPopup : Screen
    {
        [SerializeField] private UnityEngine.UI.Text title;
        [SerializeField] private UnityEngine.UI.InputField input;
        [SerializeField] private UnityEngine.UI.Image icon;
        private Action<string> onFinish;

        public void SetData(Product product, Design design, Action<string> onFinish)
        {
            title.text = product.name;
            input.text = string.Empty;

            icon.sprite = SpritePool.Get(design.sprite);
            this.onFinish = onFinish;
        }

        public void OnFinish()
        {
            onFinish(input.text);
        }
    }
}
