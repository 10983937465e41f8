/*
 * Keeps a separate snapshot of a UI component's settings for each screen state and swaps snapshots
 * when the screen state changes. On Awake, Update and OnGUI, Switcher.Process first makes sure a
 * StateData exists for every id of the chosen StatesSet. It then copies data across when the set
 * was changed and asks OrientationChangeHandler for the current id. When that id differs from the
 * stored one, it calls Use to apply the matching snapshot. Outside play mode it also calls Write
 * on every pass, recording the component's live settings into the current snapshot. Subclasses for
 * RectTransform, its parent, ScrollRect and Text hold the serialized snapshot list and do the
 * per-field copying.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenroVex
{
	/// <summary>
	/// Serializable bag of layout values with plain get/set accessors, built on StateData so it
	/// carries an id and a Clean flag like the other state types.
	/// </summary>
	[Serializable]
	public class LayoutElementState : StateData
	{
		[SerializeField]
		private bool ignoreLayout;
		[SerializeField]
		private float minWidth;
		[SerializeField]
		private float minHeight;
		[SerializeField]
		private float preferredWidth;
		[SerializeField]
		private float preferredHeight;
		[SerializeField]
		private float flexibleWidth;
		[SerializeField]
		private float flexibleHeight;

		//-------------------------------------------
		public LayoutElementState(string name)
			: base(name)
		{
		}

		//-------------------------------------------
		public bool IgnoreLayout
		{
			get { return ignoreLayout; }
			set { ignoreLayout = value; }
		}

		public float MinWidth
		{
			get { return minWidth; }
			set { minWidth = value; }
		}

		public float MinHeight
		{
			get { return minHeight; }
			set { minHeight = value; }
		}

		public float PreferredWidth
		{
			get { return preferredWidth; }
			set { preferredWidth = value; }
		}

		public float PreferredHeight
		{
			get { return preferredHeight; }
			set { preferredHeight = value; }
		}

		public float FlexibleWidth
		{
			get { return flexibleWidth; }
			set { flexibleWidth = value; }
		}

		public float FlexibleHeight
		{
			get { return flexibleHeight; }
			set { flexibleHeight = value; }
		}
	}

	/// <summary>
	/// Static helpers that sort the screen into phone or tablet by physical diagonal, and into
	/// portrait or landscape by pixel size. They also map each StatesSet to the state ids a
	/// Switcher must hold.
	/// </summary>
	public class OrientationChangeHandler
	{
		//-------------------------------------------
		// States sets
		//-------------------------------------------
		private static Dictionary<string, string> PortraitLandscapeSet = new Dictionary<string, string>() {
			{PortraitId, PortraitId},
			{LandscapeId, LandscapeId}
		};

		/// <summary>
		/// Keys are the state ids that Switcher.CreateMissingStates creates and GetStateIndex looks
		/// up; the values are display names that the shown code does not read.
		/// </summary>
		private static Dictionary<string, string> PhoneTabletSet = new Dictionary<string, string>() {
			{PhoneId, PhoneId},
			{TabletId, TabletId}
		};

		/// <summary>
		/// The keys here are the same strings that GetCurrentStateId returns for the combined set,
		/// so every id it yields has a state after CreateMissingStates.
		/// </summary>
		private static Dictionary<string, string> PortraitLandscapePhoneTabletSet = new Dictionary<string, string>() {
			{PortraitPhoneId, "P Phone"},
			{LandscapePhoneId, "L Phone"},
			{PortraitTabletId, "P Tablet"},
			{LandscapeTabletId, "L Tablet"}
		};

		//-------------------------------------------
		// Orientation id
		//-------------------------------------------
		public const string PortraitId = "Portrait";
		public const string LandscapeId = "Landscape";
		//-------------------------------------------
		// Phone id
		//-------------------------------------------
		public const string PhoneId = "Phone";
		public const string TabletId = "Tablet";
		//-------------------------------------------
		// PortraitLandscapePhoneTabletSet id
		//-------------------------------------------
		public const string PortraitPhoneId = "PortraitPhone";
		public const string LandscapePhoneId = "LandscapePhone";
		public const string PortraitTabletId = "PortraitTablet";
		public const string LandscapeTabletId = "LandscapeTablet";
		//-------------------------------------------
		// Thresholds to orientation change
		//-------------------------------------------
		private const float DiagonalThreshold = 6.5f;
		private const float AspectThreshold = 1.35f;

		//-------------------------------------------
		public static bool IsTablet
		{
			get
			{
				// Pixel counts are divided by dots per inch to get inches. For example, 1080x1920
				// at 440 dpi gives 2.45 by 4.36 inches, a diagonal of about 5.0, which is below
				// 6.5 and so counts as a phone. 1536x2048 at 264 dpi gives 5.82 by 7.76 inches, a
				// diagonal of about 9.7, which counts as a tablet. With a dpi of 0 the float
				// division yields infinity, so the check reports a tablet.
				float widthInches = Screen.width / Screen.dpi;
				float heightInches = Screen.height / Screen.dpi;
				float physicalDiagonalSize = Mathf.Sqrt(widthInches * widthInches + heightInches * heightInches);

				return physicalDiagonalSize >= DiagonalThreshold;
			}
		}

		//-------------------------------------------
		public static bool IsPhone
		{
			// Exact complement of IsTablet, so every screen is exactly one of phone or tablet.
			get { return !IsTablet; }
		}

		//-------------------------------------------
		public static bool IsIphoneX
		{
			get
			{
				// Both sides are cast to float so the ratio keeps its fraction instead of
				// truncating to an integer.
				float ratio = (float)Screen.width / (float)Screen.height;

				// Matches either the exact pixel size in either orientation, or a ratio within
				// 0.01 of one of two constants, one above 1 and one below 1.
				return Screen.width == 2436 && Screen.height == 1125 ||
					Screen.width == 1125 && Screen.height == 2436 ||
					Mathf.Abs(ratio - 2.1653333f) < 0.01f ||
					Mathf.Abs(ratio - 0.46182266f) < 0.01f;
			}
		}

		//-------------------------------------------
		public static bool IsLandscape
		{
			// A square screen, where width equals height, counts as portrait.
			get { return Screen.width > Screen.height; }
		}

		//-------------------------------------------
		public static bool IsPortrait
		{
			get { return !IsLandscape; }
		}

		//-------------------------------------------
		public static Dictionary<string, string> GetStatesSetIdWithNames(StatesSet set)
		{
			// Returns the shared static dictionary itself, so a caller that changes it changes it
			// for every switcher. An enum value without a case throws UnityException.
			switch (set)
			{
				case StatesSet.PhoneTablet:
				{
					return PhoneTabletSet;
				}
				case StatesSet.PortraitLandscape:
				{
					return PortraitLandscapeSet;
				}
				case StatesSet.PortraitLandscapePhoneTablet:
				{
					return PortraitLandscapePhoneTabletSet;
				}
				default:
				{
					throw new UnityException("No implementation for such set of states! Set name: " + set.ToString());
				}
			}
		}

		//-------------------------------------------
		public static string GetCurrentStateId(StatesSet set)
		{
			// For example, a 2048x1536 screen at 264 dpi is wider than tall and has a diagonal of
			// about 9.7, so the combined set yields LandscapeTabletId. Every id returned here is a
			// key of the matching dictionary from GetStatesSetIdWithNames.
			switch (set)
			{
				case StatesSet.PortraitLandscape:
				{
					return IsLandscape ? LandscapeId : PortraitId;
				}
				case StatesSet.PortraitLandscapePhoneTablet:
				{
					if (IsTablet)
					{
						return IsLandscape ? LandscapeTabletId : PortraitTabletId;
					}
					else
					{
						return IsLandscape ? LandscapePhoneId : PortraitPhoneId;
					}
				}
				case StatesSet.PhoneTablet:
				{
					return IsTablet ? TabletId : PhoneId;
				}
				default:
					{
					throw new UnityException("No implementation for such set of states! Set name: " + set.ToString());
	
				}
			}
		}

		//-------------------------------------------
		public static int LastChoice
		{
			// Persisted in PlayerPrefs as the int value of a StatesSet, with 0 when nothing is
			// stored. Switcher.Reset reads it and StatesSetTransference writes it.
			get { return PlayerPrefs.GetInt("LastChoice", 0); }
			set { PlayerPrefs.SetInt("LastChoice", value); }
		}
	}

	//-------------------------------------------
	[ExecuteInEditMode, DisallowMultipleComponent, RequireComponent(typeof(RectTransform))]
	public class RectTransformParentSwitcher : RectTransformSwitcher
	{
		//-------------------------------------------
		protected override void Write()
		{
			// Records the current parent into the active state, then lets the base class record
			// geometry and clear Clean. The cast of transform is valid because RectTransform is a
			// required component.
			if (rect == null)
			{
				rect = (RectTransform)transform;
			}

			rectTransformStates[GetStateIndex(CurrentStateId)].Parent = rect.parent;

			base.Write();
		}

		//-------------------------------------------
		protected override void Use()
		{
			// A state that was never written keeps its Clean flag, so switching into it leaves
			// parent and geometry untouched.
			RectTransformSwitcherState state = rectTransformStates[GetStateIndex(CurrentStateId)];
			if (state.Clean)
			{
				return;
			}

			if (rect == null)
			{
				rect = (RectTransform)transform;
			}

			// The parent is applied before base.Use sets the local position, anchors and size,
			// because those values are relative to the parent. Reparenting afterwards would keep
			// the world position and alter the stored local values.
			rect.SetParent(state.Parent);

			base.Use();
		}

		//-------------------------------------------
		protected override void CopyStateData(string fromId, string toId)
		{
			if (rect == null)
			{
				rect = (RectTransform)transform;
			}

			// Copies the parent reference; base.CopyStateData then copies geometry and the Clean
			// flag.
			rectTransformStates[GetStateIndex(toId)].Parent = rectTransformStates[GetStateIndex(fromId)].Parent;

			base.CopyStateData(fromId, toId);
		}
	}

	//-------------------------------------------
	[ExecuteInEditMode, DisallowMultipleComponent, RequireComponent(typeof(RectTransform))]
	public class RectTransformSwitcher : Switcher
	{
		/// <summary>
		/// Fetched lazily in each method because Process can call Write, Use or CopyStateData as
		/// early as Awake.
		/// </summary>
		protected RectTransform rect;

		/// <summary>
		/// One entry per state id, added by AddState. Entries from earlier sets are kept, so their
		/// data survives switching sets back and forth.
		/// </summary>
		[SerializeField, HideInInspector]
		protected List<RectTransformSwitcherState> rectTransformStates = new List<RectTransformSwitcherState>();

		//-------------------------------------------
		protected override List<StateData> States
		{
			// Builds a new list on each access. It holds the same state objects, but adding to it
			// would not add to rectTransformStates, which is why adding goes through the abstract
			// AddState.
			get { return rectTransformStates.Cast<StateData>().ToList(); }
		}

		//-------------------------------------------
		protected override void Write()
		{
			if (rect == null)
			{
				rect = (RectTransform)transform;
			}

			// GetStateIndex throws if the id is missing; Process runs CreateMissingStates first so
			// the current id exists.
			RectTransformSwitcherState state = rectTransformStates[GetStateIndex(CurrentStateId)];

			state.AnchoredPosition = rect.anchoredPosition;
			// The z offset is stored separately because anchoredPosition is two-dimensional; Use
			// rebuilds it through anchoredPosition3D.
			state.LocalPositionZ = rect.anchoredPosition3D.z;
	
			state.Anchors.Min = rect.anchorMin;
			state.Anchors.Max = rect.anchorMax;
			state.Pivot = rect.pivot;
	
			state.LocalScale = rect.localScale;
			// Rotation is kept as Euler angles and turned back into a quaternion by Use. The round
			// trip may give different but equivalent angles.
			state.LocalRotation = rect.localRotation.eulerAngles;
			state.SizeDelta = rect.sizeDelta;
	
			// Marks the state as holding recorded data, which is what lets Use apply it.
			state.Clean = false;
		}

		//-------------------------------------------
		protected override void Use()
		{
			RectTransformSwitcherState state = rectTransformStates[GetStateIndex(CurrentStateId)];
			// Skips states that were never recorded. Write only runs outside play mode, so a state
			// never visited in the editor stays Clean in a build.
			if (state.Clean)
			{
				return;
			}

			if (rect == null)
			{
				rect = (RectTransform)transform;
			}

			rect.anchoredPosition = state.AnchoredPosition;
			// Sets x and y again together with the stored z.
			rect.anchoredPosition3D = new Vector3(state.AnchoredPosition.x, state.AnchoredPosition.y, state.LocalPositionZ);

			rect.anchorMin = state.Anchors.Min;
			rect.anchorMax = state.Anchors.Max;
			rect.pivot = state.Pivot;

			rect.localRotation = Quaternion.Euler(state.LocalRotation);
			rect.localScale = state.LocalScale;
			rect.sizeDelta = state.SizeDelta;
		}

		//-------------------------------------------
		protected override void CopyStateData(string fromId, string toId)
		{
			if (rect == null)
			{
				rect = (RectTransform)transform;
			}

			RectTransformSwitcherState fromState = rectTransformStates[GetStateIndex(fromId)];
			RectTransformSwitcherState toState = rectTransformStates[GetStateIndex(toId)];

			// Copies field by field rather than swapping state objects, so each id keeps its own
			// state instance.
			toState.AnchoredPosition = fromState.AnchoredPosition;
			toState.LocalPositionZ = fromState.LocalPositionZ;

			// Min and Max are copied into the target's own Anchors object rather than assigning
			// the source object, so the two states never share one Anchors instance.
			toState.Anchors.Min = fromState.Anchors.Min;
			toState.Anchors.Max = fromState.Anchors.Max;
			toState.Pivot = fromState.Pivot;
			
			toState.LocalScale = fromState.LocalScale;
			toState.LocalRotation = fromState.LocalRotation;
			toState.SizeDelta = fromState.SizeDelta;

			// The target becomes applicable only if the source had been recorded.
			toState.Clean = fromState.Clean;
		}

		//-------------------------------------------
		protected override void AddState(string name)
		{
			// A new state starts Clean with the defaults below: centred pivot, anchors from 0 to
			// 1, unit scale.
			rectTransformStates.Add(new RectTransformSwitcherState(name));
		}
	}

	//-------------------------------------------
	[Serializable]
	public class RectTransformSwitcherState : StateData
	{
		[SerializeField]
		private Vector2 anchoredPosition = Vector2.zero;
		[SerializeField]
		private float localPositionZ;
		/// <summary>
		/// Only RectTransformParentSwitcher reads or writes this field; a plain
		/// RectTransformSwitcher leaves it null.
		/// </summary>
		[SerializeField]
		private Transform parent;
		/// <summary>
		/// Reference type, so Write and CopyStateData change this object in place through its Min
		/// and Max setters.
		/// </summary>
		[SerializeField]
		private Anchors anchors = new Anchors();
		[SerializeField]
		private Vector2 pivot = new Vector2(0.5f, 0.5f);
		[SerializeField]
		private Vector3 localRotation = Vector3.zero;
		[SerializeField]
		private Vector3 localScale = Vector3.one;
		[SerializeField]
		private Vector2 sizeDelta = Vector2.zero;

		//-------------------------------------------
		public RectTransformSwitcherState(string name)
			: base(name)
		{
		}

		//-------------------------------------------
		public Vector2 AnchoredPosition
		{
			get { return anchoredPosition; }
			set { anchoredPosition = value; }
		}

		public float LocalPositionZ
		{
			get { return localPositionZ; }
			set { localPositionZ = value; }
		}

		public Anchors Anchors
		{
			get { return anchors; }
			set { anchors = value; }
		}

		public Vector2 Pivot
		{
			get { return pivot; }
			set { pivot = value; }
		}

		public Vector3 LocalRotation
		{
			get { return localRotation; }
			set { localRotation = value; }
		}

		public Vector3 LocalScale
		{
			get { return localScale; }
			set { localScale = value; }
		}

		public Vector2 SizeDelta
		{
			get { return sizeDelta; }
			set { sizeDelta = value; }
		}

		public Transform Parent
		{
			get { return parent; }
			set { parent = value; }
		}
	}

	//-------------------------------------------
	[Serializable]
	public class Anchors
	{
		/// <summary>
		/// The defaults 0 and 1 stretch the element over the whole parent.
		/// </summary>
		[SerializeField]
		private Vector2 min = Vector2.zero;
		[SerializeField]
		private Vector2 max = Vector2.one;

		//-------------------------------------------
		public Vector2 Min
		{
			get { return min; }
			set { min = value; }
		}

		//-------------------------------------------
		public Vector2 Max
		{
			get { return max; }
			set { max = value; }
		}
	}

	//-------------------------------------------
	[ExecuteInEditMode, DisallowMultipleComponent, RequireComponent(typeof(UnityEngine.UI.ScrollRect))]
	public class ScrollRectSwitcher : Switcher
	{
		/// <summary>
		/// Found lazily with GetComponent on first use in any of the overridden methods.
		/// </summary>
		private UnityEngine.UI.ScrollRect scrollRect;

		/// <summary>
		/// One serialized entry per state id, hidden in the inspector and filled by AddState.
		/// </summary>
		[SerializeField, HideInInspector]
		private List<ScrollRectState> scrollRectStates = new List<ScrollRectState>();

		//-------------------------------------------
		// If it true - scroll rect content will be returned to zero when scene switch the state
		//-------------------------------------------
		private const bool ReturnContentToZeroOnUse = true;

		//-------------------------------------------
		protected override List<StateData> States
		{
			get { return scrollRectStates.Cast<StateData>().ToList(); }
		}

		//-------------------------------------------
		protected override void Write()
		{
			if (scrollRect == null)
			{
				scrollRect = GetComponent<UnityEngine.UI.ScrollRect>();
			}

			ScrollRectState state = scrollRectStates[GetStateIndex(CurrentStateId)];

			// Content, viewport and scrollbars are stored as object references, so each state can
			// point the ScrollRect at different objects.
			state.Content = scrollRect.content;

			state.Horizontal = scrollRect.horizontal;
			state.Vertical = scrollRect.vertical;
			state.MovementType = scrollRect.movementType;

			state.Elasticity = scrollRect.elasticity;
			state.Inertia = scrollRect.inertia;
			state.DecelerationRate = scrollRect.decelerationRate;
			state.ScrollSensitivity = scrollRect.scrollSensitivity;

			state.Viewport = scrollRect.viewport;
			state.HorizontalScrollbar = scrollRect.horizontalScrollbar;
			state.VerticalScrollbar = scrollRect.verticalScrollbar;

			state.Clean = false;
		}

		//-------------------------------------------
		protected override void Use()
		{
			ScrollRectState state = scrollRectStates[GetStateIndex(CurrentStateId)];
			// Leaves the ScrollRect untouched for a state that was never recorded.
			if (state.Clean)
			{
				return;
			}

			if (scrollRect == null)
			{
				scrollRect = GetComponent<UnityEngine.UI.ScrollRect>();
			}

			scrollRect.content = state.Content;

			scrollRect.horizontal = state.Horizontal;
			scrollRect.vertical = state.Vertical;
			scrollRect.movementType = state.MovementType;

			scrollRect.elasticity = state.Elasticity;
			scrollRect.inertia = state.Inertia;
			scrollRect.decelerationRate = state.DecelerationRate;
			scrollRect.scrollSensitivity = state.ScrollSensitivity;

			scrollRect.viewport = state.Viewport;
			scrollRect.horizontalScrollbar = state.HorizontalScrollbar;
			scrollRect.verticalScrollbar = state.VerticalScrollbar;

			// Only in play mode, scroll position is reset to normalized (0,0), the bottom-left. In
			// edit mode the content position is left where it is.
			if (Application.isPlaying)
			{
				scrollRect.normalizedPosition = Vector2.zero;
			}
		}

		//-------------------------------------------
		protected override void CopyStateData(string fromId, string toId)
		{
			if (scrollRect == null)
			{
				scrollRect = GetComponent<UnityEngine.UI.ScrollRect>();
			}

			ScrollRectState fromState = scrollRectStates[GetStateIndex(fromId)];
			ScrollRectState toState = scrollRectStates[GetStateIndex(toId)];

			toState.Content = fromState.Content;

			toState.Horizontal = fromState.Horizontal;
			toState.Vertical = fromState.Vertical;
			toState.MovementType = fromState.MovementType;

			toState.Elasticity = fromState.Elasticity;
			toState.Inertia = fromState.Inertia;
			toState.DecelerationRate = fromState.DecelerationRate;
			toState.ScrollSensitivity = fromState.ScrollSensitivity;

			toState.Viewport = fromState.Viewport;
			toState.HorizontalScrollbar = fromState.HorizontalScrollbar;
			toState.VerticalScrollbar = fromState.VerticalScrollbar;

			// Carries the recorded or unrecorded status of the source over to the target.
			toState.Clean = fromState.Clean;
		}

		//-------------------------------------------
		protected override void AddState(string name)
		{
			// New entries start Clean with default field values until the first Write.
			scrollRectStates.Add(new ScrollRectState(name));
		}
	}

	/// <summary>
	/// Serializable snapshot of ScrollRect settings, including object references, that
	/// ScrollRectSwitcher writes, applies and copies.
	/// </summary>
	[Serializable]
	public class ScrollRectState : StateData
	{
		[SerializeField]
		private RectTransform content;

		[SerializeField]
		private bool horizontal;
		[SerializeField]
		private bool vertical;
		[SerializeField]
		private UnityEngine.UI.ScrollRect.MovementType movementType;

		[SerializeField]
		private float elasticity;
		[SerializeField]
		private bool inertia;
		[SerializeField]
		private float decelerationRate;
		[SerializeField]
		private float scrollSensitivity;

		[SerializeField]
		private RectTransform viewport;
		[SerializeField]
		private Scrollbar horizontalScrollbar;
		[SerializeField]
		private Scrollbar verticalScrollbar;

		//-------------------------------------------
		public ScrollRectState(string name)
			: base(name)
		{
		}

		//-------------------------------------------
		public RectTransform Content
		{
			get { return content; }
			set { content = value; }
		}

		public bool Horizontal
		{
			get { return horizontal; }
			set { horizontal = value; }
		}

		public bool Vertical
		{
			get { return vertical; }
			set { vertical = value; }
		}

		public UnityEngine.UI.ScrollRect.MovementType MovementType
		{
			get { return movementType; }
			set { movementType = value; }
		}

		public float Elasticity
		{
			get { return elasticity; }
			set { elasticity = value; }
		}

		public bool Inertia
		{
			get { return inertia; }
			set { inertia = value; }
		}

		public float DecelerationRate
		{
			get { return decelerationRate; }
			set { decelerationRate = value; }
		}

		public float ScrollSensitivity
		{
			get { return scrollSensitivity; }
			set { scrollSensitivity = value; }
		}

		public RectTransform Viewport
		{
			get { return viewport; }
			set { viewport = value; }
		}

		public Scrollbar HorizontalScrollbar
		{
			get { return horizontalScrollbar; }
			set { horizontalScrollbar = value; }
		}

		public Scrollbar VerticalScrollbar
		{
			get { return verticalScrollbar; }
			set { verticalScrollbar = value; }
		}
	}

	/// <summary>
	/// Base for every switcher. ExecuteInEditMode makes Awake, Update and OnGUI, and so Process,
	/// run in the editor as well as in play mode.
	/// </summary>
	[ExecuteInEditMode]
	public abstract class Switcher : MonoBehaviour
	{
		/// <summary>
		/// The set of screen states this component keeps, chosen in the inspector; changing it is
		/// picked up by StatesSetTransference.
		/// </summary>
		[SerializeField]
		private StatesSet statesSet;
		/// <summary>
		/// Null until the first Process; while null, StatesSetTransference only records the set and
		/// copies nothing.
		/// </summary>
		[SerializeField, HideInInspector]
		private StatesSet? previousStatesSet;
		/// <summary>
		/// Starts empty, and GetCurrentStateId never returns an empty id, so the first Process
		/// always sees a change and calls Use.
		/// </summary>
		[SerializeField, HideInInspector]
		private string currentStateId = String.Empty;

		//-------------------------------------------
		public StatesSet CurrentStatesSet { get { return statesSet; } }
		public string CurrentStateId { get { return currentStateId; } }
		protected abstract List<StateData> States { get; }

		//-------------------------------------------
		protected virtual void Reset()
		{
			// Only when the component has no states yet does it take the set stored in LastChoice,
			// so a newly added switcher uses the last set picked. With nothing stored that is enum
			// value 0.
			if (!Application.isPlaying && States.Count == 0)
			{
				statesSet = (StatesSet)OrientationChangeHandler.LastChoice;
			}
		}

		//-------------------------------------------
		protected virtual void Awake()
		{
			// Process is run from Awake, every Update and every OnGUI. When the state id is
			// unchanged, a pass in play mode does nothing beyond the checks.
			Process();
		}

		//-------------------------------------------
		protected virtual void Update()
		{
			Process();
		}

		//-------------------------------------------
		protected virtual void OnGUI()
		{
			Process();
		}

		//-------------------------------------------
		protected abstract void Write();
		protected abstract void Use();

		//-------------------------------------------
		protected abstract void AddState(string name);
		protected abstract void CopyStateData(string fromId, string toId);

		//-------------------------------------------
		protected int GetStateIndex(string id)
		{
			// Linear search by id over a freshly built list; the first match wins.
			for (int i = 0; i < States.Count; ++i)
			{
				if (States[i].Id == id)
				{
					return i;
				}
			}

			// Thrown when no state has the id, for example when called before CreateMissingStates.
			throw new UnityException("Not found current state index! Id = " + id);
		}

		//-------------------------------------------
		private void Process()
		{
			// States are created before transference so CopyStateData finds both ids, and
			// transference runs before the id check so copied data is what Use applies.
			CreateMissingStates();
			StatesSetTransference();

			// Use runs only when the id changes. For example, rotating a phone from portrait to
			// landscape under PortraitLandscape switches the id to Landscape once and applies that
			// snapshot once.
			if (currentStateId != OrientationChangeHandler.GetCurrentStateId(statesSet))
			{
				currentStateId = OrientationChangeHandler.GetCurrentStateId(statesSet);
				Use();
			}

			// Write runs after any Use, so on a switch the new state's stored values are applied
			// first and then recorded back, rather than the old layout being written into the new
			// state.
			if (!Application.isPlaying)
			{
				Write();
			}
		}

		//-------------------------------------------
		private void CreateMissingStates()
		{
			// Adds a state for each id of the current set that is missing; states for ids of other
			// sets are never removed.
			foreach (string id in OrientationChangeHandler.GetStatesSetIdWithNames(statesSet).Keys)
			{
				if (!ContainsId(id))
				{
					AddState(id);
				}
			}
		}

		//-------------------------------------------
		private void StatesSetTransference()
		{
			// Runs when the set differs from the last one seen, or when none was seen yet; a null
			// previous value only leads to the assignment below.
			if (previousStatesSet != statesSet || !previousStatesSet.HasValue)
			{
				if (previousStatesSet.HasValue)
				{
					switch (previousStatesSet.Value)
					{
						// Moving from PortraitLandscape to the combined set copies Portrait into
						// both portrait ids and Landscape into both landscape ids. Moving to
						// PhoneTablet copies nothing.
						case StatesSet.PortraitLandscape:
						{
							switch (statesSet)
							{
								case StatesSet.PhoneTablet:
								{
									break;
								}
								case StatesSet.PortraitLandscapePhoneTablet:
								{
									CopyStateData(OrientationChangeHandler.PortraitId, OrientationChangeHandler.PortraitPhoneId);
									CopyStateData(OrientationChangeHandler.PortraitId, OrientationChangeHandler.PortraitTabletId);

									CopyStateData(OrientationChangeHandler.LandscapeId, OrientationChangeHandler.LandscapePhoneId);
									CopyStateData(OrientationChangeHandler.LandscapeId, OrientationChangeHandler.LandscapeTabletId);
									break;
								}
							}
							break;
						}
						case StatesSet.PortraitLandscapePhoneTablet:
						{
							switch (statesSet)
							{
								case StatesSet.PhoneTablet:
								{
									// Moving from the combined set to PhoneTablet takes the
									// snapshot matching the current orientation. For example, on a
									// landscape screen LandscapePhone goes to Phone and
									// LandscapeTablet goes to Tablet.
									CopyStateData(OrientationChangeHandler.IsLandscape ? OrientationChangeHandler.LandscapePhoneId : OrientationChangeHandler.PortraitPhoneId, OrientationChangeHandler.PhoneId);
									CopyStateData(OrientationChangeHandler.IsLandscape ? OrientationChangeHandler.LandscapeTabletId : OrientationChangeHandler.PortraitTabletId, OrientationChangeHandler.TabletId);
									break;
								}
								case StatesSet.PortraitLandscape:
								{
									// Moving from the combined set to PortraitLandscape takes the
									// snapshots of the current device class, so on a tablet
									// PortraitTablet goes to Portrait and LandscapeTablet goes to
									// Landscape.
									CopyStateData(OrientationChangeHandler.IsTablet ? OrientationChangeHandler.PortraitTabletId : OrientationChangeHandler.PortraitPhoneId, OrientationChangeHandler.PortraitId);
									CopyStateData(OrientationChangeHandler.IsTablet ? OrientationChangeHandler.LandscapeTabletId : OrientationChangeHandler.LandscapePhoneId, OrientationChangeHandler.LandscapeId);
									break;
								}
							}
							break;
						}
						case StatesSet.PhoneTablet:
						{
							switch (statesSet)
							{
								case StatesSet.PortraitLandscape:
								{
									break;
								}
								case StatesSet.PortraitLandscapePhoneTablet:
								{
									// Moving from PhoneTablet to the combined set copies each
									// device snapshot into both of its orientations; moving to
									// PortraitLandscape copies nothing.
									CopyStateData(OrientationChangeHandler.PhoneId, OrientationChangeHandler.PortraitPhoneId);
									CopyStateData(OrientationChangeHandler.PhoneId, OrientationChangeHandler.LandscapePhoneId);
									CopyStateData(OrientationChangeHandler.TabletId, OrientationChangeHandler.PortraitTabletId);
									CopyStateData(OrientationChangeHandler.TabletId, OrientationChangeHandler.LandscapeTabletId);
									break;
								}
							}
							break;
						}
					}

					// Stored only after a real change from a known earlier set, so Reset on the
					// next new switcher picks this set.
					OrientationChangeHandler.LastChoice = (int)statesSet;
				}
			}

			// Updated on every pass, so a change is handled once.
			previousStatesSet = statesSet;
		}

		//-------------------------------------------
		private bool ContainsId(string id)
		{
			// Linear scan used by CreateMissingStates to avoid adding a duplicate id.
			foreach (StateData state in States)
			{
				if (state.Id == id)
				{
					return true;
				}
			}

			return false;
		}
	}

	//-------------------------------------------
	[Serializable]
	public abstract class StateData
	{
		/// <summary>
		/// Set once by the constructor and exposed read-only, so a state's id never changes after
		/// AddState.
		/// </summary>
		[SerializeField]
		private string id = string.Empty;
		/// <summary>
		/// True until a Write records data; each Use skips a state while it is true, and
		/// CopyStateData passes it on.
		/// </summary>
		[SerializeField]
		private bool clean = true;

		//-------------------------------------------
		public StateData(string id)
		{
			this.id = id;
		}

		//-------------------------------------------
		public string Id
		{
			get { return id; }
		}

		public bool Clean
		{
			get { return clean; }
			set { clean = value; }
		}
	}

	//-------------------------------------------
	[ExecuteInEditMode, DisallowMultipleComponent, RequireComponent(typeof(Text))]
	public class TextSwitcher : Switcher
	{
		/// <summary>
		/// Found lazily with GetComponent; Text is a required component.
		/// </summary>
		private UnityEngine.UI.Text text;

		[SerializeField, HideInInspector]
		private List<TextState> textStates = new List<TextState>();

		//-------------------------------------------
		protected override List<StateData> States
		{
			get { return textStates.Cast<StateData>().ToList(); }
		}

		//-------------------------------------------
		protected override void Write()
		{
			if (text == null)
			{
				text = GetComponent<UnityEngine.UI.Text>();
			}

			// Records every listed Text setting, including the string itself, so each state can
			// show different wording as well as different styling.
			TextState state = textStates[GetStateIndex(CurrentStateId)];

			state.Text = text.text;
			state.Font = text.font;
			state.FontStyle = text.fontStyle;
			state.FontSize = text.fontSize;

			state.LineSpacing = text.lineSpacing;
			state.SupportRichText = text.supportRichText;
			state.Alignment = text.alignment;
			state.AlignByGeometry = text.alignByGeometry;

			state.HorizontalOverflow = text.horizontalOverflow;
			state.VerticalOverflow = text.verticalOverflow;
			state.ResizeTextForBestFit = text.resizeTextForBestFit;
			state.ResizeTextMaxSize = text.resizeTextMaxSize;
			state.ResizeTextMinSize = text.resizeTextMinSize;

			state.Color = text.color;
			state.Material = text.material;
			state.RaycastTarget = text.raycastTarget;

			// From here on Use will apply this state whenever its id becomes current.
			state.Clean = false;
		}

		//-------------------------------------------
		protected override void Use()
		{
			TextState state = textStates[GetStateIndex(CurrentStateId)];
			// A never-recorded state leaves the Text as it is.
			if (state.Clean)
			{
				return;
			}

			if (text == null)
			{
				text = GetComponent<UnityEngine.UI.Text>();
			}

			text.text = state.Text;
			text.font = state.Font;
			text.fontStyle = state.FontStyle;
			text.fontSize = state.FontSize;

			text.lineSpacing = state.LineSpacing;
			text.supportRichText = state.SupportRichText;
			text.alignment = state.Alignment;
			text.alignByGeometry = state.AlignByGeometry;

			text.horizontalOverflow = state.HorizontalOverflow;
			text.verticalOverflow = state.VerticalOverflow;
			text.resizeTextForBestFit = state.ResizeTextForBestFit;
			text.resizeTextMaxSize = state.ResizeTextMaxSize;
			text.resizeTextMinSize = state.ResizeTextMinSize;

			// Colour, material and raycast target are applied last together with the other fields;
			// their order has no effect on the result.
			text.color = state.Color;
			text.material = state.Material;
			text.raycastTarget = state.RaycastTarget;
		}

		//-------------------------------------------
		protected override void CopyStateData(string fromId, string toId)
		{
			if (text == null)
			{
				text = GetComponent<UnityEngine.UI.Text>();
			}

			TextState fromState = textStates[GetStateIndex(fromId)];
			TextState toState = textStates[GetStateIndex(toId)];

			toState.Text = fromState.Text;
			toState.Font = fromState.Font;
			toState.FontStyle = fromState.FontStyle;
			toState.FontSize = fromState.FontSize;

			toState.LineSpacing = fromState.LineSpacing;
			toState.SupportRichText = fromState.SupportRichText;
			toState.Alignment = fromState.Alignment;
			toState.AlignByGeometry = fromState.AlignByGeometry;

			toState.HorizontalOverflow = fromState.HorizontalOverflow;
			toState.VerticalOverflow = fromState.VerticalOverflow;
			toState.ResizeTextForBestFit = fromState.ResizeTextForBestFit;
			toState.ResizeTextMaxSize = fromState.ResizeTextMaxSize;
			toState.ResizeTextMinSize = fromState.ResizeTextMinSize;

			toState.Color = fromState.Color;
			toState.Material = fromState.Material;
			toState.RaycastTarget = fromState.RaycastTarget;

			// The target is applicable only if the source had been recorded.
			toState.Clean = fromState.Clean;
		}

		//-------------------------------------------
		protected override void AddState(string name)
		{
			// New state starts Clean with empty text and default values.
			textStates.Add(new TextState(name));
		}
	}

	//-------------------------------------------
	[Serializable]
	public class TextState : StateData
	{
		/// <summary>
		/// Serializable snapshot of Text settings that TextSwitcher writes, applies and copies
		/// field by field.
		/// </summary>
		[SerializeField]
		private string text = String.Empty;
		[SerializeField]
		private UnityEngine.Font font;
		[SerializeField]
		private UnityEngine.FontStyle fontStyle;
		[SerializeField]
		private int fontSize;

		[SerializeField]
		private float lineSpacing;
		[SerializeField]
		private bool supportRichText;
		[SerializeField]
		private UnityEngine.TextAnchor alignment;
		[SerializeField]
		private bool alignByGeometry;

		[SerializeField]
		private UnityEngine.HorizontalWrapMode horizontalOverflow;
		[SerializeField]
		private UnityEngine.VerticalWrapMode verticalOverflow;
		[SerializeField]
		private bool resizeTextForBestFit;
		[SerializeField]
		private int resizeTextMaxSize;
		[SerializeField]
		private int resizeTextMinSize;

		[SerializeField]
		private Color color;
		[SerializeField]
		private Material material;
		[SerializeField]
		private bool raycastTarget;

		//-------------------------------------------
		public TextState(string name)
			: base(name)
		{
		}

		//-------------------------------------------
		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		public UnityEngine.Font Font
		{
			get { return font; }
			set { font = value; }
		}

		public UnityEngine.FontStyle FontStyle
		{
			get { return fontStyle; }
			set { fontStyle = value; }
		}

		public int FontSize
		{
			get { return fontSize; }
			set { fontSize = value; }
		}

		public float LineSpacing
		{
			get { return lineSpacing; }
			set { lineSpacing = value; }
		}

		public bool SupportRichText
		{
			get { return supportRichText; }
			set { supportRichText = value; }
		}

		public UnityEngine.TextAnchor Alignment
		{
			get { return alignment; }
			set { alignment = value; }
		}

		public bool AlignByGeometry
		{
			get { return alignByGeometry; }
			set { alignByGeometry = value; }
		}

		public UnityEngine.HorizontalWrapMode HorizontalOverflow
		{
			get { return horizontalOverflow; }
			set { horizontalOverflow = value; }
		}

		public UnityEngine.VerticalWrapMode VerticalOverflow
		{
			get { return verticalOverflow; }
			set { verticalOverflow = value; }
		}

		public bool ResizeTextForBestFit
		{
			get { return resizeTextForBestFit; }
			set { resizeTextForBestFit = value; }
		}

		public int ResizeTextMaxSize
		{
			get { return resizeTextMaxSize; }
			set { resizeTextMaxSize = value; }
		}

		public int ResizeTextMinSize
		{
			get { return resizeTextMinSize; }
			set { resizeTextMinSize = value; }
		}

		public Color Color
		{
			get { return color; }
			set { color = value; }
		}

		public Material Material
		{
			get { return material; }
			set { material = value; }
		}

		public bool RaycastTarget
		{
			get { return raycastTarget; }
			set { raycastTarget = value; }
		}
	}
}
