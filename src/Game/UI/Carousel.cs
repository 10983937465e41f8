using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// A wheel of itemCount equal sections that spins to a given section.
    /// </summary>
    public class Carousel : MonoBehaviour
    {
        [SerializeField] private int itemCount = 8;

        // --------------------
        // API
        // --------------------

        /// <summary>
        /// Turns counterclockwise (positive z) by item sections from rest, then waits until the
        /// spin ends. Logo k sits k sections counterclockwise of the pointer, so the wheel stops on
        /// logo (itemCount - item % itemCount) % itemCount, as DailyRewardScreen opens; e.g. with 8
        /// sections, 13 steps (585 degrees) stop on logo 3.
        /// </summary>
        public IEnumerator SpinTo(int item, float time)
        {
            transform.localEulerAngles = Vector3.zero;
            transform.DOLocalRotate(new Vector3(0, 0, item * (360f / itemCount)), time, RotateMode.FastBeyond360).SetEase(Ease.OutQuad);
            yield return new WaitForSeconds(time);
        }
    }
}
