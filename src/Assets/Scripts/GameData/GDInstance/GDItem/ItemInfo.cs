/// <summary>
/// Item entry with tag 2 and client ID (id + 300000) * 100 + level, e.g. id 7 at level 1 gives
/// 30000701; getCombat returns 0, so items add nothing to combat totals.
/// </summary>
public class ItemInfo : BaseInfo
{
    public ItemInfo()
        : base()
    {

    }

    public override void refresh()
    {
        base.refresh();
    }

    public override int getClientID()
    {
        return (id + 300000) * 100 + level;
    }
    public override int getTag()
    {
        return 2;
    }

    public override Attribute genNetAttribute(Charactor ch)
    {
        return Attribute.Gen(GetAttributeID(), ch);
    }
    public override Attribute genTabAttribute(Charactor ch)
    {
        return Attribute.Gen(GetAttributeID(), ch);
    }
    public override int getCombat()
    {
        return 0;
    }
}
