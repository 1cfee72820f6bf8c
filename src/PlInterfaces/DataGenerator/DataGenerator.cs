/*
 * Declares the data generator's side of the platform: connection, table, column and constraint
 * views, plus its option, data type and insert kinds.
 */
using System.Collections.Generic;

namespace Quest.Compare.Schema.Common.PlInterfaces.DataGenerator
{
	public interface IDataGeneratorPlSettings
	{
	}

	/// <summary>
	/// DB2 connection options as the data generator sees them.
	/// </summary>
	public interface IConnectionOptions
	{
		string Host { get; set; }
		string Database { get; set; }
		string Port { get; set; }
		/// <summary>
		/// Unlike ConnectionOptions, where ConnectByDBAlias is read-only and follows ConnectionType
		/// == Thin, this property is set directly.
		/// </summary>
		bool ConnectByDBAlias { get; set; }
		string DBAlias { get; set; }
		string Login { get; set; }
		string Password { get; set; }
		int Timeout { get; set; }
	}

	public interface IDGTableInfo
	{
	}

	public interface IDGColumnInfo
	{
		string Name { get; }
	}

	public interface IDGConstraintInfo
	{
		/// <summary>
		/// Type is an SQLObject, so SQLObjectExt.IsConstraint can test it.
		/// </summary>
		SQLObject Type { get; }
	}

	public interface IDGColumnOptions
	{
	}

	public interface IDGTableOptions
	{
	}

	public enum DataGeneratorOptionInd
	{
		CommitFrequency,
		GenerateIdentityValues,
		MapTablesByContent,
		NullValueChar,
		RandomGeneratingPercentage,
		SampleDateFormat,
		SampleDateMax,
		SampleDateMin,
		SampleDependantObjectsLimit,
		SampleTableName,
		SampleTimeFormat,
	}

	public enum DataTypeInd
	{
		Unknown,
		BigInt,
		DateTime,
		Float,
		Int,
		Real,
		SmallInt,
		TinyInt,
	}

	public enum InsertActionTypeInd
	{
		Default,
	}
}
