// Stand-in for the I2 Localization library: the languages come from Resources/I2Languages.json.
using System.Globalization;
using Newtonsoft.Json;

namespace I2.Loc {
    static public class LocalizationManager {
        private record Language(String name, String code);

        static private readonly Language[] s_Languages = JsonConvert.DeserializeObject<Language[]>(
            File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.json")));
        static private String s_CurrentLanguageCode;

        static public String CurrentLanguageCode {
            get { return s_CurrentLanguageCode; }
            set {
                s_CurrentLanguageCode = value;
                Console.WriteLine("LocalizationManager.CurrentLanguageCode = " + value);
            }
        }

        /// <summary>The device's language by its English name, e.g. "Spanish (Spain)".</summary>
        static public String GetCurrentDeviceLanguage() { return CultureInfo.CurrentUICulture.EnglishName; }

        /// <summary>The language itself, or the part before " (" when that is a language; else "".</summary>
        static public String GetSupportedLanguage(String language) {
            Int32 region = language.IndexOf(" (");
            String name = region < 0 ? language : language.Substring(0, region);
            return s_Languages.Any(l => l.name == language) ? language : s_Languages.Any(l => l.name == name) ? name : "";
        }

        static public String GetLanguageCode(String language) {
            return s_Languages.FirstOrDefault(l => l.name == language)?.code ?? "";
        }

        static public List<String> GetAllLanguagesCode(Boolean allowRegions) {
            return s_Languages.Select(l => l.code).ToList();
        }
    }
}
