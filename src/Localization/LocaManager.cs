/*
 * Holds the UI language; setting it raises OnLanguageChangedEvent and saves it to PlayerPrefs.
 */
using UnityEngine;

namespace Localization {
    public class LocaManager : Singleton<LocaManager> {

        private ELanguage _language = ELanguage.EN;

        protected override void Init() {
            base.Init();
            // A missing key reads as 0, the first language; the string table is loaded here as
            // well.
            _language = (ELanguage) PlayerPrefs.GetInt("DOZ_Language", 0);
            Localization.Init();
        }

        public ELanguage Language {
            get {
                return _language;
            }
            set {
                _language = value;
                Events.Instance.Raise(new OnLanguageChangedEvent());
                PlayerPrefs.SetInt("DOZ_Language", (int) _language);
            }
        }
    }
}
