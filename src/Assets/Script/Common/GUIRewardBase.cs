/*
 * Fills reward slots in a UI panel from a reward table. RewardItem and RewardResource each wrap
 * one slot's child widgets, looked up by name once at construction. A subclass assigns
 * _RewardItems, _RewardResources and _Reward, then calls ShowReward. ShowReward builds four slots
 * of each kind on first use, hides them all, and shows one slot per recognized row. Resources and
 * items, heroes and arms fill separate slot arrays, each from index 0 in row order.
 */
using UnityEngine;

public class RewardItem
{
    public UISprite icon, quality;
    public UILabel name, num;
    public Transform panel;
    public RewardItem(Transform tran)
    {
        panel = tran;
        icon = tran.FindChild("Icon").GetComponent<UISprite>();
        name = tran.FindChild("IconName").GetComponent<UILabel>();
        num = tran.FindChild("Num").GetComponent<UILabel>();
        quality = tran.FindChild("Quality").GetComponent<UISprite>();
    }

    public void show(bool value)
    {
        panel.gameObject.SetActive(value);
    }

    /// <summary>
    /// Quality index 0 selects the sprite ending in 01, index 1 the one ending in 02, and so on.
    /// </summary>
    void setQuality(int index)
    {
        quality.spriteNameEx = "UI_ICON_daojubeiban0" + (index + 1);
    }
    /// <summary>
    /// If Item.Gen returns null, the slot keeps its previous contents, and ShowReward still makes
    /// it visible.
    /// </summary>
    public void setItem(int itemID,int tile)
    {
        Item item = Item.Gen(0, itemID, tile);
        if (item != null)
        {
            name.text = item.getDicName();
            icon.spriteNameEx = item.getIcon();
            num.text = item.tile.ToString();
            setQuality(item.getQuality());
        }
    }
    public void setHero(int heroID,int quality,int tile)
    {
        // The hero is looked up with type 0 and heroID * 10000, so heroID 12 becomes 120000. The
        // count shown comes from tile, and the frame comes from the quality argument.
        HeroInfo hero = (HeroInfo)BaseInfo.Gen(0, heroID * 10000,1);
        if (hero != null)
        {
            name.text = hero.GetName();
            num.text = tile.ToString();
            setQuality(quality);
            this.icon.spriteNameEx = hero.GetIcon();
        }
    }
    public void setArm(int armID, int tile)
    {
        ArmInfo hero = (ArmInfo)BaseInfo.Gen(1, armID,1);
        if (hero != null)
        {
            name.text = hero.GetName();
            num.text = tile.ToString();
            // Arms always use quality 1, which is the sprite ending in 02.
            setQuality(1);
            this.icon.spriteNameEx = hero.GetIcon();
        }
    }
}
public class RewardResource
{
    public UILabel value;
    public UISprite icon;
    public Transform panel;
    public RewardResource(Transform tran)
    {
        panel = tran;
        value = tran.FindChild("Value").GetComponent<UILabel>();
        icon = tran.FindChild("Icon").GetComponent<UISprite>();
    }

    public void show(bool value)
    {
        panel.gameObject.SetActive(value);
    }

    public void set(string icon, int v)
    {
        this.icon.spriteNameEx = icon;
        value.text = v.ToString();
    }
}
public class GUIRewardBase : MonoBehaviour {
    private RewardItem[] _RewardItemArray = new RewardItem[4];
    private RewardResource[] _RewardResourceArray = new RewardResource[4];
    public Transform _RewardItems;
    public Transform _RewardResources;
    private bool _IsInit=false;
    /// <summary>
    /// Each row is one reward: column 0 is the kind, column 1 the id, and column 2 the amount, or
    /// the quality for heroes, whose count is in column 4. ShowReward reads rows 0 to 3, so the
    /// table needs at least four rows, and five columns when a hero row is present.
    /// </summary>
    public int[,] _Reward;
    protected int _ResourceIndex=0;
    protected int _ItemIndex = 0;
    protected void InitReward()
    {
        // Slots are built once and reused by later calls.
        if (_IsInit)
        {
            return;
        }
        _RewardItemArray[0] = new RewardItem(_RewardItems.FindChild("RewardItem_0"));
        _RewardItemArray[1] = new RewardItem(_RewardItems.FindChild("RewardItem_1"));
        _RewardItemArray[2] = new RewardItem(_RewardItems.FindChild("RewardItem_2"));
        _RewardItemArray[3] = new RewardItem(_RewardItems.FindChild("RewardItem_3"));

        _RewardResourceArray[0] = new RewardResource(_RewardResources.FindChild("Resource_0"));
        _RewardResourceArray[1] = new RewardResource(_RewardResources.FindChild("Resource_1"));
        _RewardResourceArray[2] = new RewardResource(_RewardResources.FindChild("Resource_2"));
        _RewardResourceArray[3] = new RewardResource(_RewardResources.FindChild("Resource_3"));
        _IsInit = true;

    }
    protected void ShowReward()
    {
        InitReward();
        for (int i = 0; i < 4; i++)
        {
            _RewardItemArray[i].show(false);
        }
        for (int i = 0; i < 4; i++)
        {
            _RewardResourceArray[i].show(false);

        }

        // The counters restart on each call, so a new table fills from the first slot. With rows
        // resource, item, resource, hero, the resources use resource slots 0 and 1, and the item
        // and hero use item slots 0 and 1.
        _ResourceIndex = 0;
        _ItemIndex = 0;

        for (int i = 0; i < 4; i++)
        {
            // Rows whose kind is not 0 to 3 are skipped and use no slot.
            switch (_Reward[i, 0])
            {
                case 0://资源
                    _RewardResourceArray[_ResourceIndex].set(GameData.GetResourceIcon(_Reward[i, 1]), _Reward[i, 2]);
                    _RewardResourceArray[_ResourceIndex].show(true);
                    _ResourceIndex++;
                    break;
                case 1://道具
                    _RewardItemArray[_ItemIndex].setItem(_Reward[i, 1], _Reward[i, 2]);
                    _RewardItemArray[_ItemIndex].show(true);
                    _ItemIndex++;
                    break;
                case 2://武将
                    _RewardItemArray[_ItemIndex].setHero(_Reward[i, 1], _Reward[i, 2], _Reward[i, 4]);
                    _RewardItemArray[_ItemIndex].show(true);
                    _ItemIndex++;
                    break;
                case 3://武器
                    _RewardItemArray[_ItemIndex].setArm(_Reward[i, 1], _Reward[i, 2]);
                    _RewardItemArray[_ItemIndex].show(true);
                    _ItemIndex++;
                    break;
            }
        }

    
    }
}
