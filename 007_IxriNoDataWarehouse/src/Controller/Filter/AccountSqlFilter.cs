/*
 * Finds accounts that are not deleted and whose name or number contains a text, or whose last
 * booking date falls in an optional range. It queries the matching hashcodes from the database and
 * maps them back to the in-memory account collection. With no criteria, the whole collection is
 * returned without a query.
 */
using IxriNo.Core.Models;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Controller.Filter
{
	public class AccountSqlFilter
	{
		public static List<Account> Filter( DataCollection dataCollection, string text, DateTime? fromLastBookingDate = null, DateTime? toLastBookingDate = null )
		{
			if( string.IsNullOrEmpty( text ) &&
				fromLastBookingDate == null &&
				toLastBookingDate == null )
			{
				// Devalue query and return entire account list
				return dataCollection.Accounts.ToList();
			}
			List<string> hashcodesResult = new List<string>();
			dataCollection.Client.QueueDbCommand( string.Empty, ( IDbCommand command ) =>
			{
				StringBuilder sql = new StringBuilder();
				sql.AppendLine( "SELECT Hashcode" );
				sql.AppendLine( "FROM accounts" );
				sql.AppendLine( "WHERE Deleted = 0" );

				if( !string.IsNullOrEmpty( text ) )
				{
					sql.AppendLine( "AND ( Name LIKE @name OR Number LIKE @name )" );
					// The text is wrapped in percent wildcards, so it matches anywhere in the name
					// or number.
					command.Parameters.Add( dataCollection.Client.CreateParameter( "@name", "%" + text + "%" ) );
				}
				if( fromLastBookingDate != null )
				{
					sql.AppendLine( " AND LastBookingDate >= @lastBookingDateStart" );
					command.Parameters.Add( dataCollection.Client.CreateParameter( "@lastBookingDateStart", fromLastBookingDate?.ToString( "yyyy-MM-dd" ) ) );
				}
				if( toLastBookingDate != null )
				{
					// The end bound moves to midnight of the next day and is compared with "<". A
					// to-date of day D at any time then keeps every booking made on D.
					toLastBookingDate = toLastBookingDate
						?.Date
						.AddDays( 1 );

					sql.Append( "AND LastBookingDate < @lastBookingDateEnd" );
					command.Parameters.Add( dataCollection.Client.CreateParameter( "@lastBookingDateEnd", toLastBookingDate?.ToString( "yyyy-MM-dd" ) ) );
				}

				command.CommandText = sql.ToString();
				using( IDataReader reader = command.ExecuteReader() )
				{
					while( reader.Read() )
					{
						hashcodesResult.Add( reader.ToString( "Hashcode" ) );
					}
				}
			} );

			// The collected hashcodes are resolved to account objects through the collection's
			// indexer.
			return dataCollection.Accounts[ hashcodesResult ];
		}
	}
}
