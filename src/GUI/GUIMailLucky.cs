/*
 * A mail-reward variant of the battle lucky-card panel. Its card buttons and open-all button send
 * mail-specific open requests through GameData.Lucky, while event handling and per-frame updates
 * come from GUIBattleLucky. Closing through ReturnLucky restores the one-chance starting state and
 * hides the panel.
 */
using UnityEngine;
 
public class GUIMailLucky : GUIBattleLucky {

	// Use this for initialization
    void Start()
    {
        
        // Each of the five card buttons passes its own index as the click argument, and clickBox
        // forwards it as the card position to open.
        for (int i = 0; i < 5; i++)
        {
            CardList[i].GetComponent<UIButton>().onClick = clickBox;
            CardList[i].GetComponent<UIButton>().onClickArg = i;
            CardList[i].GetComponent<UIButton>().isEnabled = true;
        }
        returnButton.onClick = OpenRandom;
        _getAllCard.onClick = OpenAllCard;
        _LuckyChance = 1;
        _LuckChanceLabel.text = _LuckyChance.ToString();
    }
	
	void OnEnable () {
        // Subscriptions are made on enable and removed in OnDisable, so a hidden panel does not
        // react to open-box results.
        EventSystem.NotifyEvent("GUI_BATTELUCKY_OPENBOX", OnEvent);
        EventSystem.NotifyEvent("GUI_BATTELUCKY_OPENBOX_ALL", OnEvent);
        ResetItemIcon();
    }
    void Update()
    {
        base.Update();
    }
    void OnDisable() {
        EventSystem.RemoveEvent("GUI_BATTELUCKY_OPENBOX", OnEvent);
        EventSystem.RemoveEvent("GUI_BATTELUCKY_OPENBOX_ALL", OnEvent);
    }
    protected override void ReturnLucky(object arg)
    {
        // The reset runs before deactivation, so the next showing starts with one chance, a
        // 5-second timer and no shown items.
        ResetLuckyInfo();
        gameObject.SetActive(false);
    }
    private void ResetLuckyInfo()
    {
        _LuckyChance = 1;
        _LastTime = 5f;
        _OpenCardNum = 0;
        _BeginCountDown = false;
        _TimeCountDown.gameObject.SetActive(false);
        returnButton.transform.Find("Label").GetComponent<UILabel>().text = Dic.get("Lucky_Random");
        returnButton.onClick = OpenRandom;
        _getAllCard.isEnabled = true;
        _LuckChanceLabel.text = _LuckyChance.ToString();
        foreach (ItemCard Card in _ItemList)
        {
            Card.Hide();
        }
        _ItemList.Clear();
    }

    protected override void clickBox(object arg)
    {
        // Once the chance count reaches zero, further clicks send nothing.
        if (_LuckyChance == 0)
            return;
        GameData.Lucky.RequestOpenMailCard((int)arg);
        Logger.LogInfo("SendClickBox --------------------------------");
    }
    protected override void OpenAllCard(object arg)
    {
        // The open-all request is not sent directly; RequestOpenAllMailCard is passed as the
        // callback of message 57.
        GameData.Message.OpenMessage(57, null, GameData.Lucky.RequestOpenAllMailCard);
    }
}
