/*
 * Configuration element for the plain-text output generator: it holds four required separator
 * strings, reports a fixed TXT extension and text/plain MIME type, and can compare itself with
 * another instance of its type. Compare checks the four separators in a fixed order and emits one
 * informational item per difference, using a caller-supplied field path stack that it leaves as it
 * found it. TextGeneratorAssembler, reached through the Assembler attribute, casts the element
 * back and builds a TextGenerator from it.
 */
using System.Collections.Generic;
using System.Collections;
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using MS.Services.Generators;

namespace MS.Services.Configuration {
   [Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder.Assembler(typeof(TextGeneratorAssembler))]
   public class TextGeneratorData: GeneratorData, IMSComparable {
		private const string fieldSeperatorProperty = "fieldSeperator";
		private const string recordSeperatorProperty = "recordSeperator";
		private const string tableSeperatorProperty = "tableSeperator";
		private const string resultSeperatorProperty = "resultSeperator";

      public TextGeneratorData() {
		}

      public TextGeneratorData(string name)
         : base(name, typeof(TextGenerator)) {
		}

      /// <summary>
      /// The extension is constant; the empty setter discards any assigned value, so configuration
      /// cannot change it.
      /// </summary>
      public override string Extension {
         get { return "TXT"; }
         set { }
      }

      /// <summary>
      /// Likewise fixed; assignments are ignored.
      /// </summary>
      public override string MimeType {
         get { return "text/plain"; }
         set { }
      }

      [ConfigurationProperty(fieldSeperatorProperty, IsRequired = true)]
      public string FieldSeperator {
         get { return (string)this[fieldSeperatorProperty]; }
         set { this[fieldSeperatorProperty] = value; }
      }

      [ConfigurationProperty(recordSeperatorProperty, IsRequired = true)]
      public string RecordSeperator {
         get { return (string)this[recordSeperatorProperty]; }
         set { this[recordSeperatorProperty] = value; }
      }

      [ConfigurationProperty(tableSeperatorProperty, IsRequired = true)]
      public string TableSeperator {
         get { return (string)this[tableSeperatorProperty]; }
         set { this[tableSeperatorProperty] = value; }
      }

      [ConfigurationProperty(resultSeperatorProperty, IsRequired = true)]
      public string ResultSeperator {
         get { return (string)this[resultSeperatorProperty]; }
         set { this[resultSeperatorProperty] = value; }
      }

      /// <summary>
      /// Compares by string value, since == on strings compares contents, and passes tgd's value
      /// before this instance's value in each item. For each differing separator the property name
      /// is pushed onto fields, the item is built with that path, and the name is popped again, so
      /// the caller's stack ends up unchanged. Example: field separators "," here and ";" in data
      /// give one Info item whose path ends in fieldSeperator; if all four match, the list is
      /// empty.
      /// </summary>
      public override List<MSCompareItem> Compare(object data, Stack<string> fields) {
         List<MSCompareItem> items = new List<MSCompareItem>();

         TextGeneratorData tgd = data as TextGeneratorData;

         if(this.FieldSeperator != tgd.FieldSeperator) {
            fields.Push(fieldSeperatorProperty);
            items.Add(new MSCompareItem(CompareType.GeneratorData, ComparePriority.Info, fields, tgd.FieldSeperator, this.FieldSeperator));
            fields.Pop();
         }

         if(this.RecordSeperator != tgd.RecordSeperator) {
            fields.Push(recordSeperatorProperty);
            items.Add(new MSCompareItem(CompareType.GeneratorData, ComparePriority.Info, fields, tgd.RecordSeperator, this.RecordSeperator));
            fields.Pop();
         }

         if(this.TableSeperator != tgd.TableSeperator) {
            fields.Push(tableSeperatorProperty);
            items.Add(new MSCompareItem(CompareType.GeneratorData, ComparePriority.Info, fields, tgd.TableSeperator, this.TableSeperator));
            fields.Pop();
         }

         if(this.ResultSeperator != tgd.ResultSeperator) {
            fields.Push(resultSeperatorProperty);
            items.Add(new MSCompareItem(CompareType.GeneratorData, ComparePriority.Info, fields, tgd.ResultSeperator, this.ResultSeperator));
            fields.Pop();
         }

         return items;
      }
   }

   public class TextGeneratorAssembler: Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder.IAssembler<IGenerator, GeneratorData> {
		public IGenerator Assemble(Microsoft.Practices.ObjectBuilder2.IBuilderContext context, GeneratorData objectConfiguration, IConfigurationSource configurationSource, Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder.ConfigurationReflectionCache reflectionCache) {
			// Throws InvalidCastException for any other GeneratorData subtype.
			TextGeneratorData data = (TextGeneratorData)objectConfiguration;
			return new TextGenerator(data);
		}
	}
}
