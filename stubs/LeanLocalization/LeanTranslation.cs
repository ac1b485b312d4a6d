// Stand-in for Lean Localization (Lean.Localization): one translated phrase.
namespace Lean.Localization
{
    public class LeanTranslation
    {
        public readonly string Name;
        public readonly string Text;

        public LeanTranslation(string name, string text)
        {
            Name = name;
            Text = text;
        }
    }
}
