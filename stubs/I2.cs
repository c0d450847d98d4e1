// Plain stand-in of the I2 localisation members that src/I2/Loc calls, so that those scripts run here.
using System.Collections.Generic;

namespace I2.Loc {
    public class I2BasePersistentStorage { }

    public static class LocalizationManager {
        /// <summary>The host's side: the languages it gives, in order.</summary>
        public static List<string> Languages { get; } = new List<string>();
        public static string CurrentLanguage { get; set; }
        public static List<string> GetAllLanguages(bool SkipDisabled = true) => new List<string>(Languages);
    }
}
