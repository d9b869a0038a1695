/*
 * Maps a .NET type to a column type name for the database behind a named data source, choosing the
 * Oracle or the MySQL table by that source's kind. Unmapped types and data sources of any other
 * kind give an empty string rather than null or an exception.
 */
using Codeer.LowCode.Blazor.DataIO.Db;
using Codeer.LowCode.Blazor.SystemSettings;

namespace Codeer.LowCode.Blazor.Designer.Extra
{
	public static class DbDefinitionHelper
	{
		/// <summary>
		/// 変換
		/// </summary>
#pragma warning disable CS8603 // Null 参照戻り値である可能性があります。
		internal static string ConvertToDbType(this IDbAccessor access, string dataSourceName, Type t)
		{
			// The kind is looked up on every call, so one accessor can serve data sources on
			// different databases.
			switch (access.GetDataSourceType(dataSourceName))
			{
				case DataSourceType.Oracle:
					return ConvertToDbTypeOracle(t);
				case DataSourceType.MySQL:
					return ConvertToDbTypeMySQL(t);
				// Returns the same empty string as an unmapped type, so callers cannot tell an
				// unsupported database from an unknown type.
				default:
					return string.Empty;
			}

		}
#pragma warning restore CS8603 // Null 参照戻り値である可能性があります。

		/// <summary>
		/// Matching is by exact type equality, so int? or byte falls through to the empty default.
		/// Every integer type and decimal share NUMBER with no precision; for example, int and long
		/// both give NUMBER.
		/// </summary>
		internal static string ConvertToDbTypeOracle(Type t)
		{
			return t switch
			{
				Type _ when t == typeof(decimal) => "NUMBER",
				Type _ when t == typeof(long) => "NUMBER",
				Type _ when t == typeof(int) => "NUMBER",
				Type _ when t == typeof(short) => "NUMBER",
				Type _ when t == typeof(bool) => "BOOLEAN",
				Type _ when t == typeof(string) => "VARCHAR2",
				Type _ when t == typeof(DateTime) => "DATE",
				Type _ when t == typeof(float) => "BINARY_FLOAT",
				Type _ when t == typeof(double) => "BINARY_DOUBLE",
				Type _ when t == typeof(TimeSpan) => "INTERVAL DAY TO SECOND",
				_ => string.Empty
			};
		}

		/// <summary>
		/// Unlike the Oracle table, each integer width gets its own type (long to bigint, sbyte to
		/// tinyint), and DateOnly and byte[] are covered. Unsigned types and byte give an empty
		/// string, and string maps to varchar with no length.
		/// </summary>
		internal static string ConvertToDbTypeMySQL(Type t)
		{
			return t switch
			{
				Type _ when t == typeof(long) => "bigint",
				Type _ when t == typeof(int) => "int",
				Type _ when t == typeof(short) => "smallint",
				Type _ when t == typeof(sbyte) => "tinyint",
				Type _ when t == typeof(bool) => "bit",
				Type _ when t == typeof(decimal) => "decimal",
				Type _ when t == typeof(double) => "double",
				Type _ when t == typeof(float) => "float",
				Type _ when t == typeof(string) => "varchar",
				Type _ when t == typeof(DateOnly) => "date",
				Type _ when t == typeof(DateTime) => "datetime",
				Type _ when t == typeof(TimeSpan) => "time",
				Type _ when t == typeof(byte[]) => "blob",
				_ => string.Empty
			};
		}

	}
}
