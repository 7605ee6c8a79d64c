/*
 * Writes XML-RPC methodResponse documents through an XmlTextWriter, mapping .NET values onto
 * XML-RPC value elements. A caller starts the document, then either opens the response envelope
 * with WriteStartContent, writes the value (often through WriteSimpleObject) and closes it with
 * WriteEndContent, or emits a complete fault with WriteFault. Finally the caller ends the document
 * and closes. The integer element name chosen in WriteStartDocument is kept in a field and reused
 * by every integer written afterwards, including fault codes. Start and end methods only open and
 * close elements, so the caller must pair them in the right order.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace MS.Services.Generators.XMLRPCClasses {
   public class XMLRPCTextWriter {
		private XmlTextWriter writer;

      private void Prepare() {
      }

      /// <summary>
      /// Element name for integers: "int" until WriteStartDocument sets it, possibly to "i4".
      /// </summary>
      private string intTypeString = "int";

      public XMLRPCTextWriter(XmlTextWriter writer) {
         this.writer = writer;
         Prepare();
      }

      /// <summary>
      /// The stream is wrapped in a StreamWriter with the given encoding; the one-argument overload
      /// uses UTF-8.
      /// </summary>
      public XMLRPCTextWriter(Stream stream, Encoding encoding) {
         writer = new XmlTextWriter(new StreamWriter(stream, encoding));
         Prepare();
      }

      public XMLRPCTextWriter(Stream stream) : this(stream, Encoding.UTF8) {
      }

      /// <summary>
      /// Creates or overwrites the file, since append is false.
      /// </summary>
      public XMLRPCTextWriter(string fileName, Encoding encoding) {
         writer = new XmlTextWriter(new StreamWriter(fileName, false, encoding));
         Prepare();
      }

      public XMLRPCTextWriter(string fileName) : this(fileName, Encoding.UTF8) {
      }

      public void Flush() {
         writer.Flush();
      }

      /// <summary>
      /// Closing the XmlTextWriter also closes the underlying StreamWriter and its stream or file.
      /// </summary>
      public void Close() {
         writer.Flush();
			writer.Close();
      }

      /// <summary>
      /// Call this before any content: it sets indentation and picks the integer element name,
      /// "int" for XMLRPCIntType.Int and "i4" for any other value.
      /// </summary>
      public void WriteStartDocument(bool indent, XMLRPCIntType intType) {
         writer.Formatting = indent? Formatting.Indented : Formatting.None;
         intTypeString = (intType == XMLRPCIntType.Int)? "int" : "i4";
         writer.WriteStartDocument();
      }

      /// <summary>
      /// Opens methodResponse/params/param/value. The response value is written inside the open
      /// value element before WriteEndContent closes all four.
      /// </summary>
      public void WriteStartContent() {
         writer.WriteStartElement("methodResponse");
         writer.WriteStartElement("params");
         writer.WriteStartElement("param");
         writer.WriteStartElement("value");
      }

      public void WriteEndContent() {
         writer.WriteEndElement();
         writer.WriteEndElement();
         writer.WriteEndElement();
         writer.WriteEndElement();
      }

      public void WriteEndDocument() {
         writer.WriteEndDocument();
      }

      public void WriteComment(string message) {
         writer.WriteComment(message);
      }

      /// <summary>
      /// Writes a self-contained fault response with faultCode as an integer member and faultString
      /// as a string member, opening and closing all of its own elements. Use it instead of
      /// WriteStartContent/WriteEndContent, not inside them.
      /// </summary>
      public void WriteFault(int faultCode, string faultString) {
         writer.WriteStartElement("methodResponse");
         writer.WriteStartElement("fault");
         writer.WriteStartElement("value");
         writer.WriteStartElement("struct");

         // faultCode
         writer.WriteStartElement("member");
         writer.WriteElementString("name", "faultCode");
         writer.WriteStartElement("value");
         writer.WriteElementString(intTypeString, faultCode.ToString());
         writer.WriteEndElement();
         writer.WriteEndElement();

         // faultString
         writer.WriteStartElement("member");
         writer.WriteElementString("name", "faultString");
         writer.WriteStartElement("value");
         writer.WriteElementString("string", faultString);
         writer.WriteEndElement();
         writer.WriteEndElement();

         writer.WriteEndElement();
         writer.WriteEndElement();
         writer.WriteEndElement();
         writer.WriteEndElement();
      }

      public void WriteRaw(string text) {
         writer.WriteRaw(text);
      }

      public void WriteStartParam() {
         writer.WriteStartElement("param");
      }

      public void WriteEndParam() {
         writer.WriteEndElement();
      }

      public void WriteStartValue() {
         writer.WriteStartElement("value");
      }

      public void WriteEndValue() {
         writer.WriteEndElement();
      }
      
      // Array
      public void WriteStartArray() {
         writer.WriteStartElement("array");
         writer.WriteStartElement("data");
      }

      public void WriteEndArray() {
         writer.WriteEndElement();
         writer.WriteEndElement();
      }

      // Structure
      public void WriteStartStruct() {
         writer.WriteStartElement("struct");
      }
      
      public void WriteEndStruct() {
         writer.WriteEndElement();
      }

      /// <summary>
      /// Leaves the member open after its name; the caller writes a value element and then calls
      /// WriteEndMember.
      /// </summary>
      public void WriteStartMember(string name) {
         writer.WriteStartElement("member");
         writer.WriteElementString("name", name);
      }

      public void WriteEndMember() {
         writer.WriteEndElement();
      }

      /// <summary>
      /// Writes a complete member: the name, a value element, and the value converted by
      /// WriteSimpleObject.
      /// </summary>
      public void WriteMember(string name, object value) {
         writer.WriteStartElement("member");
         writer.WriteElementString("name", name);
         writer.WriteStartElement("value");

         WriteSimpleObject(value);

         writer.WriteEndElement();
         writer.WriteEndElement();
      }

      /// <summary>
      /// Hashtable enumeration order is not defined, so member order in the output may differ from
      /// insertion order.
      /// </summary>
      public void WriteStruct(System.Collections.Hashtable dict) {
         WriteStartStruct();
         foreach(System.Collections.DictionaryEntry d in dict) {
            WriteMember(d.Key.ToString(), d.Value);
         }
         WriteEndStruct();
      }

      /// <summary>
      /// StringDictionary stores keys in lower case, so member names come out lower-cased.
      /// </summary>
      public void WriteStruct(System.Collections.Specialized.StringDictionary dict) {
         WriteStartStruct();
         foreach(System.Collections.DictionaryEntry d in dict) {
            WriteMember(d.Key.ToString(), d.Value);
         }
         WriteEndStruct();
      }

      /// <summary>
      /// Each array element gets its own value wrapper around the typed element.
      /// </summary>
      public void WriteArray(string[] array) {
         WriteStartArray();

         for(int i = 0; i < array.Length; i ++) {
            writer.WriteStartElement("value");
            WriteValue(array[i]);
            writer.WriteEndElement();
         }
         WriteEndArray();
      }

      public void WriteArray(int[] array) {
         WriteStartArray();

         for(int i = 0; i < array.Length; i ++) {
            writer.WriteStartElement("value");
            WriteValue(array[i]);
            writer.WriteEndElement();
         }
         WriteEndArray();
      }

      public void WriteArray(bool[] array) {
         WriteStartArray();

         for(int i = 0; i < array.Length; i ++) {
            writer.WriteStartElement("value");
            WriteValue(array[i]);
            writer.WriteEndElement();
         }
         WriteEndArray();
      }

      public void WriteArray(double[] array) {
         WriteStartArray();

         for(int i = 0; i < array.Length; i ++) {
            writer.WriteStartElement("value");
            WriteValue(array[i]);
            writer.WriteEndElement();
         }
         WriteEndArray();
      }

      public void WriteArray(DateTime[] array) {
         WriteStartArray();

         for(int i = 0; i < array.Length; i ++) {
            writer.WriteStartElement("value");
            WriteValue(array[i]);
            writer.WriteEndElement();
         }
         WriteEndArray();
      }

      /// <summary>
      /// Elements may be of any supported type, including nested arrays and dictionaries, because
      /// each one goes through WriteSimpleObject.
      /// </summary>
      public void WriteArray(System.Collections.ArrayList array) {
         WriteStartArray();
         for(int i = 0; i < array.Count; i ++) {
            writer.WriteStartElement("value");
            WriteSimpleObject(array[i]);
            writer.WriteEndElement();
         }
         WriteEndArray();
      }

      public void WriteValue(bool value) {
         writer.WriteElementString("boolean", (value)? "1" : "0");
      }

      public void WriteValue(int value) {
         writer.WriteElementString(intTypeString, value.ToString());
      }

      public void WriteValue(DateTime value) {
         // Formats year, month and day without separators, then a literal T, then 24-hour time
         // with colons. The invariant format info keeps digits and separators independent of
         // culture, and no time zone is written.
         writer.WriteElementString("dateTime.iso8601", value.ToString("yyyyMMdd'T'HH':'mm':'ss", System.Globalization.DateTimeFormatInfo.InvariantInfo));
      }

      public void WriteValue(double value) {
         // Invariant culture forces a dot as the decimal separator, so 1.5 is written as "1.5"
         // even where the current culture would give "1,5".
         writer.WriteElementString("double", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
      }

      public void WriteValue(string value) {
         writer.WriteElementString("string", value);
      }

      public void WriteValue(byte[] bytes) {
         writer.WriteStartElement("base64");
         // The byte array is encoded as base64 text inside the element.
         writer.WriteBase64(bytes, 0, bytes.Length);
         writer.WriteEndElement();
      }

      // This method supports both simple objects and arrays of the objects
      public void WriteSimpleObject(object v) {
         // Order matters: string and byte[] are tested before the Array branch, so a byte array
         // becomes base64 rather than an array of numbers. short and byte are widened to int, and
         // char becomes a one-character string.
         if(v is string) {
            WriteValue(v as string);
         }
         else if(v is byte[]) {
            WriteValue(v as byte[]);
         }
         else if(v is int) {
            WriteValue((int)v);
         }
         else if(v is short) {
            WriteValue(System.Convert.ToInt32((short)v));
         }
         else if(v is char) {
            WriteValue(v.ToString());
         }
         else if(v is byte) {
            WriteValue(System.Convert.ToInt32((byte)v));
         }
         else if(v is double) {
            WriteValue((double)v);
         }
         else if(v is DateTime) {
            WriteValue((DateTime)v);
         }
         else if(v is Boolean) { // checked late, Boolean is not a mainstream type.
            WriteValue((bool)v);
         }
         else if(v is Array) {
            // Typed arrays use the matching WriteArray overload; short[] is converted to int[]
            // first.
            if(v is string[]) {
               WriteArray((string[])v);
            }

            else if(v is int[]) {
               WriteArray((int[])v);
            }

            else if(v is short[]) {
               WriteArray(Array.ConvertAll((short[])v, s => (int)s));
            }

            else if(v is double[]) {
               WriteArray((double[])v);
            }

            else if(v is DateTime[]) {
               WriteArray((DateTime[])v);
            }

            else if(v is bool[]) {
               WriteArray((bool[])v);
            }

            else {
               // Any other array is written element by element as simple objects.
               WriteArray(new System.Collections.ArrayList((Array)v));
            }
         }
         else if(v is System.Collections.ArrayList) {
            WriteArray((System.Collections.ArrayList)v);
         }
         else if(v is System.Collections.Hashtable) {
            WriteStruct((System.Collections.Hashtable)v);
         }
         else if(v is System.Collections.Specialized.StringDictionary) {
            WriteStruct((System.Collections.Specialized.StringDictionary)v);
         }
         else {
            // Any other type falls back to its ToString text as a string element.
            WriteValue(v.ToString());
         }
      }
   }
}
