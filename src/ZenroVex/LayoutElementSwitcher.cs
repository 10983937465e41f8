/*
 * Keeps named snapshots of a sibling LayoutElement's ignore-layout flag and its minimum, preferred
 * and flexible sizes, and switches between them under the current state id. Write copies the
 * component's values into the current snapshot and clears Clean. Use writes them back unless Clean
 * is set. CopyStateData duplicates every field, Clean included, from one id to another. Each value
 * round-trips unchanged, so a -1, which LayoutElement treats as unset, is restored as it was.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ZenroVex
{
    [ExecuteInEditMode, DisallowMultipleComponent, RequireComponent(typeof(LayoutElement))]
    public class LayoutElementSwitcher : Switcher
    {
        private LayoutElement layoutElement;

        /// <summary>
        /// Serialized but hidden from the inspector; entries are addressed by the index that
        /// GetStateIndex returns, so their order matters.
        /// </summary>
        [SerializeField, HideInInspector]
        private List<LayoutElementState> gridLayoutGroupSwitcherStates = new List<LayoutElementState>();

        /// <summary>
        /// A copy of the list is returned on each read, so the caller cannot add or remove stored
        /// states through it.
        /// </summary>
        protected override List<StateData> States { get { return gridLayoutGroupSwitcherStates.Cast<StateData>().ToList(); } }

        protected override void Write()
        {
            if(layoutElement == null) {
                layoutElement = GetComponent<LayoutElement>();
            }
            LayoutElementState state = gridLayoutGroupSwitcherStates[GetStateIndex(CurrentStateId)];
            state.IgnoreLayout = layoutElement.ignoreLayout;
            state.MinWidth = layoutElement.minWidth;
            state.MinHeight = layoutElement.minHeight;
            state.PreferredWidth = layoutElement.preferredWidth;
            state.PreferredHeight = layoutElement.preferredHeight;
            state.FlexibleWidth = layoutElement.flexibleWidth;
            state.FlexibleHeight = layoutElement.flexibleHeight;
            // Clearing Clean lets the next Use apply what was just captured.
            state.Clean = false;
        }

        protected override void Use()
        {
            LayoutElementState state = gridLayoutGroupSwitcherStates[GetStateIndex(CurrentStateId)];
            // Clean snapshots are not applied, and the element keeps its current values.
            if(state.Clean) {
                return;
            }
            if(layoutElement == null) {
                layoutElement = GetComponent<LayoutElement>();
            }
            layoutElement.ignoreLayout = state.IgnoreLayout;
            layoutElement.minWidth = state.MinWidth;
            layoutElement.minHeight = state.MinHeight;
            layoutElement.preferredWidth = state.PreferredWidth;
            layoutElement.preferredHeight = state.PreferredHeight;
            layoutElement.flexibleWidth = state.FlexibleWidth;
            layoutElement.flexibleHeight = state.FlexibleHeight;
        }

        protected override void CopyStateData(string fromId, string toId)
        {
            if(layoutElement == null) {
                layoutElement = GetComponent<LayoutElement>();
            }

            LayoutElementState from = gridLayoutGroupSwitcherStates[GetStateIndex(fromId)];
            LayoutElementState to = gridLayoutGroupSwitcherStates[GetStateIndex(toId)];
            to.IgnoreLayout = from.IgnoreLayout;
            to.MinWidth = from.MinWidth;
            to.MinHeight = from.MinHeight;
            to.PreferredWidth = from.PreferredWidth;
            to.PreferredHeight = from.PreferredHeight;
            to.FlexibleWidth = from.FlexibleWidth;
            to.FlexibleHeight = from.FlexibleHeight;
            to.Clean = from.Clean;
        }

        protected override void AddState(string name)
        {
            gridLayoutGroupSwitcherStates.Add(new LayoutElementState(name));
        }
    }
}
