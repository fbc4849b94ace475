// Stands in for the host framework's core (results, users, components, strings, data); not the product's code.
using System;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Resources;
using Mono.Data.Sqlite;
using Welririx.Core.Business;

namespace Welririx.Core
{
	public enum ResultSeverity
	{
		Success,
		Error
	}

	public class Result
	{
		public static readonly Result Success = new Result(null, 0, ResultSeverity.Success, null);

		public Result(object source, long code, ResultSeverity severity, string message)
		{
			Severity = severity;
			Message = message;
		}

		public ResultSeverity Severity { get; private set; }
		public string Message { get; private set; }

		public bool IsSuccess
		{
			get { return Severity != ResultSeverity.Error; }
		}

		public static Result operator +(Result first, Result second)
		{
			return first.IsSuccess ? second : first;
		}
	}

	public class User
	{
		private readonly int[] access;

		public User(string name, string accessIds)
		{
			Name = name;
			access = (accessIds ?? "").Split(',').Select(Converter.CastToInt).ToArray();
		}

		public string Name { get; private set; }

		public bool HasAccess(int accessId)
		{
			return access.Contains(accessId);
		}
	}

	public class LocalStrings
	{
		/// <summary>
		/// Reads the string from the .resx named after the owner's class; a missing string leaves value as it is.
		/// </summary>
		public Result LoadLocalString(ref string value, object owner, string id)
		{
			value = new ResourceManager(owner.GetType()).GetString(id) ?? value;
			return Result.Success;
		}
	}

	public static class ServerApplication
	{
		private static User currentUser;

		public static LocalStrings Strings { get; } = new LocalStrings();

		/// <summary>
		/// The sign-in stand-in: the user named by the settings UserName and UserAccess.
		/// </summary>
		public static User CurrentUser
		{
			get { return currentUser ?? new User(ConfigurationManager.AppSettings["UserName"], ConfigurationManager.AppSettings["UserAccess"]); }
			set { currentUser = value; }
		}

		public static Type FindType(string fullName)
		{
			return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).First(t => t != null);
		}

		public static object NewComponent(string moniker, User user)
		{
			BusinessComponent component = (BusinessComponent)Activator.CreateInstance(FindType(moniker));
			component.CurrentUser = user;
			return component;
		}
	}

	public static class Converter
	{
		public static int CastToInt(object value)
		{
			int number;
			return int.TryParse(CastToString(value), NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : NullDefault.IntDefault;
		}

		public static string CastToString(object value)
		{
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public static bool StringToBoolean(string value)
		{
			bool flag;
			return bool.TryParse(value, out flag) && flag;
		}
	}
}

namespace Welririx.Core.Business
{
	public static class NullDefault
	{
		public const string StringDefault = "";
		public const int IntDefault = 0;
	}

	public class BusinessComponent
	{
		public User CurrentUser { get; set; }
	}

	/// <summary>
	/// A component that an info viewer loads by key.
	/// </summary>
	public interface IBusinessComponent
	{
		Result Load(object key);
	}
}

namespace Welririx.Core.Data
{
	public enum OrderByDirection
	{
		Ascending,
		Descending
	}

	public static class Database
	{
		private static string connectionString;

		public static string ConnectionString
		{
			get { return connectionString ?? ConfigurationManager.ConnectionStrings["Welririx"].ConnectionString; }
			set { connectionString = value; }
		}

		public static SqliteConnection Open()
		{
			SqliteConnection connection = new SqliteConnection(ConnectionString);
			connection.Open();
			return connection;
		}
	}
}
