/*
 * Translates the sibling Text by replacing $key$ with the localized string and £key£ with its
 * upper-case form. It runs on enable and on each language change, and it keeps the marked source
 * so a later change re-translates from that source. Replacement runs in passes, so translations
 * that contain markers are expanded too.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Localization {
    [RequireComponent(typeof(Text))]
    public class UITextLocalizer : MonoBehaviour {

        private Text label;
        private string _lastBaseText;
        private string _lastText;
        /// <summary>
        /// Caps the passes: if $a$ expands to text holding $b$, two passes are needed, and any
        /// markers left after five stay as literal text.
        /// </summary>
        private readonly int MaximumLayer = 5;

        const string ToLocalizeEscaper = "$";
        const string ToLocalizeUpperEscaper = "£";
        const string ToLocalizeEndEscaper = "$";
        const string ToLocalizeUpperEndEscaper = "£";


        void Awake() {
            label = GetComponent<Text>();
            // Subscribed from Awake to OnDestroy, so an inactive label also re-translates on a
            // language change.
            Events.Instance.AddListener<OnLanguageChangedEvent>(HandleOnLanguageChanged);
        }

        private void OnDestroy() {
            Events.Instance.RemoveListener<OnLanguageChangedEvent>(HandleOnLanguageChanged);
        }

        private void OnEnable() {
            ToLocalize();
        }

        private void HandleOnLanguageChanged(OnLanguageChangedEvent e) {
            ToLocalize();
        }

        private void OnTextChanged() {
            ToLocalize();
        }

        public void ToLocalize() {
            // Fetched again in case ToLocalize is called from outside before Awake.
            if(label == null) {
                label = GetComponent<Text>();
            }

            // Init builds List; if the file is missing, List stays null and the loop below throws.
            if (!Localization.Initialized) {
                Localization.Init();
            }

            string copyText = label.text;

            // Text with markers is remembered as the source, so a later language change
            // re-translates the source and not the already translated text. Plain text set since
            // the last translation is kept as it is.
            if (copyText.Contains(ToLocalizeEscaper) || copyText.Contains(ToLocalizeUpperEscaper)) {
                _lastBaseText = copyText;
            }else if (_lastBaseText != null && copyText == _lastText) {
                copyText = _lastBaseText;
            }
            for (int i = 0; i < MaximumLayer; i++) {
                // Each pass tries every key; a marker with an unknown key stays, so such text uses
                // up all passes.
                if (copyText.Contains(ToLocalizeEscaper) || copyText.Contains(ToLocalizeUpperEscaper)) {
                    for (int j = 0; j < Localization.List.Count; j++) {
                        if (Localization.List[j].Key != null) {
                            if (Localization.List[j].Value != null) {
                                copyText = copyText.Replace(ToLocalizeEscaper + Localization.List[j].Key + ToLocalizeEndEscaper, Localization.List[j].Value.Value).Replace(ToLocalizeUpperEscaper + Localization.List[j].Key + ToLocalizeUpperEndEscaper, Localization.List[j].Value.Value.ToUpper());
                            }
                        }
                    }
                }else {
                    break;
                }
            }

            // _lastText lets the next call see that the text is unchanged and re-translate from
            // _lastBaseText.
            label.text = _lastText = copyText;
        }
    }
}
