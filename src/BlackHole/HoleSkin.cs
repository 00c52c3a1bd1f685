using KEngine;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    /// <summary>
    /// The skin model of a hole, with the ring that shows the hole's level progress.
    /// </summary>
    public class HoleSkin : MonoBehaviour
    {
        public GameObject SkinObj;
        public Image CurExpImage;

        public void Change(int skinId)
        {
            // Column 6 of the skin config names the prefab under Prefabs/Skins.
            string prefab = ConfigMgr.SkinConfig[skinId.ToString()][6];
            if (SkinObj != null) Destroy(SkinObj);
            SkinObj = gameObject.CreateLocalChild(Resources.Load<GameObject>("Prefabs/Skins/" + prefab));
            CurExpImage = SkinObj.GetImageByName("CurExpImage");
        }
    }
}
