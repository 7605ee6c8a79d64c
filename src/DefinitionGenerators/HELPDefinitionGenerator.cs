/*
 * Produces an HTML help page either for a configured service or for one of its atoms. Write lets
 * the base class act first, then looks up the atom named by the ATOM parameter and passes
 * everything to GenerateHelp. GenerateHelp wraps either the atom page or the service page in a
 * shared HTML shell and writes it out. The service page lists the definition languages and links
 * each atom to its own help page. Both pages render atom signatures through GetAtomDefinition.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using System.IO;
using MS.Services.Configuration;

namespace MS.Services.DefinitionGenerators {
   [ConfigurationElementType(typeof(HELPDefinitionGeneratorData))]
   public class HELPDefinitionGenerator: BaseDefinitionGenerator {
      public HELPDefinitionGenerator(DefinitionGeneratorData data)
         : base(data) {
      }

      /// <summary>
      /// The base call must come first, because ServiceProviderData and StreamWriter are read after
      /// it. A missing or empty ATOM parameter selects the service page instead of an atom page.
      /// </summary>
      public override void Write(IBriteZaContext context, NameValueCollection parameters, string configFileName) {
         base.Write(context, parameters, configFileName);

			string atomName = parameters["ATOM"];

			AtomData atomData = string.IsNullOrEmpty(atomName) ? null : ServiceProviderData.Atoms.Get(atomName);

			using(StreamWriter writer = StreamWriter) {
				GenerateHelp(ServiceProviderData, atomData, writer);
			}
      }

		/// <summary>
		/// The whole page is built in memory and written in one go. The writer is flushed and
		/// closed here, so the caller cannot use it afterwards. The title is the service name,
		/// followed by .atomName when an atom is given.
		/// </summary>
		public static void GenerateHelp(ServiceProviderData service, AtomData atom, TextWriter writer) {
         StringBuilder w = new StringBuilder();
			string title = "Help for: " + service.Name + ((atom != null) ? "." + atom.Name : "");
         w.Append(@"<html><head><title>");
			w.Append(title);
			w.Append(@"</title><style> 
a:link {color : #008000; text-decoration : none} 
a:active {color : #008000; text-decoration : none}
a:visited {color : #008000; text-decoration : none}
a:hover {text-decoration : underline}
blockquote {margin-top:0px;margin-left:0px;margin-right:0px;margin-bottom:0px;padding-top:0px;padding-left:20px;padding-right:0px;padding-bottom:0px;}
</style></head><body style='FONT-FAMILY:tahoma,sans-serif;MARGIN:0px'>
<h1 style='background:#336699;color:white;font-face:bold;padding:10px;margin:0;border-bottom: 10 solid #4791C5'>");
			w.Append(title);
         w.Append(@"</h1><div style='border-left:40 solid #A0C6E5;color:red;padding:10px;height: 75%'>");

			// GetHelp4Atom or GetHelp4Service supplies the body between the title bar and the
			// closing tags.
			w.Append(atom != null ? GetHelp4Atom(service, atom) : GetHelp4Service(service));

			w.Append(@"</div></body></html>");

			writer.Write(w.ToString());
			writer.Flush();
			writer.Close();
		}

		/// <summary>
		/// Renders the atom page in this order: back link, name and signature, description if
		/// non-empty, one-way and authentication flags, generator names, caching settings, the
		/// parameter list with validations, and the back link again.
		/// </summary>
		private static string GetHelp4Atom(ServiceProviderData service, AtomData atom) {
			StringBuilder w = new StringBuilder();

			// The link omits ATOM, the key Write uses to select an atom page.
			string backLink = @"<a href=""" + service.Name + @".dl?LANG=HELP"">Go To <b>" + service.Name + "</b> help</a>";
			w.Append(backLink);

         w.Append("<br><br><big><big>");
         w.Append(service.Name);
         w.Append(".<b>");
         w.Append(atom.Name);
         w.Append(@"</b></big></big><br><br><font color=""black"" size=""2""><hr>");

         w.Append(GetAtomDefinition(atom));

         w.Append(@"<hr></font><br><br><Blockquote>");

         // Description is dereferenced directly, so the atom must have a non-null description.
         if(atom.Description.Length > 0) {
            w.Append(@"<b>Description:</b> <font color=""black"">");
            w.Append(atom.Description);
            w.Append("</font><br><br>");
         }

         w.Append(@"<small><font color=""black""><b>Oneway:</b> ");
         w.Append(atom.OneWay.ToString());
         w.Append("<br>");

         w.Append("<b>RequiresAuthentication:</b> ");
         w.Append(atom.RequiresAuthentication.ToString());
         w.Append("<br>");

         w.Append("<b>Supported file formats:</b> ");
         // The comma separator only goes before the second and later names.
         bool nameWritten = false;
			foreach(GeneratorData gd in atom.Generators) {
            if(nameWritten) {
               w.Append(", ");
            }
				w.Append(gd.Name);
            nameWritten = true;
         }
         w.Append("<br></font></small>");

			w.Append(@"<small><font color=""black""><b>Caching options:</b><br> ");
			// An empty caching configuration prints a single NONE line. Otherwise each setting
			// prints its value when positive (or non-empty for the lists) and a "not defined" line
			// when zero or less.
			if(atom.CachingData.IsEmpty()) {
				w.Append("<blockquote>NONE. Every request to the atom is executed again and again.</blockquote><br>");
			}
			else {
				w.Append("<blockquote>");
				
				if(atom.CachingData.GeneratorsList.Length > 0) {
					w.AppendFormat("Content cached for is {0} extensions.<br>", atom.CachingData.GeneratorsList);
				}
				else {
					w.Append("Content cached for every extensions.<br>");
				}

				if(atom.CachingData.Expiration > 0) {
					w.AppendFormat("Absolute expiration in every {0} minutes.<br>", atom.CachingData.Expiration);
				}
				else {
					w.Append("No absolute expiration is defined.<br>");
				}

				if(atom.CachingData.SlidingExpiration > 0) {
					w.AppendFormat("Sliding Expiration in every {0} minutes.<br>", atom.CachingData.SlidingExpiration);
				}
				else {
					w.Append("No sliding expiration is defined.<br>");
				}

				if(atom.CachingData.VaryByParametersList.Length > 0) {
					w.AppendFormat("Varied parameters: {0}<br>", atom.CachingData.VaryByParametersList);
				}
				else {
					w.Append("No varying parameters defined.<br>");
				}
				if(atom.CachingData.ClientExpiration > 0) {
					w.AppendFormat("Absolute expiration on client (Client caching) is {0} minutes.<br>", atom.CachingData.ClientExpiration);
				}
				else {
					w.Append("No Client Caching is defined.<br>");
				}
				w.Append("</blockquote>");
			}
			w.Append("<br></font></small>");

         w.Append("<br><b>Parameters:</b><br><small><font color=\"black\">");
			foreach(ParameterData pd in atom.Parameters) {
            // Parameters mapped to a static value are hidden entirely; unmapped parameters and
            // those mapped to any other source are listed.
            if(pd.MapTo == null || pd.MapTo.Type != ParameterMapToType.StaticValue) {
               w.Append("<hr><b>Name: ");
               w.Append(pd.Name);
               w.Append("</b><br>");

               if(!string.IsNullOrEmpty(pd.Description)) {
                  w.Append("<b>Description: ");
                  w.Append(pd.Description);
                  w.Append("</b><br>");
               }

               w.Append("<b>Type:</b> ");
               w.Append(pd.Type.ToString());
               w.Append("<br>");

               w.Append("<b>Default value:</b> ");
               w.Append(pd.Default);
               w.Append("<br>");

               w.Append("<b>Direction:</b> ");
               w.Append(pd.Direction.ToString());
               w.Append("<br>");

               w.Append("<b>Nullable:</b> ");
               w.Append(pd.IsNullable.ToString());
               w.Append("<br>");

               w.Append("<b>Size:</b> ");
               w.Append(pd.Size.ToString());
               w.Append("<br>");

               w.Append("<b>Precision:</b> ");
               w.Append(pd.Precision.ToString());
               w.Append("<br>");

               // The mapping note appears only for real sources, not for Empty or StaticValue
               // mappings.
               if(pd.MapTo != null && pd.MapTo.Type != ParameterMapToType.Empty && pd.MapTo.Type != ParameterMapToType.StaticValue) {
                  w.Append("<b>This parameter Maps to:</b> ");
                  w.Append(pd.MapToString);
                  w.Append("<br><small>This means you don't have to pass this parameter. It is consumed from its source.</small><br>");
               }

               w.Append("<Blockquote>");

               if(pd.Validators.Count > 0) {
                  w.Append("</font><big><b>Validations</b></big><font color=\"black\"><br>");
						foreach(ValidatorData vd in pd.Validators) {
							// Each configured validator is built by name for this parameter and
							// contributes its own HTML; validators with no help text add nothing.
							IValidator validator = ValidatorFactory.CreateValidator(pd, vd.Name);
							string validatorHelp = validator.GetHelpHTML();
                     if(!string.IsNullOrEmpty(validatorHelp)) {
                        w.Append(validatorHelp);
                     }
                  }
               }
               else {
                  w.Append("<b>This parameter does not have any validation.</b> Although it is validated against its type, size, nullability etc.<br>");
               }

               w.Append("</Blockquote>");
            }
         }
         w.Append("</font></small></Blockquote>");
         w.Append("<Blockquote><br>");
         w.Append(backLink);
         w.Append("</Blockquote>");

			return w.ToString();
		}

		/// <summary>
		/// Builds a one-line signature. Unmapped parameters (MapTo null or Empty) go into the
		/// argument list by direction, with nullable ones wrapped in brackets and ref/out marking;
		/// a Return parameter supplies the return type. Mapped parameters other than static values
		/// go into a separate list. Each piece is prefixed with ", ", and Substring(2) drops the
		/// first separator. Example: an input Id, a nullable output Name and a return parameter of
		/// type T give "T/Dataset? Atom(Id, out [Name]);" with types and markup added. With no
		/// return parameter the prefix is "void/Dataset? ".
		/// </summary>
		private static string GetAtomDefinition(AtomData atom) {
			string retvalue = "";
			string paramstr = "";
			string defstr = "";
			string mapstr = "";

			foreach(ParameterData pd in atom.Parameters) {
				if(pd.MapTo == null || pd.MapTo.Type == ParameterMapToType.Empty) {
					string paramdef = @"<i>" + pd.Type.ToString() + "</i>" + @" <b>" + pd.Name + @"</b>";
					if(pd.IsNullable) {
						paramdef = "[" + paramdef + "]";
					}
					switch(pd.Direction) {
						case ParameterDirection.Input:
							paramstr += ", " + paramdef;
							break;
						case ParameterDirection.InputOutput:
							paramstr += ", <u>ref</u> " + paramdef;
							break;
						case ParameterDirection.Output:
							paramstr += ", <u>out</u> " + paramdef;
							break;
						case ParameterDirection.Return:
							retvalue += pd.Type.ToString();
							break;
					}
				}
				else {
					if(pd.MapTo.Type != ParameterMapToType.StaticValue) { //do not show static values on help.
						mapstr += ", " + pd.MapToString + " -&gt; <i>" + pd.Type.ToString() + "</i> <b>" + pd.Name + "</b>";
					}
				}
			}

			if(retvalue.Length > 0) {
				defstr = retvalue + "/Dataset? ";
			}
			else {
				defstr = "void/Dataset? ";
			}

			defstr += "<b><big>" + atom.Name + "</big></b>(" + (paramstr.Length > 2 ? paramstr.Substring(2) : "") + ");";

			if(mapstr.Length > 0) {
				defstr += "<br><b>&nbsp;&nbsp;&nbsp;Mapped parameters:</b> " + mapstr.Substring(2);
			}

			return defstr;
		}

		/// <summary>
		/// Lists the service description, then one link per definition generator, using the query
		/// key from the DefinitionLanguageType resource with the generator's name as its value.
		/// Then comes one link per atom to its help page (LANG=HELP&amp;ATOM=name), labelled with
		/// its signature from GetAtomDefinition.
		/// </summary>
		private static string GetHelp4Service(ServiceProviderData service) {

         StringBuilder w = new StringBuilder();
			w.Append(@"<Blockquote><b>Description:</b> ");
			w.Append(service.Description);
			w.Append(@"<br/><br/><b>Supported Software Language or Definition Languages:</b><br><Blockquote><small>");

			foreach(DefinitionGeneratorData dg in service.DefinitionGenerators) {
				w.Append(@"<b><a href=""");
				w.Append(service.Name);
				w.Append(@".dl?");
				w.Append(Properties.Resources.DefinitionLanguageType);
				w.Append("=");
				w.Append(dg.Name);
				w.Append(@""">");
				w.Append(dg.Name);
				w.Append(@"</a></b><font color=""#000000"">: ");
				w.Append(dg.Description);
				w.Append(" (");
				w.Append(dg.MimeType);
				w.Append(")");

				w.Append(@"</font><br>");
			}

			w.Append(@"</small></Blockquote>");
			w.Append(@"<br/><b>Atoms (Methods):</b><br><Blockquote><small>");

			foreach(AtomData atom in service.Atoms) {
				w.Append(@"<a href=""");
				w.Append(service.Name);
				w.Append(@".dl?LANG=HELP&ATOM=");
				w.Append(atom.Name);
				w.Append(@""">");
				w.Append(GetAtomDefinition(atom));
				w.Append("</a><br>");
			}

			w.Append(@"</small></Blockquote>");
			w.Append(@"</Blockquote>");

			return w.ToString();
		}

	}
}
