/*
 * Keeps named snapshots of a sibling Image's sprite, color, material and raycast-target flag, and
 * moves them between the component and the snapshot chosen by the current state id. Write captures
 * the values, Use applies them unless the snapshot is Clean, and CopyStateData clones all fields
 * between two ids. Sprite and Material are reference types, so snapshots point at the same objects
 * and do not hold copies of them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ZenroVex
{
    [ExecuteInEditMode, DisallowMultipleComponent, RequireComponent(typeof(Image))]
    public class ImageSwitcher : Switcher
    {
        private Image image;

        [SerializeField, HideInInspector]
        private List<ImageState> imageStates = new List<ImageState>();

        /// <summary>
        /// Returns a new list on each read; the ImageState objects inside are the stored ones.
        /// </summary>
        protected override List<StateData> States { get { return imageStates.Cast<StateData>().ToList(); } }

        protected override void Write()
        {
            ImageState state = imageStates[GetStateIndex(CurrentStateId)];

            if(image == null) {
                image = GetComponent<Image>();
            }
            state.SourceImage = image.sprite;
            state.Color = image.color;
            state.Material = image.material;
            state.RaycastTarget = image.raycastTarget;
            // Clearing Clean is what allows the next Use to push these values back.
            state.Clean = false;
        }

        protected override void Use()
        {
            ImageState state = imageStates[GetStateIndex(CurrentStateId)];
            // A Clean snapshot leaves the Image untouched.
            if(state.Clean) {
                return;
            }
            if(image == null) {
                image = GetComponent<Image>();
            }
            image.sprite = state.SourceImage;
            image.color = state.Color;
            image.material = state.Material;
            image.raycastTarget = state.RaycastTarget;
        }

        protected override void CopyStateData(string fromId, string toId)
        {
            if(image == null) {
                image = GetComponent<Image>();
            }

            ImageState from = imageStates[GetStateIndex(fromId)];
            ImageState to = imageStates[GetStateIndex(toId)];
            to.SourceImage = from.SourceImage;
            to.Color = from.Color;
            to.Material = from.Material;
            to.RaycastTarget = from.RaycastTarget;
            to.Clean = from.Clean;
        }

        protected override void AddState(string name)
        {
            imageStates.Add(new ImageState(name));
        }
    }

    [System.Serializable]
    public class ImageState : StateData
    {
        [SerializeField]
        private Sprite sourceImage;

        /// <summary>
        /// A new snapshot's color is the struct default, with every channel at 0 including alpha,
        /// so applying it before any Write would make the image fully transparent.
        /// </summary>
        [SerializeField]
        private Color color;

        [SerializeField]
        private Material material;

        [SerializeField]
        private bool raycastTarget;

        public ImageState(string name) : base(name) { }

        public Sprite SourceImage { get { return sourceImage; } set { sourceImage = value; } }
        public Color Color { get { return color; } set { color = value; } }
        public Material Material { get { return material; } set { material = value; } }
        public bool RaycastTarget { get { return raycastTarget; } set { raycastTarget = value; } }
    }
}
