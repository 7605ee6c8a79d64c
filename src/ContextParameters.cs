/*
 * Serializable holder for the parameter, environment and persistent name/value collections, plus
 * an execution hashtable and a credential dictionary. Custom serialization writes each of the
 * three name/value collections as two parallel string arrays, keys and values. Deserialization
 * stores the SerializationInfo in the special constructor and rebuilds the collections later in
 * OnDeserialization. The execution and credential collections are not written, so after a round
 * trip they are null.
 */
using System;
using System.Collections.Specialized;
using System.Collections;
using System.Runtime.Serialization;

namespace MS.Services {
   [Serializable]
   public class ContextParameters: IParameters, IDeserializationCallback, ISerializable {
      NameValueCollection parameterCollection, environmentCollection, persistentCollection;
      Hashtable executionCollection;
      StringDictionary credentialCollection;

      public ContextParameters() {
      }

      /// <summary>
      /// The three name/value collections are kept by reference; the execution and credential
      /// collections start empty.
      /// </summary>
      public ContextParameters(NameValueCollection parameterCollection, NameValueCollection environmentCollection, NameValueCollection persistentCollection) {
         this.parameterCollection = parameterCollection;
         this.environmentCollection = environmentCollection;
         this.persistentCollection = persistentCollection;
         executionCollection = new Hashtable();
         credentialCollection = new StringDictionary();
      }

      public NameValueCollection ParameterCollection {
         get { return parameterCollection; }
      }

      public NameValueCollection EnvironmentCollection {
         get { return environmentCollection; }
      }

      public NameValueCollection PersistentCollection {
         get { return persistentCollection; }
      }

      public StringDictionary CredentialCollection {
         get { return credentialCollection; }
      }

      public Hashtable ExecutionCollection {
         get { return executionCollection; }
      }

      SerializationInfo serializationInfo;
      // kept by the deserialization constructor and read by OnDeserialization()

      public ContextParameters(SerializationInfo info, StreamingContext context) {

         serializationInfo = info;

      }

      public void OnDeserialization(object sender) {

         // Without stored info, whether because the deserialization constructor did not run or
         // because this is a second call, this throws.
         if(this.serializationInfo == null)
            throw new SerializationException();

         SerializationInfo info = this.serializationInfo;

         // resets so our object is no longer opened for access
         this.serializationInfo = null;

			this.parameterCollection = GetInfo(info, "ParameterCollection");
         this.environmentCollection = GetInfo(info, "EnvironmentCollection");
         this.persistentCollection = GetInfo(info, "PersistentCollection");
      }

      /// <summary>
      /// Reads the collName+"Keys" and collName+"Values" arrays written by AddInfo and re-adds the
      /// pairs by index; both arrays must be present.
      /// </summary>
      NameValueCollection GetInfo(SerializationInfo info, string collName) {
         string[] keys = (string[]) info.GetValue(collName + "Keys", typeof(string[]));
         string[] values = (string[])info.GetValue(collName + "Values", typeof(string[]));

         if(keys == null || values == null) {
            throw new SerializationException();
         }

         int numKeys = keys.Length;

         NameValueCollection coll = new NameValueCollection(numKeys);
         for(int i = 0; i < numKeys; i++)
            coll.Add(keys[i], values[i]);

         return coll;
      }

      public void GetObjectData(SerializationInfo info, StreamingContext context) {
         AddInfo(info, parameterCollection, "ParameterCollection");
         AddInfo(info, environmentCollection, "EnvironmentCollection");
         AddInfo(info, persistentCollection, "PersistentCollection");
      }

      /// <summary>
      /// coll[i] returns all values of the i-th key joined with commas, so a key holding "1" and
      /// "2" is written as the single value "1,2" and is read back as one value.
      /// </summary>
      static void AddInfo(SerializationInfo info, NameValueCollection coll, string collName) {
         string[] keys = coll.AllKeys;
         int n = keys.Length;

         string[] values = new string[n];
         for(int i = 0; i < n; i++)
            values[i] = coll[i];

         info.AddValue(collName + "Keys", keys, typeof(string[]));
         info.AddValue(collName + "Values", values, typeof(string[]));
      }
   }
}
