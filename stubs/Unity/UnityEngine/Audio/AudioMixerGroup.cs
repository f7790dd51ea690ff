// Stand-in for Unity's AudioMixerGroup: an output that audio sources name.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        internal AudioMixerGroup()
        {
        }
    }
}
