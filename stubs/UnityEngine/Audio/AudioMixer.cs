// Stand-in for the Unity engine (UnityEngine.Audio): plain, deterministic, no sound.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    // Holds the group paths the scene gives it (AddGroup); "Master" is always there.
    public class AudioMixer : Object
    {
        readonly List<AudioMixerGroup> m_Groups = new List<AudioMixerGroup>();

        public AudioMixer()
        {
            AddGroup("Master");
        }

        public AudioMixerGroup AddGroup(string path)
        {
            AudioMixerGroup group = new AudioMixerGroup();
            group.name = path;
            m_Groups.Add(group);
            return group;
        }

        // A group matches when subPath's names appear in a row in its path: "Master/SFX" matches
        // "Master/SFX" and "SFX"; "Master" also matches its children.
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            string[] wanted = subPath.Split('/');
            List<AudioMixerGroup> found = new List<AudioMixerGroup>();
            foreach (AudioMixerGroup group in m_Groups)
            {
                string[] names = group.name.Split('/');
                for (int i = 0; i + wanted.Length <= names.Length; i++)
                {
                    if (string.Join("/", names, i, wanted.Length) == subPath)
                    {
                        found.Add(group);
                        break;
                    }
                }
            }
            return found.ToArray();
        }
    }
}
