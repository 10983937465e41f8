/*
 * Switches a sibling ContentSizeFitter between named horizontal and vertical fit modes kept in a
 * serialized list. The list is hidden from the inspector and reached through the States copy,
 * while the methods read and write its entries by the index that GetStateIndex returns. Write and
 * Use mirror each other field by field, so a new fit setting has to be added to Write, Use,
 * CopyStateData and ContentSizeFitterState together.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ZenroVex
{
    [ExecuteInEditMode, DisallowMultipleComponent, RequireComponent(typeof(ContentSizeFitter))]
    public class ContentSizeFitterSwitcher : Switcher
    {
        /// <summary>
        /// Found through GetComponent the first time any method needs it; it isn't serialized.
        /// </summary>
        private ContentSizeFitter fitter;

        [SerializeField, HideInInspector]
        private List<ContentSizeFitterState> contentSizeFitterStates = new List<ContentSizeFitterState>();

        protected override List<StateData> States { get { return contentSizeFitterStates.Cast<StateData>().ToList(); } }

        protected override void Write()
        {
            if(fitter == null) {
                fitter = GetComponent<ContentSizeFitter>();
            }
            ContentSizeFitterState state = contentSizeFitterStates[GetStateIndex(CurrentStateId)];
            state.HorizontalFit = fitter.horizontalFit;
            state.VerticalFit = fitter.verticalFit;
            // Clearing Clean is what lets a later Use apply this snapshot; a snapshot left flagged
            // Clean would keep being skipped.
            state.Clean = false;
        }

        protected override void Use()
        {
            ContentSizeFitterState state = contentSizeFitterStates[GetStateIndex(CurrentStateId)];
            if(state.Clean) {
                return;
            }
            if(fitter == null) {
                fitter = GetComponent<ContentSizeFitter>();
            }
            fitter.horizontalFit = state.HorizontalFit;
            fitter.verticalFit = state.VerticalFit;
        }

        protected override void CopyStateData(string fromId, string toId)
        {
            if(fitter == null) {
                fitter = GetComponent<ContentSizeFitter>();
            }

            ContentSizeFitterState from = contentSizeFitterStates[GetStateIndex(fromId)];
            ContentSizeFitterState to = contentSizeFitterStates[GetStateIndex(toId)];
            to.HorizontalFit = from.HorizontalFit;
            to.VerticalFit = from.VerticalFit;
            // Clean travels with the data, so a copy of a skipped snapshot is skipped too.
            to.Clean = from.Clean;
        }

        protected override void AddState(string name)
        {
            contentSizeFitterStates.Add(new ContentSizeFitterState(name));
        }
    }

    [System.Serializable]
    public class ContentSizeFitterState : StateData
    {
        [SerializeField]
        private ContentSizeFitter.FitMode horizontalFit;

        [SerializeField]
        private ContentSizeFitter.FitMode verticalFit;

        /// <summary>
        /// Both fit modes hold the enum's zero value until a Write fills them.
        /// </summary>
        public ContentSizeFitterState(string name) : base(name) {}

        public ContentSizeFitter.FitMode HorizontalFit { get { return horizontalFit; } set { horizontalFit = value; } }
        public ContentSizeFitter.FitMode VerticalFit { get { return verticalFit; } set { verticalFit = value; } }
    }
}
