/*
 * Builds the UI hierarchy on the first Init: a root kept across scene loads, a canvas sized to the
 * given reference resolution, and three layer objects whose UiPanel handles go into the static
 * PanelRoot fields; a later Init finds UiRoot.uiRoot set and returns.
 */
using UnityEngine;

namespace KEngine.UI
{
    public enum LoadType
    {
        Resources = 0,
    }

    /// <summary>
    /// The three layers panels are opened under, in drawing order.
    /// </summary>
    public static class PanelRoot
    {
        public static UiPanel WinPanel;
        public static UiPanel PopPanel;
        public static UiPanel TipsPanel;
    }

    public class UiManager : UnitySingleton<UiManager>
    {
        /// <summary>
        /// Builds the UI root once: UiRoot / UiCanvas / WinPanel, PopPanel, TipsPanel.
        /// </summary>
        public void Init(Vector2 referenceResolution)
        {
            if (UiRoot.uiRoot != null) return;
            GameObject root = new GameObject("UiRoot");
            // Marked while it is still a root object, so the canvas and layers added under it
            // afterwards survive scene loads with it.
            DontDestroyOnLoad(root);
            UiRoot.uiRoot = root.AddComponent<UiRoot>();
            GameObject canvas = NewUiObject("UiCanvas", root.transform);
            canvas.GetRectTransform().sizeDelta = referenceResolution;
            UiCanvas uiCanvas = canvas.AddComponent<UiCanvas>();
            uiCanvas.Canvas = canvas.AddComponent<Canvas>();
            UiRoot.uiRoot.UiCanvas = uiCanvas;
            // Later siblings draw on top in Unity UI, so tips cover pop-ups and pop-ups cover
            // windows.
            PanelRoot.WinPanel = NewUiObject("WinPanel", canvas.transform).AddComponent<UiPanel>();
            PanelRoot.PopPanel = NewUiObject("PopPanel", canvas.transform).AddComponent<UiPanel>();
            PanelRoot.TipsPanel = NewUiObject("TipsPanel", canvas.transform).AddComponent<UiPanel>();
        }

        private static GameObject NewUiObject(string name, Transform parent)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            // Passing false keeps the object's local values instead of adjusting them to hold its
            // world placement.
            go.transform.SetParent(parent, false);
            return go;
        }
    }
}
