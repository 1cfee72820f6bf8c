/*
 * Presents a single DataRow through IDataRecord, so code written against data records can read
 * table rows. Row is settable, so one wrapper can be pointed at each row in turn, and it must be
 * set before any member is used. Values come straight from the row's indexer, and the typed
 * getters unbox them. The byte, char-buffer, nested-reader, type-name, field-type and GetValues
 * members throw NotImplementedException.
 */
using System;
using System.Data;

namespace Quest.Compare.Schema.Common.Pl
{
    /// <summary>
    /// Members are implemented explicitly, so they are reached only through an IDataRecord
    /// reference.
    /// </summary>
    public class DataRowWrapper : IDataRecord
    {
        private DataRow m_row;

        public DataRow Row
        {
            get { return m_row; }
            set { m_row = value; }
        }

        #region IDataRecord Members

        int IDataRecord.FieldCount
        {
            // The ItemArray getter builds a new array of all values on each call, so every call
            // copies the whole row.
            get { return m_row.ItemArray.Length; }
        }

        bool IDataRecord.GetBoolean(int i)
        {
            // The typed getters unbox the stored value, so its type must match exactly, and a
            // DBNull value throws InvalidCastException.
            return (bool)m_row[i];
        }

        byte IDataRecord.GetByte(int i)
        {
            return (byte)m_row[i];
        }

        long IDataRecord.GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            throw new NotImplementedException();
        }

        char IDataRecord.GetChar(int i)
        {
            return (char)m_row[i];
        }

        long IDataRecord.GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            throw new NotImplementedException();
        }

        IDataReader IDataRecord.GetData(int i)
        {
            throw new NotImplementedException();
        }

        string IDataRecord.GetDataTypeName(int i)
        {
            throw new NotImplementedException();
        }

        DateTime IDataRecord.GetDateTime(int i)
        {
            return (DateTime)m_row[i];
        }

        decimal IDataRecord.GetDecimal(int i)
        {
            return (decimal)m_row[i];
        }

        double IDataRecord.GetDouble(int i)
        {
            return (double)m_row[i];
        }

        Type IDataRecord.GetFieldType(int i)
        {
            throw new NotImplementedException();
        }

        float IDataRecord.GetFloat(int i)
        {
            return (float)m_row[i];
        }

        Guid IDataRecord.GetGuid(int i)
        {
            return (Guid)m_row[i];
        }

        short IDataRecord.GetInt16(int i)
        {
            return (short)m_row[i];
        }

        int IDataRecord.GetInt32(int i)
        {
            return (int)m_row[i];
        }

        long IDataRecord.GetInt64(int i)
        {
            return (long)m_row[i];
        }

        string IDataRecord.GetName(int i)
        {
            return m_row.Table.Columns[i].ColumnName;
        }

        int IDataRecord.GetOrdinal(string name)
        {
            return m_row.Table.Columns[name].Ordinal;
        }

        string IDataRecord.GetString(int i)
        {
            return (string)m_row[i];
        }

        object IDataRecord.GetValue(int i)
        {
            return m_row[i];
        }

        int IDataRecord.GetValues(object[] values)
        {
            throw new NotImplementedException();
        }

        bool IDataRecord.IsDBNull(int i)
        {
            // A null column in a DataRow holds DBNull.Value, which is what this compares against.
            return m_row[i] == DBNull.Value;
        }

        object IDataRecord.this[string name]
        {
            get { return m_row[name]; }
        }

        object IDataRecord.this[int i]
        {
            get { return m_row[i]; }
        }

        #endregion
    }
}
