/*
 * Builds story-step objects from XML nodes. Story_BaseInfo.Gen reads the node's state attribute
 * and constructs the matching subclass from the node's attributes or child elements. It then sets
 * a numeric state on the result (0 Intrada, 1 Dailogue, 2 Game, 3 Animation) along with the
 * optional endEvent name. Callers read getState to tell the kinds apart and call end to raise the
 * endEvent through EventSystem.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

public class Story_BaseInfo
{
    private int state;

    //触发事件,可以为空
    private string endEvent;

    public static Story_BaseInfo Gen(XmlNode node)
    {
        Story_BaseInfo info = null;

        // A node without a state attribute throws here. A state text matching no case leaves info
        // null, so Gen returns null.
        string text = node.Attributes["state"].Value;
        // Without an endEvent attribute this stays null, and end then raises nothing.
        string eventt = node.Attributes["endEvent"] != null ? node.Attributes["endEvent"].Value : null;
        int state_ = 0;
        switch(text)
        {
            case "Intrada":
                info = new Story_IntradaInfo(node);
                state_ = 0;
                break;
            // This text must match the XML exactly as spelled.
            case "Dailogue":
                info = new Story_DialogueInfo(node);
                state_ = 1;
                break;
            case "Game":
                info = new Story_GameInfo(node);
                state_ = 2;
                break;
            case "Animation":
                info = new Story_AnimationInfo(node);
                state_ = 3;
                break;
        }

        if (info != null)
        {
            // Set here rather than in the subclass constructors, which never touch state or
            // endEvent.
            info.state = state_;
            info.endEvent = eventt;
        }

        return info;
    }

    public int getState()
    {
        return state;
    }

    //end this story.
    public void end()
    {
        if (null != endEvent)
        {
            EventSystem.PushEvent(endEvent);
        }
    }
}

public class Story_IntradaInfo : Story_BaseInfo
{
    public string info;    
    //锁屏时间
    public float lock_time;

    public Story_IntradaInfo (XmlNode node)
    {
        info = node.Attributes["info"].Value;
        // Parsed with the invariant culture so a value such as "1.5" reads the same on any device
        // locale.
        lock_time = float.Parse(node.Attributes["lock_time"].Value, CultureInfo.InvariantCulture);
    }
}

public class Story_AnimationInfo : Story_BaseInfo
{
    public List<string> anim_data;

    public Story_AnimationInfo(XmlNode node)
    {
        anim_data = new List<string>();
        // Selects only direct Animation children, in document order.
        XmlNodeList nodeList = node.SelectNodes("./Animation");

        for (int i = 0; i < nodeList.Count; ++i)
        {
            XmlNode animNode = nodeList[i];
            anim_data.Add(animNode.Attributes["anim"].Value);
        }
    }
}

public class Story_DialogueInfo : Story_BaseInfo
{
    //响应ID
    private int trackID = 0;

    public List<int> flags = new List<int>();
    public List<string> icons = new List<string>();
    public List<string> infos = new List<string>();

    public Story_DialogueInfo(XmlNode node)
    {
        trackID = int.Parse(node.Attributes["trackID"].Value);
        XmlNodeList nodeList = node.SelectNodes("./Dialogue");
        for (int i = 0; i < nodeList.Count; ++i )
        {
            XmlNode dailogNode = nodeList[i];
            icons.Add(dailogNode.Attributes["icon"].Value);
            infos.Add(dailogNode.Attributes["info"].Value);
            flags.Add(int.Parse(dailogNode.Attributes["flag"].Value));
        }

        if( icons.Count != infos.Count)
        {
            Logger.LogError("Story_DialogueInfo Gen error!");
        }
    }

    public int getCount()
    {
        return icons.Count;
    }
    public string getIcon(int index)
    {
        // The three lists grow together in the constructor, so checking against icons.Count bounds
        // all of them.
        if (index < 0 || index >= icons.Count)
        {
            return string.Empty;
        }

        return icons[index];
    }
    public string getInfo(int index)
    {
        if (index < 0 || index >= icons.Count)
        {
            return string.Empty;
        }

        return infos[index];
    }
    public int getFlag(int index)
    {
        if (index < 0 || index >= icons.Count)
        {
            return 0;
        }

        return flags[index];
    }
    public int getTrackID()
    {
        return trackID;
    }
}

public class Story_GameInfo : Story_BaseInfo
{
    /// <summary>
    /// Takes nothing from the node; only the state and endEvent set by Gen apply.
    /// </summary>
    public Story_GameInfo(XmlNode node)
    {

    }
}
