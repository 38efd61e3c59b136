/*
 * A static table of translations keyed by code, each holding a Russian string at index 0 and an
 * English one at index 1. GetString picks between them by the device's system language.
 */
using UnityEngine;

public class LanguageController
{
    public static Trans[] translations = {
        new Trans("unity_failed", new string[]{ "Не удалось загрузить видео. Проверьте соединение с интернетом", "Failed to load the video. Check internet connection" }),
        new Trans("record_failed", new string[]{ "Не удалось определить голос","Unable to determine the voice" }),
        new Trans("save_image", new string[]{ "Изображение сохранено", "Image saved" }),
        new Trans("video", new string[]{ "Открыть следующий уровень за просмотр рекламы?", "Open next level for viewing ads?" }),
        new Trans("yes", new string[]{ "Да", "Yes" }),
        new Trans("saved", new string[]{ "Сохранено", "Saved"}),
        new Trans("iplay", new string[]{ "Я узнал свой психологический возраст!", "I found my psychological age!"}),
        new Trans("inapp", new string[]{ "в приложении","in the app"}),
        new Trans("app_name", new string[]{ "Название приложения на русском", "App Name"}),
    };

    /// <summary>
    /// Scans the table in order and stops at the first matching code. Russian systems get val[0]
    /// and every other language gets val[1]. An unknown code is returned unchanged, so
    /// GetString("missing") yields "missing".
    /// </summary>
    public static string GetString(string s)
    {
        for (int i=0;i<translations.Length;i++)
        {
            if (translations[i].code == s)
            {
                if(Application.systemLanguage == SystemLanguage.Russian) return translations[i].val[0];
                    else return translations[i].val[1];
            }
        }
        return s;
    }

    public class Trans
    {
        public string code;
        /// <summary>
        /// Index 0 is read for Russian and index 1 otherwise, so each entry needs at least two
        /// strings.
        /// </summary>
        public string[] val;

        public Trans(string code, string[] val)
        {
            this.code = code;
            this.val = val;
        }
    }
}
