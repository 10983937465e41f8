// Stand-in for UnityEngine.Object and the asset types (headless engine): Unity's null semantics
// for destroyed objects, Instantiate as a deep copy and Destroy at the end of the frame.
using System;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name = string.Empty;
        internal bool destroyed;

        public virtual string name { get => m_Name; set => m_Name = value; }

        public static T Instantiate<T>(T original) where T : Object => (T)Scene.Clone(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Scene.Clone(original, parent);

        public static void Destroy(Object obj, float t = 0) => Scene.Destroy(obj, t);

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        /// <summary>
        /// Gives the bare name, where Unity's ToString adds the type in parentheses.
        /// </summary>
        public override string ToString() => name;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T asset = (T)Activator.CreateInstance(typeof(T), true);
            Scene.FillBlank(asset, null);
            return asset;
        }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Material : Object { }

    public class Font : Object { }
}
