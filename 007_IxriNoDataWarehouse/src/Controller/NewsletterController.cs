/*
 * Selects newsletter recipients from the person table and then filters them by advertising consent
 * and a blacklist. CalculateNewsletterRecipients builds one SQL statement step by step: a base
 * query, one subquery per article, a column comparison per regular property, and a subquery per
 * generic property. AppendParameter names and collects every value so the statement is executed
 * with parameters. The recipient list is built from the reader rows. For EMAIL and LETTER types it
 * is reduced to those who consented and then cut down in place by FilterBlacklistedRecipients.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generic;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Dieser Controller stellt die Logik für Newsletter bereit.
    /// </summary>
	public class NewsletterController
	{
        /// <summary>
        /// Diese Methode ermittelt die Empfänger eines Newsletters anhand der Artikel- und Eigenschaftsfilter
        /// und entfernt Empfänger ohne Werbeeinwilligung sowie gesperrte Adressen.
        /// </summary>
        /// <param name="dataCollection">DataCollection mit Datenbankzugriff.</param>
        /// <param name="type">Der zu berechnende Newslettertype.</param>
        /// <param name="newsletter">Der Newsletter mit Filtern.</param>
        /// <returns>Liste der ermittelten Newsletterempfänger.</returns>
        public static List<NewsletterRecipient> CalculateNewsletterRecipients(DataCollection dataCollection, NewsletterType type, Newsletter newsletter)
        {
            // The statement text and the parameter list grow together, so each placeholder
            // appended to the text has a matching entry here at the same index.
            List<NewsletterRecipient> newsletterRecipients = new List<NewsletterRecipient>();
            List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();

            StringBuilder statementSb = new StringBuilder();
            statementSb.Append("SELECT Hashcode, Email, AdvertisingAllowed, NewsletterAdvertisingAllowed FROM person WHERE ( PersonType = 0 OR PersonType = 1 OR PersonType = 3 ) AND person.Deleted = 0 ");

            if (newsletter.NewsletterArticles != null && newsletter.NewsletterArticles.Count > 0)
            {
                foreach (NewsletterArticle newsletterArticle in newsletter.NewsletterArticles)
                {
                    // Each article adds its own AND IN clause, so a person must appear in the
                    // subquery of every listed article, not just one of them.
                    statementSb.Append("AND Hashcode IN ( ");
                   
                    statementSb.Append("SELECT DISTINCT p.CustomerHashcode FROM positions pos INNER JOIN processes p ON p.Hashcode = pos.ProcessHashcode WHERE p.Deleted = 0 AND p.ProcessVariation = 2 AND pos.Deleted = 0 AND pos.AnonymoussummaryArticleHashcode = ");
                    AppendParameter(statementSb, parameters, newsletterArticle.ArticleSummaryHashcode);

                    statementSb.Append(") ");
                }
            }

            if (newsletter.NewsletterPropertyValues != null && newsletter.NewsletterPropertyValues.Count > 0)
            {
                // Regular values are compared against columns of the person table itself, while
                // generic values are looked up in sys_propertyvalues; the two kinds are split so
                // each can build its own clause.
                List<NewsletterPropertyValue> regularPropertyValue = newsletter.NewsletterPropertyValues.Where(npv => npv.PropertyValueType == PropertyValueType.Regular).ToList();
                List<NewsletterPropertyValue> genericPropertyValue = newsletter.NewsletterPropertyValues.Where(npv => npv.PropertyValueType == PropertyValueType.Generic).ToList();

                if (regularPropertyValue.Count > 0)
                {
                    foreach (NewsletterPropertyValue npv in regularPropertyValue)
                    {
                        object filter = npv.Value;
                        if (npv.PropertyType == PropertyType.Bool)
                        {
                            // Bool filters are stored as 1 or 0, so true becomes 1 before it is
                            // turned into the string "1" by AppendParameter.
                            filter = (bool) filter ? 1 : 0;
                        }

                        // A column name cannot be passed as a parameter, so the property name is
                        // placed straight into the SQL text and must pass this character check
                        // first.
                        if (!IsValidColumnName(npv.Property))
                        {
                            throw new ArgumentException("Ungültiger Spaltenname: " + npv.Property);
                        }
                        
                        statementSb.Append("AND ");
                        statementSb.Append(npv.Property);
                        statementSb.Append(" LIKE ");
                        // No % or _ is added around the value, so LIKE matches the whole column
                        // text unless the value itself contains such characters.
                        AppendParameter(statementSb, parameters, filter);
                        statementSb.Append(" ");
                    }
                }
                
                if (genericPropertyValue.Count > 0)
                {
                    foreach (NewsletterPropertyValue npv in genericPropertyValue)
                    {
                        statementSb.Append("AND Hashcode IN ( ");
                        statementSb.Append("SELECT DISTINCT OwnerHashcode FROM sys_propertyvalues WHERE Deleted = 0 AND PropertyHashcode = ");
                        AppendParameter(statementSb, parameters, npv.Property);

                        // For property types not handled below, no column comparison is appended
                        // and the subquery matches on the property alone.
                        object filter = npv.Value;
                        if (npv.PropertyType == PropertyType.Bool)
                        {
                            statementSb.Append(" AND ValueInteger LIKE ");
                            filter = (bool) filter ? 1 : 0;
                        } else if (npv.PropertyType == PropertyType.YesNo)
                        {
                            statementSb.Append(" AND ValueInteger LIKE ");
                        } else if (npv.PropertyType == PropertyType.Integer)
                        {
                            statementSb.Append(" AND ValueInteger LIKE ");
                        } else if (npv.PropertyType == PropertyType.Decimal)
                        {
                            statementSb.Append(" AND ValueDecimal LIKE ");
                        } else if (npv.PropertyType == PropertyType.Text || npv.PropertyType == PropertyType.TextArea)
                        {
                            statementSb.Append(" AND ValueText LIKE ");
                        } else
                        {
                            // The closing parenthesis is still needed before skipping, otherwise
                            // the opened IN clause would leave the statement unbalanced.
                            statementSb.Append(") ");
                            continue;
                        }
                        
                        AppendParameter(statementSb, parameters, filter);
                        
                        statementSb.Append(") ");
                    }
                }
            }

            if (!string.IsNullOrEmpty(statementSb.ToString()))
            {
                // The connection, command and reader are each in a using block, so they are
                // disposed even if the query throws.
                using (IDbConnection dbconn = dataCollection.Client.CreateOpenConnection())
                {
                    using (IDbCommand dbcmd = dataCollection.Client.CreateCommand(statementSb.ToString(), dbconn))
                    {
                        foreach (KeyValuePair<string, object> parameter in parameters)
                        {
                            IDbDataParameter dbParameter = dbcmd.CreateParameter();
                            dbParameter.ParameterName = parameter.Key;
                            dbParameter.Value = parameter.Value;
                            dbcmd.Parameters.Add(dbParameter);
                        }

                        using (IDataReader reader = dbcmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                NewsletterRecipient newsletterRecipient = new NewsletterRecipient(dataCollection.Configuration, dataCollection.Client)
                                {
                                    Newsletter = newsletter,
                                    PersonHashcode = ReaderConversion.ToString(reader, "Hashcode"),
                                    Email = ReaderConversion.ToString(reader, "Email"),
                                    AdvertisingAllowed = ReaderConversion.ToInt32(reader, "AdvertisingAllowed") == 1,
                                    NewsletterAdvertisingAllowed = ReaderConversion.ToInt32(reader, "NewsletterAdvertisingAllowed") == 1,
                                };
                                
                                newsletterRecipients.Add(newsletterRecipient);
                            }
                        }
                    }
                }
            }

            if (type == NewsletterType.GetType(dataCollection.Configuration, "EMAIL"))
            {
                // The Where creates a new list, and this new list is both filtered in place by
                // FilterBlacklistedRecipients and returned. Email recipients need
                // NewsletterAdvertisingAllowed, while letters below need AdvertisingAllowed.
                newsletterRecipients = newsletterRecipients.Where(nlr => nlr.NewsletterAdvertisingAllowed).ToList();
                FilterBlacklistedRecipients(dataCollection, newsletterRecipients);
                
            } else if (type == NewsletterType.GetType(dataCollection.Configuration, "LETTER"))
            {
                newsletterRecipients = newsletterRecipients.Where(nlr => nlr.AdvertisingAllowed).ToList();
                FilterBlacklistedRecipients(dataCollection, newsletterRecipients);
            }
            
            // For a type matching neither EMAIL nor LETTER, the list is returned with no consent
            // or blacklist filtering.
            return newsletterRecipients;
        }

        private static void AppendParameter(StringBuilder statementSb, List<KeyValuePair<string, object>> parameters, object value)
        {
            // The name comes from the current count, so values are numbered @p0, @p1 and onward in
            // append order and never repeat. For example, the first article filter appends "@p0"
            // and the second "@p1".
            string parameterName = "@p" + parameters.Count;
            // Every value is stored as a string, and a null value becomes an empty string.
            parameters.Add(new KeyValuePair<string, object>(parameterName, Convert.ToString(value) ?? string.Empty));
            statementSb.Append(parameterName);
        }

        private static bool IsValidColumnName(string columnName)
        {
            // An empty or null name is rejected, since it would leave "AND  LIKE" in the
            // statement.
            if (string.IsNullOrEmpty(columnName))
            {
                return false;
            }

            foreach (char c in columnName)
            {
                // Only letters, digits, underscore and dot pass, so "person.Email" is accepted
                // while a name containing a space, quote or semicolon is rejected.
                // char.IsLetterOrDigit also accepts non-ASCII Unicode letters.
                if (!char.IsLetterOrDigit(c) && c != '_' && c != '.')
                {
                    return false;
                }
            }

            return true;
        }

        private static void FilterBlacklistedRecipients(DataCollection dataCollection, List<NewsletterRecipient> newsletterRecipients)
        {
            List<NewsletterRecipient> newsletterRecipientsToRemove = new List<NewsletterRecipient>();
            
            // The blacklist is loaded into dataCollection.NewsletterBlacklist, which the loop
            // below reads, so this call must come first.
            dataCollection.GetAllNewsletterBlacklistEntries();
            
            List<string> wildcards = new List<string>();
            foreach (NewsletterBlacklistEntry nlbe in dataCollection.NewsletterBlacklist)
            {
                if (nlbe.Email.StartsWith("*"))
                {
                    // Every asterisk is removed, so "*@test" becomes "@test" and then matches any
                    // address containing that text.
                    wildcards.Add(nlbe.Email.Replace("*", "").ToLower());
                }
                else
                {
                    // Entries without a leading asterisk are matched the same way, as a lowercase
                    // substring, so "a@test" also matches "aa@test".
                    wildcards.Add(nlbe.Email.ToLower());
                }
            }

            foreach (string wildcard in wildcards)
            {
                // Matching ignores case because both sides are lowercased. A recipient hit by
                // several entries is added once per entry.
                newsletterRecipientsToRemove.AddRange(newsletterRecipients.Where(nlr => nlr.Email.ToLower().Contains(wildcard)).ToList());
            }
            
            foreach (NewsletterRecipient newsletterRecipientToRemove in newsletterRecipientsToRemove)
            {
                // The Contains check lets duplicates from several matching entries pass
                // harmlessly: after the first removal, later copies are no longer in the list.
                if (newsletterRecipients.Contains(newsletterRecipientToRemove))
                {
                    newsletterRecipients.Remove(newsletterRecipientToRemove);
                }
            }
        }
    }
}
