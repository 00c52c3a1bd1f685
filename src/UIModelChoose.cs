/*
 * Game mode chooser with two cards, Tr_1 and Tr_2. Awake highlights the saved mode; choosing a
 * card saves it to user data and CommonData and closes the panel, and closing slides the menu's
 * mode button back.
 */
using BlackHole;
using DG.Tweening;
using KEngine;
using KEngine.UI;
using UnityEngine;
using UnityEngine.UI;

public class UIModelChoose : UiPanel
{
    public Transform TrContent;
    protected Color Tr_1BG = "e1a114".ConvertToColor();
    protected Color Tr_2BG = "8c63fa".ConvertToColor();
    protected Color NotHighLightText = "7e7e7e".ConvertToColor();

    /// <summary>
    /// The selected card takes the larger size and the other returns to normal.
    /// </summary>
    protected Vector2 NormalSizeDelta = new Vector2(220, 260);
    protected Vector2 BigSizeDelta = new Vector2(240, 280);

    public override void Awake()
    {
        base.Awake();
        TrContent = (Transform)UIComponents["Tr_Content"];
        SetHighLight(TrContent.GetChildByName("Tr_" + BlackHole.HoleDataMgr.UserData.GameModel));
	}

    public override void BtnClick(GameObject btn)
    {
        base.BtnClick(btn);
        bool needHide = false;
        // The background button skips the tweened Hide and calls base.Hide and ShowModelChooseBtn
        // right away.
        if (btn.name == "Btn_Bg0")
        {
            base.Hide();
            (ParentPanel as UiMenuPanel).ShowModelChooseBtn();
        }
        if (btn.name == "Btn_Tr_1")
        {
            SetHighLight(TrContent.GetChildByName("Tr_1"));
            HoleDataMgr.UserData.GameModel = 1;
            CommonData.SetGameMode(1);
            needHide = true;
        }
        if (btn.name == "Btn_Tr_2")
        {
            SetHighLight(TrContent.GetChildByName("Tr_2"));
            HoleDataMgr.UserData.GameModel = 2;
            CommonData.SetGameMode(2);
            needHide = true;
        }

        // Hide waits until both checks are done, so a card button highlights and saves before the
        // close starts.
        if (needHide)
        {
            Hide();
        }
    }

    public override void Hide() {
        // Scales the content to 1 over 0.5 s before hiding, so the close and the menu button's
        // return happen only when that tween completes.
        TrContent.DOScale(1, 0.5f).OnComplete(() =>
        {
            base.Hide();
            (ParentPanel as UiMenuPanel).ShowModelChooseBtn();
        });
    }

    protected void SetHighLight(Transform Tr)
    {
        Transform otherTr;

        // Any card not named Tr_1 is treated as Tr_2, so the other card is always the opposite one
        // of the pair.
        if (Tr.name == "Tr_1")
        {
            otherTr = TrContent.GetChildByName("Tr_2");
        }
        else
        {
            otherTr = TrContent.GetChildByName("Tr_1");
        }

        HighLight(Tr);
        HighLight(otherTr, false);
    }

    protected void HighLight(Transform Tr, bool HighLight = true)
    {
        // Each card needs children named Btn_ plus its own name, ImgS, LabDes and LabTitle.
        Image btnImg = Tr.GetChildByName("Btn_" + Tr.name).GetComponent<Image>();
        Image imgS = Tr.GetChildByName("ImgS").GetComponent<Image>();
        Text LabDes = Tr.GetChildByName("LabDes").GetComponent<Text>();
        Text LabTitle = Tr.GetChildByName("LabTitle").GetComponent<Text>();

        // A name containing 1 takes the first color, anything else the second. Highlighting fills
        // the button with that color and turns the rest white; the normal state turns the button
        // black and tints the icon and description with it.
        Color srcColor = Tr.name.Contains("1") ? Tr_1BG : Tr_2BG;
        if (HighLight)
        {
            btnImg.color = srcColor;
            imgS.color = Color.white;
            LabDes.color = Color.white;
            LabTitle.color = Color.white;
            (Tr as RectTransform).sizeDelta = BigSizeDelta;
        }
        else
        {
            btnImg.color = Color.black;
            imgS.color = srcColor;
            LabDes.color = srcColor;
            LabTitle.color = NotHighLightText;
            (Tr as RectTransform).sizeDelta = NormalSizeDelta;
        }
    }
}
