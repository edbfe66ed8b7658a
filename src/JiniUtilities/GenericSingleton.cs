/*
 * The project's plain singleton base: Instance creates the object with new on first access.
 */
namespace JiniUtilities
{
    public class GenericSingleton<T> where T : class, new()
    {
        private static T _instance;

        public static T Instance
        {
            get { return _instance ?? (_instance = new T()); }
        }
    }
}
