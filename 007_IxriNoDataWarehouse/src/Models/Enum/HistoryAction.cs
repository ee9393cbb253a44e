/*
 * Defines a fixed set of history action values, each pairing a constant string code with a numeric
 * code and a translated display name. GetActions builds all thirty-four instances once into a
 * static cache, using the translation collection of the Configuration passed on that first call.
 * It returns them as a list sorted by display name. Both GetAction overloads go through GetActions
 * and scan that sorted list for a matching numeric or string code, returning null when nothing
 * matches. Because the constructor is private, the cached entries are the only instances, so
 * callers compare codes rather than create new values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// Enum-like type whose members are objects rather than enum values, so each can carry a
    /// localized DisplayName alongside its stable string and numeric codes.
    /// </summary>
    public class HistoryAction: TranslatableEnum
    {

        /// <summary>
        /// Returns every action sorted by DisplayName, building the shared cache on the first call.
        /// The configuration argument is only read while the cache is empty, so translations come
        /// from whichever configuration reached this method first, and later configurations have no
        /// effect on the names.
        /// </summary>
        public static List<HistoryAction> GetActions( Configuration configuration)
        {
            // The null check is the only guard on the cache; once filled, the list is never
            // rebuilt or cleared within this class.
            if (_actions == null)
            {
                // Numeric codes are assigned in sequence from 0 to 33, one per constant, so each
                // numeric code maps to exactly one string code.
                _actions = new List<HistoryAction>();
                // Setting _value in an object initializer works only because this code sits inside
                // the class, where the private field is visible.
                _actions.Add( new HistoryAction(){ _value = HistoryAction.UNDEFINED, NumericValue = 0, DisplayName = configuration.TranslationCollection.GetTranslation("Undefined") } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.CREATED, NumericValue = 1, DisplayName = configuration.TranslationCollection.GetTranslation("HistoryCreated") } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.EDITED, NumericValue = 2, DisplayName = configuration.TranslationCollection.GetTranslation("HistoryEdited") } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.DUPLICATED, NumericValue = 3, DisplayName = configuration.TranslationCollection.GetTranslation("HistoryDuplicated") } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.DELETED, NumericValue = 4, DisplayName = configuration.TranslationCollection.GetTranslation("HistoryDeleted") } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.EXPORTED, NumericValue = 5, DisplayName = configuration.TranslationCollection.GetTranslation("HistoryExported") } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.PRINTED, NumericValue = 6, DisplayName = configuration.TranslationCollection.GetTranslation("HistoryPrinted") } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.SENT, NumericValue = 7, DisplayName = configuration.TranslationCollection.GetTranslation("HistorySent") } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.MISSEDCALL, NumericValue = 8, DisplayName = configuration.TranslationCollection.GetTranslation("HistoryMissedCall") } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.UNANSWEREDCALL, NumericValue = 9, DisplayName = configuration.TranslationCollection.GetTranslation("HistoryUnansweredCall") } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.INCOMINGCALL, NumericValue = 10, DisplayName = configuration.TranslationCollection.GetTranslation("HistoryIncomingCall") } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.OUTGOINGCALL, NumericValue = 11, DisplayName = configuration.TranslationCollection.GetTranslation("HistoryOutgoingCall") } );
                // For this entry and the next three, the translation key is the constant's own
                // value, such as "ADDED", rather than a "History..." key as used by most other
                // entries.
                _actions.Add( new HistoryAction(){ _value = HistoryAction.ADDED, NumericValue = 12, DisplayName = configuration.TranslationCollection.GetTranslation(HistoryAction.ADDED) } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.ARCHIVED, NumericValue = 13, DisplayName = configuration.TranslationCollection.GetTranslation(HistoryAction.ARCHIVED) } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.UNARCHIVED, NumericValue = 14, DisplayName = configuration.TranslationCollection.GetTranslation(HistoryAction.UNARCHIVED) } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.CANCELLED, NumericValue = 15, DisplayName = configuration.TranslationCollection.GetTranslation(HistoryAction.CANCELLED) } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.AUTHORIZEDFOREDITING, NumericValue = 16, DisplayName = configuration.TranslationCollection.GetTranslation("HistoryAuthorizedForEditing") } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.EXECUTED, NumericValue = 17, DisplayName = configuration.TranslationCollection.GetTranslation("HistoryExecuted") } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.ARCHIVEDFREEOFCHARGE, NumericValue = 18, DisplayName = configuration.TranslationCollection.GetTranslation("HistoryArchivedFreeOfCharge") } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.OPTINSENT, NumericValue = 19, DisplayName = configuration.TranslationCollection.GetTranslation("OptInSent") } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.OPTINCONFIRMED, NumericValue = 20, DisplayName = configuration.TranslationCollection.GetTranslation("OptInConfirmed") } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.OPTOUT, NumericValue = 21, DisplayName = configuration.TranslationCollection.GetTranslation("OptOut") } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.NEWSLETTERSENT, NumericValue = 22, DisplayName = configuration.TranslationCollection.GetTranslation("NewsletterSent") } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.CHANGEPROCESSIDENTIFIER, NumericValue = 23, DisplayName = configuration.TranslationCollection.GetTranslation("HistoryChangedProcessIdentifier") } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.EXPORTEDEMAIL, NumericValue = 24, DisplayName = configuration.TranslationCollection.GetTranslation("HistoryExportedEmail") } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.CONFIRMED, NumericValue = 25, DisplayName = configuration.TranslationCollection.GetTranslation("HistoryConfirmed") } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.EXPORTLOCKED, NumericValue = 26, DisplayName = configuration.TranslationCollection.GetTranslation("HistoryExportLocked") } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.EXPORTUNLOCKED, NumericValue = 27, DisplayName = configuration.TranslationCollection.GetTranslation("HistoryExportUnlocked") } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.DATEV2EXPORTUNLOCKED, NumericValue = 28, DisplayName = configuration.TranslationCollection.GetTranslation("HistoryDATEV2ExportUnlocked") } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.ASSIGNMENTSTOLEN, NumericValue = 29, DisplayName = configuration.TranslationCollection.GetTranslation("HistoryAssignmentStolen") } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.DELETED_WITH_STOCK, NumericValue = 30, DisplayName = configuration.TranslationCollection.GetTranslation("HistoryArticleStillHasStockDeletedDetail") } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.SYNC_POSITION_FROM_SOURCE_ARTICLE, NumericValue = 31, DisplayName = configuration.TranslationCollection.GetTranslation("HistorySyncPositionFromSourceArticle") } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.ARCHIVED_WITH_STOCK, NumericValue = 32, DisplayName = configuration.TranslationCollection.GetTranslation("HistoryArticleStillHasStockArchivedDetail") } );
                _actions.Add( new HistoryAction(){ _value = HistoryAction.SESSION_CLOSED, NumericValue = 33, DisplayName = configuration.TranslationCollection.GetTranslation("HistorySessionClosed") } );
            }
            // OrderBy followed by ToList yields a fresh list on every call, so sorting or editing
            // the returned list leaves the cache's insertion order untouched. The HistoryAction
            // objects inside it are still the cached instances, and the order follows whatever
            // text the translations produced.
            return _actions.OrderBy(a => a.DisplayName).ToList();
        }

        /// <summary>
        /// Returns the action for the given numeric value.
        /// </summary>
        /// <param name="numericValue">The numeric value of the action.</param>
        /// <returns>Returns the <see cref="HistoryAction"/> for the value.</returns>
        public static HistoryAction GetAction( Configuration configuration, int numericValue)
        {
            // Stays null unless the loop finds a match, which is what callers receive for an
            // unknown code.
            HistoryAction retValue = null;
            // This lookup also fills the cache on first use, so calling GetAction before
            // GetActions is allowed.
            List<HistoryAction> actions = GetActions( configuration);
            for (int i = 0; i < actions.Count; i++)
            {
                // Numeric codes in the cache are distinct, so at most one entry can match. For
                // example, 4 finds the DELETED entry wherever its display name placed it in the
                // sorted list, while 34 or -1 finds nothing and leaves retValue null.
                if (actions[i].NumericValue == numericValue)
                {
                    retValue = actions[i];
                    break;
                }
            }
			
            // The method returns null rather than throwing, so callers must check the result
            // before reading DisplayName or Value.
            return retValue;
        }

        /// <summary>
        /// Returns the action for the given string value.
        /// </summary>
        /// <param name="value">The string value of the action.</param>
        /// <returns>Returns the <see cref="HistoryAction"/> for the value.</returns>
        public static HistoryAction GetAction( Configuration configuration, string value)
        {
            // Null stays the result when no cached code equals the given string.
            HistoryAction retValue = null;
            List<HistoryAction> actions = GetActions( configuration);
            for (int i = 0; i < actions.Count; i++)
            {
                // String == is an exact, case-sensitive ordinal comparison. "DELETED" matches, but
                // "deleted" or " DELETED" return null, and a null argument matches nothing because
                // every cached _value comes from a non-null constant.
                if (actions[i].Value == value)
                {
                    retValue = actions[i];
                    break;
                }
            }

            // Returns the cached instance itself, so reference comparison with another lookup of
            // the same code also holds.
            return retValue;
        }

        #region Constants

        /// <summary>
        /// These strings are the stable codes held in Value and matched by GetAction(configuration,
        /// string). Four of them also double as translation keys in GetActions.
        /// </summary>
        public const string UNDEFINED = "UNDEFINED";
        public const string CREATED = "CREATED";
        public const string EDITED = "EDITED";
        public const string DUPLICATED = "DUPLICATED";
        public const string DELETED = "DELETED";
        public const string EXPORTED = "EXPORTED";
        public const string PRINTED = "PRINTED";
        public const string SENT = "SENT";
        public const string MISSEDCALL = "MISSEDCALL";
        public const string UNANSWEREDCALL = "UNANSWEREDCALL";
        public const string INCOMINGCALL = "INCOMINGCALL";
        public const string OUTGOINGCALL = "OUTGOINGCALL";
        public const string ADDED = "ADDED";
        public const string ARCHIVED = "ARCHIVED";
        public const string UNARCHIVED = "UNARCHIVED";
        public const string CANCELLED = "CANCELLED";
        public const string AUTHORIZEDFOREDITING = "AUTHORIZEDFOREDITING";
        public const string EXECUTED = "EXECUTED";
        public const string ARCHIVEDFREEOFCHARGE = "ARCHIVEDFREEOFCHARGE";
        public const string OPTINSENT = "OPTINSENT";
        public const string OPTINCONFIRMED = "OPTINCONFIRMED";
        public const string OPTOUT = "OPTOUT";
        public const string NEWSLETTERSENT = "NEWSLETTERSENT";
        public const string CHANGEPROCESSIDENTIFIER = "CHANGEPROCESSIDENTIFIER";
        public const string EXPORTEDEMAIL = "EXPORTEDEMAIL";
        public const string CONFIRMED = "CONFIRMED";
        public const string EXPORTLOCKED = "EXPORTLOCKED";
        public const string EXPORTUNLOCKED = "EXPORTUNLOCKED";
        public const string DATEV2EXPORTUNLOCKED = "DATEV2EXPORTUNLOCKED";
        public const string ASSIGNMENTSTOLEN = "ASSIGNMENTSTOLEN";
        public const string DELETED_WITH_STOCK = "DELETED_WITH_STOCK";
        public const string SYNC_POSITION_FROM_SOURCE_ARTICLE = "SYNC_POSITION_FROM_SOURCE_ARTICLE";
        public const string ARCHIVED_WITH_STOCK = "ARCHIVED_WITH_STOCK";
        public const string SESSION_CLOSED = "SESSION_CLOSED";
  
        #endregion

        #region Member
        /// <summary>
        /// Shared by all callers and filled once by GetActions; it holds entries in insertion
        /// order, which is numeric order 0 to 33.
        /// </summary>
        private static List<HistoryAction> _actions;
        /// <summary>
        /// Assigned only in GetActions through the object initializer, and exposed read-only
        /// through Value.
        /// </summary>
        private string _value;
        #endregion
        
        /// <summary>
        /// Constructor.
        /// </summary>
        private HistoryAction() 
        {
            
        }

        /// <summary>
        /// Returns the value of the action.
        /// </summary>
        public string Value => _value;


        /// <summary>
        /// Override for ToString() function.
        /// </summary>
        /// <returns>Returns the DisplayName.</returns>
        public override string ToString()
        {
            // Displays the translated name, the same text GetActions sorts by, so the wording
            // depends on the configuration used when the cache was first built.
            return DisplayName;
        }

    }
}
