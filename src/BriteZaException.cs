/*
 * Defines the exceptions the service layer throws. Each one carries a numeric status, a status
 * text and an id besides the message and inner exception; all are fixed at construction and
 * exposed read-only. Each subclass takes its status text, id and message template from the project
 * resources and passes a fixed status number, except the first AuthorizationRequiredException
 * constructor, which takes the number from the caller. Most subclasses use 200; XmlParseException
 * and the one-argument AuthorizationRequiredException use 404, NotValidSOAPRequestException uses
 * 500 and NotAuthenticatedException uses 401. Where a message comes from string.Format, the
 * arguments must follow the order of the placeholders in the resource template.
 */
using MS.Services.Configuration;
using System;

namespace MS.Services
{
	// Base Class to ServiceProvider Exception

	public class BriteZaException : ApplicationException
	{
		/// <summary>
		/// Set once by the constructor. The subclass fixes it, or the caller does for the first
		/// AuthorizationRequiredException overload; readonly keeps all three values unchanged after
		/// the throw.
		/// </summary>
		readonly int status;
		readonly string statusText;
		readonly string id;

		/// <summary>
		/// message and ex go to ApplicationException, so Message returns the already formatted text
		/// and InnerException holds ex. ServiceProvider passes null for ex wherever there is no
		/// underlying failure.
		/// </summary>
		public BriteZaException (int status, string statusText, string id, string message, Exception ex) : base (message, ex)
		{
			this.status = status;
			this.statusText = statusText;
			this.id = id;
		}

		public int Status
		{
			get { return status; }
		}
		public string StatusText
		{
			get { return statusText; }
		}
		public string Id
		{
			get { return id; }
		}
	}

	public class XmlParseException : BriteZaException
	{
		/// <summary>
		/// The parse position is kept in no field; line and column appear only in the formatted
		/// text, filled in after message in that order.
		/// </summary>
		public XmlParseException (string message, int line, int column, Exception ex) :
			base (404, Properties.Resources.XMLParseExceptionStatusText, Properties.Resources.XMLParseExceptionID, string.Format (Properties.Resources.XMLParseException,
			                                                                                                                     message, line, column), ex)
		{
		}
	}

	public class NotValidSOAPRequestException : BriteZaException
	{
		/// <summary>
		/// The message is the resource text as it stands; the cause is reachable only through ex.
		/// </summary>
		public NotValidSOAPRequestException (Exception ex) :
			base (500, Properties.Resources.NotValidSOAPRequestExceptionStatusText, Properties.Resources.NotValidSOAPRequestExceptionID,
			      Properties.Resources.NotValidSOAPRequestException, ex)
		{
		}
	}

	public class ServiceNotFoundException : BriteZaException
	{
		/// <summary>
		/// ServiceProvider passes an empty name when no service has been selected yet, and the
		/// requested name when a lookup by name fails, so the formatted text may lack a name.
		/// </summary>
		public ServiceNotFoundException (string serviceName, Exception ex) :
			base (200, Properties.Resources.ServiceNotFoundExceptionStatusText, Properties.Resources.ServiceNotFoundExceptionID,
			      string.Format (Properties.Resources.ServiceNotFoundException, serviceName), ex)
		{
		}
	}

	public class DefinitionGeneratorNotFoundException : BriteZaException
	{
		public DefinitionGeneratorNotFoundException (string serviceName, string definitionGeneratorName, Exception ex) :
			base (200, Properties.Resources.DefinitionGeneratorNotFoundExceptionStatusText, Properties.Resources.DefinitionGeneratorNotFoundExceptionID,
			      string.Format (Properties.Resources.DefinitionGeneratorNotFoundException, serviceName, definitionGeneratorName), ex)
		{
		}
	}

	public class AtomNotFoundException : BriteZaException
	{
		/// <summary>
		/// Execute passes an empty atom name when no atom was chosen; the Atom setter passes the
		/// requested name together with the selected service name.
		/// </summary>
		public AtomNotFoundException (string atomName, string serviceName, Exception ex) :
			base (200, Properties.Resources.AtomNotFoundExceptionStatusText, Properties.Resources.AtomNotFoundExceptionID,
			      string.Format (Properties.Resources.AtomNotFoundException, atomName, serviceName), ex)
		{
		}
	}

	public class ParameterException : BriteZaException
	{
		/// <summary>
		/// ValidateParameter raises this both for a missing non-nullable value and for a string
		/// longer than its Size; message carries the specific reason.
		/// </summary>
		public ParameterException (string parameterName, string message, Exception ex) :
			base (200, Properties.Resources.ParameterExceptionStatusText, Properties.Resources.ParameterExceptionID,
			      string.Format (Properties.Resources.ParameterException, parameterName, message), ex)
		{
		}
	}

	public class ShieldException : BriteZaException
	{
		/// <summary>
		/// message is passed through as it stands rather than formatted into a resource template.
		/// </summary>
		public ShieldException (string message, Exception ex) :
			base (200, Properties.Resources.ShieldExceptionStatusText, Properties.Resources.ShieldExceptionID,
			      message, ex)
		{
		}
	}

	public class AuthorizationRequiredException : BriteZaException
	{
		/// <summary>
		/// Authorize uses this overload with 401 when an atom requires authentication and the
		/// context is not authorized.
		/// </summary>
		public AuthorizationRequiredException (int statusCode, Exception ex) :
			base (statusCode, Properties.Resources.AuthorizationRequiredExceptionStatusText, Properties.Resources.AuthorizationRequiredExceptionID,
			      Properties.Resources.AuthorizationRequiredException, ex)
		{
		}
		/// <summary>
		/// Without an explicit status the number defaults to 404.
		/// </summary>
		public AuthorizationRequiredException (Exception ex) :
			base (404, Properties.Resources.AuthorizationRequiredExceptionStatusText, Properties.Resources.AuthorizationRequiredExceptionID,
			      Properties.Resources.AuthorizationRequiredException, ex)
		{
		}
	}

	public class NotEnoughPrivilegesException : BriteZaException
	{
		public NotEnoughPrivilegesException (Exception ex) :
			base (200, Properties.Resources.NotEnoughPrivilegesExceptionStatusText, Properties.Resources.NotEnoughPrivilegesExceptionID,
			      Properties.Resources.NotEnoughPrivilegesException, ex)
		{
		}
	}

	public class InvalidLoginRequestException : BriteZaException
	{
		public InvalidLoginRequestException (Exception ex) :
			base (200, Properties.Resources.InvalidLoginRequestExceptionStatusText, Properties.Resources.InvalidLoginRequestExceptionID,
			      Properties.Resources.InvalidLoginRequestException, ex)
		{
		}
	}

	public class InvalidLoginParametersException : BriteZaException
	{
		public InvalidLoginParametersException (Exception ex) :
			base (200, Properties.Resources.InvalidLoginParametersExceptionStatusText, Properties.Resources.InvalidLoginParametersExceptionID,
			      Properties.Resources.InvalidLoginParametersException, ex)
		{
		}
	}

	public class NotAuthenticatedException : BriteZaException
	{
		/// <summary>
		/// Login throws this when the membership provider rejects the user name and password.
		/// </summary>
		public NotAuthenticatedException (Exception ex) :
			base (401, Properties.Resources.NotAuthenticatedExceptionExceptionStatusText, Properties.Resources.NotAuthenticatedExceptionExceptionID,
			      Properties.Resources.NotAuthenticatedExceptionException, ex)
		{
		}
	}

	public class InvalidTicketException : BriteZaException
	{
		public InvalidTicketException (string message, Exception ex) :
			base (200, Properties.Resources.InvalidTicketExceptionStatusText, Properties.Resources.InvalidTicketExceptionID,
			      string.Format (Properties.Resources.InvalidTicketException, message), ex)
		{
		}
	}

	public class NotDefinedException : BriteZaException
	{
		/// <summary>
		/// Login raises this with a resource naming the authentication or role provider, when that
		/// provider's name is not configured or the provider cannot be loaded.
		/// </summary>
		public NotDefinedException (string name, Exception ex) :
			base (200, Properties.Resources.NotDefinedExceptionStatusText, Properties.Resources.NotDefinedExceptionID,
			      string.Format (Properties.Resources.NotDefinedException, name), ex)
		{
		}
	}

	public class SessionExpiredException : BriteZaException
	{
		public SessionExpiredException (string type, Exception ex) :
			base (200, Properties.Resources.SessionExpiredExceptionStatusText, Properties.Resources.SessionExpiredExceptionID,
			      string.Format (Properties.Resources.SessionExpiredException, type), ex)
		{
		}
	}
}
