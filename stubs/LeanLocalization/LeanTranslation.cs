// Stand-in for Lean Localization (Lean.Localization): one translated phrase.
namespace Lean.Localization
{
    public class LeanTranslation
    {
        public readonly string Text;

        public LeanTranslation(string text)
        {
            Text = text;
        }
    }
}
