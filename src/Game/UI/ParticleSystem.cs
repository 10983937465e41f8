/*
 * Spawns UI particles one by one through a self-restarting coroutine. Each one is a copy of the
 * prefab, placed at this object's position, given a random sprite and timed to be destroyed.
 */
namespace Game.UI
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;
    
    public class ParticleSystem : MonoBehaviour
    {
        [SerializeField]
        private GameObject particlePrefab;

        [SerializeField]
        private Sprite[] sprites;

        [SerializeField]
        private float lifeTime;

        [SerializeField]
        private float spawnPeriod;

        public bool emit = true;

        private void Awake()
        {
            // With a period of zero or less no coroutine starts, so nothing is ever spawned.
            if (this.spawnPeriod > 0)
            {
                StartCoroutine(this.Emit());
            }
        }

        private IEnumerator Emit()
        {
            // Turning emit off skips spawning but keeps the timing loop alive, so spawning picks
            // up again when it is turned back on.
            if (this.emit)
            {
                // Particles go under the parent, not under this object, so they don't follow this
                // object if it moves.
                GameObject particle = Instantiate(this.particlePrefab, this.transform.parent);
                particle.transform.position = this.transform.position;
                particle.GetComponent<Image>().sprite = sprites[Random.Range(0, sprites.Length)];
                particle.GetComponent<ObjectDestroyer>().Destroy(lifeTime);
            }

            yield return new WaitForSeconds(this.spawnPeriod);

            // Each pass starts a fresh coroutine and then ends, which repeats spawning every
            // spawnPeriod seconds.
            StartCoroutine(this.Emit());
        }
    }
}
