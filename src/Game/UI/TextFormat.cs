using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// The format string of the label it sits on.
    /// </summary>
    public class TextFormat : MonoBehaviour
    {
        public string format = "{0}";
    }
}
