using System;

namespace Adobe.Libraries.Utilities
{
	/// <summary>
	/// Provides loosely coupled interface to service location.
	/// </summary>
	/// <remarks>For more information you may read the MSDN documentation on
	/// <a href="http://www.microsoft.com/downloads/details.aspx?FamilyId=86B3D32B-AD26-4BB5-A3B6-0C68B2BC88DA&amp;displaylang=en">patterns and practices</a>
	/// </remarks>
	public interface IContainerManager
	{

		/// <summary>
		/// Returns an instance of the request type.
		/// </summary>
		/// <param name="serviceType">Type of the requested service.</param>
		/// <returns>An instantiated that implements <paramref name="serviceType"/></returns>
		object GetObject(Type serviceType);

		/// <summary>
		/// Returns an instance of an object registered under the specif name.
		/// </summary>
		/// <param name="serviceType">Type of the requested service</param>
		/// <param name="serviceName">Name to lookup the service registration under</param>
		/// <returns>An instantiated object that implements <paramref name="serviceType"/></returns>
		object GetObject(Type serviceType, string serviceName);
		
		/// <summary>
		/// Returns an instance of the requested type.
		/// </summary>
		/// <typeparam name="T">Inferred type of the request.</typeparam>
		/// <returns>An instantiated that inherents from <typeparamref name="T"/></returns>
		T GetObject<T>();
		
		/// <summary>
		/// Returns an instance of an object registered under the specif name.
		/// </summary>
		/// <typeparam name="T">Type of the requested service</typeparam>
		/// <param name="serviceName">Name to lookup the service registration under</param>
		/// <returns>An instantiated object that implements <typeparamref name="T"/></returns>
		T GetObject<T>(string serviceName);
	}
}
