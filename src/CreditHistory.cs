using System;
using Mono.Data.Sqlite;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Resources
{
	/// <summary>
	/// Where a credit history record came from; stored as its name.
	/// </summary>
	public enum CreditHistorySource
	{
		Entry
	}

	/// <summary>
	/// A credit rating points code.
	/// </summary>
	public class CreditRatingPointsCode
	{
		public string Code { get; set; }
	}

	/// <summary>
	/// Represents one credit history record of a contact.
	/// </summary>
	public interface ICreditHistory
	{
		IContactIdentity Identity { get; }
		CreditRatingPointsCode CreditRatingPointsCode { get; }
		int Points { get; set; }
		Result Add();
	}

	/// <summary>
	/// Represents one credit history record of a contact.
	/// </summary>
	public class CreditHistory : BusinessComponent, ICreditHistory
	{
		public int CreditHistoryKey { get; set; }
		public IContactIdentity Identity { get; } = new ContactIdentity();
		public CreditRatingPointsCode CreditRatingPointsCode { get; } = new CreditRatingPointsCode();
		public int Points { get; set; }
		public DateTime AppliedDate { get; set; } = DateTime.Today;
		public CreditHistorySource Source { get; set; }
		public string AddBy { get; set; }
		public string Comments { get; set; }

		/// <summary>
		/// Stores the record for its contact, added by the current user.
		/// </summary>
		public Result Add()
		{
			Result result = Result.Success;
			AddBy = CurrentUser.Name;
			using (SqliteConnection connection = Database.Open())
			using (SqliteCommand command = connection.CreateCommand())
			{
				command.CommandText = "INSERT INTO CreditHistory (IdentityKey, Code, Points, AppliedDate, Source, AddBy, Comments)"
					+ " VALUES (@identityKey, @code, @points, @appliedDate, @source, @addBy, @comments)";
				command.Parameters.AddWithValue("@identityKey", Identity.IdentityKey);
				command.Parameters.AddWithValue("@code", CreditRatingPointsCode.Code);
				command.Parameters.AddWithValue("@points", Points);
				command.Parameters.AddWithValue("@appliedDate", AppliedDate.ToString("yyyy-MM-dd"));
				command.Parameters.AddWithValue("@source", Source.ToString());
				command.Parameters.AddWithValue("@addBy", AddBy);
				command.Parameters.AddWithValue("@comments", Comments);
				command.ExecuteNonQuery();
			}
			return result;
		}
	}
}
