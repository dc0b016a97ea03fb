/*
 * Writes a 3-bit number, a flag, a signed 16-bit value, a 32-bit value and a string, then reads
 * each back in the same order and widths.
 */
using Xunit;

public class BitBufferTests
{
	[Fact]
	public void ValuesOfSeveralWidthsReadBackInOrder()
	{
		BitBuffer buf = new BitBuffer(4);
		buf.put(5, 3);
		buf.putBool(true);
		buf.put(-2, 16);
		buf.put(123456789, 32);
		buf.putString("关羽 ok");
		// After flip, reading starts from the first value written.
		buf.flip();
		Assert.Equal(5, buf.getInt(3));
		Assert.True(buf.getBool());
		Assert.Equal(-2, buf.getShort(16));
		Assert.Equal(123456789, buf.getInt(32));
		Assert.Equal("关羽 ok", buf.getString());
	}
}
