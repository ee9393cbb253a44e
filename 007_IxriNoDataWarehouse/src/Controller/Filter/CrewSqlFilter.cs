/*
 * Finds crew members in two stages. First it builds one SQL query over the person table from
 * whichever filters are set (free text, a named column, group, hire status, archived flag) and
 * collects the hash codes of matching crew rows. Those hash codes are mapped to the loaded Crew
 * objects. The objects are then narrowed in memory by skill and, when both a working day and an
 * availability status are given, by whether each person's article instances are free on that day.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class CrewSqlFilter
    {
        public static List<Crew> Filter(DataCollection dataCollection, string text, string filterColumn, string filterDetail, PersonGroup group, HireStatus hireStatus, CrewSkill skill, WorkingDay workingDay, AvailableStatus availableStatus, bool hideArchived=true)
        {
            // The shortcut applies only when every filter is unset and archived crew are also
            // wanted. Because hideArchived defaults to true, a call with no other filters still
            // runs the query. filterColumn is not checked here, since it has no effect without
            // filterDetail.
            if (string.IsNullOrEmpty(text) && string.IsNullOrEmpty(filterDetail) && group == null && hireStatus == null && skill == null && workingDay == null && availableStatus==null && !hideArchived)
            {
                return dataCollection.PersonCrew.ToList();
            }

            List<string> hashcodesResult = new List<string>();

            dataCollection.Client.QueueDbCommand(string.Empty, (command) => {
                StringBuilder query = new StringBuilder();
                // Distinct keeps one hash code per person when the join below yields several
                // personcrew rows for the same person.
                query.AppendLine("SELECT Distinct Hashcode ");
                query.AppendLine("FROM person ");

                if (hireStatus!=null)
                {
                    // The join is added only when a hire status is given, which is the same case
                    // that adds the HireStatusHashcode condition further down.
                    query.Append("INNER JOIN personcrew ON person.Hashcode=personcrew.PersonHashcode ");
                }

                query.AppendLine("WHERE person.Deleted = 0 ");
                query.Append("AND PersonType = @personType ");
                command.Parameters.Add(dataCollection.Client.CreateParameter("@personType", PersonType.Crew.NumericValue));

                //TEXT
                if (!string.IsNullOrEmpty(text))
                {
                    // A single @name parameter is shared by every column in the OR group. The
                    // parentheses keep these ORs from mixing with the surrounding ANDs.
                    query.Append("AND (Company LIKE @name OR Name2 LIKE @name OR Street LIKE @name OR Zipcode LIKE @name OR City LIKE @name ");
                    query.Append("OR AddressAddition LIKE @name OR AddressAddition2 LIKE @name OR AddressAddition3 LIKE @name OR Firstname LIKE @name ");
                    query.Append("OR Lastname LIKE @name OR Tel LIKE @name OR Tel2 LIKE @name OR Mobile LIKE @name OR Fax LIKE @name OR Email LIKE @name ");
                    query.Append("OR WebAddress LIKE @name OR CustomerNumber LIKE @name OR Addition LIKE @name OR Addition2 LIKE @name OR Addition3 LIKE @name ");
                    query.Append("OR Details LIKE @name OR BankCode LIKE @name OR BankName LIKE @name OR BankAccountNumber LIKE @name ");
                    query.Append("OR BankIBAN LIKE @name OR BankBIC LIKE @name OR BankAccountHolder LIKE @name OR BankStreet LIKE @name OR BankZipcode LIKE @name ");
                    query.Append("OR BankCity LIKE @name OR BankPayPal LIKE @name OR BankCode2 LIKE @name OR BankName2 LIKE @name OR BankAccountNumber2 LIKE @name ");
                    query.Append("OR BankIBAN2 LIKE @name OR BankBIC2 LIKE @name OR BankAccountHolder2 LIKE @name OR BankStreet2 LIKE @name OR BankZipcode2 LIKE @name ");
                    query.Append("OR BankCity2 LIKE @name OR BankPayPal2 LIKE @name)");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@name", "%" + text + "%"));
                }

                //Filter
                if(!string.IsNullOrEmpty(filterColumn) && !string.IsNullOrEmpty(filterDetail) && Regex.IsMatch(filterColumn, @"^[A-Za-z_][A-Za-z0-9_\.]*$"))
                {
                    query.Append(" AND " + filterColumn + " LIKE @filterDetail ");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@filterDetail", "%" + filterDetail + "%"));
                }

                //PersonGroup
                if (group != null)
                {
                    query.Append(" AND PersonGroupHashcode LIKE @personGroupHashcode");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@personGroupHashcode", group.Hashcode));
                }

                //Hirestatus
                if (hireStatus != null)
                {
                    query.Append(" AND HireStatusHashcode LIKE @hireStatusHashcode");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@hireStatusHashcode", hireStatus.Hashcode));
                }

                //Archived?
                if (hideArchived)
                {
                    // Archived crew are excluded by default. Passing false for hideArchived drops
                    // this condition entirely; it does not select only archived rows.
                    query.Append(" AND IsArchived = @isArchived");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@isArchived", false));
                }

                command.CommandText = query.ToString();

                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        hashcodesResult.Add(ReaderConversion.ToString(reader, "Hashcode"));
                    }
                }
            });

            List<Crew> result = dataCollection.PersonCrew[hashcodesResult];

            if (skill!=null)
            {
                // Each matched member whose skills are not yet loaded gets them loaded and
                // augmented before the check below reads Skills.
                foreach (var member in result)
                {
                    if (!member.SkillsLoaded)
                    {
                        member.LoadSkills();
                        member.AugmentSkills(DataCollection.CurrentInstance);
                    }
                }

                result = result.Where(c => c.Skills.Any(cs => cs.Hashcode==skill.Hashcode)).ToList();
            }

            if (workingDay!=null && availableStatus!=null)
            {
                // Availability is judged from article instances linked to all SQL matches in
                // hashcodesResult, not only to the members left after the skill filter. Instances
                // whose person hash code is not in that list are left out.
                List<ArticleInstance> articlesOnProcessDate = dataCollection.ArticleInstances.Where(a => hashcodesResult.Contains(a.Person?.Hashcode)).ToList();
                List<ArticleInstance> availableArticles = DisposalController.GetAvailableArticles(dataCollection.Configuration, dataCollection.Client, articlesOnProcessDate, new List<WorkingDay>() { workingDay }, BookedSearchStatus.Both, null, false);
                // Any instance that the availability check did not return counts as unavailable on
                // the given working day.
                List<ArticleInstance> notAvailable = articlesOnProcessDate.Where(a => !availableArticles.Contains(a)).ToList();

                // Collects each unavailable person's hash code once, so a person with several such
                // instances still appears a single time.
                List<string> notAvailablePersonHashcodes = new List<string>();
                for (int i=0; i<notAvailable.Count;i++)
                {
                    if (!notAvailablePersonHashcodes.Contains(notAvailable[i].Person?.Hashcode))
                    {
                        notAvailablePersonHashcodes.Add(notAvailable[i].Person?.Hashcode);
                    }
                }

                // Example: crew A has an instance missing from availableArticles and crew B has
                // none. AVAILABLE keeps only B and NOT_AVAILABLE keeps only A. Any other status
                // value leaves the list unchanged.
                if (availableStatus.Value== "AVAILABLE")
                {
                    result = result.Where(c => !notAvailablePersonHashcodes.Contains(c.Hashcode)).ToList();
                } else if (availableStatus.Value == "NOT_AVAILABLE")
                {
                    result = result.Where(c => notAvailablePersonHashcodes.Contains(c.Hashcode)).ToList();
                }
            }
            
            return result;
        }
    }
}
