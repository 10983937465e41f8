/*
 * Records named snapshots of a sibling CanvasScaler's reference resolution and width-or-height
 * match value. Write captures the scaler's current values into the snapshot at
 * GetStateIndex(CurrentStateId) and clears its Clean flag. Use applies that snapshot back to the
 * scaler and does nothing when the flag is set. CopyStateData clones every field, Clean included,
 * from one state id to another. AddState appends a snapshot that holds a zero reference resolution
 * and a match of 0 until the first Write.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ZenroVex
{
    [ExecuteInEditMode, DisallowMultipleComponent, RequireComponent(typeof(CanvasScaler))]
    public class CanvasScalerSwitcher : Switcher
    {
        private CanvasScaler scaler;

        [SerializeField, HideInInspector]
        private List<CanvasScalerState> canvasScalerStates = new List<CanvasScalerState>();

        /// <summary>
        /// Returns a fresh list on each read, so the caller can't grow or shrink canvasScalerStates
        /// through it, but edits to the returned states do land in the stored ones.
        /// </summary>
        protected override List<StateData> States { get { return canvasScalerStates.Cast<StateData>().ToList(); } }

        protected override void Write()
        {
            if(scaler == null) {
                scaler = GetComponent<CanvasScaler>();
            }
            CanvasScalerState state = canvasScalerStates[GetStateIndex(CurrentStateId)];
            state.ReferenceResolution = scaler.referenceResolution;
            state.MatchWidthOrHeight = scaler.matchWidthOrHeight;
            state.Clean = false;
        }

        protected override void Use()
        {
            CanvasScalerState state = canvasScalerStates[GetStateIndex(CurrentStateId)];
            // A snapshot flagged Clean is skipped, and the scaler keeps whatever values it already
            // has.
            if(state.Clean) {
                return;
            }

            if(scaler == null) {
                scaler = GetComponent<CanvasScaler>();
            }
            scaler.referenceResolution = state.ReferenceResolution;
            scaler.matchWidthOrHeight = state.MatchWidthOrHeight;
        }

        protected override void CopyStateData(string fromId, string toId)
        {
            if(scaler == null) {
                scaler = GetComponent<CanvasScaler>();
            }

            CanvasScalerState from = canvasScalerStates[GetStateIndex(fromId)];
            CanvasScalerState to = canvasScalerStates[GetStateIndex(toId)];
            to.ReferenceResolution = from.ReferenceResolution;
            to.MatchWidthOrHeight = from.MatchWidthOrHeight;
            to.Clean = from.Clean;
        }

        protected override void AddState(string name)
        {
            canvasScalerStates.Add(new CanvasScalerState(name));
        }
    }

    [System.Serializable]
    public class CanvasScalerState : StateData
    {
        [SerializeField]
        private Vector2 referenceResolution;

        [SerializeField]
        private float matchWidthOrHeight;

        public CanvasScalerState(string name) : base(name) { }

        public Vector2 ReferenceResolution { get { return referenceResolution; } set { referenceResolution = value; } }
        public float MatchWidthOrHeight { get { return matchWidthOrHeight; } set { matchWidthOrHeight = value; } }
    }
}
