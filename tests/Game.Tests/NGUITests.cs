using UnityEngine;
using Xunit;

// The NGUI replacement driven through a real game screen (GUIWorldChatMessage: its close button fades it out with
// its TweenAlpha, and the tween's end destroys it), on the Unity stand-in's frame loop.
public class NGUITests
{
	static GUIWorldChatMessage OpenChatMessage()
	{
		Engine.Reset();
		Engine.AddSceneRoot("NGUITest", "GUIWorldChatMessage", typeof(GUIWorldChatMessage));
		Engine.LoadScene("NGUITest");
		GUIWorldChatMessage chat = GameObject.Find("GUIWorldChatMessage").GetComponent<GUIWorldChatMessage>();
		chat.m_TweenAlpha.from = 0f;	// the prefab's fade
		chat.m_TweenAlpha.to = 1f;
		chat.Open("hello");
		Engine.Run(5, 0.1f);
		Assert.Equal(0.5f, chat.m_TweenAlpha.alpha, 3);
		Engine.Run(6, 0.1f);
		Assert.Equal(1f, chat.m_TweenAlpha.tweenFactor);
		Assert.Equal("hello", chat.m_Message.text);
		return chat;
	}

	[Fact]
	public void CloseButtonFadesTheMessageOutAndItsTweenEndDestroysIt()
	{
		GUIWorldChatMessage chat = OpenChatMessage();
		chat.m_Close.gameObject.SendMessage("OnClick");
		Engine.Run(5, 0.1f);
		Assert.Equal(0.5f, chat.m_TweenAlpha.alpha, 3);
		Engine.Run(6, 0.1f);
		Assert.True(chat == null);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void DisabledButtonIgnoresTheClick()
	{
		GUIWorldChatMessage chat = OpenChatMessage();
		chat.m_Close.isEnabled = false;
		chat.m_Close.gameObject.SendMessage("OnClick");
		Engine.Run(10, 0.1f);
		Assert.True(chat != null);
		Assert.Equal(1f, chat.m_TweenAlpha.tweenFactor);
	}
}
