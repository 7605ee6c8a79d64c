/*
 * Contract for output formatters: a generator begins with a request context, writes a header,
 * dataset details, parameters, raw text, a ticket or an exception, writes a footer and ends; a
 * flag chooses whether the response tag is written.
 */
using System;
using System.Data;
using MS.Services.Configuration;

namespace MS.Services
{
	/// <summary>
	/// Summary description for IGenerator.
	/// </summary>
	public interface IGenerator
	{
		AtomData Atom{get;set;}
		ServiceProviderData Service{get;set;}
		IBriteZaContext Context{get;}
		string Extension{get;}
		string MimeType{get;}
		void Start(IBriteZaContext context);
		void WriteHeader(bool writeResponseTag);
		void WriteDetail(DataSet dataSet);
		void WriteParameters();
		void WriteRaw(string text);		
		void WriteFooter(bool writeResponseTag);
		void WriteTicket(string ticket);
		void WriteException(Exception ex);
		void End();
	}
}
