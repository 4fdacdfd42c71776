/*
 * Keeps a group of LanguageButtons in sync with the current language. On activation it maps
 * LanguageTranslater.CurrentLanguage to a LangType and highlights the matching button. The buttons
 * also call OnChange after a click.
 */
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

public class LanguageButtonList : uGUIParts
{
	
	[SerializeField]
	private List<LanguageButton> buttonList;

	protected override void OnActivate()
	{
		base.OnActivate();
        var type = LanguageTranslater.CurrentLanguage;
        var langType = SystemLanguage2LangType(type);
        OnChange(langType);
	}

    public void OnChange(LanguageButton.LangType type)
    {
        for (int i = 0; i < buttonList.Count; i++)
        {
            buttonList[i].UpdateState(buttonList[i].langType == type);
        }
    }

    private LanguageButton.LangType SystemLanguage2LangType(SystemLanguage lang)
    {
        switch (lang)
        {
            case SystemLanguage.Japanese:
                return LanguageButton.LangType.Japanese;
            case SystemLanguage.ChineseSimplified:
                return LanguageButton.LangType.ChineseSimplified;
        }

        // Any language other than Japanese or ChineseSimplified highlights the English button.
        return LanguageButton.LangType.English;
    }

}
