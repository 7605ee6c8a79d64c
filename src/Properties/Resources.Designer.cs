namespace MS.Services.Properties {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MS.Services.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AgentAuthorizationRequiredExceptionID {
            get {
                return ResourceManager.GetString("AgentAuthorizationRequiredExceptionID", resourceCulture);
            }
        }
        
        internal static string AgentRequiredException {
            get {
                return ResourceManager.GetString("AgentRequiredException", resourceCulture);
            }
        }
        
        internal static string AgentRequiredExceptionID {
            get {
                return ResourceManager.GetString("AgentRequiredExceptionID", resourceCulture);
            }
        }
        
        internal static string AgentRequiredExceptionStatusText {
            get {
                return ResourceManager.GetString("AgentRequiredExceptionStatusText", resourceCulture);
            }
        }
        
        internal static string AtomNotFoundException {
            get {
                return ResourceManager.GetString("AtomNotFoundException", resourceCulture);
            }
        }
        
        internal static string AtomNotFoundExceptionID {
            get {
                return ResourceManager.GetString("AtomNotFoundExceptionID", resourceCulture);
            }
        }
        
        internal static string AtomNotFoundExceptionStatusText {
            get {
                return ResourceManager.GetString("AtomNotFoundExceptionStatusText", resourceCulture);
            }
        }
        
        internal static string AuthenticationProvider {
            get {
                return ResourceManager.GetString("AuthenticationProvider", resourceCulture);
            }
        }
        
        internal static string AuthorizationRequiredException {
            get {
                return ResourceManager.GetString("AuthorizationRequiredException", resourceCulture);
            }
        }
        
        internal static string AuthorizationRequiredExceptionID {
            get {
                return ResourceManager.GetString("AuthorizationRequiredExceptionID", resourceCulture);
            }
        }
        
        internal static string AuthorizationRequiredExceptionStatusText {
            get {
                return ResourceManager.GetString("AuthorizationRequiredExceptionStatusText", resourceCulture);
            }
        }
        
        internal static string CannotInstantiateAtom {
            get {
                return ResourceManager.GetString("CannotInstantiateAtom", resourceCulture);
            }
        }
        
        internal static string CannotInstantiateExecutor {
            get {
                return ResourceManager.GetString("CannotInstantiateExecutor", resourceCulture);
            }
        }
        
        internal static string CannotInstantiateGenerator {
            get {
                return ResourceManager.GetString("CannotInstantiateGenerator", resourceCulture);
            }
        }
        
        internal static string CannotInstantiateService {
            get {
                return ResourceManager.GetString("CannotInstantiateService", resourceCulture);
            }
        }
        
        internal static string CompilerCompileException {
            get {
                return ResourceManager.GetString("CompilerCompileException", resourceCulture);
            }
        }
        
        internal static string CompilerCompileExceptionID {
            get {
                return ResourceManager.GetString("CompilerCompileExceptionID", resourceCulture);
            }
        }
        
        internal static string CompilerCompileExceptionStatusText {
            get {
                return ResourceManager.GetString("CompilerCompileExceptionStatusText", resourceCulture);
            }
        }
        
        internal static string ContextErrorMessageHTML {
            get {
                return ResourceManager.GetString("ContextErrorMessageHTML", resourceCulture);
            }
        }
        
        internal static string ContextErrorMessageSOAP {
            get {
                return ResourceManager.GetString("ContextErrorMessageSOAP", resourceCulture);
            }
        }
        
        internal static string CookieName {
            get {
                return ResourceManager.GetString("CookieName", resourceCulture);
            }
        }
        
        internal static string DefinitionGeneratorNotFoundException {
            get {
                return ResourceManager.GetString("DefinitionGeneratorNotFoundException", resourceCulture);
            }
        }
        
        internal static string DefinitionGeneratorNotFoundExceptionID {
            get {
                return ResourceManager.GetString("DefinitionGeneratorNotFoundExceptionID", resourceCulture);
            }
        }
        
        internal static string DefinitionGeneratorNotFoundExceptionStatusText {
            get {
                return ResourceManager.GetString("DefinitionGeneratorNotFoundExceptionStatusText", resourceCulture);
            }
        }
        
        internal static string DefinitionLanguageType {
            get {
                return ResourceManager.GetString("DefinitionLanguageType", resourceCulture);
            }
        }
        
        internal static string ExceptionAtom {
            get {
                return ResourceManager.GetString("ExceptionAtom", resourceCulture);
            }
        }
        
        internal static string ExecutorExecutionException {
            get {
                return ResourceManager.GetString("ExecutorExecutionException", resourceCulture);
            }
        }
        
        internal static string ExecutorExecutionExceptionID {
            get {
                return ResourceManager.GetString("ExecutorExecutionExceptionID", resourceCulture);
            }
        }
        
        internal static string ExecutorExecutionExceptionStatusText {
            get {
                return ResourceManager.GetString("ExecutorExecutionExceptionStatusText", resourceCulture);
            }
        }
        
        internal static string ExecutorFactoryName {
            get {
                return ResourceManager.GetString("ExecutorFactoryName", resourceCulture);
            }
        }
        
        internal static string ExecutorNotCreatedException {
            get {
                return ResourceManager.GetString("ExecutorNotCreatedException", resourceCulture);
            }
        }
        
        internal static string ExecutorNotCreatedExceptionID {
            get {
                return ResourceManager.GetString("ExecutorNotCreatedExceptionID", resourceCulture);
            }
        }
        
        internal static string ExecutorNotCreatedExceptionStatusText {
            get {
                return ResourceManager.GetString("ExecutorNotCreatedExceptionStatusText", resourceCulture);
            }
        }
        
        internal static string FileExecutorException {
            get {
                return ResourceManager.GetString("FileExecutorException", resourceCulture);
            }
        }
        
        internal static string FileExecutorExceptionID {
            get {
                return ResourceManager.GetString("FileExecutorExceptionID", resourceCulture);
            }
        }
        
        internal static string FileExecutorExceptionStatusText {
            get {
                return ResourceManager.GetString("FileExecutorExceptionStatusText", resourceCulture);
            }
        }
        
        internal static string GeneratorFactoryName {
            get {
                return ResourceManager.GetString("GeneratorFactoryName", resourceCulture);
            }
        }
        
        internal static string GeneratorNotCreatedException {
            get {
                return ResourceManager.GetString("GeneratorNotCreatedException", resourceCulture);
            }
        }
        
        internal static string GeneratorNotCreatedExceptionID {
            get {
                return ResourceManager.GetString("GeneratorNotCreatedExceptionID", resourceCulture);
            }
        }
        
        internal static string GeneratorNotCreatedExceptionStatusText {
            get {
                return ResourceManager.GetString("GeneratorNotCreatedExceptionStatusText", resourceCulture);
            }
        }
        
        internal static string InvalidLoginParametersException {
            get {
                return ResourceManager.GetString("InvalidLoginParametersException", resourceCulture);
            }
        }
        
        internal static string InvalidLoginParametersExceptionID {
            get {
                return ResourceManager.GetString("InvalidLoginParametersExceptionID", resourceCulture);
            }
        }
        
        internal static string InvalidLoginParametersExceptionStatusText {
            get {
                return ResourceManager.GetString("InvalidLoginParametersExceptionStatusText", resourceCulture);
            }
        }
        
        internal static string InvalidLoginRequestException {
            get {
                return ResourceManager.GetString("InvalidLoginRequestException", resourceCulture);
            }
        }
        
        internal static string InvalidLoginRequestExceptionID {
            get {
                return ResourceManager.GetString("InvalidLoginRequestExceptionID", resourceCulture);
            }
        }
        
        internal static string InvalidLoginRequestExceptionStatusText {
            get {
                return ResourceManager.GetString("InvalidLoginRequestExceptionStatusText", resourceCulture);
            }
        }
        
        internal static string InvalidTicketException {
            get {
                return ResourceManager.GetString("InvalidTicketException", resourceCulture);
            }
        }
        
        internal static string InvalidTicketExceptionID {
            get {
                return ResourceManager.GetString("InvalidTicketExceptionID", resourceCulture);
            }
        }
        
        internal static string InvalidTicketExceptionStatusText {
            get {
                return ResourceManager.GetString("InvalidTicketExceptionStatusText", resourceCulture);
            }
        }
        
        internal static string JSONDataSetResult {
            get {
                return ResourceManager.GetString("JSONDataSetResult", resourceCulture);
            }
        }
        
        internal static string MachineKeyCookieName {
            get {
                return ResourceManager.GetString("MachineKeyCookieName", resourceCulture);
            }
        }
        
        internal static string MSMQFormatNameEmptyException {
            get {
                return ResourceManager.GetString("MSMQFormatNameEmptyException", resourceCulture);
            }
        }
        
        internal static string MSMQFormatNameNullException {
            get {
                return ResourceManager.GetString("MSMQFormatNameNullException", resourceCulture);
            }
        }
        
        internal static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        internal static string NotAuthenticatedExceptionException {
            get {
                return ResourceManager.GetString("NotAuthenticatedExceptionException", resourceCulture);
            }
        }
        
        internal static string NotAuthenticatedExceptionExceptionID {
            get {
                return ResourceManager.GetString("NotAuthenticatedExceptionExceptionID", resourceCulture);
            }
        }
        
        internal static string NotAuthenticatedExceptionExceptionStatusText {
            get {
                return ResourceManager.GetString("NotAuthenticatedExceptionExceptionStatusText", resourceCulture);
            }
        }
        
        internal static string NotDefinedException {
            get {
                return ResourceManager.GetString("NotDefinedException", resourceCulture);
            }
        }
        
        internal static string NotDefinedExceptionID {
            get {
                return ResourceManager.GetString("NotDefinedExceptionID", resourceCulture);
            }
        }
        
        internal static string NotDefinedExceptionStatusText {
            get {
                return ResourceManager.GetString("NotDefinedExceptionStatusText", resourceCulture);
            }
        }
        
        internal static string NotEnoughPrivilegesException {
            get {
                return ResourceManager.GetString("NotEnoughPrivilegesException", resourceCulture);
            }
        }
        
        internal static string NotEnoughPrivilegesExceptionID {
            get {
                return ResourceManager.GetString("NotEnoughPrivilegesExceptionID", resourceCulture);
            }
        }
        
        internal static string NotEnoughPrivilegesExceptionStatusText {
            get {
                return ResourceManager.GetString("NotEnoughPrivilegesExceptionStatusText", resourceCulture);
            }
        }
        
        internal static string NotSupportedCodeCompilerException {
            get {
                return ResourceManager.GetString("NotSupportedCodeCompilerException", resourceCulture);
            }
        }
        
        internal static string NotSupportedCodeCompilerExceptionID {
            get {
                return ResourceManager.GetString("NotSupportedCodeCompilerExceptionID", resourceCulture);
            }
        }
        
        internal static string NotSupportedCodeCompilerExceptionStatusText {
            get {
                return ResourceManager.GetString("NotSupportedCodeCompilerExceptionStatusText", resourceCulture);
            }
        }
        
        internal static string NotValidSOAPRequestException {
            get {
                return ResourceManager.GetString("NotValidSOAPRequestException", resourceCulture);
            }
        }
        
        internal static string NotValidSOAPRequestExceptionID {
            get {
                return ResourceManager.GetString("NotValidSOAPRequestExceptionID", resourceCulture);
            }
        }
        
        internal static string NotValidSOAPRequestExceptionStatusText {
            get {
                return ResourceManager.GetString("NotValidSOAPRequestExceptionStatusText", resourceCulture);
            }
        }
        
        internal static string ParameterCanNotBeNull {
            get {
                return ResourceManager.GetString("ParameterCanNotBeNull", resourceCulture);
            }
        }
        
        internal static string ParameterException {
            get {
                return ResourceManager.GetString("ParameterException", resourceCulture);
            }
        }
        
        internal static string ParameterExceptionID {
            get {
                return ResourceManager.GetString("ParameterExceptionID", resourceCulture);
            }
        }
        
        internal static string ParameterExceptionStatusText {
            get {
                return ResourceManager.GetString("ParameterExceptionStatusText", resourceCulture);
            }
        }
        
        internal static string ParameterIsTooLong {
            get {
                return ResourceManager.GetString("ParameterIsTooLong", resourceCulture);
            }
        }
        
        internal static string ParameterMustMatchRegExp {
            get {
                return ResourceManager.GetString("ParameterMustMatchRegExp", resourceCulture);
            }
        }
        
        internal static string ParameterNotComparable {
            get {
                return ResourceManager.GetString("ParameterNotComparable", resourceCulture);
            }
        }
        
        internal static string ParameterNotConverted {
            get {
                return ResourceManager.GetString("ParameterNotConverted", resourceCulture);
            }
        }
        
        internal static string ParameterNotInList {
            get {
                return ResourceManager.GetString("ParameterNotInList", resourceCulture);
            }
        }
        
        internal static string ParameterNotValidated {
            get {
                return ResourceManager.GetString("ParameterNotValidated", resourceCulture);
            }
        }
        
        internal static string ParameterValidationConversion {
            get {
                return ResourceManager.GetString("ParameterValidationConversion", resourceCulture);
            }
        }
        
        internal static string ParameterValidationException {
            get {
                return ResourceManager.GetString("ParameterValidationException", resourceCulture);
            }
        }
        
        internal static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        
        internal static string ReturnValue {
            get {
                return ResourceManager.GetString("ReturnValue", resourceCulture);
            }
        }
        
        internal static string RoleProvider {
            get {
                return ResourceManager.GetString("RoleProvider", resourceCulture);
            }
        }
        
        internal static string SecurityCacheProvider {
            get {
                return ResourceManager.GetString("SecurityCacheProvider", resourceCulture);
            }
        }
        
        internal static string ServiceNotFoundException {
            get {
                return ResourceManager.GetString("ServiceNotFoundException", resourceCulture);
            }
        }
        
        internal static string ServiceNotFoundExceptionID {
            get {
                return ResourceManager.GetString("ServiceNotFoundExceptionID", resourceCulture);
            }
        }
        
        internal static string ServiceNotFoundExceptionStatusText {
            get {
                return ResourceManager.GetString("ServiceNotFoundExceptionStatusText", resourceCulture);
            }
        }
        
        internal static string SessionExpiredException {
            get {
                return ResourceManager.GetString("SessionExpiredException", resourceCulture);
            }
        }
        
        internal static string SessionExpiredExceptionID {
            get {
                return ResourceManager.GetString("SessionExpiredExceptionID", resourceCulture);
            }
        }
        
        internal static string SessionExpiredExceptionStatusText {
            get {
                return ResourceManager.GetString("SessionExpiredExceptionStatusText", resourceCulture);
            }
        }
        
        internal static string ShieldException {
            get {
                return ResourceManager.GetString("ShieldException", resourceCulture);
            }
        }
        
        internal static string ShieldExceptionID {
            get {
                return ResourceManager.GetString("ShieldExceptionID", resourceCulture);
            }
        }
        
        internal static string ShieldExceptionStatusText {
            get {
                return ResourceManager.GetString("ShieldExceptionStatusText", resourceCulture);
            }
        }
        
        internal static string TextGenerator {
            get {
                return ResourceManager.GetString("TextGenerator", resourceCulture);
            }
        }
        
        internal static string Ticket {
            get {
                return ResourceManager.GetString("Ticket", resourceCulture);
            }
        }
        
        internal static string UserAtom {
            get {
                return ResourceManager.GetString("UserAtom", resourceCulture);
            }
        }
        
        internal static string ValidatorExecutionException {
            get {
                return ResourceManager.GetString("ValidatorExecutionException", resourceCulture);
            }
        }
        
        internal static string ValidatorExecutionExceptionID {
            get {
                return ResourceManager.GetString("ValidatorExecutionExceptionID", resourceCulture);
            }
        }
        
        internal static string ValidatorExecutionExceptionStatusText {
            get {
                return ResourceManager.GetString("ValidatorExecutionExceptionStatusText", resourceCulture);
            }
        }
        
        internal static string ValidatorNotCreatedException {
            get {
                return ResourceManager.GetString("ValidatorNotCreatedException", resourceCulture);
            }
        }
        
        internal static string ValidatorNotCreatedExceptionID {
            get {
                return ResourceManager.GetString("ValidatorNotCreatedExceptionID", resourceCulture);
            }
        }
        
        internal static string ValidatorNotCreatedExceptionStatusText {
            get {
                return ResourceManager.GetString("ValidatorNotCreatedExceptionStatusText", resourceCulture);
            }
        }
        
        internal static string WebServiceExtension {
            get {
                return ResourceManager.GetString("WebServiceExtension", resourceCulture);
            }
        }
        
        internal static string WebServiceGenerator {
            get {
                return ResourceManager.GetString("WebServiceGenerator", resourceCulture);
            }
        }
        
        internal static string XMLExecutorException {
            get {
                return ResourceManager.GetString("XMLExecutorException", resourceCulture);
            }
        }
        
        internal static string XMLExecutorExceptionID {
            get {
                return ResourceManager.GetString("XMLExecutorExceptionID", resourceCulture);
            }
        }
        
        internal static string XMLExecutorExceptionStatusText {
            get {
                return ResourceManager.GetString("XMLExecutorExceptionStatusText", resourceCulture);
            }
        }
        
        internal static string XMLParseException {
            get {
                return ResourceManager.GetString("XMLParseException", resourceCulture);
            }
        }
        
        internal static string XMLParseExceptionID {
            get {
                return ResourceManager.GetString("XMLParseExceptionID", resourceCulture);
            }
        }
        
        internal static string XMLParseExceptionStatusText {
            get {
                return ResourceManager.GetString("XMLParseExceptionStatusText", resourceCulture);
            }
        }
        
        internal static string XMLRPCExtension {
            get {
                return ResourceManager.GetString("XMLRPCExtension", resourceCulture);
            }
        }
        
        internal static string XMLRPCInvalidMethodNameException {
            get {
                return ResourceManager.GetString("XMLRPCInvalidMethodNameException", resourceCulture);
            }
        }
        
        internal static string XMLRPCInvalidMethodNameExceptionID {
            get {
                return ResourceManager.GetString("XMLRPCInvalidMethodNameExceptionID", resourceCulture);
            }
        }
        
        internal static string XMLRPCInvalidMethodNameExceptionStatusText {
            get {
                return ResourceManager.GetString("XMLRPCInvalidMethodNameExceptionStatusText", resourceCulture);
            }
        }
    }
}
