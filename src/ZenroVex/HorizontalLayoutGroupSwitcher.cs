/*
 * Saves and restores named snapshots of a sibling HorizontalLayoutGroup's padding, spacing,
 * alignment and child sizing flags. The snapshots live in a hidden serialized list of
 * LayoutGroupState, and every method reaches its entry through GetStateIndex with a state id;
 * Write and Use use the current id. Write pulls values from the component and clears Clean, Use
 * pushes them back unless Clean is set, and CopyStateData clones a snapshot together with its
 * Clean flag. LayoutGroupState holds no field specific to the horizontal direction.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ZenroVex {
    [ExecuteInEditMode, DisallowMultipleComponent, RequireComponent(typeof(HorizontalLayoutGroup))]
    public class HorizontalLayoutGroupSwitcher : Switcher
    {
        private HorizontalLayoutGroup layoutGroup;

        [SerializeField, HideInInspector]
        private List<LayoutGroupState> horizontalLayoutGroupStates = new List<LayoutGroupState>();

        /// <summary>
        /// Rebuilt from the backing list on each read, so the caller's list is detached from it but
        /// the items in it are not.
        /// </summary>
        protected override List<StateData> States { get { return horizontalLayoutGroupStates.Cast<StateData>().ToList(); } }

        protected override void Write()
        {
            if(layoutGroup == null) {
                layoutGroup = GetComponent<HorizontalLayoutGroup>();
            }
            LayoutGroupState state = horizontalLayoutGroupStates[GetStateIndex(CurrentStateId)];
            // Stored as a copy through the Padding setter, so the snapshot won't follow later
            // edits to the group's padding.
            state.Padding = layoutGroup.padding;
            state.Spacing = layoutGroup.spacing;
            state.ChildAlignment = layoutGroup.childAlignment;
            state.ChildControlWidth = layoutGroup.childControlWidth;
            state.ChildControlHeight = layoutGroup.childControlHeight;
            state.ChildForceExpandWidth = layoutGroup.childForceExpandWidth;
            state.ChildForceExpandHeight = layoutGroup.childForceExpandHeight;
            // After this, Use will apply the snapshot even if it was flagged Clean before.
            state.Clean = false;
        }

        protected override void Use()
        {
            LayoutGroupState state = horizontalLayoutGroupStates[GetStateIndex(CurrentStateId)];
            if(state.Clean) {
                return;
            }
            if(layoutGroup == null) {
                layoutGroup = GetComponent<HorizontalLayoutGroup>();
            }
            // The getter returns a new RectOffset, so the group never holds the snapshot's own
            // instance.
            layoutGroup.padding = state.Padding;
            layoutGroup.spacing = state.Spacing;
            layoutGroup.childAlignment = state.ChildAlignment;
            layoutGroup.childControlWidth = state.ChildControlWidth;
            layoutGroup.childControlHeight = state.ChildControlHeight;
            layoutGroup.childForceExpandWidth = state.ChildForceExpandWidth;
            layoutGroup.childForceExpandHeight = state.ChildForceExpandHeight;
        }

        protected override void CopyStateData(string fromId, string toId)
        {
            if(layoutGroup == null) {
                layoutGroup = GetComponent<HorizontalLayoutGroup>();
            }

            LayoutGroupState from = horizontalLayoutGroupStates[GetStateIndex(fromId)];
            LayoutGroupState to = horizontalLayoutGroupStates[GetStateIndex(toId)];
            to.Padding = from.Padding;
            to.Spacing = from.Spacing;
            to.ChildAlignment = from.ChildAlignment;
            to.ChildControlWidth = from.ChildControlWidth;
            to.ChildControlHeight = from.ChildControlHeight;
            to.ChildForceExpandWidth = from.ChildForceExpandWidth;
            to.ChildForceExpandHeight = from.ChildForceExpandHeight;
            // Copying Clean keeps the target's skip behaviour in Use the same as the source's.
            to.Clean = from.Clean;
        }

        protected override void AddState(string name)
        {
            horizontalLayoutGroupStates.Add(new LayoutGroupState(name));
        }
    }

    [System.Serializable]
    public class LayoutGroupState : StateData
    {
        [SerializeField]
        private RectOffset padding = new RectOffset();

        [SerializeField]
        private float spacing;

        [SerializeField]
        private TextAnchor childAlignment;

        /// <summary>
        /// New snapshots start with child control off and force-expand on for both axes, plus zero
        /// spacing and zero padding, until a Write overwrites them.
        /// </summary>
        [SerializeField]
        private bool childControlWidth = false;

        [SerializeField]
        private bool childControlHeight = false;

        [SerializeField]
        private bool childForceExpandWidth = true;

        [SerializeField]
        private bool childForceExpandHeight = true;

        public LayoutGroupState(string name) : base(name) {}
        /// <summary>
        /// Both accessors copy the four sides, so callers never hold a reference to the stored
        /// RectOffset, and editing a returned value changes nothing here.
        /// </summary>
        public RectOffset Padding { get { return new RectOffset(padding.left, padding.right, padding.top, padding.bottom); } set { padding = new RectOffset(value.left, value.right, value.top, value.bottom); } }
        public float Spacing { get { return spacing; } set { spacing = value; } }
        public TextAnchor ChildAlignment { get { return childAlignment; } set { childAlignment = value; } }
        public bool ChildControlWidth { get { return childControlWidth; } set { childControlWidth = value; } }
        public bool ChildControlHeight { get { return childControlHeight; } set { childControlHeight = value; } }
        public bool ChildForceExpandWidth { get { return childForceExpandWidth; } set { childForceExpandWidth = value; } }
        public bool ChildForceExpandHeight { get { return childForceExpandHeight; } set { childForceExpandHeight = value; } }

    }
}
