/*
 * Language selection button. A click tells LanguageTranslater to use the mapped SystemLanguage,
 * then asks the owning LanguageButtonList to refresh every button. The list calls UpdateState,
 * which colors the selected button with activeColor and the others with deactiveColor.
 */
using Dralavel;
using UnityEngine;

public class LanguageButton : ButtonParts
{
    public enum LangType
    {
        English,
        Japanese,
        ChineseSimplified
    }

    [SerializeField]
    public LangType langType;

    [SerializeField]
    private Color activeColor;
    [SerializeField]
    private Color deactiveColor;

    [SerializeField]
    private LanguageButtonList myList;

    [SerializeField]
    private ImageParts shadowImage;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnActivate()
    {
        base.OnActivate();
    }

    protected override void OnClick()
    {
        ChangeMode();
    }

    private void ChangeMode()
    {
        // The language is set before the list refresh, so the highlight follows the new choice.
        LanguageTranslater.SetLangByUser(LangType2SystemLanguage(langType));
        myList.OnChange(langType);
    }

    public void UpdateState(bool isActive)
    {
        if (isActive)
        {
            ChangeColor(activeColor);
            // The shadow is 0.2 darker on each RGB channel with alpha unchanged; for example (1,
            // 0.8, 0.5, 1) becomes (0.8, 0.6, 0.3, 1).
            shadowImage.ChangeColor(activeColor - new Color(0.2f, 0.2f, 0.2f, 0f));
        }
        else
        {
            ChangeColor(deactiveColor);
            shadowImage.ChangeColor(deactiveColor - new Color(0.2f, 0.2f, 0.2f, 0f));
        }
    }

    private SystemLanguage LangType2SystemLanguage(LangType type)
    {
        switch (type)
        {
            case LangType.Japanese:
                return SystemLanguage.Japanese;
            case LangType.ChineseSimplified:
                return SystemLanguage.ChineseSimplified;
        }

        // English is returned for LangType.English and for any unlisted value.
        return SystemLanguage.English;
    }

}
