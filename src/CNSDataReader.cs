/*
 * Defines a binary snapshot format for tabular data, with a writer side and a reader side.
 * CNSDataReader wraps a source IDataReader and buffers each row it reads. When it has a
 * BinaryWriter, it writes a header of column names and types, one record per Write call, and an
 * end mark on Close or NextResult. CNSDataFileReader reads that stream back, either row by row
 * through IDataReader or all at once into a DataTable. The shared base keeps the column table and
 * the null-bitmap buffers both sides use, and CNSDataWriter drives the writing side over a
 * DataTable. The layout produced by Write and WriteData must stay in step with Read and ReadData.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Diagnostics;
using System.Collections;
using System.IO;
using Quest.Compare.General.SysInterfaces;

namespace Quest.Compare.Schema.Common.Pl
{
    /// <summary>
    /// Common base for the snapshot writer and the file reader. Every member it does not implement
    /// throws NotImplementedException, so a subclass must override Read, the value getters and
    /// whatever else it needs. The metadata members work once m_Fields is set.
    /// </summary>
    public abstract class CNSDataReaderBase : IDataReader
    {
        /// <summary>
        /// Column table. The subclass sets it during construction and Close sets it to null, after
        /// which FieldCount, GetName and the other metadata members can no longer be used.
        /// </summary>
        protected Fields m_Fields;

        /// <summary>
        /// Null flags of the current row, one bit per column. m_arNulls holds the same bits packed
        /// into bytes, as they appear in the stream.
        /// </summary>
        protected BitArray m_barNulls;
        protected byte[] m_arNulls;

        /// <summary>
        /// Bytes needed for one bit per column, rounded up: 10 columns give (10 + 7) / 8 = 2 bytes,
        /// 8 columns give 1, and 0 columns give 0.
        /// </summary>
        internal static int BitLenInBytes(int nColCount)
        {
            return (nColCount + 7) / 8;
        }

        #region IDataReader Members

        /// <summary>
        /// Releases only the shared buffers. Subclasses call this first and then release their own
        /// stream or source reader.
        /// </summary>
        public virtual void Close()
        {
            try
            {
                m_Fields = null;
                m_barNulls = null;
                m_arNulls = null;
            }
            catch (Exception /*err*/)
            { }
        }

        public virtual int Depth
        {
            get { throw new NotImplementedException(); }
        }

        public virtual DataTable GetSchemaTable()
        {
            throw new NotImplementedException();
        }

        public virtual bool IsClosed
        {
            get { throw new NotImplementedException(); }
        }

        public virtual bool NextResult()
        {
            throw new NotImplementedException();
        }

        public virtual bool Read()
        {
            throw new NotImplementedException();
        }

        public virtual int RecordsAffected
        {
            get { throw new NotImplementedException(); }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose is Close, so disposing a writer finishes its snapshot exactly as Close does.
        /// </summary>
        public virtual void Dispose()
        {
            this.Close();
        }

        #endregion

        #region IDataRecord Members

        public virtual int FieldCount
        {
            get { return m_Fields.FieldCount; }
        }

        string IDataRecord.GetDataTypeName(int i)
        {
            return m_Fields[i].FieldType.FullName;
        }

        Type IDataRecord.GetFieldType(int i)
        {
            return m_Fields[i].FieldType;
        }

        public virtual string GetName(int i)
        {
            return m_Fields[i].Name;
        }

        int IDataRecord.GetOrdinal(string name)
        {
            return m_Fields[name].Ordinal;
        }

        public virtual bool GetBoolean(int i)
        {
            throw new NotImplementedException();
        }

        public virtual byte GetByte(int i)
        {
            throw new NotImplementedException();
        }

        public virtual long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            throw new NotImplementedException();
        }

        public virtual char GetChar(int i)
        {
            throw new NotImplementedException();
        }

        public virtual long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            throw new NotImplementedException();
        }

        public virtual IDataReader GetData(int i)
        {
            throw new NotImplementedException();
        }

        public virtual DateTime GetDateTime(int i)
        {
            throw new NotImplementedException();
        }

        public virtual decimal GetDecimal(int i)
        {
            throw new NotImplementedException();
        }

        public virtual double GetDouble(int i)
        {
            throw new NotImplementedException();
        }

        public virtual float GetFloat(int i)
        {
            throw new NotImplementedException();
        }

        public virtual Guid GetGuid(int i)
        {
            throw new NotImplementedException();
        }

        public virtual short GetInt16(int i)
        {
            throw new NotImplementedException();
        }

        public virtual int GetInt32(int i)
        {
            throw new NotImplementedException();
        }

        public virtual long GetInt64(int i)
        {
            throw new NotImplementedException();
        }

        public virtual string GetString(int i)
        {
            throw new NotImplementedException();
        }

        public virtual object GetValue(int i)
        {
            throw new NotImplementedException();
        }

        public virtual int GetValues(object[] values)
        {
            throw new NotImplementedException();
        }

        public virtual bool IsDBNull(int i)
        {
            throw new NotImplementedException();
        }

        public virtual object this[string name]
        {
            get { throw new NotImplementedException(); }
        }

        public virtual object this[int i]
        {
            get { throw new NotImplementedException(); }
        }

        #endregion

        /// <summary>
        /// Looks the name up in the column table's dictionary, which uses the default string
        /// comparer, so the match is case-sensitive.
        /// </summary>
        public virtual bool ContainsField(string name)
        {
            return m_Fields.ContainsField(name);
        }

        /// <summary>
        /// Column table. Each column is held by ordinal in an array and by name in a dictionary,
        /// with its TypeCode in a parallel array. Ordinals and names must both be unique, and both
        /// SetField overloads reject a repeat with ApplicationException.
        /// </summary>
        [DebuggerDisplay("Fields. Count={m_nFieldCount}")]
        protected class Fields
        {
            #region Fields

            private int m_nFieldCount;

            private Field[] m_arByOrdinal;
            private Dictionary<string, Field> m_dictByName;
            /// <summary>
            /// Mirrors the FieldTypeCode of each field by ordinal, filled in by Set and exposed
            /// through TypeCodes.
            /// </summary>
            private System.TypeCode[] m_arTypeCodes;

            public Field this[int i]
            {
                get { return m_arByOrdinal[i]; }
            }

            /// <summary>
            /// Returns null for a name not in the table instead of throwing.
            /// </summary>
            public Field this[string name]
            {
                get
                {
                    if (m_dictByName.ContainsKey(name))
                        return m_dictByName[name];
                    else
                        return null;
                }
            }

            public System.TypeCode[] TypeCodes
            {
                get { return m_arTypeCodes; }
            }

            public int FieldCount
            {
                get { return m_nFieldCount; }
            }

            #endregion // Fields

            #region Init

            /// <summary>
            /// Used only by Read, which calls Init itself once the column count has been read from
            /// the stream.
            /// </summary>
            private Fields()
            { }

            public Fields(int nFieldsCount)
            {
                this.Init(nFieldsCount);
            }

            /// <summary>
            /// Sizes all three stores for the column count. Slots stay null until filled, and the
            /// SetField overloads rely on a null slot to detect a second field at the same ordinal.
            /// </summary>
            private void Init(int nFieldsCount)
            {
                m_nFieldCount = nFieldsCount;

                m_arByOrdinal = new Field[m_nFieldCount];
                for (int i = 0; i < m_nFieldCount; i++)
                    m_arByOrdinal[i] = null;

                m_arTypeCodes = new System.TypeCode[m_nFieldCount];

                m_dictByName = new Dictionary<string, Field>(m_nFieldCount);
            }

            #endregion // Init

            #region Set

            /// <summary>
            /// Adds a field built elsewhere, as Field.Read does. Unlike the other overload it does
            /// not range-check the ordinal, so an ordinal outside 0..FieldCount-1 surfaces as
            /// IndexOutOfRangeException from the array.
            /// </summary>
            public void SetField(Field oField)
            {
                if (m_arByOrdinal[oField.Ordinal] != null)
                    throw new ApplicationException(string.Format("Field with index \"{0}\" already exists.", oField.Ordinal));

                if (m_dictByName.ContainsKey(oField.Name))
                    throw new ApplicationException(string.Format("Field with name \"{0}\" already exists.", oField.Name));

                this.Set(oField);
            }

            /// <summary>
            /// Validates and adds one column. The ordinal must lie in 0..FieldCount-1, and neither
            /// it nor the name may already be in use.
            /// </summary>
            public void SetField(int nOrdinal, string sName, Type oFieldType)
            {
                if (nOrdinal < 0 || nOrdinal >= m_nFieldCount)
                    throw new ArgumentOutOfRangeException("nOrdinal");

                if (sName == null || oFieldType == null)
                    throw new ArgumentNullException();

                if (m_arByOrdinal[nOrdinal] != null)
                    throw new ApplicationException(string.Format("Field with index \"{0}\" already exists.", nOrdinal));

                if (m_dictByName.ContainsKey(sName))
                    throw new ApplicationException(string.Format("Field with name \"{0}\" already exists.", sName));

                Field oField = new Field(nOrdinal, sName, oFieldType);

                this.Set(oField);
            }            

            /// <summary>
            /// Records the field in all three stores. Both callers have already checked the ordinal
            /// and the name, so the dictionary Add does not meet a duplicate key.
            /// </summary>
            private void Set(Field oField)
            {
                m_arByOrdinal[oField.Ordinal] = oField;
                m_dictByName.Add(oField.Name, oField);
                m_arTypeCodes[oField.Ordinal] = oField.FieldTypeCode;
            }

            #endregion // Set

            #region Write, Read

            /// <summary>
            /// Writes the header: the column count as Int32, then each field in ordinal order.
            /// Every slot must be filled first, because an unset slot is null.
            /// CNSDataReader.InitFields fills them all before calling this.
            /// </summary>
            public void Write(BinaryWriter bw)
            {
                bw.Write(m_nFieldCount);
                foreach (Field oField in m_arByOrdinal)
                    oField.Write(bw);
            }

            /// <summary>
            /// Reads the header that Write produces: the count sizes the table, then that many
            /// fields follow. The fields go through the checking SetField, so a stream with a
            /// repeated ordinal or name raises ApplicationException.
            /// </summary>
            public static Fields Read(BinaryReader br)
            {
                Fields oFields = new Fields();
                oFields.Init(br.ReadInt32());
                for (int i = 0; i < oFields.m_nFieldCount; i++)
                    oFields.SetField(Field.Read(br));
                return oFields;
            }

            #endregion

            #region ContainsField

            public bool ContainsField(string name)
            {
                return m_dictByName.ContainsKey(name);
            }

            #endregion

            /// <summary>
            /// One column: its position, name and .NET type, plus the TypeCode derived from that
            /// type. The TypeCode selects the primitive used for the column's values in the
            /// snapshot.
            /// </summary>
            [DebuggerDisplay("{Ordinal} {Name} {FieldTypeCode}")]
            public class Field
            {
                public int Ordinal;
                public string Name;
                public Type FieldType;
                public System.TypeCode FieldTypeCode;

                #region Init

                private Field()
                { }

                public Field(int nOrdinal, string sName, Type oFieldType)
                {
                    this.Init(nOrdinal, sName, oFieldType);
                }

                /// <summary>
                /// The TypeCode is derived here from the type rather than read from the stream, so
                /// it always matches FieldType. Types without a primitive code, such as Guid or
                /// byte[], give TypeCode.Object.
                /// </summary>
                public void Init(int nOrdinal, string sName, Type oFieldType)
                {
                    this.Ordinal = nOrdinal;
                    this.Name = sName;
                    this.FieldType = oFieldType;
                    this.FieldTypeCode = System.Type.GetTypeCode(oFieldType);
                }

                #endregion // Init

                #region Write, Read

                /// <summary>
                /// Writes the ordinal as Int32, then the name and the type's full name as
                /// length-prefixed strings. The type code is not written because Read derives it
                /// again.
                /// </summary>
                public void Write(BinaryWriter bw)
                {
                    bw.Write(this.Ordinal);
                    bw.Write(this.Name);
                    bw.Write(this.FieldType.FullName);
                }

                /// <summary>
                /// Resolves the type with Type.GetType from the stored full name, which returns
                /// null for a name it cannot resolve.
                /// </summary>
                public static Field Read(BinaryReader br)
                {
                    Field oField = new Field();
                    oField.Init(br.ReadInt32(), br.ReadString(), Type.GetType(br.ReadString()));
                    return oField;
                }

                #endregion // Write, Read
            }
        }
    }

    /// <summary>
    /// Reads a snapshot stream back. The constructor reads the header, and each Read call decodes
    /// one row into m_arData, which the getters then return or unbox. ReadDt loads a whole snapshot
    /// into a DataTable.
    /// </summary>
    public class CNSDataFileReader : CNSDataReaderBase
    {
        /// <summary>
        /// Snapshot stream. It is null after Close, which is what IsClosed tests.
        /// </summary>
        private BinaryReader m_brSnap;

        /// <summary>
        /// Values of the current row, with DBNull.Value for a null column. Every Read refills the
        /// same array.
        /// </summary>
        private object[] m_arData;

        /// <summary>
        /// True when the caller supplied the BinaryReader. Close then leaves it open so the caller
        /// can go on reading the stream.
        /// </summary>
        private bool m_bReaderPassedFromOutside;

        public CNSDataFileReader(string sSnapPath)
        {
            if (sSnapPath == null)
                throw new ArgumentNullException();

            // The stream opened here is owned by this reader and released by Close, or here when
            // Init throws while reading the header.
            FileStream fs = File.OpenRead(sSnapPath);
            // Strings and chars are decoded as UTF-16 to match the BinaryWriter created by
            // CNSDataReader's path constructor. A caller-supplied reader and writer must use
            // matching encodings as well.
            BinaryReader br = new BinaryReader(fs, Encoding.Unicode);
            try
            {
                this.Init(br, false);
            }
            catch
            {
                br.Close();
                throw;
            }
        }

        public CNSDataFileReader(BinaryReader brSnap)
        {
            this.Init(brSnap, true);
        }

        /// <summary>
        /// Reads the header at once, so the stream must be positioned at the start of a snapshot or
        /// of the next result set. The bitmap buffers and the row array are then sized to the
        /// column count.
        /// </summary>
        private void Init(BinaryReader brSnap, bool bReaderPassedFromOutside)
        {
            if (brSnap == null)
                throw new ArgumentNullException();

            m_bReaderPassedFromOutside = bReaderPassedFromOutside;
            m_brSnap = brSnap;

            m_Fields = Fields.Read(m_brSnap);

            m_barNulls = new BitArray(m_Fields.FieldCount);
            m_arNulls = new byte[BitLenInBytes(m_Fields.FieldCount)];

            m_arData = new object[m_Fields.FieldCount];
        }

        /// <summary>
        /// Decodes one row in the layout CNSDataReader.Write produces. First comes a Boolean; false
        /// is the end mark and returns false with m_arData unchanged. Next comes the null bitmap.
        /// Then each non-null column follows, either as the primitive of its declared type code or,
        /// when that code has no primitive, as an Int32 type code of the actual value followed by
        /// that primitive or by the marker handled below.
        /// </summary>
        public override bool Read()
        {
            bool bRead = m_brSnap.ReadBoolean();
            if (bRead)
            {
                // reading nulls
                m_brSnap.Read(m_arNulls, 0, m_arNulls.Length);
                // Bit i of the BitArray comes from byte i / 8, least significant bit first, the
                // same layout BitArray.CopyTo packs on the writer side. With 10 columns where
                // columns 0 and 9 are null, the bytes are 0x01 and 0x02.
                m_barNulls = new BitArray(m_arNulls);

                // reading data
                for (int i = 0; i < m_Fields.FieldCount; i++)
                {
                    // null
                    if (m_barNulls[i])
                        m_arData[i] = DBNull.Value;
                    else
                    {
                        // simple data
                        m_arData[i] = ReadData(m_Fields[i].FieldTypeCode);

                        // complex data
                        if (m_arData[i] == null)
                        {
                            // type code
                            System.TypeCode indTypeCode = (System.TypeCode)m_brSnap.ReadInt32();

                            // value
                            m_arData[i] = ReadData(indTypeCode);

                            // Neither the declared nor the stored type code has a primitive, so an
                            // Int64 marker follows. A value of zero or more is the length of a
                            // byte array whose bytes follow; -16 means a 16-byte Guid; any other
                            // negative value, such as the -1 the writer uses for values it cannot
                            // encode, leaves the column null. For example, byte[] {1, 2, 3} in a
                            // byte[] column is stored as the Object type code, then 3, then the
                            // three bytes.
                            if (m_arData[i] == null)
                            {
                                long nLength = m_brSnap.ReadInt64();

                                // array
                                if (nLength >= 0)
                                {
                                    byte[] buffer = new byte[nLength];
                                    for (long j = 0; j < buffer.Length; j++)
                                        buffer[j] = m_brSnap.ReadByte();

                                    m_arData[i] = buffer;
                                }
                                // Guid
                                else if (nLength == -16)
                                    m_arData[i] = new Guid(m_brSnap.ReadBytes(16));
                            }
                        }
                    }
                }
            }
            return bRead;
        }

        /// <summary>
        /// Reads one primitive for the type code and returns it boxed. For any other code, such as
        /// Object, DBNull or Empty, it returns null without touching the stream, and Read takes
        /// that null as the sign that more follows. Each case must match CNSDataReader.WriteData;
        /// DateTime, for example, travels as the Int64 from ToBinary, which keeps its Kind.
        /// </summary>
        private object ReadData(System.TypeCode indType)
        {
            switch (indType)
            {
                case System.TypeCode.Boolean:
                    return m_brSnap.ReadBoolean();

                case System.TypeCode.Char:
                    return m_brSnap.ReadChar();

                case System.TypeCode.SByte:
                    return m_brSnap.ReadSByte();

                case System.TypeCode.Byte:
                    return m_brSnap.ReadByte();

                case System.TypeCode.Int16:
                    return m_brSnap.ReadInt16();

                case System.TypeCode.UInt16:
                    return m_brSnap.ReadUInt16();

                case System.TypeCode.Int32:
                    return m_brSnap.ReadInt32();

                case System.TypeCode.UInt32:
                    return m_brSnap.ReadUInt32();

                case System.TypeCode.Int64:
                    return m_brSnap.ReadInt64();

                case System.TypeCode.UInt64:
                    return m_brSnap.ReadUInt64();

                case System.TypeCode.Single:
                    return m_brSnap.ReadSingle();

                case System.TypeCode.Double:
                    return m_brSnap.ReadDouble();

                case System.TypeCode.Decimal:
                    return m_brSnap.ReadDecimal();

                case System.TypeCode.DateTime:
                    return DateTime.FromBinary(m_brSnap.ReadInt64());

                case System.TypeCode.String:
                    return m_brSnap.ReadString();


                default:
                    return null;
            }
        }

        #region IDataReader Members

        /// <summary>
        /// Clears the base buffers, then closes the stream only when this reader opened it. Errors
        /// while closing are swallowed, so Close does not throw.
        /// </summary>
        public override void Close()
        {
            base.Close();
            try
            {
                if (m_brSnap != null && !m_bReaderPassedFromOutside)
                    m_brSnap.Close();

                m_brSnap = null;
                m_arData = null;
            }
            catch (Exception /*err*/)
            { }
        }

        public override bool IsClosed
        {
            get { return m_brSnap == null; }
        }

        #endregion

        #region IDataRecord Members

        /// <summary>
        /// The typed getters unbox the buffered value, so the stored type must match exactly. A
        /// DBNull column, or an Int32 read through GetInt64, throws InvalidCastException.
        /// </summary>
        public override bool GetBoolean(int i)
        {
            return (bool)m_arData[i];
        }

        public override byte GetByte(int i)
        {
            return (byte)m_arData[i];
        }

        public override long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            throw new NotImplementedException();
        }

        public override char GetChar(int i)
        {
            return (char)m_arData[i];
        }

        public override long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            throw new NotImplementedException();
        }

        public override IDataReader GetData(int i)
        {
            throw new NotImplementedException();
        }

        public override DateTime GetDateTime(int i)
        {
            return (DateTime)m_arData[i];
        }

        public override decimal GetDecimal(int i)
        {
            return (decimal)m_arData[i];
        }

        public override double GetDouble(int i)
        {
            return (double)m_arData[i];
        }

        public override float GetFloat(int i)
        {
            return (float)m_arData[i];
        }

        public override Guid GetGuid(int i)
        {
            return (Guid)m_arData[i];
        }

        public override short GetInt16(int i)
        {
            return (short)m_arData[i];
        }

        public override int GetInt32(int i)
        {
            return (int)m_arData[i];
        }

        public override long GetInt64(int i)
        {
            return (long)m_arData[i];
        }

        public override string GetString(int i)
        {
            return (string)m_arData[i];
        }

        public override object GetValue(int i)
        {
            return m_arData[i];
        }

        /// <summary>
        /// Copies every column, so values must hold at least FieldCount entries. Returns the number
        /// copied.
        /// </summary>
        public override int GetValues(object[] values)
        {
            for (int i = 0; i < m_arData.Length; i++)
                values[i] = m_arData[i];
            return m_arData.Length;
        }

        /// <summary>
        /// Null columns hold DBNull.Value, set by Read from the bitmap. A column left null by the
        /// -1 marker is not reported as DBNull.
        /// </summary>
        public override bool IsDBNull(int i)
        {
            return m_arData[i] == DBNull.Value;
        }

        /// <summary>
        /// Returns null for a name not in the column table.
        /// </summary>
        public override object this[string name]
        {
            get
            {
                if (m_Fields[name] != null)
                    return m_arData[m_Fields[name].Ordinal];
                else
                    return null;
            }
        }

        public override object this[int i]
        {
            get { return m_arData[i]; }
        }

        #endregion

        #region Read

        /// <summary>
        /// Opens the file, loads every row into a DataTable and closes the file, also when reading
        /// throws.
        /// </summary>
        public static DataTable Read(string sSnap)
        {
            CNSDataFileReader r = new CNSDataFileReader(sSnap);

            try
            {
                return ReadDt(r);
            }
            finally
            {
                r.Close();
            }
        }

        /// <summary>
        /// Loads the rows of one snapshot from the caller's stream and leaves it open, positioned
        /// after the end mark, so another call can read a following snapshot.
        /// </summary>
        public static DataTable Read(BinaryReader brSnap)
        {
            CNSDataFileReader r = new CNSDataFileReader(brSnap);

            try
            {
                return ReadDt(r);
            }
            finally
            {
                r.Close();
            }
        }

        /// <summary>
        /// Columns take the stored names and types in ordinal order. Rows.Add copies the values out
        /// of m_arData, so refilling that array on the next Read does not change rows already
        /// added. BeginLoadData and EndLoadData suspend notifications and index upkeep during the
        /// load.
        /// </summary>
        private static DataTable ReadDt(CNSDataFileReader reader)
        {
            DataTable dt = new DataTable();

            for (int i = 0; i < reader.m_Fields.FieldCount; i++)
            {
                DataColumn dc = new DataColumn(reader.m_Fields[i].Name, reader.m_Fields[i].FieldType);
                dt.Columns.Add(dc);
            }

            dt.BeginLoadData();
            while (reader.Read())
                dt.Rows.Add(reader.m_arData);
            dt.EndLoadData();

            return dt;
        }

        #endregion // Read
    }

    /// <summary>
    /// Passes a source IDataReader through while copying each row into a buffer, and can record
    /// those rows in the snapshot format. Read fills the buffer, Write appends the buffered row to
    /// the snapshot, and Close writes the end mark and closes the source. The typed getters and
    /// GetValues bypass the buffer and query the source directly.
    /// </summary>
    public class CNSDataReader : CNSDataReaderBase
    {
        /// <summary>
        /// Current source. AppendNewReader can swap it for another with the same column types.
        /// </summary>
        private IDataReader m_iDataReader;

        private BinaryWriter m_bwSnap;

        private object[] m_arData;
        /// <summary>
        /// Holds the value being written by Write; it is reused across columns and rows.
        /// </summary>
        private object m_oBuffer;

        /// <summary>
        /// True when the caller supplied the BinaryWriter. Close then flushes it instead of closing
        /// it.
        /// </summary>
        private bool m_bWriterPassedFromOutside;

        /// <summary>
        /// No snapshot: Write records nothing, and Close writes no end mark.
        /// </summary>
        public CNSDataReader(IDataReader iDataReader)
            : this(iDataReader, (BinaryWriter)null)
        { }

        /// <summary>
        /// A null path disables the snapshot. Otherwise File.Create makes the file, replacing an
        /// existing one, and this reader owns the writer. UTF-16 matches the file reader's path
        /// constructor.
        /// </summary>
        public CNSDataReader(IDataReader iDataReader, string sSnapPath)
        {
            BinaryWriter bwSnap = null;

            if (sSnapPath != null)
            {
                FileStream fs = File.Create(sSnapPath);
                bwSnap = new BinaryWriter(fs, Encoding.Unicode);
            }

            try
            {
                this.Init(iDataReader, bwSnap, false);
            }
            catch
            {
                if (bwSnap != null)
                    bwSnap.Close();
                throw;
            }
        }

        /// <summary>
        /// The writer may be null, which disables the snapshot. Close flushes a supplied writer but
        /// leaves it open, while the source reader is still closed.
        /// </summary>
        public CNSDataReader(IDataReader iDataReader, BinaryWriter bwSnap)
        {
            this.Init(iDataReader, bwSnap, true);
        }

        /// <summary>
        /// A closed source is rejected with ArgumentNullException, the same as a null one.
        /// InitFields writes the header immediately, before any row.
        /// </summary>
        private void Init(IDataReader iDataReader, BinaryWriter bwSnap, bool bWriterPassedFromOutside)
        {
            if (iDataReader == null || iDataReader.IsClosed)
                throw new ArgumentNullException();

            m_bWriterPassedFromOutside = bWriterPassedFromOutside;
            m_bwSnap = bwSnap;
            m_iDataReader = iDataReader;

            this.InitFields();
        }

        /// <summary>
        /// Builds the column table from the source's names and types, sizes the null buffers and
        /// the row array, and writes the header when a snapshot is on. Two source columns with the
        /// same name make SetField throw ApplicationException. NextResult calls this again, so all
        /// of these are replaced for each result set.
        /// </summary>
        private void InitFields()
        {
            m_Fields = new Fields(m_iDataReader.FieldCount);
            for (int i = 0; i < m_Fields.FieldCount; i++)
            {
                m_Fields.SetField(i, m_iDataReader.GetName(i), m_iDataReader.GetFieldType(i));
            }

            m_barNulls = new BitArray(m_iDataReader.FieldCount);
            m_arNulls = new byte[BitLenInBytes(m_iDataReader.FieldCount)];

            if (this.SnapEnabled)
                m_Fields.Write(m_bwSnap);

            m_arData = new object[m_iDataReader.FieldCount];
        }

        /// <summary>
        /// Continues from another source as if it supplied more rows of the current one. The column
        /// count and each column's type must match; names are not compared, and the column table,
        /// header and buffers are kept. The replaced source is not closed here, and Close later
        /// handles only the current one.
        /// </summary>
        public void AppendNewReader(IDataReader iDataReader)
        {
            if (iDataReader == null || iDataReader.IsClosed)
                throw new ArgumentNullException();

            if (m_iDataReader.FieldCount != iDataReader.FieldCount)
                throw new ArgumentException("Field count different");

            for (int i = 0; i < m_iDataReader.FieldCount; i++)
            {
                if (!m_iDataReader.GetFieldType(i).Equals(iDataReader.GetFieldType(i)))
                    throw new ArgumentException("Field type different");
            }

            m_iDataReader = iDataReader;
        }

        private bool SnapEnabled
        {
            get { return m_bwSnap != null; }
        }

        #region IDataReader Members

        /// <summary>
        /// This getter, like GetBytes, GetChars, GetData and GetValues, reads the source's current
        /// row rather than the buffer.
        /// </summary>
        public override bool GetBoolean(int i)
        {
            return m_iDataReader.GetBoolean(i);
        }

        public override byte GetByte(int i)
        {
            return m_iDataReader.GetByte(i);
        }

        public override long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            return m_iDataReader.GetBytes(i, fieldOffset, buffer, bufferoffset, length);
        }

        public override char GetChar(int i)
        {
            return m_iDataReader.GetChar(i);
        }

        public override long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            return m_iDataReader.GetChars(i, fieldoffset, buffer, bufferoffset, length);
        }

        public override IDataReader GetData(int i)
        {
            return m_iDataReader.GetData(i);
        }

        public override DateTime GetDateTime(int i)
        {
            return m_iDataReader.GetDateTime(i);
        }

        public override decimal GetDecimal(int i)
        {
            return m_iDataReader.GetDecimal(i);
        }

        public override double GetDouble(int i)
        {
            return m_iDataReader.GetDouble(i);
        }

        public override float GetFloat(int i)
        {
            return m_iDataReader.GetFloat(i);
        }

        public override Guid GetGuid(int i)
        {
            return m_iDataReader.GetGuid(i);
        }

        public override short GetInt16(int i)
        {
            return m_iDataReader.GetInt16(i);
        }

        public override int GetInt32(int i)
        {
            return m_iDataReader.GetInt32(i);
        }

        public override long GetInt64(int i)
        {
            return m_iDataReader.GetInt64(i);
        }

        public override string GetString(int i)
        {
            return m_iDataReader.GetString(i);
        }

        /// <summary>
        /// Goes through the buffer, unlike the typed getters, so a column whose read failed gives
        /// null.
        /// </summary>
        public override object GetValue(int i)
        {
            return this[i];
        }

        public override int GetValues(object[] values)
        {
            return m_iDataReader.GetValues(values);
        }

        /// <summary>
        /// Uses the buffered copy, so it reflects the last Read. A column whose read failed holds
        /// null and returns false here.
        /// </summary>
        public override bool IsDBNull(int i)
        {
            return m_arData[i] == DBNull.Value;
        }

        /// <summary>
        /// The name must be in the column table. Unlike the file reader's indexer, this does not
        /// return null for an unknown name.
        /// </summary>
        public override object this[string name]
        {
            [DebuggerStepThrough]
            get { return m_arData[m_Fields[name].Ordinal]; }
        }

        public override object this[int i]
        {
            [DebuggerStepThrough]
            get { return m_arData[i]; }
        }

        /// <summary>
        /// Copies every column of the next source row into m_arData, so later getters, IsDBNull and
        /// Write see a stable row. A column whose read throws is stored as null instead of ending
        /// the read.
        /// </summary>
        public override bool Read()
        {
            bool bRead = m_iDataReader.Read();
            if (bRead)
            {
                // reading data
                for (int i = 0; i < m_Fields.FieldCount; i++)
                {
                    try
                    {
                        m_arData[i] = m_iDataReader[i];
                    }
                    catch
                    {
                        m_arData[i] = null;
                    }
                }
            }
            return bRead;
        }

        #endregion // IDataReader Members

        #region Write

        /// <summary>
        /// !!! After Read(), on the last data segment, with last=true. Then Close(), which writes
        /// the end mark (also when no row was written).
        /// </summary>
        /// <param name="last"></param>
        public void Write(bool last)
        {
            // Without a snapshot, the row is not recorded.
            if (this.SnapEnabled)
            {
                // a row follows: the file reader reads this flag before every row
                m_bwSnap.Write(true);

                // filling nulls
                m_barNulls.SetAll(false);
                // Only DBNull.Value marks a column as null. A null entry left by a failed read is
                // treated as a value.
                for (int i = 0; i < m_Fields.FieldCount; i++)
                    if (m_arData[i] == DBNull.Value)
                        m_barNulls.Set(i, true);

                // writing nulls
                m_barNulls.CopyTo(m_arNulls, 0);
                // Writes exactly BitLenInBytes(FieldCount) bytes, the count the file reader reads
                // back before the values.
                m_bwSnap.Write(m_arNulls);

                // Writes each non-null column in ordinal order; a null column writes nothing
                // beyond its bit. The declared TypeCode is tried first, then the actual value's
                // TypeCode as an Int32 followed by its primitive, a byte array, a Guid, or the -1
                // marker. For example, an Object column holding the Int32 5 is written as the
                // Int32 type code, then 5.
                for (int i = 0; i < m_Fields.FieldCount; i++)
                {
                    m_oBuffer = m_arData[i];

                    // writing value (not null)
                    if (m_oBuffer != DBNull.Value)
                    {
                        // write simple data
                        if (this.WriteData(m_Fields[i].FieldTypeCode, m_oBuffer))
                            continue;

                        // writing complex data

                        // writing actual type code
                        m_bwSnap.Write((int)System.Type.GetTypeCode(m_oBuffer.GetType()));

                        // writing simple data with actual type code
                        if (this.WriteData(System.Type.GetTypeCode(m_oBuffer.GetType()), m_oBuffer))
                            continue;

                        // write array
                        if (m_oBuffer is Array)
                        {
                            // Elements are cast to byte one by one, so this path serves byte
                            // arrays. The Int64 length comes first, and the reader rebuilds a
                            // byte[] of that length.
                            Array arr = (Array)m_oBuffer;
                            m_bwSnap.Write((long)arr.Length);
                            for (long j = 0; j < arr.Length; j++)
                                m_bwSnap.Write((byte)arr.GetValue(j));

                            continue;
                        }

                        // write Guid
                        if (m_oBuffer is Guid)
                        {
                            // -16 cannot be an array length, so the reader can tell a Guid from an
                            // array. The 16 bytes from ToByteArray follow, and the reader passes
                            // them to the Guid constructor.
                            m_bwSnap.Write((long)(-16));

                            byte[] arr = ((Guid)m_oBuffer).ToByteArray();
                            for (long j = 0; j < arr.Length; j++)
                                m_bwSnap.Write((byte)arr.GetValue(j));

                            continue;
                        }

                        // writing indicator of invalid data
                        m_bwSnap.Write((long)(-1));
                    }
                }
            }
        }

        /// <summary>
        /// Writes oData as the primitive for indType and returns true. For a code with no primitive
        /// it writes nothing and returns false, leaving the caller to try the other encodings. The
        /// value must unbox to exactly that type, and the cases mirror CNSDataFileReader.ReadData.
        /// </summary>
        private bool WriteData(System.TypeCode indType, object oData)
        {
            switch (indType)
            {
                case System.TypeCode.Boolean:
                    m_bwSnap.Write((bool)oData);
                    return true;

                case System.TypeCode.Char:
                    m_bwSnap.Write((char)oData);
                    return true;

                case System.TypeCode.SByte:
                    m_bwSnap.Write((sbyte)oData);
                    return true;

                case System.TypeCode.Byte:
                    m_bwSnap.Write((byte)oData);
                    return true;

                case System.TypeCode.Int16:
                    m_bwSnap.Write((short)oData);
                    return true;

                case System.TypeCode.UInt16:
                    m_bwSnap.Write((ushort)oData);
                    return true;

                case System.TypeCode.Int32:
                    m_bwSnap.Write((int)oData);
                    return true;

                case System.TypeCode.UInt32:
                    m_bwSnap.Write((uint)oData);
                    return true;

                case System.TypeCode.Int64:
                    m_bwSnap.Write((long)oData);
                    return true;

                case System.TypeCode.UInt64:
                    m_bwSnap.Write((ulong)oData);
                    return true;

                case System.TypeCode.Single:
                    m_bwSnap.Write((float)oData);
                    return true;

                case System.TypeCode.Double:
                    m_bwSnap.Write((double)oData);
                    return true;

                case System.TypeCode.Decimal:
                    m_bwSnap.Write((decimal)oData);
                    return true;

                case System.TypeCode.DateTime:
                    m_bwSnap.Write(((DateTime)oData).ToBinary());
                    return true;

                case System.TypeCode.String:
                    // A null string is written as an empty string, because
                    // BinaryWriter.Write(string) rejects null; it reads back as "".
                    m_bwSnap.Write((string)oData ?? string.Empty);
                    return true;

                default:
                    return false;
            }
        }

        #endregion // Write

        #region IDataReader Members

        /// <summary>
        /// Clears the base buffers first. Errors from closing the source or the writer are
        /// swallowed, so Close does not throw. A second call writes no further end mark, because
        /// the writer has been set to null.
        /// </summary>
        public override void Close()
        {
            base.Close();
            try
            {
                // The source reader is always closed and disposed, even if the caller supplied it.
                // The snapshot is finished also when that throws.
                try
                {
                    if (m_iDataReader != null)
                    {
                        if (!m_iDataReader.IsClosed)
                            m_iDataReader.Close();
                        m_iDataReader.Dispose();
                    }
                }
                finally
                {
                    if (m_bwSnap != null)
                    {
                        // no more rows
                        m_bwSnap.Write(false);

                        // A caller's writer stays open for more data, such as further snapshots on
                        // the same stream.
                        if (m_bWriterPassedFromOutside)
                            m_bwSnap.Flush();
                        else
                            m_bwSnap.Close();
                        m_bwSnap = null;
                    }

                    m_arData = null;
                    m_oBuffer = null;
                }
            }
            catch (Exception /*err*/)
            { }
        }

        public override int Depth
        {
            get { return m_iDataReader.Depth; }
        }

        public override DataTable GetSchemaTable()
        {
            return m_iDataReader.GetSchemaTable();
        }

        /// <summary>
        /// Reflects the current source, which Close does not clear.
        /// </summary>
        public override bool IsClosed
        {
            get { return m_iDataReader.IsClosed; }
        }

        public override bool NextResult()
        {
            bool bNextResult = m_iDataReader.NextResult();
            // The next result set may have different columns, so the field table and buffers are
            // rebuilt. When a snapshot is enabled, the end mark closes the rows before the next
            // header, so each result set reads back through its own file reader on the stream.
            if (bNextResult)
            {
                if (this.SnapEnabled)
                    m_bwSnap.Write(false);
                this.InitFields();
            }

            return bNextResult;
        }

        public override int RecordsAffected
        {
            get { return m_iDataReader.RecordsAffected; }
        }

        #endregion
    }

    /// <summary>
    /// Saves a DataTable as a snapshot by running its rows through CNSDataReader: each Read is
    /// followed by Write, and Close writes the end mark and closes the table's reader.
    /// </summary>
    public static class CNSDataWriter
    {
        /// <summary>
        /// The file is created or replaced, and it is closed when done, also if writing throws.
        /// </summary>
        public static void Write(DataTable dt, string sSnapPath)
        {
            CNSDataReader reader = new CNSDataReader(dt.CreateDataReader(), sSnapPath);

            try
            {
                while (reader.Read()) reader.Write(false);
            }
            finally
            {
                reader.Close();
            }
        }

        /// <summary>
        /// The caller's writer is flushed and left open, so several tables can be written to one
        /// stream and read back in order with CNSDataFileReader.Read(BinaryReader).
        /// </summary>
        public static void Write(DataTable dt, BinaryWriter bwSnap)
        {
            CNSDataReader reader = new CNSDataReader(dt.CreateDataReader(), bwSnap);

            try
            {
                while (reader.Read()) reader.Write(false);
            }
            finally
            {
                reader.Close();
            }
        }
    }
}
