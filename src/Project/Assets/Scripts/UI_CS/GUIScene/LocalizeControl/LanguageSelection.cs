/*
 * Fills a UIPopupList with the names of Localization's language assets, preselects the current
 * language, and routes the list's selection to OnLanguageSelection, which switches the active
 * language. Null assets are skipped, and if Localization or its language array is missing, the
 * list keeps its existing items.
 */
using UnityEngine;

/// <summary>
/// Language selection list should be derived from UIPopupList for proper highlighting and interaction.
/// </summary>

[RequireComponent(typeof(UIPopupList))]
[AddComponentMenu("NGUI/Interaction/Language Selection")]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	void Start ()
	{
		mList = GetComponent<UIPopupList>();
		UpdateList();

		mList.eventReceiver = gameObject;
		// The list calls this method on this object by name, so the string must match the handler
		// below.
		mList.functionName = "OnLanguageSelection";
	}

	void UpdateList ()
	{
		if (Localization.instance != null && Localization.instance.languages != null)
		{
			mList.items.Clear();
			for (int i = 0, imax = Localization.instance.languages.Length; i < imax; ++i)
			{
                TextAsset ta = Localization.instance.languages[i];
                if (null != ta)
                {
                    // Each entry is the asset's name, and that same string is later assigned as
                    // currentLanguage when it is chosen.
                    mList.items.Add(ta.name);
                }
			}
            //默认语言                   
			mList.selection = Localization.instance.currentLanguage;
		}
	}

	void OnLanguageSelection (string language)
	{
		// With no Localization instance, the choice is ignored.
		if (Localization.instance != null)
			Localization.instance.currentLanguage = language;
	}
}
