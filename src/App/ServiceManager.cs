/*
 * A process-wide registry that maps each service's concrete type to one instance. FileServices is
 * registered when the instance is created.
 */
using System;
using System.Collections;

namespace SqlBuddy.App
{
	public class ServiceManager
	{
		private Hashtable myRegisteredServices;
		
		private ServiceManager()
		{
			myRegisteredServices = new Hashtable();
			
			RegisterService(new FileServices());
		}
		
		public Service GetService(Type serviceType)
		{
			// Returns null for a type that was never registered.
			return (Service)myRegisteredServices[serviceType];
		}
		
		public void RegisterService(Service s)
		{
			// Hashtable.Add throws if an instance of this type is already registered.
			myRegisteredServices.Add(s.GetType(), s);
		}
		
		public static readonly ServiceManager Instance = new ServiceManager();
	}
}
