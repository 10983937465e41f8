/*
 * Shows a design's icon, using the upgraded sprite when asked, its overlay, and a purchased mark
 * when items equals maxItems.
 */
using Game.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI {

    public class DesignView : MonoBehaviour
    {
        [SerializeField] private Image icon;
        [SerializeField] private Image overlay;
        [SerializeField] private GameObject purchasedIcon;
        
        // --------------------
        // API
        // --------------------
        public DesignView SetData(Design model, bool upgraded) {
            icon.sprite = SpritePool.Get(upgraded ? model.upgradedSprite : model.sprite);
            purchasedIcon.SetActive(model.items == model.maxItems);
            overlay.sprite = SpritePool.Get(model.overlaySprite);
            return this;
        }
    }

}
