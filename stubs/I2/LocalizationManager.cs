// Stand-in for I2 Localization's manager (I2.Loc.LocalizationManager): no language data ships, so a term translates to itself.
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public delegate void OnLocalizeCallback();

        /// Raised when the current language changes, so texts re-read their terms.
        public static event OnLocalizeCallback OnLocalizeEvent;

        static string currentLanguage = "English";

        static LocalizationManager()
        {
            Host.Resetting += () => currentLanguage = "English";
        }

        public static string CurrentLanguage
        {
            get => currentLanguage;
            set
            {
                if (currentLanguage == value) return;
                currentLanguage = value;
                OnLocalizeEvent?.Invoke();
            }
        }

        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true,
            bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null, bool allowLocalizedParameters = true) => Term;
    }
}
