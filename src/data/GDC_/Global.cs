// widths in bits of the fields of mail, reports, mall and lucky boxes
public static class Global
{
    /// <summary>
    /// A field of n bits holds at most 2^n - 1 values above zero; for example, 7 bits reach 127.
    /// </summary>
    public const int NUM_UNUM1_BITS			= 1;
    public const int NUM_UNUM3_BITS			= 3;
    public const int NUM_UNUM4_BITS			= 4;
    public const int NUM_UNUM7_BITS			= 7;
    public const int NUM_UNUM8_BITS			= 8;
    public const int NUM_NORMAL8_BITS		= 8;
    public const int NUM_UNUM32_BITS		= 32;
    public const int NUM_MESSAGE_ID_BITS	= 10;		// OpenMessage(evt.getInt(10))
    // an army in a report: GDUnit.Bit_ArmID, Bit_ArmLevel, Bit_ArmNum
    public const int NUM_ARMIES_UID_BITS	= 14;
    /// <summary>
    /// With the uid width above, one army takes 14 + 6 + 16 = 36 bits.
    /// </summary>
    public const int NUM_ARMIES_LEVEL_BITS	= 6;
    public const int NUM_ARMIES_AMOUNT_BITS	= 16;
    // an item of 40 bits, laid out as in Bonus
    public const int NUM_ITEM_TYPE_BITS		= 3;
    public const int NUM_ITEM_ID_BITS		= 32;
    public const int NUM_EQUIP_STARS_BITS	= 3;
    public const int NUM_ITEM_RACE_BITS		= 7;
    public const int NUM_EQUIP_LEVEL_BITS	= 10;		// Bonus.RESOURCE_10
}
