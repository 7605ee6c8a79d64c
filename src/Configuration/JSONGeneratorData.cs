/*
 * Configuration element for the JSON generator. It keeps indentation, request method and field
 * mapping settings under fixed attribute keys, reports fixed JSON extension and MIME values, and
 * can list how its settings differ from another instance. The Assembler attribute ties it to
 * JSONGeneratorAssembler, which casts the element back and constructs a JSONGenerator from it.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using MS.Services.Configuration;
using MS.Services.Generators;

namespace MS.Services.Configuration
{
	[Assembler(typeof(JSONGeneratorAssembler))]
	public class JSONGeneratorData : GeneratorData, IMSComparable
	{
		/// <summary>
		/// These keys name the configuration attributes and double as the field names pushed in
		/// Compare.
		/// </summary>
		private const string indentationProperty = "indentation";
		private const string requestMethodProperty = "requestMethod";
		private const string mapFieldsToRecordsProperty = "mapFields";		
			
		/// <summary>
		/// Constructor.
		/// </summary>
		public JSONGeneratorData()
		{
		}

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="name">Name of the data.</param>
		public JSONGeneratorData( String name ) : base(name, typeof(JSONGenerator))
		{
		}
		
		public override string Extension
		{
			get
			{
				return "JSON";
			}
			set
			{
			}
		}
		
		/// <summary>
		/// Required: loading an element without an indentation attribute raises a configuration
		/// error.
		/// </summary>
		[ConfigurationPropertyAttribute(indentationProperty, IsRequired=true)]
		public bool Indentation
		{
			get { return (bool) base[indentationProperty]; }
			set {	base[indentationProperty] = value; }
		}
		
		[ConfigurationPropertyAttribute(requestMethodProperty, IsRequired=false)]
		public RequestMethod RequestMethod
		{
			get { return (RequestMethod) base[requestMethodProperty]; }
			set {	base[requestMethodProperty] = value; }
		}

		/// <summary>
		/// The new modifier hides the base member, so reads through a GeneratorData reference reach
		/// the base property instead of this mapFields value.
		/// </summary>
		[ConfigurationPropertyAttribute(mapFieldsToRecordsProperty, IsRequired = false)]
		public new bool MapFieldsToRecords
		{
			get { return (bool)base[mapFieldsToRecordsProperty]; }
			set { base[mapFieldsToRecordsProperty] = value; }
		}		
		
		public override string MimeType
		{
			get
			{				
				return "application/jsonrequest";
			}
			set
			{				
			}
		}

		#region IMSComparable Members

		/// <summary>
		/// Expects a JSONGeneratorData; the as cast gives null otherwise and the first property
		/// read then throws NullReferenceException. Equal settings give an empty list.
		/// </summary>
		public override List<MSCompareItem> Compare(object data, Stack<string> fields)
		{
			List<MSCompareItem> items = new List<MSCompareItem>();

			JSONGeneratorData generator = data as JSONGeneratorData;

			if (this.Indentation != generator.Indentation)
			{
				// Push and pop leave the caller's stack unchanged while the item sees the property
				// name on top; Indentation true here and false in data yields values False then
				// True.
				fields.Push(JSONGeneratorData.indentationProperty);
				items.Add(new MSCompareItem(CompareType.GeneratorData, ComparePriority.Info, fields, generator.Indentation.ToString(), this.Indentation.ToString()));
				fields.Pop();
			}

			if (this.RequestMethod != generator.RequestMethod)
			{
				fields.Push(JSONGeneratorData.requestMethodProperty);
				items.Add(new MSCompareItem(CompareType.GeneratorData, ComparePriority.Info, fields, generator.RequestMethod.ToString(), this.RequestMethod.ToString()));
				fields.Pop();
			}

			return items;
		}

		#endregion
	}
	
	/// <summary>
	/// This will build a JSONGenerator object based on its configuration source.
	/// </summary>
	public class JSONGeneratorAssembler : IAssembler<IGenerator, GeneratorData>
	{
		public IGenerator Assemble(Microsoft.Practices.ObjectBuilder2.IBuilderContext context, GeneratorData objectConfiguration, IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
		{
			JSONGeneratorData data = (JSONGeneratorData) objectConfiguration;
			return new JSONGenerator(data);
		}
	}	
}
