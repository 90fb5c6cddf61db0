/*
 * Picks the installer UI language for a culture name: an exact match first, then a match on the
 * two-letter language only, then en-GB. It also converts between codes and their positions in one
 * fixed list.
 */
using System;
using System.Linq;

namespace InstallerUI.Common
{
    class InstallerLocalUtils
    {
        static readonly string[] INSTALLER_LANGUAGE_CODES = { "de-DE", "en-GB", "en-US", "es-ES", "es-419", "fr-FR", "it-IT", "nl-NL", "pl-PL", "pt-BR", "ru-RU", "tr-TR", "ja-JP", "zh-CN", "zh-TW", "ko-KR" , "th-TH"};
        static readonly string DEFAULT_LANGUAGE = "en-GB";

        public static string getInstallerLanguage(string cultureId)
        {
            //not likely to happen but if installer supports such language use it
            if (INSTALLER_LANGUAGE_CODES.Contains(cultureId)) return cultureId;

            //check short names
            const int shortLen = 2;

            if (cultureId.Length >=shortLen)
            {
                cultureId = cultureId.Substring(0, shortLen);
                // The first code in list order with the same two-letter prefix wins: "en-AU" gives
                // "en-GB", "es-MX" gives "es-ES" and "zh-HK" gives "zh-CN". Names shorter than two
                // characters fall through to the default.
                var shortName = INSTALLER_LANGUAGE_CODES.FirstOrDefault(code => code.Substring(0, shortLen) == cultureId);
                if (!string.IsNullOrEmpty(shortName))
                {
                    return shortName;
                }
            }

            return DEFAULT_LANGUAGE;
        }

        public static string getInstallerLanguageByIndex(int index)
        {
            return 0 <= index && index < INSTALLER_LANGUAGE_CODES.Length ? INSTALLER_LANGUAGE_CODES[index] : DEFAULT_LANGUAGE;
        }

        public static int getCurrentLanguageIndex()
        {
            var id = getInstallerLanguage(Localization.Culture.Name);
            // getInstallerLanguage returns only list entries or the default, and the default is
            // also in the list, so this index is never -1.
            return Array.FindIndex(INSTALLER_LANGUAGE_CODES, code => code == id);
        }
    }
}
