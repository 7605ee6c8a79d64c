/*
 * Source languages that code data can declare: C#, Visual Basic, JScript.
 */
namespace MS.Services
{
	public enum LanguageEnum
	{
		CSharp,
		VisualBasic,
		JScript,
	}
}
