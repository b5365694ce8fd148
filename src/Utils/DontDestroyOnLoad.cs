/*
 * Keeps its GameObject alive across scene loads by marking it in Awake.
 */
using UnityEngine;

namespace Quarelio.Unity.Utils
{
    public class DontDestroyOnLoad : QuarelioComponent
    {
        void Awake()
        {
            GameObject.DontDestroyOnLoad(gameObject);
        }
    }
}
