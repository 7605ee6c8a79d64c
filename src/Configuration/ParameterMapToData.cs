/*
 * Parses and formats a "type:name" pair that maps a parameter to a typed source, and ToString
 * writes the same form that the string constructor reads.
 */
using System;

namespace MS.Services.Configuration
{
    public class ParameterMapToData
    {
        ParameterMapToType type;

        public ParameterMapToType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Starts as an empty string, so a definition that fails to parse still gives a non-null
        /// name.
        /// </summary>
        string name = string.Empty;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public ParameterMapToData()
            : this(ParameterMapToType.Empty, String.Empty)
        {
        }

        /// <summary>
        /// Sample map definition is CREDENTIAL:EMAIL
        /// </summary>
        /// <param name="mapDefinition"></param>
        public ParameterMapToData(String mapDefinition)
        {
            // Null, empty, or any text without exactly one colon leaves the enum's default value
            // and an empty name; for example, "A:B:C" splits into three parts and is ignored.
            if (mapDefinition != null)
            {
                if (mapDefinition.Length > 0)
                {
                    string[] mapDefinitionSplit = mapDefinition.Split(':');
                    if (mapDefinitionSplit.Length == 2)
                    {
                        // Parsing ignores case, so a lowercase type name matches the same member,
                        // while an unknown name makes Enum.Parse throw.
                        type = (ParameterMapToType)Enum.Parse(typeof(ParameterMapToType), mapDefinitionSplit[0], true);
                        name = mapDefinitionSplit[1];
                    }
                }
            }
        }

        public ParameterMapToData(ParameterMapToType type, String name)
        {
            this.type = type;
            this.name = name;
        }

        public override string ToString()
        {
            return type.ToString() + ":" + name;
        }
    }
}
