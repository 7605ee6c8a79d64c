using System;

namespace MS.Services
{
	public enum ParameterTypeType
	{
		String,
		Byte,
		Int16,
		Int32,
		Int64,		
		Float,
		Double,		
		Decimal,		
		DateTime,
		Boolean,		
		Char,		
		/// <summary>
		/// TimeStamp matches bigint and Binary matches varbinary.
		/// </summary>
		TimeStamp, //same as bigint
		Binary //(same as varbinary)
	}
}
