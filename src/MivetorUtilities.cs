/*
 * The MivetorUtilities singleton names. Each derives from its JiniUtilities counterpart, so both
 * names reach the same instance for the same type. Also declares the namespaces that some files
 * import but whose types none of them use.
 */
using UnityEngine;

namespace MivetorUtilities
{
    public class MonoSingleton<T> : JiniUtilities.MonoSingleton<T> where T : MonoBehaviour { }

    public class GenericSingleton<T> : JiniUtilities.GenericSingleton<T> where T : class, new() { }

    public class Singleton<T> : JiniUtilities.Singleton<T> where T : MonoBehaviour { }
}

namespace JiniUtils { }

namespace Conditions { }

namespace TBDefine { }

namespace CYVATIX.TableRecords { }
