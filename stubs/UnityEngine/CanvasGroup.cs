// Stand-in for UnityEngine's CanvasGroup (Unity is not here): the group settings of a UI panel, not applied.
namespace UnityEngine
{
    public sealed class CanvasGroup : Component
    {
        private float _alpha = 1f;

        /// Clamped to 0..1.
        public float alpha
        {
            get { return _alpha; }
            set { _alpha = Mathf.Clamp01(value); }
        }

        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
