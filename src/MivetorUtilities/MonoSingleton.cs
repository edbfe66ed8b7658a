/*
 * The MivetorUtilities name of the MonoSingleton base: it derives from its JiniUtilities counterpart, so
 * both names reach the same instance for the same type.
 */
using UnityEngine;

namespace MivetorUtilities
{
    public class MonoSingleton<T> : JiniUtilities.MonoSingleton<T> where T : MonoBehaviour { }
}
