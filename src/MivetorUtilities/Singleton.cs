/*
 * The MivetorUtilities name of the Singleton base: it derives from its JiniUtilities counterpart, so
 * both names reach the same instance for the same type.
 */
using UnityEngine;

namespace MivetorUtilities
{
    public class Singleton<T> : JiniUtilities.Singleton<T> where T : MonoBehaviour { }
}
