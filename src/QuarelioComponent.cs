/*
 * Empty MonoBehaviour subclass used as a base type, as Backable does.
 */
using UnityEngine;

namespace Quarelio.Unity
{
    public class QuarelioComponent : MonoBehaviour
    {
    }
}
