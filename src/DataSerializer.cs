/*
 * Writes a DataSet or DataTable to a compact binary stream and reads it back, keeping column names
 * and types, AllowDBNull flags, row states, and both original and current values. A table is
 * written as its name, column count, each column's name and TypeCode, an AllowDBNull bitmask and
 * the row count. Each row then follows as a state flag byte and, for each stored version, a null
 * bitmask and the non-null values in column order. The reader consumes these fields in exactly
 * this order, so a change to one side needs the same change on the other.
 */
using System;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Collections;

namespace Quest.Compare.Schema.Common.Pl
{
	public class DataSerializer
	{
		/// <summary>
		/// Index 0 is the original version and 1 the current one; the start and end chosen for each
		/// row state pick from this array.
		/// </summary>
		private static readonly DataRowVersion[] arrVersion = { DataRowVersion.Original, DataRowVersion.Current };
		private static readonly Type[] _Types;

		static DataSerializer()
		{
			// Indexed by TypeCode value, so TypeCode.Int32, which is 9, gives typeof(int). Empty,
			// DBNull and 17, which TypeCode does not use, have no column type.
			_Types = new Type[] {
				null,
				typeof(object),
				null,
				typeof(bool),
				typeof(char),
				typeof(sbyte),
				typeof(byte),
				typeof(short),
				typeof(ushort),
				typeof(int),
				typeof(uint),
				typeof(long),
				typeof(ulong),
				typeof(float),
				typeof(double),
				typeof(decimal),
				typeof(DateTime),
				null,
				typeof(string)
			};
		}

		public static void SerializeDataSet(Stream stream, DataSet ds)
		{
			BinaryWriter bw = new BinaryWriter(stream);

			// An empty name is replaced on the caller's DataSet itself.
			if (ds.DataSetName == null || ds.DataSetName == string.Empty)
				ds.DataSetName = "DataSet";

			bw.Write(ds.DataSetName);

			int count = ds.Tables.Count;
			bw.Write(count);

			for (int i = 0; i < count; ++i)
				SerializeDataTable(bw, ds.Tables[i]);
		}

		public static void SerializeDataTable(BinaryWriter bw, DataTable dt)
		{
			DataColumnCollection cols = dt.Columns;
			int colCount = cols.Count;
			TypeCode[] types = new TypeCode[colCount];
			bool[] _AllowDBNull = new bool[colCount];

			bw.Write(dt.TableName);
			bw.Write(colCount);

			for (int i = 0; i < colCount; ++i)
			{
				DataColumn col = cols[i];
				TypeCode typeCode = Type.GetTypeCode(col.DataType);

				types[i] = typeCode;

				bw.Write(col.ColumnName);
				bw.Write((int)typeCode);
				_AllowDBNull[i] = col.AllowDBNull;
			}

			// Uses one bit per column, rounded up to whole bytes: 10 columns need (10 + 7) / 8 = 2
			// bytes, with the last 6 bits unused.
			int boolSize = (colCount + 7) / 8;
			// bits and ba are reused below as each row version's null mask; built from the bool
			// array, bits has exactly colCount bits.
			BitArray bits = new BitArray(_AllowDBNull);
			byte[] ba = new byte[boolSize];
			bits.CopyTo(ba, 0);
			// AllowDBNull bits are written; the reader puts them on its columns after the rows.
			bw.Write(ba);

			int rowCount = dt.Rows.Count;
			bw.Write(rowCount);

			foreach (DataRow row in dt.Rows)
			{
				byte flags;
				int start, end;

				DataRowState state = row.RowState;
				switch (state)
				{
					// Only the versions a row actually has are written. Unchanged rows write the
					// original, which equals the current. Deleted rows write only the original,
					// since they have no current, and added rows write only the current, since
					// they have no original. Modified rows write both. Any other state, such as
					// Detached, is rejected.
					case DataRowState.Unchanged:
						start = end = 0;
						flags = 0;
						break;
					case DataRowState.Deleted:
						start = end = 0;
						flags = 1;
						break;
					case DataRowState.Added:
						start = end = 1;
						flags = 2;
						break;
					case DataRowState.Modified:
						start = 0;
						end = 1;
						flags = 3;
						break;
					default:
						throw new ApplicationException("Intolerable row state: " + state.ToString());
				}

				bw.Write(flags);

				for (int j = start; j <= end; ++j)
				{
					DataRowVersion ver = arrVersion[j];

					// Cleared first because the same BitArray still holds the previous version's
					// mask.
					bits.SetAll(false);
					for (int i = 0; i < colCount; ++i)
					{
						if (row[i, ver] == DBNull.Value)
							bits.Set(i, true);
					}
					bits.CopyTo(ba, 0);
					bw.Write(ba);

					for (int i = 0; i < colCount; ++i)
					{
						object o = row[i, ver];
						if (o != DBNull.Value)
						{
							TypeCode typeCode = types[i];

							// Dispatch uses the column's declared type, so each value must unbox
							// to exactly that type. A column of any other type code falls to the
							// default branch, which writes the value's runtime TypeCode before the
							// value.
							switch (typeCode)
							{
								case TypeCode.Boolean:
									bw.Write((bool)o);
									break;
								case TypeCode.Char:
									bw.Write((char)o);
									break;
								case TypeCode.SByte:
									bw.Write((sbyte)o);
									break;
								case TypeCode.Byte:
									bw.Write((byte)o);
									break;
								case TypeCode.Int16:
									bw.Write((short)o);
									break;
								case TypeCode.UInt16:
									bw.Write((ushort)o);
									break;
								case TypeCode.Int32:
									bw.Write((int)o);
									break;
								case TypeCode.UInt32:
									bw.Write((uint)o);
									break;
								case TypeCode.Int64:
									bw.Write((long)o);
									break;
								case TypeCode.UInt64:
									bw.Write((ulong)o);
									break;
								case TypeCode.Single:
									bw.Write((float)o);
									break;
								case TypeCode.Double:
									bw.Write((double)o);
									break;
								case TypeCode.Decimal:
									bw.Write((decimal)o);
									break;
								case TypeCode.DateTime:
									DateTime datetime = (DateTime)o;
									// Dates before year 1601 are moved forward by 1601 years, so a
									// year-5 value is written as year 1606.
									if (datetime.Year < 1601)
									{
										bw.Write(datetime.AddYears(1601).ToFileTime());
									}
									else
									{
										bw.Write(datetime.ToFileTime());
									}
									break;
								case TypeCode.String:
									bw.Write((string)o);
									break;
								default:
									bw.Write((int)Type.GetTypeCode(o.GetType()));
									switch (Type.GetTypeCode(o.GetType()))
									{
										case TypeCode.Boolean:
											bw.Write((bool)o);
											break;
										case TypeCode.Char:
											bw.Write((char)o);
											break;
										case TypeCode.SByte:
											bw.Write((sbyte)o);
											break;
										case TypeCode.Byte:
											bw.Write((byte)o);
											break;
										case TypeCode.Int16:
											bw.Write((short)o);
											break;
										case TypeCode.UInt16:
											bw.Write((ushort)o);
											break;
										case TypeCode.Int32:
											bw.Write((int)o);
											break;
										case TypeCode.UInt32:
											bw.Write((uint)o);
											break;
										case TypeCode.Int64:
											bw.Write((long)o);
											break;
										case TypeCode.UInt64:
											bw.Write((ulong)o);
											break;
										case TypeCode.Single:
											bw.Write((float)o);
											break;
										case TypeCode.Double:
											bw.Write((double)o);
											break;
										case TypeCode.Decimal:
											bw.Write((decimal)o);
											break;
										case TypeCode.DateTime:
											// shifted as in a DateTime column, which ToFileTime cannot take before 1601
											DateTime dtValue = (DateTime)o;
											bw.Write((dtValue.Year < 1601 ? dtValue.AddYears(1601) : dtValue).ToFileTime());
											break;
										case TypeCode.String:
											bw.Write((string)o);
											break;
										default:
											// An array is written as its 64-bit length and then
											// each element as one byte, so its elements must unbox
											// to byte.
											Array val = o as Array;
											if (val != null)
											{
												bw.Write(val.LongLength);
												for (long k = 0 ; k < val.LongLength ; k ++)
												{
													bw.Write((byte)val.GetValue(k));
												}
											}
											else
											{
												// Any other value, such as a Guid or a TimeSpan: -1, then the value
												// itself.
												bw.Write(-1L);
												BinaryReaderExt.Write(bw, o);
											}
											break;
									}
									break;
							}
						}
					}
				}
			}
		}
		public static void SerializeDataTable(Stream stream, DataTable dt)
		{
			BinaryWriter bw = new BinaryWriter(stream);
			SerializeDataTable(bw, dt);
		}

		public static DataSet DeserializeDataSet(Stream stream)
		{
			// Needs a seekable stream, since Length is read; an empty stream gives an empty
			// DataSet rather than an error.
			if (stream.Length == 0)
				return new DataSet();

			BinaryReader br = new BinaryReader(stream);
			DataSet ds = new DataSet(br.ReadString());

			int count = br.ReadInt32();
			for (int i = 0; i < count; ++i)
			{
				DataTable dt = DeserializeTable(br);
				ds.Tables.Add(dt);
			}
			return ds;
		}

		public static DataTable DeserializeTable(BinaryReader br)
		{
			DataTable dt = new DataTable(br.ReadString());
			// Load mode suspends notifications, index upkeep and constraint checks until
			// EndLoadData below.
			dt.BeginLoadData();

			int colCount = br.ReadInt32();
			dt.MinimumCapacity = colCount;

			TypeCode[] types = new TypeCode[colCount];

			for (int i = 0; i < colCount; ++i)
			{
				string name = br.ReadString();
				TypeCode typeCode = (TypeCode)br.ReadInt32();
				types[i] = typeCode;

				// The column type is looked up by the written TypeCode in the static table, so the
				// code must be one that table covers.
				Type t = _Types[(int)typeCode];
				DataColumn dc = new DataColumn(name, t);
				dt.Columns.Add(dc);
			}

			// Reads the same rounded-up bitmask the writer wrote, for example 2 bytes for 10
			// columns.
			int boolSize = (colCount + 7) / 8;
			byte[] ba = new byte[boolSize];
			br.Read(ba, 0, boolSize);
			BitArray bits = new BitArray(ba);
			// Trimmed to colCount because the bytes carry padding bits, and CopyTo into a bool
			// array of colCount would otherwise lack room.
			bits.Length = colCount;
			bool[] _AllowDBNull = new bool[colCount];
			bits.CopyTo(_AllowDBNull, 0);

			int rowCount = br.ReadInt32();
			DataRowCollection rows = dt.Rows;

			for (int rowIdx = 0; rowIdx < rowCount; ++rowIdx)
			{
				byte flags = br.ReadByte();
				int start;
				int end;
				DataRowState state;
				switch (flags)
				{
					case 0:
						start = end = 0;
						state = DataRowState.Unchanged;
						break;
					case 1:
						start = end = 0;
						state = DataRowState.Deleted;
						break;
					case 2:
						start = end = 1;
						state = DataRowState.Added;
						break;
					case 3:
						start = 0;
						end = 1;
						state = DataRowState.Modified;
						break;
					default:
						throw new ApplicationException("Intolerable flag state: " + flags.ToString());
				}

				// The row is added before its values are set, so it starts in the Added state. An
				// added row keeps that state, since only version 0 calls AcceptChanges.
				DataRow dr = dt.NewRow();
				rows.Add(dr);
				dr.BeginEdit();

				for (int loop = start; loop <= end; ++loop)
				{
					br.Read(ba, 0, boolSize);
					// A fresh BitArray built from the bytes has boolSize * 8 bits; only the first
					// colCount are read.
					bits = new BitArray(ba);

					for (int i = 0; i < colCount; ++i)
					{
						if (bits.Get(i))
							dr[i] = DBNull.Value;
						else
						{
							TypeCode typeCode = types[i];
							switch (typeCode)
							{
								case TypeCode.Boolean:
									dr[i] = br.ReadBoolean();
									break;
								case TypeCode.Char:
									dr[i] = br.ReadChar();
									break;
								case TypeCode.SByte:
									dr[i] = br.ReadSByte();
									break;
								case TypeCode.Byte:
									dr[i] = br.ReadByte();
									break;
								case TypeCode.Int16:
									dr[i] = br.ReadInt16();
									break;
								case TypeCode.UInt16:
									dr[i] = br.ReadUInt16();
									break;
								case TypeCode.Int32:
									dr[i] = br.ReadInt32();
									break;
								case TypeCode.UInt32:
									dr[i] = br.ReadUInt32();
									break;
								case TypeCode.Int64:
									dr[i] = br.ReadInt64();
									break;
								case TypeCode.UInt64:
									dr[i] = br.ReadUInt64();
									break;
								case TypeCode.Single:
									dr[i] = br.ReadSingle();
									break;
								case TypeCode.Double:
									dr[i] = br.ReadDouble();
									break;
								case TypeCode.Decimal:
									dr[i] = br.ReadDecimal();
									break;
								case TypeCode.DateTime:
									dr[i] = DateTime.FromFileTime(br.ReadInt64());
									break;
								case TypeCode.String:
									dr[i] = br.ReadString();
									break;
								default:
									// Mirrors the writer's default branch: the value's own
									// TypeCode comes first, then the value.
									int typeCodeV = br.ReadInt32();
									switch ((TypeCode)typeCodeV)
									{
										case TypeCode.Boolean:
											dr[i] = br.ReadBoolean();
											break;
										case TypeCode.Char:
											dr[i] = br.ReadChar();
											break;
										case TypeCode.SByte:
											dr[i] = br.ReadSByte();
											break;
										case TypeCode.Byte:
											dr[i] = br.ReadByte();
											break;
										case TypeCode.Int16:
											dr[i] = br.ReadInt16();
											break;
										case TypeCode.UInt16:
											dr[i] = br.ReadUInt16();
											break;
										case TypeCode.Int32:
											dr[i] = br.ReadInt32();
											break;
										case TypeCode.UInt32:
											dr[i] = br.ReadUInt32();
											break;
										case TypeCode.Int64:
											dr[i] = br.ReadInt64();
											break;
										case TypeCode.UInt64:
											dr[i] = br.ReadUInt64();
											break;
										case TypeCode.Single:
											dr[i] = br.ReadSingle();
											break;
										case TypeCode.Double:
											dr[i] = br.ReadDouble();
											break;
										case TypeCode.Decimal:
											dr[i] = br.ReadDecimal();
											break;
										case TypeCode.DateTime:
											dr[i] = DateTime.FromFileTime(br.ReadInt64());
											break;
										case TypeCode.String:
											dr[i] = br.ReadString();
											break;
										default:
											// An unknown runtime type code means a byte array
											// written as a 64-bit length followed by its bytes, or
											// -1 followed by another value.
											long nLength = br.ReadInt64();
											if (nLength < 0)
											{
												dr[i] = BinaryReaderExt.Read(br, TypeCode.Object);
												break;
											}
											byte[] val = new byte[nLength];
											for (long k = 0; k < val.Length; k++)
											{
												val[k] = br.ReadByte();
											}
											dr[i] = val;
											break;
									}
									break;
							}
						}
					}

					// After the original values load, AcceptChanges makes them the row's original
					// version and leaves the row Unchanged. For a modified row the edit is
					// reopened, so the current values that follow mark it Modified. Flag 3, for
					// example, loads the original, accepts, and then loads the current values.
					if (loop == 0)
					{
						dr.AcceptChanges();
						if (end > 0)
							dr.BeginEdit();
					}
				}

				// Deleting an accepted row keeps it in the table in the Deleted state with its
				// original values, matching what the writer stored.
				if (state == DataRowState.Deleted)
					dr.Delete();

				dr.EndEdit();
			}

			dt.EndLoadData();
			// Columns are created allowing nulls, so rows with null cells load before these flags
			// are restored.
			for (int i = 0; i < colCount; ++i)
				dt.Columns[i].AllowDBNull = _AllowDBNull[i];
			return dt;
		}

		public static DataTable DeserializeTable(Stream stream)
		{
			BinaryReader br = new BinaryReader(stream);
			return DeserializeTable(br);
		}
	}
}
