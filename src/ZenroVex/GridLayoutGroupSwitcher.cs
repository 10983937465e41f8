/*
 * Captures and restores the full layout configuration of a sibling GridLayoutGroup as named
 * snapshots. Write reads every grid property into the snapshot at the current state's index and
 * clears its Clean flag. Use writes the snapshot back unless Clean is set, and CopyStateData
 * duplicates one snapshot into another. Padding is copied through new RectOffset objects in both
 * directions, so the grid and its snapshots never share one instance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ZenroVex
{
    [ExecuteInEditMode, DisallowMultipleComponent, RequireComponent(typeof(GridLayoutGroup))]
    public class GridLayoutGroupSwitcher : Switcher
    {
        private GridLayoutGroup grid;

        [SerializeField, HideInInspector]
        private List<GridLayoutGroupState> gridStates = new List<GridLayoutGroupState>();

        /// <summary>
        /// Returns a new list on each read; the stored states are the same objects, so edits made
        /// through it persist.
        /// </summary>
        protected override List<StateData> States { get { return gridStates.Cast<StateData>().ToList(); } }

        protected override void Write()
        {
            if(grid == null) {
                grid = GetComponent<GridLayoutGroup>();
            }

            GridLayoutGroupState state = gridStates[GetStateIndex(CurrentStateId)];
            // The setter copies the RectOffset, so later edits to the grid's padding don't leak
            // into this snapshot.
            state.Padding = grid.padding;
            state.CellSize = grid.cellSize;
            state.Spacing = grid.spacing;
            state.StartCorner = grid.startCorner;
            state.StartAxis = grid.startAxis;
            state.ChildAlignment = grid.childAlignment;
            state.Constraint = grid.constraint;
            state.ConstraintCount = grid.constraintCount;
            // Clearing Clean lets the next Use apply this snapshot.
            state.Clean = false;
        }

        protected override void Use()
        {
            GridLayoutGroupState state = gridStates[GetStateIndex(CurrentStateId)];
            if(state.Clean) {
                return;
            }

            if(grid == null) {
                grid = GetComponent<GridLayoutGroup>();
            }
            // The getter hands the grid a fresh copy, so editing the grid's padding afterwards
            // can't change the stored snapshot.
            grid.padding = state.Padding;
            grid.cellSize = state.CellSize;
            grid.spacing = state.Spacing;
            grid.startCorner = state.StartCorner;
            grid.startAxis = state.StartAxis;
            grid.childAlignment = state.ChildAlignment;
            grid.constraint = state.Constraint;
            grid.constraintCount = state.ConstraintCount;
        }

        protected override void CopyStateData(string fromId, string toId)
        {
            if(grid == null) {
                grid = GetComponent<GridLayoutGroup>();
            }

            GridLayoutGroupState from = gridStates[GetStateIndex(fromId)];
            GridLayoutGroupState to = gridStates[GetStateIndex(toId)];
            to.Padding = from.Padding;
            to.CellSize = from.CellSize;
            to.Spacing = from.Spacing;
            to.StartCorner = from.StartCorner;
            to.StartAxis = from.StartAxis;
            to.ChildAlignment = from.ChildAlignment;
            to.Constraint = from.Constraint;
            to.ConstraintCount = from.ConstraintCount;
            // Clean is copied as well, so Use skips the target exactly when it would skip the
            // source.
            to.Clean = from.Clean;
        }

        protected override void AddState(string name)
        {
            gridStates.Add(new GridLayoutGroupState(name));
        }
    }

    [System.Serializable]
    public class GridLayoutGroupState : StateData
    {
        /// <summary>
        /// Until the first Write, a new snapshot holds zero padding, 100×100 cells, zero spacing,
        /// enum zero values and a constraint count of 2.
        /// </summary>
        [SerializeField]
        private RectOffset padding = new RectOffset();

        [SerializeField]
        private Vector2 cellSize = new Vector2(100, 100);

        [SerializeField]
        private Vector2 spacing = Vector2.zero;

        [SerializeField]
        private GridLayoutGroup.Corner startCorner;

        [SerializeField]
        private GridLayoutGroup.Axis startAxis;

        [SerializeField]
        private TextAnchor childAlignment;

        [SerializeField]
        private GridLayoutGroup.Constraint constraint;

        [SerializeField]
        private int constraintCount = 2;

        public GridLayoutGroupState(string name) : base(name) {}

        /// <summary>
        /// Both accessors copy the four sides into a new RectOffset, so no caller gets or hands in
        /// a reference to the stored instance.
        /// </summary>
        public RectOffset Padding { get { return new RectOffset(padding.left, padding.right, padding.top, padding.bottom); } set { padding = new RectOffset(value.left, value.right, value.top, value.bottom); } }
        public Vector2 CellSize { get { return cellSize; } set { cellSize = value; } }
        public Vector2 Spacing { get { return spacing; } set { spacing = value; } }
        public GridLayoutGroup.Corner StartCorner { get { return startCorner; } set { startCorner = value; } }
        public GridLayoutGroup.Axis StartAxis { get { return startAxis; } set { startAxis = value; } }
        public TextAnchor ChildAlignment { get { return childAlignment; } set { childAlignment = value; } }
        public GridLayoutGroup.Constraint Constraint { get { return constraint; } set { constraint = value; } }
        public int ConstraintCount { get { return constraintCount; } set { constraintCount = value; } }
    }
}
