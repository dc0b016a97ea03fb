/// <summary>
/// City entry with tag 3 and client ID (id + 400000) * 100 + level / 5, using integer division,
/// e.g. id 2 at level 13 gives 40000202; refresh adds nothing to the base.
/// </summary>
public class CityInfo : BaseInfo
{
    public CityInfo()
        : base()
    {

    }

    public override void refresh()
    {
        base.refresh();

    }

    public override int getClientID()
    {
        return (id + 400000) * 100 + level / 5;
    }
    public override int getTag()
    {
        return 3;
    }

    public override Attribute genNetAttribute(Charactor ch)
    {
        return Attribute.Gen(GetAttributeID(), ch);
    }
    public override Attribute genTabAttribute(Charactor ch)
    {
        return Attribute.Gen(GetAttributeID(), ch);
    }
}
