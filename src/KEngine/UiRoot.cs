using UnityEngine;

namespace KEngine
{
    /// <summary>
    /// The root of the UI, kept across scene loads; UiManager.Init builds it.
    /// </summary>
    public class UiRoot : MonoBehaviour
    {
        public static UiRoot uiRoot;
        public UiCanvas UiCanvas;
    }
}
