/*
 * Wraps a data reader so each row read can also be recorded to a binary stream, and reads such a
 * recording back through the same interface. When recording, the first row writes a header of
 * query name, field count, one type-code byte per field and the field names; each row then writes
 * a true flag, a null bitmap and its values, and the end of data writes false. The reading
 * constructor takes the query name and leaves the rest to the nested reader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Quest.Compare.Schema.Common.PlInterfaces;

namespace Quest.Compare.Schema.Common.Pl
{

	public class CNS2DataReader : CNSDataReaderBase
	{

		readonly string _queryName;

		readonly IDataReader _reader;
		readonly BinaryWriter _writer;
		TypeCode[] _types;
		readonly Dictionary<string, int> _names;
		object[] _current;
		bool _headSaved;

		public string Queryname { get { return _queryName; } }

		public CNS2DataReader(string queryName, IDataReader reader) : this(queryName, reader, null) { }

		public CNS2DataReader(string queryName, IDataReader reader, BinaryWriter writer)
		{
			_queryName = queryName;
			_reader = reader;
			// Duplicate column names make ToDictionary throw, so such a source cannot be wrapped.
			_names = Enumerable.Range(0, reader.FieldCount).ToDictionary(i => reader.GetName(i), i => i);
			if (writer != null) _writer = writer;
		}

		public override bool Read()
		{
			var ret = _reader.Read();
			// False is written only after a header exists, so a result with no rows records
			// nothing.
			if (_writer != null)
				if (ret) Write();
				else if (_headSaved) lock (typeof(CNS2DataReader)) _writer.Write(false);

			return ret;
		}

		void Write()
		{
			// Locking on the type keeps rows from instances sharing one writer from interleaving.
			lock (typeof(CNS2DataReader))
			{
				{
					var N = (ushort)_reader.FieldCount;
					if (!_headSaved)
					{
						_headSaved = true;
						_writer.Write(_queryName);
						_writer.Write(N);
						_types = Enumerable.Range(0, N).Select(i => Type.GetTypeCode(_reader.GetFieldType(i))).ToArray();
						for (var i = 0; i < N; i++) _writer.Write((byte)_types[i]);
						foreach (var name in _names.Keys)
							_writer.Write(name);
					}

					_writer.Write(true);
					_current = Enumerable.Range(0, N).Select(i => _reader[i]).ToArray();
					// One bit per field, packed into (N + 7) / 8 bytes with no length prefix, e.g.
					// 10 fields give 2 bytes; null and DBNull values write no bytes, so the reader
					// relies on these bits to stay aligned.
					_writer.Write(new BitArray(_current.Select(v => v == null || v == DBNull.Value).ToArray()).ToBytes());
					for (var i = 0; i < N; i++)
						_writer.Write(_current[i]);
				}
			}
		}

		public CNS2DataReader(BinaryReader stream)
		{
			_queryName = stream.ReadString();
			_reader = new CNS2FileDataReader(stream);
		}

		public override int FieldCount => _types?.Length ?? _reader.FieldCount;

		public override string GetName(int i)
		{
			return _reader.GetName(i);
		}

		public override object this[string name] => _names == null ? _reader[name] : this[_names[name]];

		/// <summary>
		/// After a row is recorded, values come from the copied row, not the wrapped reader.
		/// </summary>
		public override object this[int i] => _current == null ? _reader[i] : _current[i];

		public override bool IsDBNull(int i)
		{
			return _current == null ? _reader.IsDBNull(i) : _current[i] == DBNull.Value;
		}

		public override bool ContainsField(string name)
		{
			return _names == null ? Enumerable.Range(0, _reader.FieldCount).Select(i => _reader.GetName(i)).Contains(name) : _names.ContainsKey(name);
		}

		class CNS2FileDataReader : CNSDataReaderBase
		{

			readonly BinaryReader _stream;
			readonly TypeCode[] _types;
			readonly object[] _current;
			readonly Dictionary<string, int> _names = new Dictionary<string, int>();

			internal CNS2FileDataReader(BinaryReader stream)
			{
				_stream = stream;
				var N = _stream.ReadUInt16();
				_types = new TypeCode[N];
				for (var i = 0; i < N; i++) _types[i] = (TypeCode)_stream.ReadByte();
				for (var i = 0; i < N; i++) _names.Add(_stream.ReadString(), i);
				_current = new object[N];

			}

			public override bool Read()
			{
				if (!_stream.ReadBoolean()) return false;

				// Reads the same byte count the writer produced; a set bit means nothing was
				// stored for that field.
				var bits = new BitArray(_stream.ReadBytes((_current.Length + 7) / 8));

				for (var i = 0; i < _types.Length; i++)
					if (bits[i]) _current[i] = DBNull.Value;
					else
					{
						var type = _types[i];
						_current[i] = _stream.Read(type);
					}
				return true;
			}



			public override bool IsDBNull(int i) { return _current[i] == DBNull.Value; }
			public override int FieldCount => _types.Length;
			public override object this[int i] => _current[i];
			public override object this[string name] => this[_names[name]];
			public override string GetName(int i)
			{
				return _names.Keys.ElementAt(i);
			}
		}
	}
}
