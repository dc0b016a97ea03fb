// widths in bits of the fields the missions write and read (bN = N bits)
public static class BIT
{
	public const int b1		= 1;
	public const int b3		= 3;
	public const int b7		= 7;
	public const int b8		= 8;
	public const int b16	= 16;
	public const int b32	= 32;
}
