/*
 * Builds one item from the SkinItem template for each SkinConfig row, taking the preview prefab
 * from column 7 and the name from column 1. Refresh keeps each item's Lock, New and Cur marks in
 * step with the user's skins. Clicking an unlocked skin makes it current and updates the menu's
 * preview through UiMenuMediator. Clicking a locked one opens the tips child panel beside that
 * item instead.
 */
using KEngine;
using KEngine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    /// <summary>
    /// The skin chooser: one item per configured skin, named Btn_Skin plus its id.
    /// </summary>
    public class UiChangSkinPanel : UiPanel
    {
        private Transform _trContent;

        public override void Awake()
        {
            // Items are made before base.Awake so that it binds their buttons to this panel.
            _trContent = transform.GetChildByName("Tr_Content");
            GameObject template = transform.GetChildByName("SkinItem").gameObject;
            foreach (string[] row in ConfigMgr.SkinConfig.Values)
            {
                GameObject item = _trContent.gameObject.CreateLocalChild(template);
                item.name = "Btn_Skin" + row[0];
                item.SetActive(true);
                item.GetImageByName("Skin").sprite = Resources.Load<GameObject>("Prefabs/UiSkins/" + row[7]).GetComponent<Image>().sprite;
                item.GetTextByName("Name").text = row[1];
            }
            base.Awake();
            // The tips panel is created once and starts hidden; skin clicks then show it or hide
            // it.
            NewChildPanel<UiSkinTipsPanel>("UI/UiMenu/UiSkinTipsPanel").Hide();
        }

        public override void Show()
        {
            base.Show();
            // Refreshing on every show picks up skins unlocked since the panel was last open.
            Refresh();
            (ParentPanel as UiMenuPanel).ClearNewSkinTag();
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (btn.name == "Btn_Close" || btn.name == "Btn_BG")
            {
                GetChildPanel<UiSkinTipsPanel>().Hide();
                Hide();
                (ParentPanel as UiMenuPanel).UpdateNewSkinTag();
            }
            else if (btn.name.StartsWith("Btn_Skin"))
            {
                // The id is the name's suffix, for example "3" from "Btn_Skin3", which is also the
                // SkinConfig key; int.Parse throws if the suffix is not a number.
                string id = btn.name.Substring("Btn_Skin".Length);
                // A null GetSkin means the skin is locked, the same test that Refresh uses for the
                // Lock mark.
                if (HoleDataMgr.UserData.GetSkin(int.Parse(id)) == null)
                {
                    GetChildPanel<UiSkinTipsPanel>().ShowSkinTips(btn.transform, id);
                    return;
                }
                GetChildPanel<UiSkinTipsPanel>().Hide();
                HoleDataMgr.UserData.CurSkin = int.Parse(id);
                ParentPanel.GetMediator<UiMenuMediator>().Skin.Change(HoleDataMgr.UserData.CurSkin);
                Refresh();
            }
        }

        private void Refresh()
        {
            foreach (string id in ConfigMgr.SkinConfig.Keys)
            {
                // Find succeeds for each key because Awake named the items from column 0, and
                // ConfigMgr keys each row by that same column.
                Transform item = _trContent.Find("Btn_Skin" + id);
                UserSkin skin = HoleDataMgr.UserData.GetSkin(int.Parse(id));
                item.GetChildByName("Lock").gameObject.SetActive(skin == null);
                item.GetChildByName("New").gameObject.SetActive(skin != null && skin.NewUnlock);
                // Cur is matched as text against the decimal form of CurSkin.
                item.GetChildByName("Cur").gameObject.SetActive(id == HoleDataMgr.UserData.CurSkin.ToString());
            }
        }
    }
}
