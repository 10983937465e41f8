// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (headless engine): lifecycle
// methods are found by name and run by the Scene and the frame loop.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);

        /// <summary>Gives a new component its default parts (a Button its label, an Image its sprite).</summary>
        internal virtual void Setup() { }
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        public bool isActiveAndEnabled => m_Enabled && go.activeInHierarchy;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour behaviour) Scene.EnabledChanged(behaviour);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enabledCalled, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Scene.StartCoroutine(this, routine);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal double waitUntil;
        internal Coroutine waitFor;
        internal int lastFrame = -1;
        internal bool done;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>A device: the stand-in plays nothing.</summary>
        public void PlayOneShot(AudioClip clip) { }
    }
}
