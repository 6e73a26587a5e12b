/*
 * Keeps one service object per type in a process-wide table, filled by the register methods and
 * read by type lookup, with every access under a lock.
 */
using System;
using System.Collections.Generic;

namespace TortaZa.OrderingSystem.Services
{
    public class ServiceLocator : IServiceProvider
    {
        /// <summary>
        /// Static, so every ServiceLocator instance shares the same registrations.
        /// </summary>
        private static Dictionary<Type, Object> services = new Dictionary<Type, object>();

        public T GetService<T>()
        {
            // An unregistered reference type comes back as null.
            return (T)GetService(typeof(T));
        }

        public Object GetService(Type serviceType)
        {
            lock (services)
            {
                if (services.ContainsKey(serviceType))
                    return services[serviceType];
            }

            return null;
        }

        /// <summary>
        /// Keyed by the compile-time T, not the object's runtime type; returns false only when T is
        /// already registered and overwriting is off.
        /// </summary>
        public bool RegisterService<T>(T service, bool overwriteIfExists)
        {
            lock (services)
            {
                if (!services.ContainsKey(typeof(T)))
                {
                    services.Add(typeof(T), service);

                    return true;
                }

                if (overwriteIfExists)
                {
                    services[typeof(T)] = service;
                    return true;
                }
            }

            return false;
        }

        public bool RegisterService<T>(T service)
        {
            return RegisterService<T>(service, false);
        }
    }
}
