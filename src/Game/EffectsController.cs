using DG.Tweening;
using UnityEngine;

namespace Game
{
    public enum EffectType
    {
        Shaking, Scalling, Rolling
    }

    /// <summary>
    /// Short tweens on views and self-removing effect copies.
    /// </summary>
    public class EffectsController : MonoBehaviour
    {
        public static EffectsController Instance { get; private set; }

        // The copies remove themselves after their ObjectDestroyer countdown.
        [SerializeField] private ObjectDestroyer moneyClickEffectPrefab;
        [SerializeField] private ObjectDestroyer boostCollectionEffectPrefab;

        // --------------------
        // API
        // --------------------
        public void TransformEffect(Transform target, EffectType type)
        {
            switch (type)
            {
                case EffectType.Shaking:
                    // Tilted, then wobbles back to rest.
                    target.localEulerAngles = new Vector3(0, 0, 15);
                    target.DOLocalRotate(Vector3.zero, 0.5f).SetEase(Ease.OutBack);
                    break;
                case EffectType.Scalling:
                    // A pop: a little larger, then back to its size.
                    target.localScale = Vector3.one * 1.2f;
                    target.DOScale(1, 0.3f).SetEase(Ease.OutBack);
                    break;
                case EffectType.Rolling:
                    // One full clockwise turn.
                    target.localEulerAngles = Vector3.zero;
                    target.DOLocalRotate(new Vector3(0, 0, -360), 0.5f, RotateMode.FastBeyond360);
                    break;
            }
        }

        public void ShowMoneyClickEffect(Vector3 position)
        {
            Instantiate(moneyClickEffectPrefab, transform).transform.position = position;
        }

        public void ShowBoostCollectionEffect(Vector3 position)
        {
            Instantiate(boostCollectionEffectPrefab, transform).transform.position = position;
        }

        // --------------------
        // CONSTRUCT
        // --------------------
        private void Awake()
        {
            Instance = this;
        }
    }
}
