/*
 * Adds three things to the partial Process class: a plain-text crew list, an ordering based on
 * strings, and a way to set a named custom property value and save it straight away. CrewToText
 * walks the crew positions and groups them by the person on each article. It then prints each
 * person with one phone number, an email address and the dated positions they are used in.
 * SetGenericProperty finds or creates the PropertyValue for a name. When no definition exists in
 * the shared DataCollection, it first creates and stores a text Property, and it finishes by
 * saving all property values in bulk.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using System.Text;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Storable
{
	public partial class Process : StorableBase, IStorable, IStorableBase, IExportable, IProcessTemplateList, IIdentifiable, IPropertyValueHolder, IComparable

    {
        /// <summary>
        /// Key selectors over Position's hashcode fields, built once as static delegates and shared
        /// by every Process instance.
        /// </summary>
        static Func<Position, string> precompiledSubGroupIndex = (Position pos) => { return pos.SubGroupHashcode; };

        static Func<Position, string> precompiledParentPositionIndex = (Position pos) => { return pos.ParentPositionHashcode; };

        static Func<Position, string> precompiledParentPlanningPositionIndex = (Position pos) => { return pos.ParentPlanningPositionHashcode; };

        static Func<Position, string> precompiledReferenceParentPositionIndex = (Position pos) => { return pos.ReferenceParentPositionHashcode; };

        static Func<Position, string> precompiledAlternativeParentPositionIndex = (Position pos) => { return pos.AlternativeParentPositionHashcode; };

        public string CrewToText()
        {
            StringBuilder sb = new StringBuilder();

            if(Positions != null)
            {
                // Considers only positions whose ArticleSummary has ArticleType.Crew and that have
                // at least one article; positions with a null summary or a null article list are
                // skipped.
                var crewingPositions = Positions.Where(p => p.ArticleSummary != null && p.Articles != null && p.Articles.Count > 0 && p.ArticleSummary.ArticleType == Models.Enum.ArticleType.Crew);

                // Maps each person to the positions they appear on. A position that lists the same
                // person in two articles is added twice to that person's list, and so it is
                // printed twice.
                var personPositionsAssignment = new SortedDictionary<Person, List<Position>>();

                foreach(var crewingPosition in crewingPositions)
                {
                    if(crewingPosition.Articles.Count > 0)
                    {
                        foreach(var positionArticle in crewingPosition.Articles)
                        {
                            // Articles without a linked Person add nothing to the list.
                            if(positionArticle.Article?.Person != null)
                            {
                                if (!personPositionsAssignment.ContainsKey(positionArticle.Article?.Person))
                                {
                                    var personPositions = new List<Position>();
                                    personPositions.Add(crewingPosition);
                                    personPositionsAssignment.Add(positionArticle.Article?.Person, personPositions);
                                }
                                else
                                {
                                    personPositionsAssignment[positionArticle.Article?.Person].Add(crewingPosition);
                                }
                            }                            
                        }
                    }
                }

                // People are printed in LastnameFirstname order, and an empty line follows each
                // person's block.
                foreach(var crewingEntry in personPositionsAssignment.OrderBy(entry => entry.Key.LastnameFirstname))
                {
                    var person = crewingEntry.Key;
                    var crewPositions = crewingEntry.Value;

                    sb.AppendLine(person.LastnameFirstname);

                    // Prints only the first non-empty value of Mobile, Tel and Tel2; the email
                    // address follows on its own line when it is present.
                    if(!string.IsNullOrEmpty(person.Mobile))
                    {
                        sb.AppendLine(person.Mobile);
                    }
                    else if(!string.IsNullOrEmpty(person.Tel))
                    {
                        sb.AppendLine(person.Tel);
                    }
                    else if(!string.IsNullOrEmpty(person.Tel2))
                    {
                        sb.AppendLine(person.Tel2);
                    }

                    if(!string.IsNullOrEmpty(person.Email))
                    {
                        sb.AppendLine(person.Email);
                    }

                    // Sorts positions by FirstWorkingDay, with positions that have no date sorting
                    // first, and then by Name. Only positions that have both a first and a last
                    // working day produce a line: the GridUseAs translation, the position name,
                    // then both dates in the configured date format.
                    foreach(var crewPosition in crewPositions.OrderBy(p => p.FirstWorkingDay).ThenBy(p => p.Name).ToList())
                    {
                        if(crewPosition.FirstWorkingDay.HasValue)
                        {
                            if (crewPosition.LastWorkingDay.HasValue)
                            {
                                sb.AppendLine($"{ DataCollection.CurrentInstance.Configuration.TranslationCollection.
                                            GetTranslation("GridUseAs")} {crewPosition.Name}: {crewPosition.FirstWorkingDay.Value.ToString(DataCollection.
                                            CurrentInstance.Configuration.DateFormat.DateFormat)} - {crewPosition.LastWorkingDay.Value.ToString(DataCollection.
                                            CurrentInstance.Configuration.DateFormat.DateFormat)}");
                            }
                        }
                    }

                    sb.AppendLine();
                }
            }

            // Trimming removes the characters of Environment.NewLine at both ends, which drops the
            // blank line after the last person; when there are no crew positions the result is an
            // empty string.
            return sb.ToString().Trim(Environment.NewLine.ToCharArray());
        }

        /// <summary>
        /// Compares the ToString texts of both objects with String.Compare, which is
        /// culture-sensitive; obj must not be null, because its ToString is called.
        /// </summary>
        public int CompareTo(object obj)
        {
            return String.Compare(this.ToString(), obj.ToString());
        }

        public void SetGenericProperty(string property, string input)
        {
            // Matches names with ordinal ==, so a name that differs only in letter case gets a
            // separate value, and a separate property when none matches.
            var propertyValue = PropertyValues.FirstOrDefault(p => p.Property?.Name == property);

            if (propertyValue == null)
            {
                propertyValue = new PropertyValue(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client);
                propertyValue.OwnerType = OwnerType.Process;
                propertyValue.OwnerHashcode = Hashcode;
                propertyValue.IsLoaded = true;
                // Looks the definition up in the shared DataCollection properties, limited to
                // OwnerType.Process, so a property with the same name but another owner type is
                // not reused.
                propertyValue.Property = DataCollection.CurrentInstance.Properties.FirstOrDefault(p => p.Name == property && p.OwnerType == OwnerType.Process);

                if (propertyValue.Property == null)
                {
                    propertyValue.Property = new Generic.Property(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client);
                    propertyValue.Property.Name = property;
                    propertyValue.Property.OwnerType = OwnerType.Process;
                    propertyValue.Property.OwnerTypeType = -1;
                    propertyValue.Property.PropertyType = PropertyType.Text;
                    propertyValue.Property.IsLoaded = true;
                    // The new text property is stored and added to the shared list before it is
                    // used, so later calls for the same name find it instead of creating another
                    // one.
                    StoringProcessor.HandleStorable(propertyValue.Property);
                    DataCollection.CurrentInstance.Properties.Add(propertyValue.Property);
                }

                this.PropertyValues.Add(propertyValue);
            }

            propertyValue.Value = input;
            propertyValue.HasChanged = true;

            // Each call saves immediately through BulkSavePropertyValues, so setting several
            // properties in a row causes one save per property.
            this.BulkSavePropertyValues();
        }
    }
}
