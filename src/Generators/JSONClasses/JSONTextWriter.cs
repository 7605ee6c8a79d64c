/*
 * Writes JSON text forward-only to a TextWriter, keeping just two pieces of state: whether the
 * next item needs a leading comma, and the current indent string. Callers open with
 * WriteStartDocument, nest objects and arrays with matching start and end calls, write named
 * properties inside objects and unnamed values inside arrays, and finish with WriteEndDocument.
 * That final call appends the object name and any collected errors and warnings as extra
 * properties before the closing brace. With indent on, names and containers start on new lines
 * indented with tabs and comments are emitted; with indent off the output is compact and comments
 * are dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Collections;

namespace MS.Services.Generators.JSONClasses
{
    /// <summary>
    /// Writes out a JSON file
    /// </summary>
    public class JSONTextWriter : IDisposable
    {
        #region Fields
        private const string version = "JSON 1.0";
        private TextWriter writer;
        private bool indent = true;
        /// <summary>
        /// Set to true by each start call and to false after any value, name or closed container.
        /// WriteElement and WriteName write a comma only when it is false, which is what separates
        /// siblings.
        /// </summary>
        private bool firstElement = true;
        /// <summary>
        /// Starts at one tab. Each start adds a tab and each end removes one, never going below
        /// empty.
        /// </summary>
        private string indentString = "\t";
        /// <summary>
        /// Collected during writing and emitted only by WriteEndDocument, so they appear at the end
        /// of the document whatever order the calls came in.
        /// </summary>
        private System.Collections.ArrayList errors = new System.Collections.ArrayList();
        private System.Collections.ArrayList warnings = new System.Collections.ArrayList();
        private string objectName = "";
        #endregion

        #region Constructors
        public JSONTextWriter(TextWriter writer)
        {
            this.writer = writer;
            Prepare();
        }

        /// <summary>
        /// The StreamWriter created here closes the stream along with itself when Close or Dispose
        /// runs.
        /// </summary>
        public JSONTextWriter(Stream stream, Encoding encoding)
        {
            writer = new StreamWriter(stream, encoding);
            Prepare();
        }

        public JSONTextWriter(Stream stream)
            : this(stream, System.Text.Encoding.UTF8)
        {
        }

        public JSONTextWriter(string fileName, Encoding encoding)
        {
            writer = new StreamWriter(fileName, false, encoding);
            Prepare();
        }

        public JSONTextWriter(string fileName)
            : this(fileName, System.Text.Encoding.UTF8)
        {
        }
        #endregion

        #region Write Methods

        public void Flush()
        {
            writer.Flush();
        }

        public void Close()
        {
            writer.Flush();
            writer.Close();
        }

        /// <summary>
        /// Clears errors and warnings left from any earlier document. Only the opening brace is
        /// written here, with no newline even when indenting, because the first name writes its
        /// own.
        /// </summary>
        public void WriteStartDocument(string objectName, bool indent)
        {
            this.indent = indent;
            this.objectName = objectName;
            errors.Clear();
            warnings.Clear();
            writer.Write("{");
        }

        /// <summary>
        /// Each extra property follows whatever the caller wrote and gets a leading comma when
        /// anything came before it. With indent on, the closing brace goes on a line of its own.
        /// </summary>
        public void WriteEndDocument()
        {
            if (objectName.Length > 0)
                WriteProperty("ObjectName", objectName);
            if (errors.Count > 0)
                WriteArray("Errors", errors);
            if (warnings.Count > 0)
                WriteArray("Warnings", warnings);
            if (indent)
                writer.Write("\r\n");
            writer.Write("}");
        }

        public void WriteStartObject()
        {
            WriteStartObject("");
        }

        public void WriteStartObject(string name)
        {
            WriteStart(name, "{");
        }

        public void WriteEndObject()
        {
            WriteEnd("}");
        }

        public void WriteStartArray()
        {
            WriteStartArray("");
        }

        public void WriteStartArray(string name)
        {
            WriteStart(name, "[");
        }

        public void WriteEndArray()
        {
            WriteEnd("]");
        }

        #region Unnamed Values

        #region Errors and Warnings
        public void WriteError(string message)
        {
            errors.Add(message);
        }
        public void WriteWarning(string message)
        {
            warnings.Add(message);
        }
        #endregion
        #region Comment
        /// <summary>
        /// Comments are not valid JSON, so they are written only in indented output.
        /// </summary>
        public void WriteComment(string message)
        {
            if (indent) writer.Write("\r\n/*" + message + "*/\r\n");
        }
        #endregion
        #region Arrays
        /// <summary>
        /// Every item goes through ToString and then WriteValue(string), so all items are written
        /// as strings; a number 3 comes out as a string, not a number.
        /// </summary>
        public void WriteArray(string name, System.Collections.ArrayList array)
        {
            WriteStartArray(name);
            for (int i = 0; i < array.Count; i++)
                WriteValue(array[i].ToString());
            WriteEndArray();
        }

        public void WriteArray(string name, System.Array array)
        {
            WriteStartArray(name);
            for (int i = 0; i < array.Length; i++)
                WriteValue(array.GetValue(i).ToString());
            WriteEndArray();
        }
        #endregion
        #region Values
        public void WriteValue(bool value)
        {
            WriteElement(value ? "true" : "false");
        }

        public void WriteValue(int value)
        {
            WriteElement(value.ToString());
        }

        public void WriteValue(System.DateTime value)
        {
            WriteElement(JSONUtility.GetDateString(value));
        }

        /// <summary>
        /// Formatted with the invariant culture, so the decimal separator is always a point.
        /// </summary>
        public void WriteValue(double value)
        {
            WriteElement(value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public void WriteValue(string value)
        {
            WriteElement(JSONUtility.Enquote(value));
        }

        /// <summary>
        /// Writes value unescaped, with a leading comma when needed. WriteRaw below writes with no
        /// separator and does not change firstElement.
        /// </summary>
        public void WriteRawElement(string value)
        {
            WriteElement(value);
        }

        public void WriteRaw(string value)
        {
            writer.Write(value);
        }

        #endregion

        #endregion

        #region Named Values

        #region Properties
        /// <summary>
        /// Named writes go through WriteName, which adds the comma, the newline and indent when
        /// indenting, and the quoted name. Unnamed WriteValue calls skip all but the comma.
        /// </summary>
        public void WriteProperty(string name, bool value)
        {
            WriteNamedValue(name, value ? "true" : "false");
        }

        public void WriteProperty(string name, int value)
        {
            WriteNamedValue(name, value.ToString());
        }

        public void WriteProperty(string name, System.DateTime value)
        {
            WriteNamedValue(name, JSONUtility.GetDateString(value));
        }

        public void WriteProperty(string name, double value)
        {
            WriteNamedValue(name, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// A null string becomes the JSON literal null rather than a quoted value.
        /// </summary>
        public void WriteProperty(string name, string value)
        {
            WriteNamedValue(name, (value == null) ? "null" : JSONUtility.Enquote(value));
        }
        #endregion

        #region Functions - pre-formated JavaScript
        public void WriteFunction(string value)
        {
            WriteFunction("", value);
        }

        /// <summary>
        /// The value is written unquoted as script code. With indent on it is surrounded by a
        /// newline and the current indent plus one tab. With an empty name only the separating
        /// comma is written before it.
        /// </summary>
        public void WriteFunction(string name, string value)
        {
            string lineBreak = (indent) ? "\r\n\t" + indentString : "";
            WriteNamedValue(name, (value == null) ? "null" : lineBreak + value + lineBreak);
        }
        #endregion

        #endregion

        #endregion

        #region Private Methods

        /// <summary>
        /// Example with indent on, indentString "\t" and an earlier sibling: WriteStartObject("a")
        /// writes a comma, a newline, one tab, the quoted name and " : ", then " {", a newline and
        /// two tabs, leaving indentString at two tabs.
        /// </summary>
        private void WriteStart(string name, string type)
        {
            WriteName(name);
            if (indent)
            {
                IncrementIndent();
                writer.Write(" " + type + "\r\n");
                writer.Write(indentString);
            }
            else
            {
                writer.Write(type);
            }
            firstElement = true;
        }

        /// <summary>
        /// The tab is removed before the newline, so the closing bracket lines up with the line
        /// that held the opening name. Leaving firstElement false gives the next sibling of the
        /// closed container a comma.
        /// </summary>
        private void WriteEnd(string type)
        {
            if (indent)
            {
                DecrementIndent();
                writer.Write("\r\n");
                writer.Write(indentString);
            }
            writer.Write(type);
            firstElement = false;
        }

        /// <summary>
        /// Unnamed values get a comma when needed but no newline or indent, even with indent on, so
        /// array items stay on one line.
        /// </summary>
        private void WriteElement(string value)
        {
            if (!firstElement)
                writer.Write(",");
            firstElement = false;

            writer.Write(value);
        }

        private void WriteNamedValue(string name, string value)
        {
            WriteName(name);
            writer.Write(value);
        }

        /// <summary>
        /// An empty name writes only the separating comma, which is how unnamed objects, arrays and
        /// functions are placed inside arrays.
        /// </summary>
        private void WriteName(string name)
        {
            if (!firstElement)
                writer.Write(",");
            firstElement = false;
            if (name.Length > 0)
            {
                if (indent)
                {
                    writer.Write("\r\n");
                    writer.Write(indentString);
                }
                writer.Write(JSONUtility.Enquote(name));
                writer.Write(indent ? " : " : ":");
            }
        }

        private void IncrementIndent()
        {
            indentString += "\t";
        }

        private void DecrementIndent()
        {
            if (indentString.Length > 0)
                indentString = indentString.Remove(0, 1);
        }
        #endregion
        #region Prepare Method
        private void Prepare()
        {
        }
        #endregion

        #region Dispose
        /// <summary>
        /// No separate Flush is needed for a StreamWriter, because closing it flushes its buffer.
        /// </summary>
        public void Dispose()
        {
            if (writer != null)
                writer.Close();
        }

        #endregion
    }
}
