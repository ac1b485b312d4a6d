// Stand-in for Lean Localization (Lean.Localization): English phrases from Assets/Resources/Localization/English.json.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Lean.Localization
{
    public class LeanLocalization : MonoBehaviour
    {
        const string PhraseFile = "Localization/English";

        static Dictionary<string, string> s_Phrases;

        // A key with no phrase answers the key itself.
        public static LeanTranslation GetTranslation(string translationName)
        {
            // Unlike Lean Localization, which gives null for an unknown name, this stub always
            // gives a translation object.
            return new LeanTranslation(GetTranslationText(translationName));
        }

        public static string GetTranslationText(string translationName)
        {
            string text;
            if (translationName != null && Phrases.TryGetValue(translationName, out text))
            {
                return text;
            }
            return translationName;
        }

        static Dictionary<string, string> Phrases
        {
            get
            {
                if (s_Phrases == null)
                {
                    TextAsset file = Resources.Load<TextAsset>(PhraseFile);
                    s_Phrases = file == null ? new Dictionary<string, string>()
                        : JsonSerializer.Deserialize<Dictionary<string, string>>(file.text);
                }
                return s_Phrases;
            }
        }
    }
}
