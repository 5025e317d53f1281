/*
 * Init sets the language and three interface strings from the system language. The three Chinese
 * variants get Chinese, and every other language gets English.
 */
using UnityEngine;

public enum Language
{
    English, Chinese
}

public class Localization : Singleton<Localization>
{
    public Language language;
    public string Llevel;
    public string LUnlockNeed;
    public string LGet;

    public void Init()
    {
        SystemLanguage s = Application.systemLanguage;
        // Chinese, ChineseSimplified and ChineseTraditional are the only values that select
        // Chinese.
        if (s == SystemLanguage.Chinese || s == SystemLanguage.ChineseSimplified || s == SystemLanguage.ChineseTraditional)
        {
            language = Language.Chinese;
            Llevel = "关卡";
            LUnlockNeed = "还差";
            LGet = "获取";
        }
        else
        {
            language = Language.English;
            Llevel = "Level";
            LUnlockNeed = "Need ";
            LGet = "Get";
        }
    }
}
