using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace KEngine.UI
{
    /// <summary>
    /// A UI panel. Awake binds its descendants by name prefix into UIComponents and sends the
    /// clicks of its own Btn_ buttons to BtnClick.
    /// </summary>
    public class UiPanel : MonoBehaviour
    {
        public Dictionary<string, object> UIComponents = new Dictionary<string, object>();

        public UiPanel ParentPanel
        {
            get { return transform.parent == null ? null : NearestPanel(transform.parent); }
        }

        public virtual void Awake()
        {
            foreach (Transform tr in GetComponentsInChildren<Transform>(true))
            {
                if (tr == transform) continue;
                object component = null;
                if (tr.name.StartsWith("Obj_")) component = tr.gameObject;
                else if (tr.name.StartsWith("Tr_")) component = tr;
                else if (tr.name.StartsWith("Lab_")) component = tr.GetComponent<Text>();
                else if (tr.name.StartsWith("Img_")) component = tr.GetComponent<Image>();
                else if (tr.name.StartsWith("Input_")) component = tr.GetComponent<InputField>();
                else if (tr.name.StartsWith("Slider_")) component = tr.GetComponent<Slider>();
                else if (tr.name.StartsWith("Btn_"))
                {
                    Button btn = tr.GetComponent<Button>();
                    if (btn != null && NearestPanel(tr) == this)
                    {
                        GameObject go = tr.gameObject;
                        btn.onClick.AddListener(() => BtnClick(go));
                    }
                    component = btn;
                }
                if (component != null && !UIComponents.ContainsKey(tr.name)) UIComponents.Add(tr.name, component);
            }
        }

        public virtual void Start()
        {
        }

        public virtual void Update()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void BtnClick(GameObject btn)
        {
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Destroys the panel at the end of the frame. There is no close animation, so playAnim
        /// changes nothing.
        /// </summary>
        public void Close(bool playAnim)
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Hides the panel at once and destroys it at the end of the frame, so the rest of the frame
        /// that closed it can still read its children.
        /// </summary>
        public void CloseImmediate(bool playAnim)
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
        }

        /// <summary>
        /// Opens the panel prefab at path under this panel, keeping its local layout, with a T on
        /// its root; null when there is no such prefab.
        /// </summary>
        public T NewChildPanel<T>(string path, LoadType loadType = LoadType.Resources) where T : UiPanel
        {
            GameObject prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                Log.Error("NewChildPanel: no prefab at " + path);
                return null;
            }
            GameObject go = Instantiate(prefab, transform);
            go.name = prefab.name;
            return go.AddComponent<T>();
        }

        public T GetChildPanel<T>() where T : UiPanel
        {
            foreach (T panel in GetComponentsInChildren<T>(true))
            {
                if (panel != this) return panel;
            }
            return null;
        }

        public T GetMediator<T>() where T : UiMediator
        {
            return GetComponent<T>();
        }

        private static UiPanel NearestPanel(Transform tr)
        {
            for (; tr != null; tr = tr.parent)
            {
                UiPanel panel = tr.GetComponent<UiPanel>();
                if (panel != null) return panel;
            }
            return null;
        }
    }
}
