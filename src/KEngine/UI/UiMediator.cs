using UnityEngine;

namespace KEngine.UI
{
    /// <summary>
    /// The logic half of a panel, on the panel's own object.
    /// </summary>
    public class UiMediator : MonoBehaviour
    {
        public UiPanel Panel
        {
            get { return GetComponent<UiPanel>(); }
        }

        public virtual void Awake()
        {
        }

        public virtual void Update()
        {
        }

        public virtual void OnDestroy()
        {
        }
    }
}
