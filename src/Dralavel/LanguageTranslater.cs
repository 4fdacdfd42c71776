/*
 * Loc finds a key's row in a static table and picks the column for the current language.
 * CurrentLanguage reads the saved choice on every access, and both reading and saving go through
 * Supported, which narrows any language to Japanese, Simplified Chinese or English. Loc therefore
 * only ever sees those three values.
 */
using System.Collections.Generic;
using UnityEngine;
using PlayerPrefs = HyperCasual.IOUtility.PlayerPrefs;

namespace Dralavel
{
    /// <summary>
    /// Screen texts in English, Japanese and Simplified Chinese. The language is the one the user
    /// chose (saved), else the device's; any other language reads English.
    /// </summary>
    public static class LanguageTranslater
    {
        /// <summary>
        /// Name under which the chosen language is stored as an encrypted int.
        /// </summary>
        private const string Key = "Language";

        // Per key: English, Japanese, Simplified Chinese.
        private static readonly Dictionary<string, string[]> table = new Dictionary<string, string[]>
        {
            { "title.start",         new[] { "TAP TO START",        "タップしてスタート",   "点击开始" } },
            { "play.hold",           new[] { "HOLD TO ACCELERATE",  "長押しで加速",         "长按加速" } },
            { "play.release",        new[] { "RELEASE TO BRAKE",    "離してブレーキ",       "松开刹车" } },
            { "play.nearmiss",       new[] { "NEAR MISS!",          "ニアミス!",            "擦肩而过!" } },
            { "continue.title",      new[] { "CONTINUE?",           "コンティニュー?",      "继续游戏?" } },
            { "continue.button",     new[] { "CONTINUE",            "続ける",               "继续" } },
            { "continue.skip",       new[] { "NO THANKS",           "スキップ",             "不用了" } },
            { "continue.completed",  new[] { "% COMPLETED",         "% 完了",               "% 已完成" } },
            { "clear.pass",          new[] { "LEVEL {0} PASSED!",   "レベル{0} クリア!",    "第{0}关 通过!" } },
            { "clear.next",          new[] { "NEXT",                "次へ",                 "下一关" } },
            { "clear.changecar",     new[] { "CHANGE CAR",          "車を変える",           "换车" } },
            { "clear.morecoin",      new[] { "MORE COINS",          "コインを増やす",       "更多金币" } },
            { "clear.newcolor",      new[] { "NEW COLOR",           "新しい色",             "新颜色" } },
            { "garage.randomunlock", new[] { "RANDOM UNLOCK",       "ランダム解放",         "随机解锁" } },
            { "garage.freecoin",     new[] { "+100 COINS",          "+100コイン",           "+100金币" } },
            { "garage.newcolor",     new[] { "NEW COLOR",           "新しい色",             "新颜色" } },
            { "garage.back",         new[] { "BACK",                "戻る",                 "返回" } },
        };

        public static SystemLanguage CurrentLanguage
        {
            // Nothing is cached, so a SetLangByUser call shows up at the very next Loc. A stored
            // int that is not a known language falls through Supported to English.
            get { return Supported((SystemLanguage)PlayerPrefs.LoadEncryptedInt(Key, (int)Application.systemLanguage)); }
        }

        /// <summary>
        /// Saves the user's choice, which wins over the device language from then on.
        /// </summary>
        public static void SetLangByUser(SystemLanguage language)
        {
            // The narrowed value is what gets saved. Choosing Chinese stores ChineseSimplified,
            // and choosing French stores English.
            PlayerPrefs.SaveEncryptedInt(Key, (int)Supported(language));
        }

        /// <summary>
        /// The text for the key in the current language; an unknown key is returned as it is.
        /// </summary>
        public static string Loc(string key)
        {
            string[] texts;
            // A null key gives back null. A key not in the table gives back the key itself, so the
            // missing text shows up on screen as its key.
            if (key == null || !table.TryGetValue(key, out texts)) { return key; }

            // The cases match the table's column order (0 English, 1 Japanese, 2 Simplified
            // Chinese). Since CurrentLanguage is already narrowed, default only ever means
            // English.
            switch (CurrentLanguage)
            {
                case SystemLanguage.Japanese:          return texts[1];
                case SystemLanguage.ChineseSimplified: return texts[2];
                default:                               return texts[0];
            }
        }

        private static SystemLanguage Supported(SystemLanguage language)
        {
            switch (language)
            {
                case SystemLanguage.Japanese:
                    return SystemLanguage.Japanese;
                // Generic Chinese reads the Simplified column. ChineseTraditional is not listed
                // here, so it reads English.
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                    return SystemLanguage.ChineseSimplified;
            }
            return SystemLanguage.English;
        }
    }
}
