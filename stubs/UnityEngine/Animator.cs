// Stand-in for UnityEngine's Animator and AnimatorStateInfo (Unity is not here): no clips play; the animator
// records the state last played so that scripts and tests can ask for it.
namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        /// The state last played or cross-faded to (null before any).
        public string CurrentState { get; private set; }

        public void Play(string stateName, int layer = -1)
        {
            CurrentState = stateName;
        }

        /// The fade is instant here: the target state is current at once.
        public void CrossFade(string stateName, float transitionDuration)
        {
            CurrentState = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(CurrentState);
        }

        /// Ends the recorder's playback mode in Unity; nothing is recorded here.
        public void StopPlayback()
        {
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string _state;

        public AnimatorStateInfo(string state)
        {
            _state = state;
        }

        /// True for the state's name, bare or with its layer ("Base Layer.Idle").
        public bool IsName(string name)
        {
            return _state != null && (name == _state || name == "Base Layer." + _state);
        }
    }
}
