/*
 * A collection grid cell that shows one card slot. A slot not yet obtained shows only its number
 * over the cover sprite, with the background and icon made transparent. An obtained slot loads the
 * rarity background and the card illustration, and shows the new marker when GP reports the card
 * as unseen. Each call to SetActiveItem moves the button's hit graphic back to a fixed position.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Item : UnityEngine.EventSystems.UIBehaviour
{
    [SerializeField]
    private TextMeshProUGUI uiText;

    [SerializeField]
    private UnityEngine.UI.Image uiBackground;

    [SerializeField]
    private UnityEngine.UI.Image uiIcon;

    [SerializeField]
    private UnityEngine.UI.Image baseBG;

    [SerializeField]
    private UnityEngine.UI.RawImage newIcon;

    //--------------------------------------------------

    /// <summary>
    /// カード番号.
    /// </summary>
    public int cardNo;

    /// <summary>
    /// カードデータ
    /// </summary>
    private Param.Game.CardData itemCardData;
    /// <summary>
    /// The setter stores the value only when the reference differs. No other side effect follows
    /// the change.
    /// </summary>
    public Param.Game.CardData ItemCardData
    {
        get {return itemCardData;}
        set {
            if( itemCardData != value )
            {
                itemCardData = value;

                
            }
        }
    }

    //------------------------------------------------

	// нижняя, верхняя
	readonly Color[] colors = new Color[]{ new Color(1,1,1,1), new Color(0.9f,0.9f,1,1) };
	
    /// <summary>
    /// Item表示を更新します.
    /// </summary>
    /// <param name="id">ID.</param>
    /// <param name="no">No.</param>
    public void UpdateItem(int id, int no)
    {
        // This overload always draws the slot as not obtained. The rarity argument of 1 is ignored
        // in that branch.
        UpdateItem(id, no, 1, false);
    }

    public void UpdateItem(int id, int no, int rarity, bool isGet)
    {
        cardNo = no;
        if( isGet == false )
        {
            // The shown number is one-based and padded to five digits: no 0 shows "No.00001", and
            // no 41 shows "No.00042".
            uiText.text =  string.Format( "No.{0:D5}", no + 1 );

            uiBackground.sprite = null;
            // An alpha of 0 hides the image while its component stays enabled.
            uiBackground.color = new Color(1,1,1,0);

            uiIcon.sprite = null;
            uiIcon.color = new Color(1,1,1,0);

            var base_bg = ResourceManager.loadSpriteBySpriteName( "cover", "Textures/Common/Collection/cover");
            baseBG.sprite = base_bg;
            newIcon.enabled = false;
        }
        // 他
        else
        {
            uiText.text =  string.Format( "No.{0:D5}", no + 1 );

            // レアリティごとに読み込み
            var bg = ResourceManager.loadSpriteBySpriteName( "Textures/Common/Card/Card/" + string.Format("cardbg_{0:D2}", rarity+1));

            // Background files are one-based by rarity: rarity 0 loads cardbg_01, and rarity 2
            // loads cardbg_03.
            uiBackground.sprite = bg;
            uiBackground.color = new Color(1,1,1,1);

            // カードイラスト 番号はゼロから始まるので+1している
            bg = ResourceManager.loadSpriteBySpriteName( "Textures/Common/Card/Card/" + string.Format("card_{0:D5}", id+1));
            // The illustration is chosen by id, not by no. For example, id 0 loads card_00001.
            uiIcon.sprite = bg;

            uiIcon.color = new Color(1,1,1,1);
            bg = ResourceManager.loadSpriteBySpriteName( "cover", "Textures/Common/Collection/cover");

            // The cover sprite is loaded in both branches, so baseBG shows the cover frame whether
            // or not the card is owned.
            baseBG.sprite = bg;

            // The new marker is keyed by the card id, the same value used to pick the
            // illustration.
            newIcon.enabled = GP.Instance.isNotSeenCardIds(id);
        }
    }

    public void SetActiveItem(bool is_active)
    {
        // このunityオブジェクトのアクティブ状態をセット
        this.gameObject.SetActive(is_active);

        // The hit rect is reset after every activation change, including calls that leave the
        // active state unchanged.
        HitRectReload();

    }

    public void SetNewIconEnabled(bool is_active)
    {
        newIcon.enabled = is_active;
    }

    public void HitRectReload()
    {
        // This requires a UGUIButton with a targetGraphic on the same object. It always writes the
        // fixed anchored position (65, -100).
        GetComponent<UGUIButton>().targetGraphic.rectTransform.anchoredPosition = new Vector2(65, -100);
    }
}
