/*
 * Extension helpers over Unity transforms and objects: name lookups search the hierarchy
 * recursively and then fetch a component from the match, and a hex string parses into a colour.
 * The Text and Image lookups, on either a Transform or a GameObject, all go through GetByName,
 * which relies on GetChildByName.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace KEngine
{
    public static class UnityEngineExtend
    {
        /// <summary>
        /// The first descendant named name, depth first, inactive ones included; null if none.
        /// </summary>
        public static Transform GetChildByName(this Transform tr, string name)
        {
            for (int i = 0; i < tr.childCount; i++)
            {
                Transform child = tr.GetChild(i);
                // A matching child wins before its own subtree is searched, and a child's whole
                // subtree is searched before the next sibling; the starting transform's own name
                // is never tested.
                Transform found = child.name == name ? child : child.GetChildByName(name);
                if (found != null) return found;
            }
            return null;
        }

        public static Text GetTextByName(this Transform tr, string name)
        {
            return GetByName<Text>(tr, name);
        }

        public static Text GetTextByName(this GameObject go, string name)
        {
            return GetByName<Text>(go.transform, name);
        }

        public static Image GetImageByName(this Transform tr, string name)
        {
            return GetByName<Image>(tr, name);
        }

        public static Image GetImageByName(this GameObject go, string name)
        {
            return GetByName<Image>(go.transform, name);
        }

        private static T GetByName<T>(Transform tr, string name) where T : Component
        {
            Transform child = tr.GetChildByName(name);
            // A match that lacks the component gives null, the same as no match.
            return child == null ? null : child.GetComponent<T>();
        }

        /// <summary>
        /// An instance of prefab under parent at the parent's origin, unrotated and unscaled.
        /// </summary>
        public static GameObject CreateLocalChild(this GameObject parent, GameObject prefab)
        {
            GameObject go = Object.Instantiate(prefab, parent.transform);
            go.name = prefab.name;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            return go;
        }

        public static void HideAllChild(this Transform tr)
        {
            for (int i = 0; i < tr.childCount; i++)
            {
                // Only direct children are switched off; deeper descendants keep their own active
                // flag but stop being active in the hierarchy.
                tr.GetChild(i).gameObject.SetActive(false);
            }
        }

        public static RectTransform GetRectTransform(this GameObject go)
        {
            // Gives null when the object has a plain Transform rather than a RectTransform.
            return go.transform as RectTransform;
        }

        /// <summary>
        /// "RRGGBB" (a leading '#' and surrounding spaces allowed) to an opaque colour.
        /// </summary>
        public static Color ConvertToColor(this string hex)
        {
            // Text that is not hex throws FormatException, and more than eight digits throw
            // OverflowException.
            int rgb = int.Parse(hex.Trim().TrimStart('#'), NumberStyles.HexNumber);
            // Example: "#FF8000" gives 0xFF8000, so red 255/255 = 1, green 128/255 ≈ 0.502 and
            // blue 0, with alpha left at 1; bits above the low three bytes are masked off.
            return new Color((rgb >> 16 & 255) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f);
        }
    }
}
