using System;
using System.Configuration;

namespace ExchangeProbe
{
    /// <summary>
    /// Typed access to the appSettings of the configuration.
    /// </summary>
    public static class Settings<T>
    {
        /// <summary>
        /// Determine the value of the given key, converted to <typeparamref name="T"/>.
        /// </summary>
        public static T GetValue(string key)
        {
            return (T)Convert.ChangeType(ConfigurationManager.AppSettings[key], typeof(T));
        }
    }
}
