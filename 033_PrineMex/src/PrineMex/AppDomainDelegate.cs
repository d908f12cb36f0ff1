/*
 * Hosts a single PrineMexService behind a MarshalByRefObject whose null lifetime service keeps its
 * lease from expiring.
 */
using System;

namespace PrineMex
{
	public class AppDomainDelegate : MarshalByRefObject
	{
		private PrineMexService _myService;

		public override object InitializeLifetimeService()
		{
			return null;
		}

		public AppDomainDelegate()
		{
		}

		public void Start()
		{
			if (_myService == null)
			{
				_myService = new PrineMexService();
			}
			_myService.Start();
		}

		public void Stop()
		{
			if (_myService != null)
			{
				_myService.Stop();
			}
		}
	}
}
