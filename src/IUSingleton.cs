namespace Ivory.Patterns
{
    /// <summary>
    /// Creates the one instance of T on the first CreateInstance and hands that same instance out
    /// from then on.
    /// </summary>
    public static class IUSingleton<T> where T : class, new()
    {
        private static T s_instance = null;

        public static T Instance { get => CreateInstance(); }

        public static T CreateInstance()
        {
            if (s_instance == null)
            {
                s_instance = new T();
            }

            return s_instance;
        }
    }
}
