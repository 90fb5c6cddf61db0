/*
 * Holds a fixed list of installer languages and tracks which one is selected. A requested culture
 * name is resolved first by exact match, then by its first two letters. Setting
 * CurrentLanguageName replaces CurrentLanguage, which raises notifications for both properties. A
 * name that matches nothing leaves the previous selection in place.
 */
using System.ComponentModel;

namespace InstallerUI.Views
{
    public sealed class LanguageViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public class LanguageInfo
        {
            public LanguageInfo(string name, string title)
            {
                Name = name;
                Title = title;
            }

            public string Name { get; set; }
            public string Title { get; set; }
        }

        /// <summary>
        /// The order of this shared array decides which entry wins a two-letter match: "es-MX"
        /// picks es-ES, and "en-AU" picks en-GB because it comes before en-US.
        /// </summary>
        private static LanguageInfo[] _languages = new[]
        {
            new LanguageInfo("de-DE", "Deutsch"), //de-DE
            new LanguageInfo("en-GB", "English (UK)"), //en-GB
            new LanguageInfo("en-US", "English (US)"), //en-US
            new LanguageInfo("es-ES", "Español (España)"), //es-ES
            new LanguageInfo("es-419", "Español (Latinoamérica)"), //es-419
            new LanguageInfo("fr-FR", "Français (France)"), //fr-FR
            new LanguageInfo("it-IT", "Italiano"), //it-IT
            new LanguageInfo("nl-NL", "Nederlands"), //nl-NL
            new LanguageInfo("pl-PL", "Polski"), //pl-PL
            new LanguageInfo("pt-BR", "Português (Brasil)"), //pt-BR
            new LanguageInfo("ru-RU", "Pусский"), //ru-RU
            new LanguageInfo("tr-TR", "Türkçe"), //tr-TR
            new LanguageInfo("ja-JP", "日本語"), //ja-JP
            new LanguageInfo("zh-CN", "简体中文"), //zh-CN
            new LanguageInfo("zh-TW", "繁體中文"), //zh-TW
            new LanguageInfo("ko-KR", "한국어"), //ko-KR
            new LanguageInfo("th-TH", "ไทย"), //th-TH
        };

        /// <summary>
        /// Set before the constructor runs, so an unmatched or null starting name leaves the first
        /// entry selected.
        /// </summary>
        private LanguageInfo _language = _languages[0];

        public LanguageViewModel(string currentLanguageName)
        {
            CurrentLanguageName = currentLanguageName;
        }

        public LanguageInfo[] LanguageList => _languages;

        public string CurrentLanguageName
        {
            get => CurrentLanguage.Name;
            set
            {
                // The exact match is case-sensitive: "en-US" selects en-US, but "en-us" fails here
                // and falls through to the prefix pass, which picks en-GB.
                foreach (var language in LanguageList)
                {
                    if (language.Name == value)
                    {
                        CurrentLanguage = language;
                        OnPropertyChanged(nameof(CurrentLanguageName));
                        return;
                    }
                }

                // A null name or one shorter than two characters has no two-letter prefix, and
                // Substring would throw, so the setter exits with no change and no notification.
                if (value == null || value.Length < 2)
                {
                    return;
                }

                // Try a looser match on "xx".
                var shorterName = value.Substring(0, 2);
                foreach (var language in LanguageList)
                {
                    // Every list name has at least two characters, so this Substring cannot throw.
                    // The comparison is case-sensitive, so "EN" still matches nothing.
                    if (language.Name.Substring(0, 2) == shorterName)
                    {
                        CurrentLanguage = language;
                        OnPropertyChanged(nameof(CurrentLanguageName));
                        return;
                    }
                }
            }
        }

        public LanguageInfo CurrentLanguage
        {
            get => _language;
            set
            {
                // There is no equality check, so assigning the same language still raises a
                // notification.
                _language = value;
                OnPropertyChanged(nameof(CurrentLanguage));
            }
        }

        private void OnPropertyChanged(string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// These are fixed strings and do not follow the selected language.
        /// </summary>
        public string NextButtonText => "Ok";

        public string CancelButtonText => "Cancel";
    }
}
