using RenreTra.TransferModels.Base;
using RenreTra.TransferModels.Attributes;
using System;
using System.Collections.Generic;

namespace RenreTra.TransferModels.DTOs
{
	/// <summary>
	/// Reminder for users or user groups, possibly linked to processes, articles or an object whose
	/// state completes it.
	/// </summary>
	public class ReminderDto : EntityDto
	{
        /// <summary>
        /// Hashcodes of the target users.
        /// </summary>
        [Import]
        [Export]
        public List<string> ForPersonUser { get; set; }

        /// <summary>
        /// Hashcodes of the target user groups.
        /// </summary>
        [Import]
        [Export]
        public List<string> ForPersonUserGroups { get; set; }

        /// <summary>
        /// the reminder is for (for an event for example)
        /// </summary>
        [Import]
        [Export]
        public PersonDto Person { get; set; }

        /// <summary>
        /// if the person on reference is not available, use altrenative contact
        /// </summary>
        [Import]
        [Export]
        public PersonDto AlternateContact { get; set; }

        /// <summary>
        /// title
        /// </summary>
        [Import]
        [Export]
        public string Subject { get; set; }

        /// <summary>
        /// Some reminders are required for specidis components. In case they should only be shown in this case, a category is required
        /// </summary>
        [Import]
        [Export]
        public string ReminderCategory { get; set; }

        /// <summary>
        /// phone number of related person for call or calling reminders
        /// </summary>
        [Import]
        [Export]
        public string PhoneNumber { get; set; }

        /// <summary>
        /// datetime for reminder
        /// </summary>
        [Import]
        [Export]
        public DateTime? Date { get; set; }

        /// <summary>
        /// state for this reminder
        /// </summary>
        [Import]
        [Export]
        public int ReminderStatus { get; set; }

        /// <summary>
        /// which type this reminder has
        /// </summary>
        [Import]
        [Export]
        public int ReminderType { get; set; }

        /// <summary>
        /// hashcode of serial or invoice related to this reminder
        /// </summary>
        [Import]
        [Export]
        public string Assignment { get; set; }

        /// <summary>
        /// the process
        /// </summary>
        [Import(cascadeConvert: true)]
        [Export(cascadeConvert: false)]
        public ProcessDto Process { get; set; }

        /// <summary>
        /// the process
        /// </summary>
        [Import(cascadeConvert: true)]
        [Export(cascadeConvert: false)]
        public ProcessDto Process2 { get; set; }

        /// <summary>
        /// the article
        /// </summary>
        [Import]
        [Export]
        public string ArticleSummaryHashcode { get; set; }

        /// <summary>
        /// the article
        /// </summary>
        [Import]
        [Export]
        public string ArticleHashcode { get; set; }

        /// <summary>
        /// Hashcode of ProcessPosition/Dispostion/Timetable
        /// </summary>
        [Import]
        [Export]
        public string CompletionConditionObjectHashcode { get; set; }

        /// <summary>
        /// Held as an int; goes with CompletionConditionObjectHashcode.
        /// </summary>
        [Import]
        [Export]
        public int ReminderAutomaticCompletionCondition { get; set; }

        /// <summary>
        /// Reminder details text.
        /// </summary>
        [Import]
        [Export]
        public string Details { get; set; }

        /// <summary>
        /// Mail text.
        /// </summary>
        [Import]
        [Export]
        public string Mail { get; set; }
    }
}
