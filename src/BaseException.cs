namespace MS.Services {

	/// <summary>
	/// Thrown when there's something wrong with the atoms' configuration.
	/// </summary>
	public class ExecutorNotCreatedException : BriteZaException {
		/// <summary>
		/// Executor not created exception.
		/// </summary>
		/// <param name="assemblyName">Assembly Name</param>
		/// <param name="className">Class Name</param> 
		/// <param name="ex">Embeddeded exception</param>
		public ExecutorNotCreatedException(string assemblyName, string className, System.Exception ex)
			: base(200, Properties.Resources.ExecutorNotCreatedExceptionStatusText,
				   Properties.Resources.ExecutorNotCreatedExceptionID,
				   string.Format(Properties.Resources.ExecutorNotCreatedException, assemblyName, className), ex) { }
	}

	/// <summary>
	/// The executor assembly throws an exception.
	/// </summary>
	public class ExecutorExecutionException : BriteZaException {
		/// <summary>
		/// Executor execution exception.
		/// </summary>
		/// <param name="atomName">Name of the atom.</param>
		/// <param name="ex">Embeddeded exception</param>
		public ExecutorExecutionException(string atomName, System.Exception ex)
			: base(200, Properties.Resources.ExecutorExecutionExceptionStatusText,
				   Properties.Resources.ExecutorExecutionExceptionID,
				   string.Format(Properties.Resources.ExecutorExecutionException, atomName), ex) { }
	}
	/// <summary>
	/// Thrown when there's something wrong with the atoms' configuration.
	/// </summary>
	public class GeneratorNotCreatedException : BriteZaException {
		/// <summary>
		/// Generator not created exception.
		/// </summary>
		/// <param name="atomName">Atom Name</param>
		/// <param name="extension">Extension</param> 
		/// <param name="ex">Embeddeded exception</param>
		public GeneratorNotCreatedException(string atomName, string extension, System.Exception ex)
			: base(200, Properties.Resources.GeneratorNotCreatedExceptionStatusText,
				   Properties.Resources.GeneratorNotCreatedExceptionID,
				   string.Format(Properties.Resources.GeneratorNotCreatedException, atomName, extension), ex) { }
	}

	/// <summary>
	/// Thrown when there's something wrong with the atoms' configuration.
	/// </summary>
	public class ValidatorNotCreatedException : BriteZaException {
		/// <summary>
		/// Validator not created exception.
		/// </summary>
		/// <param name="atomName">Atom Name</param>
		/// <param name="parameterName">Parameter Name</param>
		/// <param name="validatorName">Validator Name</param>
		/// <param name="ex">Embeddeded exception</param>
		public ValidatorNotCreatedException(string atomName, string parameterName, string validatorName, System.Exception ex)
			: base(200, Properties.Resources.ValidatorNotCreatedExceptionStatusText,
				   Properties.Resources.ValidatorNotCreatedExceptionID,
				   string.Format(Properties.Resources.ValidatorNotCreatedException, atomName, parameterName, validatorName), ex) { }
	}

	/// <summary>
	/// Thrown when there's something wrong with the atoms' execution.
	/// </summary>
	public class ValidatorExecutionException : BriteZaException {
		/// <summary>
		/// Validator execution exception.
		/// </summary>
		/// <param name="atomName">Atom Name</param>
		/// <param name="parameterName">Parameter Name</param>
		/// <param name="validatorName">Validator Name</param>
		/// <param name="ex">Embeddeded exception</param>
		public ValidatorExecutionException(string atomName, string parameterName, string validatorName, System.Exception ex)
			: base(200, Properties.Resources.ValidatorExecutionExceptionStatusText,
				   Properties.Resources.ValidatorExecutionExceptionID,
				   string.Format(Properties.Resources.ValidatorExecutionException, atomName, parameterName, validatorName), ex) { }
	}

	/// <summary>
	/// Thrown when there's something wrong with the compiled executor's configuration.
	/// </summary>
	public class NotSupportedCodeCompilerException : BriteZaException {
		/// <summary>
		/// Compiled Executor not supported code compiler.
		/// </summary>
		/// <param name="executorName">Executor Name</param>
		/// <param name="language">Source code language</param>
		/// <param name="ex">Embeddeded exception</param>
		public NotSupportedCodeCompilerException(string executorName, LanguageEnum language, System.Exception ex)
			: base(200, Properties.Resources.NotSupportedCodeCompilerExceptionStatusText,
				   Properties.Resources.NotSupportedCodeCompilerExceptionID,
				   string.Format(Properties.Resources.NotSupportedCodeCompilerException, executorName, language), ex) { }
	}

	/// <summary>
	/// Thrown when there's something wrong with the atoms' configuration.
	/// </summary>
	public class CompilerCompileException : BriteZaException {
		/// <summary>
		/// Compiler compile exception.
		/// </summary>
		/// <param name="executorName">Executor Name</param>
		/// <param name="output">The compiler output.</param>
		/// <param name="ex">Embeddeded exception</param>
		public CompilerCompileException(string executorName, string output, System.Exception ex)
			: base(200, Properties.Resources.CompilerCompileExceptionStatusText,
				   Properties.Resources.CompilerCompileExceptionID,
				   string.Format(Properties.Resources.CompilerCompileException, executorName, output), ex) { }
	}

	/// <summary>
	/// Thrown when there's something wrong with the atoms' configuration referencing a FILE EXECUTOR.
	/// </summary>
	public class FileExecutorException : BriteZaException {
		/// <summary>
		/// Wraps a failure of a configured file executor. The file name and message are formatted
		/// into the resource text, and the inner exception is kept as the cause. The first argument
		/// to the base constructor is the same 200 that every exception in this file passes.
		/// </summary>
		public FileExecutorException(string fileName, string message, System.Exception ex)
			: base(200, Properties.Resources.FileExecutorExceptionStatusText,
				   Properties.Resources.FileExecutorExceptionID,
				   string.Format(Properties.Resources.FileExecutorException, fileName, message), ex) { }
	}

	/// <summary>
	/// Thrown when there's something wrong with the atoms' configuration referencing an XML EXECUTOR.
	/// </summary>
	public class XMLExecutorException : BriteZaException {
		/// <summary>
		/// Wraps a failure of a configured XML executor. The XML name and message fill the resource
		/// format string in that order, so the placeholders in the resource must match that order.
		/// </summary>
		public XMLExecutorException(string xmlName, string message, System.Exception ex)
			: base(200, Properties.Resources.XMLExecutorExceptionStatusText,
				   Properties.Resources.XMLExecutorExceptionID,
				   string.Format(Properties.Resources.XMLExecutorException, xmlName, message), ex) { }
	}

	/// <summary>
	/// Thrown when a XMLRPC atom's method name is invalid.
    /// </summary>
	public class XMLRPCInvalidMethodNameException : BriteZaException {
		/// <summary>
		/// Reports a method name that an XMLRPC atom cannot use. Only the method name goes into the
		/// message, and any underlying error is kept as the inner exception.
		/// </summary>
		public XMLRPCInvalidMethodNameException(string methodName, System.Exception ex)
			: base(200, Properties.Resources.XMLRPCInvalidMethodNameExceptionStatusText,
				   Properties.Resources.XMLRPCInvalidMethodNameExceptionID,
				   string.Format(Properties.Resources.XMLRPCInvalidMethodNameException, methodName), ex) { }
	}
}
