/*
 * Loads every credit history record of one contact from SQLite into CreditHistory objects and lets
 * callers enumerate them, for example to bind them to a grid. LoadCreditHistory replaces the whole
 * list on each call, and GetEnumerator hands out that same list, so what is enumerated is whatever
 * the last load read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Resources
{
	/// <summary>
	/// Represents the credit history records of one contact.
	/// </summary>
	public interface ICreditHistoryCollection : IEnumerable
	{
		Result LoadCreditHistory(int identityKey, OrderByDirection direction);
	}

	/// <summary>
	/// Represents the credit history records of one contact, in order of applied date.
	/// </summary>
	public class CreditHistoryCollection : BusinessComponent, ICreditHistoryCollection
	{
		private readonly List<CreditHistory> items = new List<CreditHistory>();

		/// <summary>
		/// Loads the contact's records by applied date in the given direction.
		/// </summary>
		public Result LoadCreditHistory(int identityKey, OrderByDirection direction)
		{
			Result result = Result.Success;
			// Any direction other than Descending sorts ascending. The same direction also applies
			// to CreditHistoryKey, so records with equal dates follow key order the same way.
			string order = direction == OrderByDirection.Descending ? " DESC" : " ASC";
			// Clearing first means a reload replaces the list rather than appending to it, and a
			// contact with no records leaves it empty.
			items.Clear();
			using (SqliteConnection connection = Database.Open())
			using (SqliteCommand command = connection.CreateCommand())
			{
				command.CommandText = "SELECT CreditHistoryKey, Code, Points, AppliedDate, Source, AddBy, Comments FROM CreditHistory"
					+ " WHERE IdentityKey = @identityKey ORDER BY AppliedDate" + order + ", CreditHistoryKey" + order;
				command.Parameters.AddWithValue("@identityKey", identityKey);
				using (SqliteDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						// AppliedDate is parsed from the text that CreditHistory.Add stores, and
						// Source is parsed from its enum name. Only Comments is checked for NULL.
						CreditHistory record = new CreditHistory
						{
							CreditHistoryKey = Convert.ToInt32(reader.GetValue(0)),
							Points = Convert.ToInt32(reader.GetValue(2)),
							AppliedDate = DateTime.Parse(reader.GetString(3)),
							Source = (CreditHistorySource)Enum.Parse(typeof(CreditHistorySource), reader.GetString(4)),
							AddBy = reader.GetString(5),
							Comments = reader.IsDBNull(6) ? null : reader.GetString(6)
						};
						// Identity and CreditRatingPointsCode are get-only objects created with
						// the record, so they are filled after the initializer.
						record.Identity.IdentityKey = identityKey;
						record.CreditRatingPointsCode.Code = reader.GetString(1);
						items.Add(record);
					}
				}
			}
			return result;
		}

		public IEnumerator GetEnumerator()
		{
			// The enumerator walks the live list, so calling LoadCreditHistory during enumeration
			// makes List throw.
			return items.GetEnumerator();
		}
	}
}
