// Stand-in for UnityEngine.UI's GridLayoutGroup (Unity is not here): keeps its settings; nothing is laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : UIBehaviour
    {
        private int _constraintCount = 2;

        /// Cells per row or column when constrained; at least 1, as in Unity.
        public int constraintCount
        {
            get { return _constraintCount; }
            set { _constraintCount = Mathf.Max(1, value); }
        }
    }
}
