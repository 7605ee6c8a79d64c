/*
 * Creates an atom's executor by reflection, calling the configured type's constructor that takes
 * its ExecutorData; a type not implementing IExecutor yields null.
 */
using System;
using MS.Services.Configuration;
using MS.Services.Configuration.Executors;
using MS.Services.Executors;

namespace MS.Services
{
	public class ExecutorFactory
	{
		public static IExecutor CreateExecutor(AtomData atom)
		{			
			ExecutorData data = atom.ExecutorData;			
			return Activator.CreateInstance(data.Type, new object[]{data}) as IExecutor;
		}
	}
}
