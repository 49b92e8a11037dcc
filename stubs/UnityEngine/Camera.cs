// Stand-in for UnityEngine.Camera (Unity is not here): nothing is drawn; Camera.main is the first enabled
// Camera on an active scene object tagged "MainCamera".
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float depth { get; set; }

        public static Camera main
        {
            get
            {
                lock (Engine.Gate)
                    return Engine.Running().OfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
            }
        }
    }
}
