/*
 * The MivetorUtilities name of the GenericSingleton base: it derives from its JiniUtilities counterpart, so
 * both names reach the same instance for the same type.
 */
namespace MivetorUtilities
{
    public class GenericSingleton<T> : JiniUtilities.GenericSingleton<T> where T : class, new() { }
}
