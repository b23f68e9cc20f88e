using System;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.Configuration;

namespace Adobe.Libraries.Utilities
{
    /// <summary>
    ///  Enables Unity based dependency injection.
    /// </summary>
	/// <remarks>You may create your own implementation 
	/// of services, have different ones injected based on the
	/// runtime environment you are working in and many other options.
	/// </remarks>
    public class UnityContainerManager : IContainerManager, IDisposable
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="UnityContainerManager"/> class.
        /// </summary>
        private UnityContainerManager()
        {
            // The container is built once, in the static field's initializer, so every caller of
            // Instance shares this one container and its registrations for the life of the
            // application domain.
            container = new UnityContainer();
            // Registrations come from the application's configuration file; if that section is
            // missing or invalid, the type initializer throws and every later use of Instance
            // fails with a TypeInitializationException.
            container.LoadConfiguration();
        }

        /// <summary>
        /// Returns a object of requested type 
        /// </summary>
        /// <param name="serviceType">Requested type</param>
        /// <returns>returns a object of requested type</returns>
        public object GetObject(Type serviceType)
        {
            return container.Resolve(serviceType);
        }

        /// <summary>
        /// Returns a object of requested type 
        /// </summary>
        /// <typeparam name="T">Requested type</typeparam>
        /// <returns>Returns a object of requested type</returns>
        public T GetObject<T>()
        {
            return container.Resolve<T>();
        }


        /// <summary>
        /// Returns a named object of requested type 
        /// </summary>
        /// <param name="serviceType">Requested type</param>
        /// <param name="serviceName">Name of the instance</param>
        /// <returns>Returns a object of requested type</returns>
        public object GetObject(Type serviceType, string serviceName)
        {
            // Only a registration made under exactly this name is used; a null name selects the
            // default, unnamed registration.
            return container.Resolve(serviceType, serviceName);
        }

        /// <summary>
        /// Returns a named object of requested type 
        /// </summary>
        /// <typeparam name="T">Requested type</typeparam>
        /// <param name="serviceName">Name of the instance</param>
        /// <returns>Returns a object of the requested type</returns>
        public T GetObject<T>(string serviceName)
        {
            return container.Resolve<T>(serviceName);
        }

        
        #region IDisposable Members

        /// <summary>
        /// Releases any resources held by this object
        /// </summary>
        public void Dispose()
        {
            if (container != null)
            {
                // After disposal the shared Instance still returns this object, so later GetObject
                // calls reach a disposed container.
                container.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Singleton instance of UnityContainerManager
        /// </summary>
        static UnityContainerManager containerManager = new UnityContainerManager();
        /// <summary>
        /// Accessor for UnityContainerManager
        /// </summary>
        public static IContainerManager Instance
        {
            get
            {
                // Typed as IContainerManager, so callers cannot reach Dispose without a cast.
                return containerManager;
            }
        }


        /// <summary>
        /// Unity container
        /// </summary>
        private IUnityContainer container;
    }
}
