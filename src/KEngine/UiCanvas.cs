using UnityEngine;

namespace KEngine
{
    /// <summary>
    /// The UI canvas; its RectTransform is sized to the reference resolution.
    /// </summary>
    public class UiCanvas : MonoBehaviour
    {
        public Canvas Canvas;
    }
}
