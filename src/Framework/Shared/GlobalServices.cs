/*
 * Holds one service per pair of platform and type in a process-wide concurrent map. Register
 * stores the service under typeof(T), and Get reads it back with the same T.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Quest.Shared
{
    /// <summary>
    /// The services that each platform registers.
    /// </summary>
    public static class GlobalServices
    {
        private static readonly ConcurrentDictionary<KeyValuePair<ProviderPlatforms, Type>, object> ms_services = new ConcurrentDictionary<KeyValuePair<ProviderPlatforms, Type>, object>();

        public static void Register<T>(ProviderPlatforms platform, T service)
        {
            // A later Register for the same platform and T replaces the earlier service.
            ms_services[new KeyValuePair<ProviderPlatforms, Type>(platform, typeof(T))] = service;
        }

        public static T Get<T>(ProviderPlatforms platform)
        {
            // Throws KeyNotFoundException when nothing matches; T must equal the registered type,
            // not a base or interface of it.
            return (T)ms_services[new KeyValuePair<ProviderPlatforms, Type>(platform, typeof(T))];
        }
    }
}
