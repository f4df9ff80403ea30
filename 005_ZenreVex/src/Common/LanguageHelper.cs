using System.Globalization;

namespace ZenreVex.Common
{
    public static class LanguageHelper
    {
        private static CultureInfo systemCulture;

        /// <summary>
        /// Remembers the system's interface culture before the application sets its own, so the
        /// default language keeps following the system.
        /// </summary>
        public static void OnPreviewApplicatonLoading()
        {
            systemCulture = CultureInfo.CurrentUICulture;
        }

        /// <summary>
        /// Russian for systems in Russian, Ukrainian, Belarusian or Kazakh, English otherwise.
        /// </summary>
        public static Languages GetDefaultLanguage()
        {
            var culture = systemCulture ?? CultureInfo.InstalledUICulture;

            switch (culture.TwoLetterISOLanguageName)
            {
                case "ru":
                case "uk":
                case "be":
                case "kk":
                    return Languages.Русский;
                default:
                    return Languages.English;
            }
        }

        /// <summary>
        /// The ending of the word that follows number: in English "s" for plurals of players and
        /// months; in Russian the ending matching the number (1 игрок, 2 игрока, 5 игроков;
        /// последний 1 месяц, последние 3 месяца, последние 5 месяцев).
        /// </summary>
        public static string GetNumericSuffix(this int number, NumericStringKeys key, Languages language)
        {
            if (language == Languages.English)
            {
                if (key == NumericStringKeys.Last)
                    return string.Empty;
                return number == 1 ? string.Empty : "s";
            }

            var lastDigit = number % 10;
            var lastTwoDigits = number % 100;
            var isOne = lastDigit == 1 && lastTwoDigits != 11;
            var isFew = lastDigit >= 2 && lastDigit <= 4 && (lastTwoDigits < 12 || lastTwoDigits > 14);

            switch (key)
            {
                case NumericStringKeys.Last:
                    return isOne ? "й" : "е";
                case NumericStringKeys.Months:
                    return isOne ? string.Empty : isFew ? "а" : "ев";
                default:
                    return isOne ? string.Empty : isFew ? "а" : "ов";
            }
        }
    }
}
