using KEngine;
using UnityEngine;

namespace BlackHole
{
    /// <summary>
    /// Moves HUD anchors below the notch on screens that have one.
    /// </summary>
    public class ScreenAdapter : Singleton<ScreenAdapter>
    {
        private const float NotchHeight = 60f;

        public void ChangeTopAnchor(Transform tr, float offset)
        {
            if (!Singleton<SDKManager>.Instance.HasNotchInScreen()) return;
            RectTransform rt = (RectTransform)tr;
            rt.anchoredPosition -= new Vector2(0, NotchHeight + offset);
        }
    }
}
