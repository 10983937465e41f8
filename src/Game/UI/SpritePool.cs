/*
 * Looks up sprites by asset name from a static map built in Awake from the inspector array, with
 * fallback sprites for missing names and for boost and credit icons. The static methods need an
 * instance whose Awake has run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.UI {

    public class SpritePool : MonoBehaviour {

        private static SpritePool instance;
        [SerializeField] private Sprite[] sprites;
        [SerializeField] private Sprite defaultSprite;
        [SerializeField] private Sprite defaultBoostSprite;
        [SerializeField] private Sprite defaultCreditSprite;
        private Dictionary<string, Sprite> spriteMap;

        // --------------------
        // API
        // --------------------
        public static Sprite Get(string name) {
            // A null, empty or unknown name returns defaultSprite instead of throwing.
            return (string.IsNullOrEmpty(name) || !instance.spriteMap.ContainsKey(name)) ? instance.defaultSprite : instance.spriteMap[name];
        }
        
        public static Sprite GetBoostSprite() {
            return instance.defaultBoostSprite;
        }

        public static Sprite GetCreditSprite() {
            return instance.defaultCreditSprite;
        }

        // --------------------
        // CONSTRUCT
        // --------------------
        void Awake()
        {
            instance = this;
            spriteMap = new Dictionary<string, Sprite>();
            // Two sprites with the same name would make Add throw.
            foreach (var s in sprites) spriteMap.Add(s.name, s);
        }
    }

}
