/*
 * Fills one reward slot with an icon, a name, a count and an optional quality frame. The data can
 * come from a numeric reward record, from a string of the same numbers separated by colons or
 * commas, or from an Item. The slot's child components are looked up on first use and cached in
 * _Item. The string overload parses its input and passes it to the integer SetData. Clicking the
 * slot passes the stored click argument to ShowTip, which opens a tooltip only when an Item was
 * stored.
 */
using UnityEngine;

public class GUIRewardItem : MonoBehaviour {

	/// <summary>
	/// Holds the NGUI components of the slot: the UIButton sits on the slot itself and the others
	/// on named children. icon and anime are read from the same child, so both refer to one sprite,
	/// and drawing goes through anime.
	/// </summary>
	public class _ItemInfo
    {
     
        public UISprite icon, quality, anime;
        public UILabel name, suffix;
		public UIButton tip;
		
        public _ItemInfo(Transform trans)
        {
			tip = trans.GetComponent<UIButton>();

			icon = trans.FindChild("GUIItem_Icon").GetComponent<UISprite>();
			quality = trans.FindChild("GUIItem_BK").GetComponent<UISprite>();
			anime = trans.FindChild("GUIItem_Icon").GetComponent<UISprite>();
			name = trans.FindChild("GUIItem_Name").GetComponent<UILabel>();
			suffix = trans.FindChild("GUIItem_Suffix").GetComponent<UILabel>();
        }
    }

	private _ItemInfo _Item;
	
	private void Initialize()
	{
		_Item = new _ItemInfo(transform);
		// The click handler is set once here, and each fill only changes onClickArg.
		_Item.tip.onClick = ShowTip;
	}
    //这是服务器用的
	public void SetData(int[] data)
    {
		if (_Item == null) Initialize();

        if (data == null)
        {
            this.gameObject.SetActive(false);
            return;
        }

        this.gameObject.SetActive(true);

        // data[0] picks the kind. 0 is a resource with type data[1] and amount data[2]. 1 is an
        // item with id data[1] and count data[2]. 2 is a hero: id data[1], quality index data[2],
        // data[3] passed to Gen, count data[4]. 3 uses id data[1] and count data[2]. A kind or
        // resource type with no case keeps the slot's previous icon and name.
        switch (data[0])
        {
            case 0:
                switch (data[1])
                {
                    case 0:
                        _Item.anime.spriteNameEx = "UI_juwai_yuanbao";
                        _Item.name.text = Dic.get ("money");
                        break;
                    case 1:
                        _Item.anime.spriteNameEx = "UI_ICON_shangcheng_jinqian01";
						_Item.name.text = Dic.get ("gold");
                        break;
                    case 2:
                        _Item.anime.spriteNameEx = "UI_ICON_shangcheng_hunyu01";
						_Item.name.text = Dic.get ("jade");
                        break;
                    case 3:
                        _Item.anime.spriteNameEx = "UI_ICON_Exp";
						_Item.name.text = Dic.get ("exp");
                        break;
                    case 4:
                        _Item.anime.spriteNameEx = "UI_juwai_youqing";
						_Item.name.text = Dic.get ("friendpoint");
                        break;
                    case 5:
                        _Item.anime.spriteNameEx = "UI_ICON_tili";
						_Item.name.text = Dic.get ("spirit");
                        break;
                    case 6:
                        _Item.anime.spriteNameEx = "UI_ICON_jiangling";
						_Item.name.text = Dic.get ("hufu");
                        break;
                    case 7:
                        _Item.anime.spriteNameEx = "UI_ICON_hunzhi";
						_Item.name.text = Dic.get ("soulvalue");
                        break;
                    case 8:
                        _Item.anime.spriteNameEx = "UI_ICONS_gongxun";
						_Item.name.text = Dic.get ("hounor");
                        break;
                }
				_Item.quality.gameObject.SetActive (false);
				// Amounts below 100000 show in full; larger ones are divided by 10000 with
				// truncation, so 123456 shows as "x12" plus the resource_wan text.
				_Item.suffix.text = "x" + (data[2] < 100000 ? data[2].ToString() : (data[2] / 10000).ToString () + Dic.get ("resource_wan"));
				// A null argument makes ShowTip return at once, so the slot does nothing when
				// clicked.
				_Item.tip.onClickArg = null;
                break;
            case 1:
                Item item = Item.Gen(0,data[1],data[2]);
                _Item.anime.spriteNameEx = item.getIcon();
                _Item.name.text = GameData.ItemQuality[item.getQuality()] + item.getDicName();
                _Item.suffix.text = "x" + item.tile;
                _Item.quality.gameObject.SetActive(true);
                _Item.quality.spriteNameEx = GameData.QualityIcon[item.getQuality()];
				_Item.tip.onClickArg = item;
                break;
            case 2:
                BaseInfo hero = BaseInfo.Gen(0,data[1],data[3]);
                _Item.anime.spriteNameEx = hero.GetIcon();
                _Item.name.text = hero.GetName();
                _Item.suffix.text = "x" + data[4];
                _Item.quality.gameObject.SetActive(true);
                _Item.quality.spriteNameEx = GameData.QualityIcon[data[2]];
				_Item.tip.onClickArg = null;
                break;
            case 3:
                BaseInfo arm = BaseInfo.Gen(1, data[1],1);
                _Item.anime.spriteNameEx = arm.GetIcon();
                _Item.name.text = arm.GetName();
                _Item.suffix.text = "x" + data[2];
                _Item.quality.gameObject.SetActive(true);
                _Item.quality.spriteNameEx = "UI_ICON_dikuang_xia01";
				_Item.tip.onClickArg = null;
                break;
        }

        // The icon is drawn above the quality frame.
        _Item.anime.depth = 1;
        _Item.quality.depth = 0;

    }
	//这是客户端用的
	public void SetData(string str)
	{
		if (str == string.Empty)
		{
			this.gameObject.SetActive(false);
			return;
		}
		
		this.gameObject.SetActive(true);
		
		// Both separators split fields, so "1:1001,5" becomes {1, 1001, 5} and shows item 1001 x5;
		// every field must parse as an int.
		string[] strData = str.Split (':', ',');
		int[] data = new int[strData.Length];
		for (int i = 0; i < data.Length; i++)
		{
			data[i] = int.Parse (strData[i]);
		}
		
		SetData (data);
	}

    public void SetItem(Item item)
    {
		if (item == null)
        {
            this.gameObject.SetActive(false);
            return;
        }
		
		// Unlike SetData, a null item hides the slot before the components are looked up.
		if (_Item == null) Initialize();

        this.gameObject.SetActive(true);

        _Item.anime.spriteNameEx = item.getIcon();
        // "[-]" is NGUI markup that ends the most recent colour tag.
        _Item.name.text = GameData.ItemQuality[item.getQuality()] + item.getDicName() + "[-]";
        _Item.suffix.text = "x" + item.tile;
        _Item.quality.gameObject.SetActive(true);
        _Item.quality.spriteNameEx = GameData.QualityIcon[item.getQuality()];
		_Item.tip.onClickArg = item;

        _Item.anime.depth = 1;
        _Item.quality.depth = 0;
    }

	private static void ShowTip(object arg)
	{
		// Only Items or null are stored as the click argument, so the cast below holds for this
		// class.
		if (arg == null) return;
		((Item)arg).tooltip (3);
	}
}
