using UnityEngine;

namespace Quarelio.Unity.Sounds
{
    /// <summary>
    /// One playback channel of an ISoundChannelList.
    /// </summary>
    public class SoundChannel : MonoBehaviour
    {
    }
}
