/*
 * The project's plain singleton base under its other name: the same as GenericSingleton.
 */
namespace JiniUtilities
{
    public class NativeSingleton<T> : GenericSingleton<T> where T : class, new()
    {
    }
}
