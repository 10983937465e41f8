using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// Horizontal row of items (its children) that can be moved to bring one of them in place.
    /// </summary>
    public class ScrollableCarousel : MonoBehaviour
    {
        // --------------------
        // API
        // --------------------

        /// <summary>
        /// Moves the row along x so that child index stands at the target's x.
        /// </summary>
        public void SnapTo(int index, Transform target)
        {
            float offset = target.position.x - transform.GetChild(index).position.x;
            transform.position += new Vector3(offset, 0, 0);
        }
    }
}
