using System;

namespace Installer.NET
{
    /// <summary>
    /// One instance of T for the whole process, made on first use.
    /// </summary>
    class Singleton<T> where T : new()
    {
        private static readonly Lazy<T> instance = new Lazy<T>(() => new T());

        public static T Instance
        {
            get
            {
                return instance.Value;
            }
        }
    }
}
