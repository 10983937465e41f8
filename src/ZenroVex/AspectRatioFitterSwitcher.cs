/*
 * Keeps a list of named snapshots of a sibling AspectRatioFitter's aspect mode and ratio, and
 * moves values between the component and the snapshot picked by CurrentStateId. Write copies the
 * live component into the current snapshot and clears its Clean flag. Use pushes the current
 * snapshot back onto the component unless that snapshot is Clean. CopyStateData duplicates one
 * snapshot into another. Every method finds its snapshot through GetStateIndex, so the list order
 * has to stay in step with the state ids.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ZenroVex
{
    [ExecuteInEditMode, DisallowMultipleComponent, RequireComponent(typeof(AspectRatioFitter))]
    public class AspectRatioFitterSwitcher : Switcher
    {
        /// <summary>
        /// Cached on first use and not serialized; RequireComponent makes Unity add an
        /// AspectRatioFitter next to this switcher, so GetComponent has one to find.
        /// </summary>
        private AspectRatioFitter fitter;

        [SerializeField, HideInInspector]
        private List<AspectRatioFitterState> aspectRatioFitterStates = new List<AspectRatioFitterState>();

        /// <summary>
        /// Builds a new list on each read, so adding to or removing from the result leaves the
        /// serialized list unchanged, while the state objects inside are the stored ones.
        /// </summary>
        protected override List<StateData> States { get { return aspectRatioFitterStates.Cast<StateData>().ToList(); } }

        protected override void Write()
        {
            if(fitter == null) {
                fitter = GetComponent<AspectRatioFitter>();
            }
            AspectRatioFitterState state = aspectRatioFitterStates[GetStateIndex(CurrentStateId)];
            state.AspectMode = fitter.aspectMode;
            state.AspectRatio = fitter.aspectRatio;
            state.Clean = false;
        }

        protected override void Use()
        {
            AspectRatioFitterState state = aspectRatioFitterStates[GetStateIndex(CurrentStateId)];
            if(state.Clean) {
                return;
            }
            if(fitter == null) {
                fitter = GetComponent<AspectRatioFitter>();
            }
            fitter.aspectMode = state.AspectMode;
            fitter.aspectRatio = state.AspectRatio;
        }

        protected override void AddState(string name)
        {
            aspectRatioFitterStates.Add(new AspectRatioFitterState(name));
        }

        protected override void CopyStateData(string fromId, string toId)
        {
            if(fitter == null) {
                fitter = GetComponent<AspectRatioFitter>();
            }

            AspectRatioFitterState from = aspectRatioFitterStates[GetStateIndex(fromId)];
            AspectRatioFitterState to = aspectRatioFitterStates[GetStateIndex(toId)];
            to.AspectMode = from.AspectMode;
            to.AspectRatio = from.AspectRatio;
            to.Clean = from.Clean;
        }
    }

    [System.Serializable]
    public class AspectRatioFitterState : StateData
    {
        [SerializeField]
        private AspectRatioFitter.AspectMode aspectMode;

        [SerializeField]
        private float aspectRatio;

        public AspectRatioFitterState(string name) : base(name) {}

        public AspectRatioFitter.AspectMode AspectMode { get { return aspectMode; } set { aspectMode = value; } }
        public float AspectRatio { get { return aspectRatio; } set { aspectRatio = value; } }
    }
}
