using System;
using System.Collections;
using Keysight.STF.Type;

namespace Keysight.STF.Data
{
    /// <summary>
    /// Variable table kept in test harness system for storing variables
    /// </summary>
    [Serializable]
    public class VariableTable
    {
        /// <summary>
        /// Ruby API communication hashtable
        /// </summary>
        private Hashtable m_HashTable;
        /// <summary>
        /// Ruby API communication hashtable
        /// </summary>
        protected Hashtable Table
        {
            get 
            { 
                return m_HashTable; 
            }
        }

        /// <summary>
        /// To get entire hash table for all supported variables
        /// </summary>
        /// <returns>
        /// Copy of hash table
        /// </returns>
        public Hashtable GetEntireTable()
        {
            // Clone is shallow. The copy has its own key set but shares the values, so an array
            // changed through the copy changes here too.
            return Table.Clone() as Hashtable;
        }

        /// <summary>
        /// To get a value with a specific hash key
        /// </summary>
        /// <param name="key">
        /// Hash key
        /// </param>
        /// <returns>
        /// Valie of hash key
        /// </returns>
        /// <exception cref="DataException">Hash key does not exist</exception>
        public virtual object GetValue(string key)
        {
            // A missing key throws DataException instead of returning null, and a null key makes
            // ContainsKey throw ArgumentNullException.
            if (m_HashTable.ContainsKey(key))
                return m_HashTable[key];
            else
                throw new DataException("Invalid hash key: " + key);
        }

        /// <summary>
        /// To set a value to a hash key
        /// </summary>
        /// <param name="key">
        /// Hash key
        /// </param>
        /// <param name="value">
        /// Value
        /// </param>
        /// <returns>
        /// True if succeed
        /// </returns>
        public virtual bool SetValue(string key, object value)
        {
            bool success = false;
            // An existing key goes through the virtual UpdateValue, so an override of it also
            // applies to SetValue.
            if (m_HashTable.ContainsKey(key))
                success = UpdateValue(key, value);
            else
            {
                // Null values are accepted; GetValue then returns null for that key.
                m_HashTable.Add(key, value);
                success = true;
            }
            return success;
        }

        /// <summary>
        /// To update the value of hash key
        /// </summary>
        /// <param name="key">
        /// Hash key
        /// </param>
        /// <param name="value">
        /// Value
        /// </param>
        /// <returns>
        /// True if success
        /// </returns>
        /// <exception cref="DataException">Hash key does not exist</exception>
        public virtual bool UpdateValue(string key, object value)
        {
            // Only existing keys can be updated; SetValue adds new ones.
            if (m_HashTable.ContainsKey(key))
            {
                m_HashTable[key] = value;
                return true;
            }
            else
                throw new DataException("Invalid hash key: " + key);
        }

        /// <summary>
        /// To check the hash table is containing a hash key
        /// </summary>
        /// <param name="key">
        /// Hash key
        /// </param>
        /// <returns>
        /// True if a hash key exsits
        /// </returns>
        public bool DoesContains(string key)
        {
            return m_HashTable.ContainsKey(key);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public VariableTable()
        {
            // Keys use the Hashtable default comparer, so they are case-sensitive.
            m_HashTable = new Hashtable();
        }
    }
}
