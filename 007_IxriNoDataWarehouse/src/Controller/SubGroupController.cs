/*
 * Builds position subgroup hierarchies from text templates and finds or creates the special
 * subgroups for down payments and additional bookings. Template text holds one path per
 * CRLF-separated line, with names joined by " -> ", for example "Building -> Floor 1".
 * ConvertSubGroupTemplate parses that text into PositionSubGroup objects, copies them into the
 * template's SubGroupTemplateSubGroup list with new hashcodes and links, then stores the template.
 * The public GetOrCreate methods resolve a translated group name and pass it to one private
 * method, which searches the given list by type.
 */
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    public class SubGroupController
    {
        /// <summary>
        /// Builds the subgroup hierarchy from serialized template data.
        /// </summary>
        /// <param name="templateData"></param>
        /// <returns></returns>
        public static List<PositionSubGroup> DeserializeTemplateData(string templateData)
        {
            // Only "\r\n" separates lines, so text using bare "\n" is read as a single line. Empty
            // lines are dropped.
            string[] lines = templateData.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            List<PositionSubGroup> groups = new List<PositionSubGroup>();

            foreach (string line in lines)
            {
                string[] levels = line.Split(new string[] { " -> " }, StringSplitOptions.RemoveEmptyEntries);
                PositionSubGroup parentGroup = null;

                foreach (string groupName in levels)
                {
                    // A group is matched by name and by the same parent reference, so shared
                    // prefixes are reused. "A -> B" and "A -> C" give A, B and C, while a later
                    // top-level "B" creates a second B with no parent. Groups are listed in
                    // first-seen order, each parent before its children.
                    PositionSubGroup group = groups.FirstOrDefault(p => p.Name == groupName && p.ParentPositionSubGroup == parentGroup);
                    if (group == null)
                    {
                        group = new PositionSubGroup();
                        group.Name = groupName;
                        group.ParentPositionSubGroup = parentGroup;
                        groups.Add(group);
                    }

                    parentGroup = group;
                }
            }

            return groups;
        }

        /// <summary>
        /// Creates SubGroupTemplateSubGroups from template data.
        /// </summary>
        /// <param name="template"></param>
        public static void ConvertSubGroupTemplate(SubGroupTemplate template)
        {
            // Conversion runs only when the SubGroups list exists and is still empty, so a
            // template that already has subgroups is left alone and a repeat call adds nothing. A
            // null list is also skipped.
            if (template.SubGroups != null && template.SubGroups.Count == 0)
            {
                List<PositionSubGroup> positionSubGroups = DeserializeTemplateData(template.SerializedData);
                Dictionary<String, String> hashcodeRelations = new Dictionary<string, string>();
                int order = 0;
                foreach (PositionSubGroup legacyGr in positionSubGroups)
                {
                    SubGroupTemplateSubGroup gr = new SubGroupTemplateSubGroup();
                    gr.Name = legacyGr.Name;
                    // This is the parent hashcode of the parsed group; it is remapped to the new
                    // groups' hashcodes in the second loop.
                    gr.ParentPositionSubGroupHashcode = legacyGr.ParentPositionSubGroupHashcode;
                    gr.IsLoaded = true;
                    gr.Order = order;
                    order++;
                    // Maps each parsed group's hashcode to its new counterpart so that parent
                    // references can be translated once all new groups exist.
                    hashcodeRelations[legacyGr.Hashcode] = gr.Hashcode;
                    template.SubGroups.Add(gr);
                }

                // Parents are linked in a separate pass after every new group has been added,
                // using a snapshot of the list. A parent hashcode missing from the map becomes
                // null, which leaves the group without a parent.
                foreach (SubGroupTemplateSubGroup group in template.SubGroups.ToList())
                {
                    if (!string.IsNullOrEmpty(group.ParentPositionSubGroupHashcode))
                    {
                        group.ParentPositionSubGroupHashcode = hashcodeRelations.GetValueOrDefault(group.ParentPositionSubGroupHashcode);
                    }
                    group.ParentPositionSubGroup = template.SubGroups.FirstOrDefault(gr => gr.Hashcode == group.ParentPositionSubGroupHashcode);
                }

                // The template is flagged as changed before being handed to StoringProcessor.
                template.HasChanged = true;
                StoringProcessor.HandleStorable(template);
            }
        }

        /// <summary>
        /// Retrieves a SubGropup for DownPayments
        /// </summary>
        /// <param name="process"></param>
        /// <returns></returns>
        public static PositionSubGroup GetOrCreateDownPaymentSubGroup(DataCollection dataCollection, Process process)
        {
            string subgroupName = dataCollection.Configuration.TranslationCollection.GetTranslation("DownPayments");
            // This overload uses the process's own subgroup setting and list. The overload below
            // lets a caller supply them instead.
            return GetOrCreateSubGroup(dataCollection, process, process.UsePositionSubGroups, process.PositionSubGroups, PositionSubGroupType.DownPayment, subgroupName);
        }

        /// <summary>
        /// Retrieves a SubGropup for DownPayments
        /// </summary>
        /// <param name="process"></param>
        /// <returns></returns>
        public static PositionSubGroup GetOrCreateDownPaymentSubGroup(DataCollection dataCollection, Process process, bool useSubGroups, List<PositionSubGroup> positionSubGroups)
        {
            string subgroupName = dataCollection.Configuration.TranslationCollection.GetTranslation("DownPayments");
            return GetOrCreateSubGroup(dataCollection, process, useSubGroups, positionSubGroups, PositionSubGroupType.DownPayment, subgroupName);
        }

        /// <summary>
        /// Retrieves a SubGropup for AdditionalBookings
        /// </summary>
        /// <param name="process"></param>
        /// <returns></returns>
        public static PositionSubGroup GetOrCreateAdditionalBookingSubGroup(DataCollection dataCollection, Process process)
        {
            string subgroupName = dataCollection.Configuration.TranslationCollection.GetTranslation("AdditionalBookings");
            return GetOrCreateSubGroup(dataCollection, process, process.UsePositionSubGroups, process.PositionSubGroups, PositionSubGroupType.AdditionalBooking, subgroupName);
        }

        /// <summary>
        /// Retrieves a SubGropup for AdditionalBookings
        /// </summary>
        /// <param name="process"></param>
        /// <returns></returns>
        public static PositionSubGroup GetOrCreateAdditionalBookingSubGroup(DataCollection dataCollection, Process process, bool useSubGroups, List<PositionSubGroup> positionSubGroups)
        {
            string subgroupName = dataCollection.Configuration.TranslationCollection.GetTranslation("AdditionalBookings");
            return GetOrCreateSubGroup(dataCollection, process, useSubGroups, positionSubGroups, PositionSubGroupType.AdditionalBooking, subgroupName);
        }

        /// <summary>
        /// Retrieves a SubGropup for AdditionalDroppingBookings
        /// </summary>
        public static PositionSubGroup GetOrCreateAdditionalDroppingBookingSubGroup(DataCollection dataCollection, Process process, bool useSubGroups, List<PositionSubGroup> positionSubGroups)
        {
            string subgroupName = dataCollection.Configuration.TranslationCollection.GetTranslation("DropBookings");
            // The dropping and receiving variants differ only in name and share the
            // AdditionalBooking type. Because the lookup below is by type alone, any existing
            // AdditionalBooking group is returned whatever its name.
            return GetOrCreateSubGroup(dataCollection, process, useSubGroups, positionSubGroups, PositionSubGroupType.AdditionalBooking, subgroupName);
        }

        public static PositionSubGroup GetOrCreateAdditionalReceivingBookingSubGroup(DataCollection dataCollection, Process process, bool useSubGroups, List<PositionSubGroup> positionSubGroups)
        {
            string subgroupName = dataCollection.Configuration.TranslationCollection.GetTranslation("ReceiveBookings");
            return GetOrCreateSubGroup(dataCollection, process, useSubGroups, positionSubGroups, PositionSubGroupType.AdditionalBooking, subgroupName);
        }

        private static PositionSubGroup GetOrCreateSubGroup(DataCollection dataCollection, Process process, bool useSubGroups, List<PositionSubGroup> positionSubGroups, PositionSubGroupType subGroupType, string subGroupName){
            PositionSubGroup subGroup = null;

            // With subgroups disabled the method returns null and creates nothing.
            if (useSubGroups)
            {
                // Only the type is compared, so the first group of that type is returned even if
                // its name differs from subGroupName.
                subGroup = positionSubGroups.FirstOrDefault(p => p.PositionSubGroupType == subGroupType);
                if (subGroup == null)
                {
                    subGroup = new PositionSubGroup();
                    subGroup.IsLoaded = true;
                    subGroup.PositionSubGroupType = subGroupType;
                    subGroup.Name = subGroupName;
                    // The new group goes after the highest existing Order, for example orders 0,
                    // 1, 2 give 3. An empty list gives 0. The new group is not added to
                    // positionSubGroups here.
                    subGroup.Order = positionSubGroups.Select(sg => sg.Order).DefaultIfEmpty(-1).Max() + 1;
                    subGroup.Process = process;
                    PositionController.CreateSubGroupPositions(subGroup, false);
                }
            }

            return subGroup;
        }
    }
}
