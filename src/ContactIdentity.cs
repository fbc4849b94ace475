using System;
using Mono.Data.Sqlite;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Resources
{
	/// <summary>
	/// A contact's name, credit rating and credit score.
	/// </summary>
	public class IdentityCreditScoreInformation
	{
		public string IdentityFullName { get; set; }
		public string IdentityCreditRating { get; set; }
		public int IdentityCreditScore { get; set; }
	}

	/// <summary>
	/// Represents a contact whose credit history is kept.
	/// </summary>
	public interface IContactIdentity
	{
		int IdentityKey { get; set; }
		Result GetIdentityCreditRatingInformation(int identityKey, out IdentityCreditScoreInformation information);
	}

	/// <summary>
	/// Represents a contact, loaded by its identity key.
	/// </summary>
	public class ContactIdentity : BusinessComponent, IContactIdentity, IBusinessComponent
	{
		/// <summary>
		/// Result code for a contact that is not in the database.
		/// </summary>
		private const long NOTFOUND_CONTACT = 1;

		public int IdentityKey { get; set; }

		/// <summary>
		/// Loads the contact; an unknown key is an error and keeps the current contact.
		/// </summary>
		public Result Load(object key)
		{
			IdentityCreditScoreInformation information;
			Result result = GetIdentityCreditRatingInformation(Converter.CastToInt(key), out information);
			if (result.IsSuccess)
			{
				IdentityKey = Converter.CastToInt(key);
			}
			return result;
		}

		/// <summary>
		/// Reads the contact's name and rating, and the sum of its credit history points as its score.
		/// </summary>
		public Result GetIdentityCreditRatingInformation(int identityKey, out IdentityCreditScoreInformation information)
		{
			Result result = Result.Success;
			information = null;
			using (SqliteConnection connection = Database.Open())
			using (SqliteCommand command = connection.CreateCommand())
			{
				command.CommandText = "SELECT FullName, CreditRating, (SELECT COALESCE(SUM(Points), 0) FROM CreditHistory WHERE IdentityKey = @key)"
					+ " FROM ContactIdentity WHERE IdentityKey = @key";
				command.Parameters.AddWithValue("@key", identityKey);
				using (SqliteDataReader reader = command.ExecuteReader())
				{
					if (reader.Read())
					{
						information = new IdentityCreditScoreInformation
						{
							IdentityFullName = reader.GetString(0),
							IdentityCreditRating = reader.GetString(1),
							IdentityCreditScore = Convert.ToInt32(reader.GetValue(2))
						};
					}
					else
					{
						result += new Result(this, NOTFOUND_CONTACT, ResultSeverity.Error, "Contact " + identityKey + " was not found.");
					}
				}
			}
			return result;
		}
	}
}
