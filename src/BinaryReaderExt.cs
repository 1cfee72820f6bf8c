using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Quest.Compare.Schema.Common.Pl
{

	/// <summary>
	/// Reads and writes single column values with no per-value type tag, so Read must be given the
	/// same TypeCode the writer got from the value. Primitives go as raw BinaryWriter values and
	/// everything else goes through one shared BinaryFormatter.
	/// </summary>
	public static class BinaryReaderExt
	{
		/// <summary>
		/// A single formatter is shared by all callers, and Read and Write lock on it.
		/// </summary>
		static readonly BinaryFormatter formatter = new BinaryFormatter() { Binder = new Binder() };
		class Binder : SerializationBinder
		{
			// The values a data column holds, and their arrays: no other type named in the data is
			// made, and no assembly is looked up for it.
			static readonly Type[] columnTypes = { typeof(bool), typeof(byte), typeof(sbyte), typeof(char),
				typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong), typeof(float),
				typeof(double), typeof(decimal), typeof(DateTime), typeof(string), typeof(Guid), typeof(TimeSpan),
				typeof(DateTimeOffset) };

			public override Type BindToType(string assemblyName, string typeName)
			{
				// Array names pass only in the single-dimension "T[]" form, and the assembly name
				// is not checked here.
				if (!columnTypes.Any(t => t.FullName == typeName || t.FullName + "[]" == typeName))
					throw new SerializationException("Type not allowed in the data: " + typeName);
				Type ret = Type.GetType(typeName, aName =>
				{
					// Only the simple name before the first comma is kept, so version, culture and
					// key need not match. The match is a case-insensitive prefix, so any loaded
					// assembly whose name starts the same can be picked.
					var i = aName.FullName.IndexOf(',');
					var name = i == -1 ? aName.FullName : aName.FullName.Substring(0, i);
					var r = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.FullName.StartsWith(name, StringComparison.OrdinalIgnoreCase));
					return r;
				}, (assembly, tName, b) =>
				{
					// The name is tried on its own first, then in the resolved assembly, then in
					// every loaded assembly.
					var r = Type.GetType(tName);
					if (r != null) return r;
					if (assembly != null) r = assembly.GetType(tName);
					if (r != null) return r;
					r = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(tName)).Where(t => t != null).FirstOrDefault();
					return r;
				});
				// Try magic - assuming the type name assembly name are the same, but for the system
				// that is being deserialized the location of the assebly is different from the one being serialized (e.g. serialize a .dll generated
				// locally on a developer computer, but deserialize from the source it has been checked out (full soruce flow must have run before)
				if (ret == null)
				{
					// when serialized th the input may be the xml serialization of the assembly name object with the respective version information
					var i = assemblyName.IndexOf(',');
					var name = i == -1 ? assemblyName : assemblyName.Substring(0, i);
					name += ".dll"; // we search for the source assembly
					var files = Directory.GetFiles(".", name, SearchOption.AllDirectories);
					if (files.Length != 0)
					{
						var assembly = Assembly.LoadFrom(files[0]);
						ret = assembly.GetType(typeName);
					}
				}
				return ret;
			}
		}

		public static object Read(this BinaryReader reader, TypeCode code)
		{
			lock (formatter)
			{

				switch (code)
				{
					// Empty and DBNull consume no bytes, matching Write, which writes nothing for
					// them.
					case TypeCode.Empty: return null;
					case TypeCode.DBNull: return DBNull.Value;
					case TypeCode.Boolean: return reader.ReadBoolean();
					case TypeCode.Byte: return reader.ReadByte();
					case TypeCode.Char: return reader.ReadChar();
					// Only Ticks are stored, so Kind is not kept and the value reads back as
					// Unspecified.
					case TypeCode.DateTime: return new DateTime(reader.ReadInt64());
					case TypeCode.Decimal: return reader.ReadDecimal();
					case TypeCode.Double: return reader.ReadDouble();
					case TypeCode.Int16: return reader.ReadInt16();
					case TypeCode.Int32: return reader.ReadInt32();
					case TypeCode.Int64: return reader.ReadInt64();
					case TypeCode.SByte: return reader.ReadSByte();
					case TypeCode.Single: return reader.ReadSingle();
					case TypeCode.String: return reader.ReadString();
					case TypeCode.UInt16: return reader.ReadUInt16();
					case TypeCode.UInt32: return reader.ReadUInt32();
					case TypeCode.UInt64: return reader.ReadUInt64();
					// Every other code, such as Object, is read as formatter data from the current
					// stream position.
					default: return formatter.Deserialize(reader.BaseStream);
				}
			}
		}

		public static void Write(this BinaryWriter writer, object o)
		{
			var tc = o == null ? TypeCode.Empty : Type.GetTypeCode(o.GetType());
			lock (formatter)
			{
				switch (tc)
				{
					case TypeCode.Empty:
					case TypeCode.DBNull: break;
					case TypeCode.Boolean: writer.Write((bool)o); break;
					case TypeCode.Byte: writer.Write((byte)o); break;
					case TypeCode.Char: writer.Write((char)o); break;
					case TypeCode.DateTime: writer.Write(((DateTime)o).Ticks); break;
					case TypeCode.Decimal: writer.Write((decimal)o); break;
					case TypeCode.Double: writer.Write((double)o); break;
					case TypeCode.Int16: writer.Write((short)o); break;
					case TypeCode.Int32: writer.Write((int)o); break;
					case TypeCode.Int64: writer.Write((long)o); break;
					case TypeCode.SByte: writer.Write((sbyte)o); break;
					case TypeCode.Single: writer.Write((float)o); break;
					case TypeCode.String: writer.Write((string)o); break;
					case TypeCode.UInt16: writer.Write((ushort)o); break;
					case TypeCode.UInt32: writer.Write((uint)o); break;
					case TypeCode.UInt64: writer.Write((ulong)o); break;
					default:
						if (o is Stream stream)
						{
							while (true)
							{
								var i = stream.ReadByte();
								if (i == -1) break;
								writer.Write((byte)i);
							}
						}
						else formatter.Serialize(writer.BaseStream, o);
						break;
				}
			}
		}

		public static byte[] ToBytes(this BitArray ba)
		{
			// This rounds up to whole bytes, so 10 bits give (10 + 7) / 8 = 2 bytes. Bit 0 goes to
			// the low bit of byte 0.
			var ret = new byte[(ba.Length + 7) / 8];
			ba.CopyTo(ret, 0);
			return ret;
		}
	}
}
