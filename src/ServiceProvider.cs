/*
 * Handles one request for a configured service and atom. The Service and Atom setters select
 * configuration entries. Execute then renames XML-RPC arguments, checks authorization, builds and
 * validates the execution parameters, and runs shields. After that it either queues the executor
 * on the thread pool or runs it synchronously, optionally caching the rendered bytes. The fields
 * spd, atom, context and generator are shared by these steps, so an instance holds per-request
 * state and its methods depend on call order. Logging is queued through AsyncHelper.FireAndForget,
 * with credential values masked.
 */
using MS.Services.Configuration;
using MS.Services.Configuration.Shields;
using MS.Services.Properties;
using Microsoft.Practices.EnterpriseLibrary.Caching;
using Microsoft.Practices.EnterpriseLibrary.Caching.Expirations;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.EnterpriseLibrary.Logging.ExtraInformation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Text;
using System.Web.Security;

namespace MS.Services
{
	/// <summary>
	/// The Enterprise Library object builder creates instances through the BriteZaCustomFactory
	/// named here.
	/// </summary>
	[CustomFactory (typeof(BriteZaCustomFactory))]
	public class ServiceProvider : IMSServiceProvider
	{
		/// <summary>
		/// FireAndForget calls these through DynamicInvoke, so the arguments passed to it must
		/// match these signatures in count and type. A mismatch throws on the pool thread, where
		/// AsyncHelper discards the exception.
		/// </summary>
		delegate void ExecutorThreadDelegate (AtomData atom, IBriteZaContext context, IGenerator generator);
		delegate void LoggingExceptionThreadDelegate (IBriteZaContext context, string categoryName, Exception ex);
		delegate void LoggingThreadDelegate (IBriteZaContext context, string categoryName, bool isCached);

		BriteZaSettings settings;
		/// <summary>
		/// Null until Service is set; every member that needs it checks first and throws
		/// ServiceNotFoundException with an empty name.
		/// </summary>
		ServiceProviderData spd;
		/// <summary>
		/// Chosen by the Atom setter from the selected service; Execute refuses to run while it is
		/// null.
		/// </summary>
		AtomData atom;
		/// <summary>
		/// Replaced by each Execute, WriteTicket, WriteException and Login call; the private
		/// helpers read this field, not a parameter.
		/// </summary>
		IBriteZaContext context;
		IExecutor executor;
		/// <summary>
		/// Recreated by every SetGenerator call, so each rendering pass gets a new generator.
		/// </summary>
		IGenerator generator;
		ICacheManager cacheManager;

		public ServiceProvider (BriteZaSettings settings)
		{
			this.settings = settings;

			// The object could be created out of tha page context to generate the WSDL.
			// In this case there will be no cache manager 
			try
			{
				// Any failure in the lookup is swallowed, and cacheManager then stays null.
				this.cacheManager = CacheFactory.GetCacheManager (settings.CacheName);
			}
			catch (Exception)
			{ }
		}

		#region settings properties

		/// <summary>
		/// Getters that read service data throw until Service has been set; those that read
		/// settings work at any time.
		/// </summary>
		public string CredentialInfoProvider
		{
			get
			{
				if (this.spd == null)
				{
					throw new ServiceNotFoundException (string.Empty, null);
				}

				return this.spd.CredentialInfoProvider;
			}
		}

		public string CredentialInfoProviderDatabase
		{
			get
			{
				if (this.spd == null)
				{
					throw new ServiceNotFoundException (string.Empty, null);
				}

				return this.spd.CredentialInfoProviderDatabase;
			}
		}

		public string DefaultServiceName
		{
			get { return settings.DefaultServiceName; }
		}

		public string CacheManagerName
		{
			get { return settings.CacheName; }
		}

		public string SymmetricEncryptionName
		{
			get { return settings.SymmetricEncryptionName; }
		}

		public bool EnableCompression
		{
			get { return settings.EnableCompression; }
		}

		public string TargetNamespace
		{
			get
			{
				if (this.spd == null)
				{
					throw new ServiceNotFoundException (string.Empty, null);
				}

				return this.spd.TargetNamespace;
			}
		}

		public bool UseBasicAuthentication
		{
			get
			{
				if (this.spd == null)
				{
					throw new ServiceNotFoundException (string.Empty, null);
				}

				return this.spd.UseBasicAuthentication;
			}
		}
		#endregion

		/// <summary>
		/// As a Service- and AtomNotFoundException will be thrown it is important that the context parameter is set before.
		/// So atom and service can be used in the output.
		/// </summary>
		public string Atom
		{
			// Depends on Service having been set first. WriteException assigns the name Exception
			// here, so the selected service needs an atom of that name.
			set
			{
				if (this.spd != null)
				{
					if (!this.spd.Atoms.Contains (value))
					{
						throw new AtomNotFoundException (value, spd.Name, null);
					}

					this.atom = this.spd.Atoms.Get (value);
				}
				else
				{
					throw new ServiceNotFoundException (string.Empty, null);
				}
			}
		}

		public string Service
		{
			set
			{
				// Lookup is by exact name in the configured services; an unknown name throws with
				// that name.
				if (!settings.Services.Contains (value))
				{
					throw new ServiceNotFoundException (value, null);
				}

				this.spd = settings.Services.Get (value);
			}
		}

		/// <summary>
		/// Execute the parameters setted on this class.
		/// Before execution pre and after post plugins will  executed.
		/// </summary>
		public void Execute (IBriteZaContext context)
		{
			// Both selections are checked before anything touches the context.
			if (this.spd == null)
			{
				throw new ServiceNotFoundException (string.Empty, null);
			}
			if (this.atom == null)
			{
				throw new AtomNotFoundException (string.Empty, spd.Name, null);
			}

			// Stored first because every helper below reads this.context.
			this.context = context;
			// Renaming has to happen before PrepareExecutionParameters, which looks request values
			// up by parameter name.
			PrepareXMLRPCParameters ();
			// Authorization runs before parameter validation and shields, so an unauthorized
			// request fails without those side effects.
			Authorize ();
			PrepareExecutionParameters ();

			// The client expiry is the atom's ClientExpiration when its caching covers this
			// extension, and 0 otherwise.
			context.ClientExpires (atom.CachingData.CanCacheGenerator (context.Extension) ? atom.CachingData.ClientExpiration : 0);
			// One-way atoms without output parameters are never cached; they run on the thread
			// pool and return at once.
			if (this.atom.OneWay && !this.atom.HasOutputParameters ())
			{
				ExecuteAsync ();
			}
			else
			{
				// A null key means the atom is not cached for this extension.
				string key = GetCachingKey (context.Extension);
				if (key != null)
				{
					ExecuteCachedSync (key);
				}
				else
				{
					ExecuteSync ();
				}
			}
		}

		void ExecuteCachedSync (string key)
		{
			// A Response has already been cached under this name... then write it to the client and exit.
			// It is read once, so an entry that expires meanwhile is run again instead.
			byte[] cached = (byte[]) this.cacheManager.GetData (key);
			// The cast yields null when nothing is stored under the key, which selects the
			// run-and-store branch.
			if (cached != null)
			{
				// reset headers
				if (this.atom.CachingData.ClientExpiration > 0)
				{
					// Expiry is re-sent only when positive; 0 leaves what Execute already set.
					context.ClientExpires (atom.CachingData.ClientExpiration);
				}
				// The generator is created only to supply the MIME type; it is neither started nor
				// ended here.
				SetGenerator ();
				context.ContentType = generator.MimeType;
				// Logs the request with isCached true.
				Log (context, true);
				context.BaseStream.Write (cached, 0, cached.Length);
				context.BaseStream.Flush ();
			}
			// No Response cached let's do it
			else
			{
				// The real output stream is kept so it can be restored whether the run succeeds or
				// fails.
				Stream s = context.BaseStream;
				try
				{
					using (MemoryStream m = new MemoryStream (1024))
					{
						// Redirecting to memory captures the whole rendered response as bytes for
						// the cache.
						context.BaseStream = m;
						ExecuteSync ();
						byte[] b = m.ToArray ();

						ICacheItemExpiration ci;
						// Sliding expiration takes precedence over absolute expiration, and with
						// neither the entry never expires. Both values are in minutes; for
						// example, SlidingExpiration 5 drops the entry after five minutes without
						// access, and Expiration 30 drops it thirty minutes after it was added.
						if (this.atom.CachingData.SlidingExpiration != 0)
						{
							ci = new SlidingTime (TimeSpan.FromMinutes (this.atom.CachingData.SlidingExpiration));
						}
						else if (this.atom.CachingData.Expiration != 0)
						{
							ci = new AbsoluteTime (TimeSpan.FromMinutes (this.atom.CachingData.Expiration));
						}
						else
						{
							ci = new NeverExpired ();
						}
						// Stored before the bytes reach the client, so a failed client write still
						// leaves a cached entry.
						cacheManager.Add (key, b, CacheItemPriority.Normal, null, ci);
						s.Write (b, 0, b.Length);
						s.Flush ();
						// Restored before the using block disposes the memory stream.
						context.BaseStream = s;
					}
				}
				catch (Exception ex)
				{
					// A failed run removes the key so no entry survives from it, and the caller's
					// error output goes back to the real stream.
					cacheManager.Remove (key);
					context.BaseStream = s;
					throw ex;
				}
			}
		}

		void ExecuteAsync ()
		{
			// Start and End run on the request thread, and End runs right after queuing,
			// independent of when the pool thread executes the atom. Log is queued before the
			// executor, so the two pool items have no fixed order.
			SetGenerator ();
			try
			{
				generator.Start (context);
				Log (context);
				AsyncHelper.FireAndForget (new ExecutorThreadDelegate (ExecutorThreadProc), atom, context, generator);
			}
			finally
			{
				generator.End ();
			}
		}

		void ExecuteSync ()
		{
			// Run comes before Log and PrepareOutputPersistentParameters, so a failed execution is
			// neither logged as executed nor writes cookies or headers; End runs either way.
			SetGenerator ();
			try
			{
				generator.Start (context);
				Run ();
				Log (context);
				PrepareOutputPersistentParameters ();
			}
			finally
			{
				generator.End ();
			}
		}

		// XML-RPC parameters don't have name so an adaption must be done
		void PrepareXMLRPCParameters ()
		{
			// XML-RPC.Net authomatically defines parameters names as P0, P1...
			if (context.Extension == Resources.XMLRPCExtension && context.Parameters.ParameterCollection["P0"] != null)
			{
				// Search all the atoms parameters for none out only-return parameters
				NameValueCollection aux = new NameValueCollection ();
				// i walks the incoming values in order and j walks the atom's parameters. Each
				// value takes the name of the next parameter that is not output, not return and
				// not mapped. For example, with parameters A input, B output, C mapped to a cookie
				// and D input, and values P0=x, P1=y, P2=z, the result is A=x and D=y; z is
				// dropped because the parameters run out.
				int j = 0; bool end = false;
				for (int i = 0; i < context.Parameters.ParameterCollection.Count; i++)
				{
					string val = context.Parameters.ParameterCollection.Get (i);
					if (j >= atom.Parameters.Count)
					{
						break;
					}
					ParameterData param = atom.Parameters.Get (j);
					while (param.Direction == ParameterDirection.Return ||
					       param.MapTo.Type != ParameterMapToType.Empty ||
					       param.Direction == ParameterDirection.Output)
					{
						j++;
						if (j < atom.Parameters.Count)
						{
							param = atom.Parameters.Get (j);
						}
						else
						{
							end = true;
							break;
						}
					}
					if (end)
					{
						break;
					}
					// add with the right name
					aux.Add (param.Name, val);
					j++;
				}

				// and exchange collections
				context.Parameters.ParameterCollection.Clear ();
				for (int i = 0; i < aux.Count; i++)
				{
					context.Parameters.ParameterCollection.Add (aux.GetKey (i), aux.Get (i));
				}
			}
		}

		public IDefinitionGenerator GetDefinitionGenerator (string definitionGeneratorName)
		{
			// Uses whatever service is currently selected.
			return DefinitionGeneratorFactory.CreateDefinitionGenerator (this.spd, definitionGeneratorName);
		}

		public void WriteTicket (IBriteZaContext context, string ticket)
		{
			this.context = context;
			// The generator is chosen from the current atom by the context's extension, so an atom
			// must already be set.
			SetGenerator ();
			try
			{
				generator.Start (context);
				generator.WriteTicket (ticket);
			}
			finally
			{
				generator.End ();
			}
		}

		public void WriteException (IBriteZaContext context, Exception ex)
		{
			// set atom for to show in exception exception. only the exception should have no atom
			Atom = "Exception";
			this.context = context;
			SetGenerator ();
			try
			{
				generator.Start (context);
				generator.WriteException (ex);
			}
			finally
			{
				generator.End ();
			}
			// Logged after the response is written, under the logging category of the Exception
			// atom.
			LogException (context, ex);
		}

		public void Log (IBriteZaContext context)
		{
			Log (context, false);
		}

		public void Log (IBriteZaContext context, bool isCached)
		{
			// Nothing is logged unless the atom has a non-empty logging category. The context is
			// read later on a pool thread, so the log shows its collections as they are at that
			// moment.
			if (this.atom.LoggingCategoryName != null && this.atom.LoggingCategoryName.Length > 0)
			{
				AsyncHelper.FireAndForget (new LoggingThreadDelegate (LoggingThreadProc), context, atom.LoggingCategoryName, isCached);
			}
		}

		public void LogException (IBriteZaContext context, Exception ex)
		{
			if (this.atom.LoggingCategoryName != null && this.atom.LoggingCategoryName.Length > 0)
			{
				AsyncHelper.FireAndForget (new LoggingExceptionThreadDelegate (LoggingExceptionThreadProc), context, atom.LoggingCategoryName, ex);
			}
		}

		public void Login (IBriteZaContext context)
		{
			this.context = context;
			// A missing provider name and a provider that fails to load both become
			// NotDefinedException; in the second case the load error is kept as the inner
			// exception.
			string providername = spd.UserAuthenticationProviderName;
			if (providername == null || providername.Length == 0)
			{
				throw new NotDefinedException (Resources.AuthenticationProvider, null);
			}

			MembershipProvider authenticationProvider;
			try
			{
				authenticationProvider = Helper.GetMembershipProvider (providername);
			}
			catch (Exception ex)
			{
				throw new NotDefinedException (Resources.AuthenticationProvider, ex);
			}

			// On success the user's roles and the Authorized flag are stored on the context;
			// Authorize checks both later.
			if (authenticationProvider.ValidateUser (context.AuthorizationInfo.UserName, context.AuthorizationInfo.Password))
			{
				providername = spd.UserRolesProviderName;
				if (providername == null || providername.Length == 0)
				{
					throw new NotDefinedException (Resources.RoleProvider, null);
				}

				RoleProvider roleProvider;
				try
				{
					roleProvider = Helper.GetRoleProvider (providername);
				}
				catch (Exception ex)
				{
					throw new NotDefinedException (Resources.RoleProvider, ex);
				}

				context.AuthorizationInfo.Roles = roleProvider.GetRolesForUser (context.AuthorizationInfo.UserName);
				context.AuthorizationInfo.Authorized = true;
			}
			else
			{
				throw new NotAuthenticatedException (null);
			}
		}

		#region Private methods

		/// <summary>
		/// Authorize the ServiceProvider and verify the roles needed
		/// </summary>
		void Authorize ()
		{
			// Atoms that do not require authentication skip every check.
			if (this.atom.RequiresAuthentication)
			{
				IAuthorizationInfo authorizationInfo = this.context.AuthorizationInfo;
				// A missing or unauthorized AuthorizationInfo gives AuthorizationRequiredException
				// with status 401.
				if (authorizationInfo == null || !authorizationInfo.Authorized)
				{
					throw new AuthorizationRequiredException (401, null);
				}

				bool authorized = false;
				// An empty AllowedRoles admits any authenticated user. Otherwise one matching role
				// is enough: with AllowedRolesArray holding admin and editor, a user holding only
				// editor passes.
				if (this.atom.AllowedRoles.Length > 0)
				{
					foreach (string role in this.atom.AllowedRolesArray)
					{
						if (authorizationInfo.HasRole (role))
						{
							authorized = true;
							break;
						}
					}
				}
				else
				{
					authorized = true;
				}
				if (!authorized)
				{
					throw new NotEnoughPrivilegesException (null);
				}
			}
		}

		/// <summary>
		/// Maps the parameters for the execution into the HashTable that will be setted to the executore
		/// </summary>
		void PrepareExecutionParameters ()
		{
			// Cleared first because Hashtable.Add throws on a key left from an earlier call on the
			// same context.
			Hashtable param = this.context.Parameters.ExecutionCollection;
			param.Clear ();
			foreach (ParameterData parameter in this.atom.Parameters)
			{
				string val = null;
				// Output and return parameters still go through ValidateParameter with a null
				// value, so they pass only when nullable, and a non-empty Default replaces the
				// null.
				if (parameter.Direction == ParameterDirection.Output ||
				    parameter.Direction == ParameterDirection.Return)
				{
					//NOOP
				}
				else if (parameter.MapTo != null && parameter.MapTo.Type != ParameterMapToType.Empty)
				{
					// Cookie reads PersistentCollection, Header reads EnvironmentCollection and
					// Credential reads CredentialCollection, each by MapTo.Name. StaticValue uses
					// MapTo.Name itself as the value.
					switch (parameter.MapTo.Type)
					{
					case ParameterMapToType.Cookie:
						val = context.Parameters.PersistentCollection[parameter.MapTo.Name];
						break;
					case ParameterMapToType.Header:
						val = context.Parameters.EnvironmentCollection[parameter.MapTo.Name];
						break;
					case ParameterMapToType.Credential:
						val = context.Parameters.CredentialCollection[parameter.MapTo.Name];
						break;
					case ParameterMapToType.StaticValue:
						val = parameter.MapTo.Name;
						break;
					default:
						val = null;
						break;
					}
				}
				else
				{
					// Unmapped input parameters come from the request parameters by their own
					// name.
					val = this.context.Parameters.ParameterCollection[parameter.Name];
				}

				val = ValidateParameter (parameter, val);
				param.Add (parameter.Name, val);
			}

			// Shields run last because AtomParameter mappings read the finished
			// ExecutionCollection.
			CheckShields ();
		}

		void CheckShields ()
		{
			foreach (ShieldLinkData shieldLinkData in this.atom.Shields)
			{
				// A shield instance is created from settings for every link on every request.
				IShield shield = ShieldFactory.CreateShield (settings.Shields.Get (shieldLinkData.Shield));

				// One row per shield parameter, each holding the parameter name and its resolved
				// value.
				string [][] param = new string [shield.Parameters.Count] [];
				int i = 0;
				bool goOn = true;
				for (i = 0; i < shield.Parameters.Count; i++)
				{
					ShieldParameterData shieldParam = shield.Parameters.Get (i);
					// Get Parameter from shieldLinkData
					ShieldLinkParameterData shieldLinkParam = shieldLinkData.Parameters.Get (shieldParam.Name);
					// For StaticValue the link value is the value itself; for every other mapping
					// it is the key to look up.
					string val = shieldLinkParam.Value;

					IParameters contextParams = this.context.Parameters;

					switch (shieldLinkParam.ParameterMappingType)
					{
					case ShieldParameterMapToType.AtomParameter:
						val = (string) contextParams.ExecutionCollection[val];
						break;
					case ShieldParameterMapToType.Credential:
						val = contextParams.CredentialCollection[val];
						break;
					case ShieldParameterMapToType.Cookie:
						val = contextParams.PersistentCollection[val];
						break;
					case ShieldParameterMapToType.Header:
						val = contextParams.EnvironmentCollection[val];
						break;
					case ShieldParameterMapToType.StaticValue:
						// do nothing
						break;
					default:
						val = null;
						break;
					}
					// A single unresolved value stops the collection, and Protect is then not
					// called for this shield at all; for example, a missing cookie for a shield's
					// second parameter skips that shield.
					if (val == null)
					{
						goOn = false;
						break;
					}
					param [i] = new string [2];
					param [i][0] = shieldParam.ParameterName;
					param [i][1] = val;
				}

				if (goOn)
				{
					shield.Protect (param, spd.Name, atom.Name, shieldLinkData.Name,
					                settings.CacheName, context);
				}
			}
		}

		/* VALIDATE PARAMTERS */

		/// <summary>
		/// Validates the parameter value
		/// </summary>
		/// <param name="parameter">Backend parameter for validating</param>
		/// <param name="val">val to validate</param> 
		/// <returns></returns>
		string ValidateParameter (ParameterData parameter, string val)
		{
			string value = val;
			// A null value either throws for a non-nullable parameter or is replaced by a
			// non-empty Default; with an empty Default it stays null.
			if (value == null)
			{
				if (!parameter.IsNullable)
				{
					throw new ParameterException (parameter.Name, Resources.ParameterCanNotBeNull, null);
				}
				else
				{
					if (parameter.Default != null && parameter.Default.Length > 0)
					{
						value = parameter.Default;
					}
				}
			}

			if (value != null)
			{
				if (parameter.Type == ParameterTypeType.Char ||
				    parameter.Type == ParameterTypeType.String)
				{
					// Length is checked only for Char or String types; a value of 11
					// characters with Size 10 is rejected.
					if (value.Length > parameter.Size)
					{
						throw new ParameterException (parameter.Name, String.Format (Resources.ParameterIsTooLong, value, parameter.Size), null);
					}
				}
			}

			// Check the regular expressions
			IValidator validator;
			// Validators are created anew on each call and run even when the value is null.
			foreach (ValidatorData v in parameter.Validators)
			{
				validator = ValidatorFactory.CreateValidator (parameter, v.Name);
				validator.Validate (parameter, value, spd.Name, atom.Name, settings.CacheName);
			}

			return value;
		}

		IValidator GetValidator (ParameterData parameter, string validatorName)
		{
			// Cached under V:service.atom.parameter.validator, so each combination is created once
			// and then reused from the cache.
			string key = String.Format ("V:{0}.{1}.{2}.{3}", this.spd.Name, this.atom.Name, parameter.Name, validatorName);
			IValidator validator;
			if (!cacheManager.Contains (key))
			{
				validator = ValidatorFactory.CreateValidator (parameter, validatorName);
				if (validator == null)
				{
					throw new ValidatorNotCreatedException (this.atom.Name, parameter.Name, validatorName, null);
				}
				cacheManager.Add (key, validator);
			}
			else
			{
				validator = cacheManager.GetData (key) as IValidator;
			}

			return validator;
		}

		/// <summary>
		/// Must be called after a sucessful execution. That way the backend will be consistant if a
		/// problem emorged while calculating the messages
		/// </summary>
		void PrepareOutputPersistentParameters ()
		{
			// For output and return parameters mapped to a cookie or header, the value the run
			// left in ExecutionCollection under the parameter's name is sent to the client under
			// MapTo.Name.
			foreach (ParameterData parameter in this.atom.Parameters)
			{
				if (parameter.Direction == ParameterDirection.Output ||
				    parameter.Direction == ParameterDirection.Return)
				{
					if (parameter.MapTo != null)
					{
						if (parameter.MapTo.Type == ParameterMapToType.Cookie ||
						    parameter.MapTo.Type == ParameterMapToType.Header)
						{
							//save the value to persist the cookie)
							string val = (string) context.Parameters.ExecutionCollection[parameter.Name];
							if (parameter.MapTo.Type == ParameterMapToType.Cookie)
							{
								context.AddPersistentValue (parameter.MapTo.Name, val);
							}
							else
							{
								context.AddEnvironmentValue (parameter.MapTo.Name, val);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets the generator for the output
		/// </summary>
		void SetGenerator ()
		{
			GeneratorData generatorData = null;
			// The first generator whose extension equals the request's wins; later matches are
			// ignored.
			foreach (GeneratorData gd in this.atom.Generators)
			{
				if (gd.Extension == this.context.Extension)
				{
					generatorData = gd;
					this.generator = GeneratorFactory.CreateGenerator (spd, atom, generatorData);
					break;
				}
			}

			if (generatorData == null)
			{
				throw new GeneratorNotCreatedException (this.atom.Name, context.Extension, null);
			}
		}

		/// <summary>
		/// Sets the executor for this atom
		/// </summary>
		void SetExecutor ()
		{
			// A new executor is created for each synchronous run and tagged with the atom, service
			// and cache names before use.
			executor = ExecutorFactory.CreateExecutor (atom);
			if (executor != null)
			{
				executor.CurrentAtom = atom.Name;
				executor.CurrentService = spd.Name;
				executor.CurrentCache = CacheManagerName;
			}
			else
			{
				throw new ExecutorNotCreatedException (spd.Name, atom.Name, null);
			}
		}

		/// <summary>
		/// Executes the token
		/// </summary>
		void Run ()
		{
			SetExecutor ();
			executor.Execute (atom, context, generator);
		}

		/// <summary>
		/// Returns the key for caching, null if atom shouldn't be cached
		/// </summary>
		/// <returns></returns>
		string GetCachingKey (string extension)
		{
			AtomCachingData cd = atom.CachingData;
			// Builds a key only when caching data exists and covers this extension. Vary-by values
			// come from the validated execution parameters, defaults included. For example,
			// service S, atom A, extension xml, vary-by id and lang, with id 7 and lang absent,
			// gives AC:S.A.xml&id=7&lang= because a null value appends nothing.
			if (!cd.IsEmpty () && cd.CanCacheGenerator (extension))
			{
				StringBuilder key = new StringBuilder (string.Format ("AC:{0}.{1}.{2}", spd.Name, atom.Name, extension));
				string [] varyBy = cd.VaryByParameters;
				if (varyBy.Length > 0)
				{
					for (int i = 0; i < varyBy.Length; i++)
					{
						key.Append ("&");
						key.Append (varyBy [i]);
						key.Append ("=");
						key.Append (context.Parameters.ExecutionCollection[varyBy [i]]);
					}
				}
				return key.ToString ();
			}
			else
			{
				return null;
			}
		}

		static void LoggingThreadProc (IBriteZaContext context, string categoryName, bool isCached)
		{
			// Runs on a pool thread; any exception here, such as a duplicate key from an Add,
			// drops the entry silently.
			if (Logger.IsLoggingEnabled ())
			{
				IDictionary<string, object> extraInfo = new Dictionary<string, object> ();
				ManagedSecurityContextInformationProvider sp = new ManagedSecurityContextInformationProvider ();
				sp.PopulateDictionary (extraInfo);
				FillDictionary ("Parameter", context.Parameters.ParameterCollection, extraInfo);
				FillDictionary ("Persistent", context.Parameters.PersistentCollection, extraInfo);
				// Credentials go into a separate dictionary so that only their prefixed keys, with
				// masked values, reach the log.
				IDictionary<string, object> credentials = new Dictionary<string, object> ();
				FillDictionary ("Credential", context.Parameters.CredentialCollection, credentials);
				AddMaskedValues (credentials, extraInfo);
				FillDictionary ("Environment", context.Parameters.EnvironmentCollection, extraInfo);
				FillDictionary ("Execution", context.Parameters.ExecutionCollection, extraInfo);
				// Must follow the Execution fill, since it overwrites those entries through the
				// indexer.
				MaskCredentialValues (context.Parameters, extraInfo);
				extraInfo.Add ("Service", context.ServiceName);
				extraInfo.Add ("Atom", context.AtomName);
				extraInfo.Add ("Extension", context.Extension);
				extraInfo.Add ("Executed", "true");

				LogEntry entry = new LogEntry ();
				entry.Categories.Add (categoryName);
				// ExtendedProperties is the same dictionary, so the Caching value added next lands
				// in extraInfo. The title reads atom, then service, then extension.
				entry.ExtendedProperties = extraInfo;

				entry.ExtendedProperties.Add ("Caching", isCached);
				entry.Title = context.AtomName + "." + context.ServiceName + "." + context.Extension;
				entry.Message = "Executed";

				Logger.Write (entry);
			}
		}

		static void LoggingExceptionThreadProc (IBriteZaContext context, string categoryName, Exception ex)
		{
			if (Logger.IsLoggingEnabled ())
			{
				IDictionary<string, object> extraInfo = new Dictionary<string, object> ();
				ManagedSecurityContextInformationProvider sp = new ManagedSecurityContextInformationProvider ();
				sp.PopulateDictionary (extraInfo);
				FillDictionary ("Parameter", context.Parameters.ParameterCollection, extraInfo);
				FillDictionary ("Persistent", context.Parameters.PersistentCollection, extraInfo);
				IDictionary<string, object> credentials = new Dictionary<string, object> ();
				FillDictionary ("Credential", context.Parameters.CredentialCollection, credentials);
				AddMaskedValues (credentials, extraInfo);
				FillDictionary ("Environment", context.Parameters.EnvironmentCollection, extraInfo);
				FillDictionary ("Execution", context.Parameters.ExecutionCollection, extraInfo);
				MaskCredentialValues (context.Parameters, extraInfo);
				extraInfo.Add ("Service", context.ServiceName);
				extraInfo.Add ("Atom", context.AtomName);
				extraInfo.Add ("Extension", context.Extension);

				LogEntry entry = new LogEntry ();
				entry.Categories.Add (categoryName);
				entry.Title = context.AtomName + "." + context.ServiceName + "." + context.Extension;
				try
				{
					StringBuilder sb = new StringBuilder ();
					// The outer message and each inner message are added in turn; two nested inner
					// exceptions give Exception.Message, Exception.InnerMessage1 and
					// Exception.InnerMessage2.
					Exception e = ex;
					sb.AppendFormat ("Exception: {0}\n\n\r", e.Message);
					extraInfo.Add ("Exception.Message", e.Message);
					int num = 1;
					while (e.InnerException != null)
					{
						e = e.InnerException;
						sb.AppendFormat ("InnerException: {0}\n\r", e.Message);
						extraInfo.Add ("Exception.InnerMessage" + num.ToString (), e.Message);
						num++;
					}
					entry.Message = sb.ToString ();
				}
				catch (Exception logEx) // This shouldn't happen... putting it just in case
				{
					entry.Message = String.Format ("Something happened during Logging (This should't happen):\r\nError: {0}\r\nOriginal Error: {1}",
					                               logEx.Message, ex.Message);
				}
				// Assigned after the loop, so the inner-message keys are included; unlike the
				// success log, no Executed or Caching entry is added.
				entry.ExtendedProperties = extraInfo;

				Logger.Write (entry);
			}
		}

		/// <summary>
		/// This static method is used to call the executor in a thread different from the ServiceProvider thread
		/// </summary>
		/// <param name="atom"></param>
		/// <param name="context"></param>
		/// <param name="generator"></param>
		static void ExecutorThreadProc (AtomData atom, IBriteZaContext context, IGenerator generator)
		{
			// Static, so it works only from its arguments on the pool thread.
			IExecutor executor = SetStaticExecutor (atom, context, generator);
			executor.Execute (atom, context, generator);
		}

		/// <summary>
		/// This executor is used to create a thread secure executor that can be reused
		/// </summary>
		/// <returns></returns>
		static IExecutor SetStaticExecutor (AtomData atom, IBriteZaContext context, IGenerator generator)
		{
			IExecutor executor;
			// Executors are cached per service and atom in the context's cache manager and reused
			// across requests, so one instance can run on several pool threads at once.
			string key = String.Format ("E:{0}.{1}", context.ServiceName, context.AtomName);
			ICacheManager cacheManager = CacheFactory.GetCacheManager (context.CacheName);
			if (!cacheManager.Contains (key))
			{
				executor = ExecutorFactory.CreateExecutor (atom);
				if (executor != null)
				{
					executor.CurrentAtom = context.AtomName;
					executor.CurrentService = context.ServiceName;
					executor.CurrentCache = context.CacheName;
				}
				else
				{
					throw new ExecutorNotCreatedException (context.ServiceName, context.AtomName, null);
				}
				cacheManager.Add (key, executor);
			}
			else
			{
				executor = cacheManager.GetData (key) as IExecutor;
			}
			return executor;
		}

		static void FillDictionary (string name, NameValueCollection coll, IDictionary<string, object> ht)
		{
			int i = 0;
			for (i = 0; i < coll.Count; i++)
			{
				// NameValueCollection values are copied as they are, null included, under
				// name.key.
				string val = coll[i];
				string key = coll.GetKey (i);
				ht.Add ((name + "." + key), val);
			}
		}

		static void FillDictionary (string name, Hashtable coll, IDictionary<string, object> ht)
		{
			foreach (DictionaryEntry entry in coll)
			{
				// Null values are logged as empty strings.
				string val = entry.Value == null ? "" : entry.Value.ToString ();
				string key = entry.Key.ToString ();
				ht.Add ((name + "." + key), val);
			}
		}

		static void FillDictionary (string name, StringDictionary coll, IDictionary<string, object> ht)
		{
			foreach (DictionaryEntry entry in coll)
			{
				// StringDictionary keeps its keys lowercased, so these log keys come out
				// lowercase.
				string val = entry.Value == null ? "" : entry.Value.ToString ();
				string key = entry.Key.ToString ();
				ht.Add (name + "." + key, val);
			}
		}

		static void AddMaskedValues (IDictionary<string, object> source, IDictionary<string, object> ht)
		{
			foreach (string key in source.Keys)
			{
				// Source keys already carry the Credential prefix, so each lands as Credential.key
				// with a masked value.
				ht.Add (key, "********");
			}
		}

		/// <summary>
		/// Execution parameters that hold a credential value, such as those mapped to a credential,
		/// are logged with the same mask.
		/// </summary>
		static void MaskCredentialValues (IParameters parameters, IDictionary<string, object> ht)
		{
			foreach (DictionaryEntry entry in parameters.ExecutionCollection)
			{
				string val = entry.Value as string;
				// Matching is by value, not by name. If a credential holds s3cret and an execution
				// parameter named note also holds s3cret, Execution.note is masked. Empty values
				// are never matched.
				if (!string.IsNullOrEmpty (val) && parameters.CredentialCollection.ContainsValue (val))
				{
					ht["Execution." + entry.Key] = "********";
				}
			}
		}
		#endregion
	}
}
