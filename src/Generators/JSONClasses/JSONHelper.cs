/*
 * Static helpers that write collections and ADO.NET data as named properties through a
 * JSONTextWriter. Dictionaries and NameValueCollections become objects of string properties. Data
 * readers and data sets become an object holding a Tables array, where each table is an object
 * with a Fields array of column names and a Records array of row arrays, whose values come from
 * JSONUtility.GetValue and are written raw.
 */
using System;
using System.Collections;
using System.Data;

namespace MS.Services.Generators.JSONClasses
{
	/// <summary>
	/// JSONHelper writes collections and data with a JSONTextWriter.
	/// </summary>
	public class JSONHelper
	{
		#region ITypeSerializtor Members
		public static void WriteArray(JSONTextWriter writer, string name, ArrayList array)
		{
			writer.WriteArray(name, array);
		}

		public static void WriteArray(JSONTextWriter writer, string name, Array  array)
		{
			writer.WriteArray(name, array);
		}

		public static void WriteDictionary(JSONTextWriter writer, string name, IDictionary dictionary)
		{
			writer.WriteStartObject(name);
			foreach(DictionaryEntry de in dictionary)
				writer.WriteProperty((string)de.Key, (string)de.Value);
			writer.WriteEndObject();
		}

		public static void WriteNVCollection(JSONTextWriter writer, string name, System.Collections.Specialized.NameValueCollection collection)
		{
			writer.WriteStartObject(name);
			string[] keys = collection.AllKeys;
			for(int i=0; i<keys.Length; i++)
			{
				// The value is read by the index i that matches AllKeys[i]; a key with several
				// values gets them joined with commas, as NameValueCollection returns them.
				writer.WriteProperty(keys[i], collection[i]);
			}
			writer.WriteEndObject();
		}

		public static void WriteDataReader(JSONTextWriter writer, string name, IDataReader reader)
		{
			writer.WriteStartObject(name);
			writer.WriteStartArray("Tables");
			// The do-while writes the current result set before calling NextResult, so the first
			// set is always written, even when it has no rows.
			do
			{
				int fieldCount = reader.FieldCount;
				writer.WriteStartObject();
				writer.WriteStartArray("Fields");
				for(int i=0; i<fieldCount; i++)
				{
					writer.WriteValue(reader.GetName(i));
				}
				writer.WriteEndArray();

				writer.WriteStartArray("Records");
				while(reader.Read())
				{
					
					writer.WriteStartArray();
					// An exception while writing a record leaves that record's array holding only
					// the values written so far, and its message goes to the Errors array.
					try
					{
						for(int i = 0; i < fieldCount; i++)
						{
							
							if(reader.IsDBNull(i))
							{
								writer.WriteRawElement("null");
							}
							else
							{
								writer.WriteRawElement(JSONUtility.GetValue(reader.GetValue(i)));
							}
						}
					}
					catch(Exception ex)
					{
						writer.WriteError(ex.Message);
					}
					writer.WriteEndArray();
				}
				writer.WriteEndArray();

				writer.WriteEndObject();
			}while(reader.NextResult());
			writer.WriteEndArray();
			writer.WriteEndObject();

		}


		public static void WriteDataSet(JSONTextWriter writer, string name, DataSet dataSet)
		{
			writer.WriteStartObject(name);
			writer.WriteStartArray("Tables");
			foreach(DataTable dt in dataSet.Tables)
			{
				writer.WriteStartObject();
				writer.WriteStartArray("Fields");
				foreach(DataColumn dc in dt.Columns)
					writer.WriteValue(dc.Caption);
				writer.WriteEndArray();

				writer.WriteStartArray("Records");
				
				foreach(DataRow dr in dt.Rows)
				{
					writer.WriteStartArray();
					for(int i = 0; i < dt.Columns.Count; i++)
						writer.WriteRawElement(JSONUtility.GetValue(dr[i]));
					writer.WriteEndArray();
				}
				writer.WriteEndArray();

				writer.WriteEndObject();
			}
			writer.WriteEndArray();
			writer.WriteEndObject();
		}
		#endregion

	}
}
