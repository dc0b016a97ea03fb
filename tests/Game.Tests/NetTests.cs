using Xunit;

public class NetTests
{
	[Fact]
	public void FrameIsCutOnlyWhenWholeAndKeepsProtocolAndFields()
	{
		NetEvent evt = new NetEvent(Protocol.WC_HERO_RES);
		evt.putInt(96, NetEvent.Byte);
		evt.putString("关羽");
		evt.putLong(-5L);
		evt.flip();
		byte[] frame = evt.toFrame();
		byte[] two = new byte[frame.Length * 2];
		frame.CopyTo(two, 0);
		frame.CopyTo(two, frame.Length);

		int used;
		Assert.Null(NetEvent.fromFrame(two, 0, frame.Length - 1, out used));
		NetEvent got = NetEvent.fromFrame(two, 0, frame.Length + 3, out used);
		Assert.Equal(frame.Length, used);
		Assert.Equal(Protocol.WC_HERO_RES, got.getProtocol());
		Assert.Equal(96, got.getInt(NetEvent.Byte));
		Assert.Equal("关羽", got.getString());
		Assert.Equal(-5L, got.getLong());
	}
}
