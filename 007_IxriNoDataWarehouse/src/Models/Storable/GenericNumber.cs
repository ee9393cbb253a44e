/*
 * Represents a number sequence row in sys_genericnumber and hands out formatted numbers from it.
 * ReserveNumber opens a serializable transaction, reloads the row with Load, renders Pattern with
 * the current Counter through PatternConverter, and fills optional replacements and brace blocks
 * via ConvertBlocks. It then increments Counter and writes the row back with Update before
 * committing. Counter is an in-memory value over the persisted DbCounter: Load sets both, Update
 * copies Counter into DbCounter after a successful write, and Reset discards local changes. Failed
 * reservations are rolled back and retried with growing delays.
 */
using DatabaseApi.Adapter;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using System;
using System.Data;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// The date and deletion column names here match the ColumnOverrideName values on the Created,
    /// Changed and IsDeleted re-declarations below.
    /// </summary>
    [StorableClass(TableName = "sys_genericnumber", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class GenericNumber : StorableBase
    {
        #region Private variables

        private string _name;
        private string _translationCode;
        /// <summary>
        /// Last counter value read from or written to the database; Counter may run ahead of it
        /// until the next Update.
        /// </summary>
        private int _dbCounter;
        private string _pattern;
        private int _offset;
        private int _poolBuffer;
        private GenericNumberOwnerGroup _ownerGroup;
        private GenericNumberType _type;
        private Client _client = null;
        #endregion

        #region Public variables

        [StorableProperty]
        public string Name
        {
            get => _name;
            set => SetPropertyField(ref _name, value, nameof(Name));
        }

        [StorableProperty]
        public string TranslationCode
        {
            get => _translationCode;
            set => SetPropertyField(ref _translationCode, value, nameof(TranslationCode));
        }

        /// <summary>
        /// Persisted under the Counter column. Once Counter holds its own value, assigning
        /// DbCounter directly no longer changes what Counter returns.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "Counter")]
        [Obsolete("SURE YOU WANT TO USE THIS? YOU PROBABLY WANT TO CHANGE THIS BY USING RESERVENUMBER() INSTEAD.")]
        public int DbCounter
        {
            get => _dbCounter;
            set => SetPropertyField(ref _dbCounter, value, nameof(DbCounter));
        }

        [StorableProperty]
        public string Pattern
        {
            get => _pattern;
            set => SetPropertyField(ref _pattern, value, nameof(Pattern));
        }

        [StorableProperty]
        public int Offset
        {
            get => _offset;
            set
            {
                SetPropertyField(ref _offset, value, nameof(Offset));
            }

        }

        [StorableProperty]
        public int PoolBuffer
        {
            get => _poolBuffer;
            set => SetPropertyField(ref _poolBuffer, value, nameof(PoolBuffer));
        }

        [StorableProperty(ColumnOverrideName = "OwnerGroup")]
        public GenericNumberOwnerGroup OwnerGroup
        {
            get => _ownerGroup;
            set => SetPropertyField(ref _ownerGroup, value, nameof(OwnerGroup));
        }

        [StorableProperty(ColumnOverrideName = "Type")]
        public GenericNumberType Type
        {
            get => _type;
            set => SetPropertyField(ref _type, value, nameof(Type));
        }

        [StorableProperty]
        public Client Client
        {
            get => _client;
            set => SetPropertyField(ref _client, value, nameof(Client));
        }

        /// <summary>
        /// Re-declared with new so the StorableProperty attribute can name the column; reads and
        /// writes pass straight through to the base member.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get => base.Created;
            set => base.Created = value;
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get => base.Changed;
            set => base.Changed = value;
        }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get => base.IsDeleted;
            set => base.IsDeleted = value;
        }

        /// <summary>
        /// Returns the local _counter when set, otherwise DbCounter. For example, with DbCounter 41
        /// and no local value it reads 41; after Counter += 1 it reads 42, while DbCounter stays 41
        /// until Update.
        /// </summary>
        public int Counter
        {
            get
            {
                return _counter ?? DbCounter;
            }
            set
            {
                _counter = value;
            }
        }

        #endregion

        #region Delegates and events
        /// <summary>
        /// ConvertBlocks raises OnGenericCounterUsed once per resolved GenericCounter block,
        /// passing the block's counter name first and its formatted value second.
        /// </summary>
        public delegate void CounterUsedDelegate(string counterPattern = null, string counterValue = null);
        /// <summary>
        /// Null until Load or a caller assigns Counter; while null, Counter reads DbCounter.
        /// </summary>
        private int? _counter;

        public delegate void PropertyUsedDelegate(string propertyName = null, string propertyValue = null);

        public event CounterUsedDelegate OnGenericCounterUsed;

        public event PropertyUsedDelegate OnGenericPropertyUsed;


        #endregion

        /// <summary>
        /// Looks the code up again on every read; returns null when TranslationCode is null or
        /// empty.
        /// </summary>
        public string TranslatedName
        {
            get
            {
                if (!string.IsNullOrEmpty(TranslationCode)) {
                    return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(TranslationCode);
                };
                return null;
            }
        }

        public GenericNumber() : base()
        {
            Type = GenericNumberType.Default;
        }

        public void Load()
        {
            Load(null);
        }

        /// <summary>
        /// Reads the row identified by Hashcode. With a transaction, the exclusive stored procedure
        /// is used and the command is bound to that transaction's connection, so the read joins the
        /// serializable transaction opened by ReserveNumber. Counter and DbCounter are both set
        /// from the same column, so they match after loading.
        /// </summary>
        private void Load(IDbTransaction transaction)
        {
            try
            {
                string storedproc = "SYS_GENERIC_NUMBERS_LOAD_DEFINITION";
                if (transaction != null)
                {
                    storedproc = "SYS_GENERIC_NUMBERS_LOAD_DEFINITION_EXCLUSIVE";
                }

                DataCollection.CurrentInstance.Client.QueueDbStoredProcCommand(
                    commandName: storedproc,
                    useOpenCommand: (command) =>
                    {
                        if (transaction != null)
                        {
                            command.Transaction = transaction;

                            command.Connection = transaction.Connection;
                        }

                        command.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@hashcode", Hashcode));

                        using (IDataReader reader = command.ExecuteReader())
                        {
                            // If the hashcode has no row, the fields keep their previous values.
                            // Failures are logged; without a transaction they are swallowed, so
                            // the caller continues with stale data.
                            while (reader.Read())
                            {
                                Counter = ReaderConversion.ToInt32(reader, "Counter");
                                DbCounter = ReaderConversion.ToInt32(reader, "Counter");
                                Pattern = ReaderConversion.ToString(reader, "Pattern");
                                Offset = ReaderConversion.ToInt32(reader, "Offset");                                
                                PoolBuffer = ReaderConversion.ToInt32(reader, "PoolBuffer");
                            }
                        }
                    });
            }
            catch (Exception e)
            {
                // Only the transactional path rethrows, letting ReserveNumber's catch roll back
                // and retry.
                e.Log(this);
                if (transaction != null)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Unlike a non-transactional Load, this rethrows after logging, so a failed write aborts
        /// ReserveNumber and triggers its rollback and retry.
        /// </summary>
        private void Update(IDbTransaction transaction)
        {
            try
            {
                DataCollection.CurrentInstance.Client.QueueDbStoredProcCommand(
                    commandName: "SYS_GENERIC_NUMBERS_UPDATE_DEFINITION",
                    useOpenCommand: (command) =>
                    {
                        // Binding the command to the transaction's connection keeps the write in
                        // the same transaction as the preceding Load.
                        if (transaction != null)
                        {
                            command.Transaction = transaction;
                            command.Connection = transaction.Connection;
                        }

                        command.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@hashcode", Hashcode));
                        command.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@counter", Counter));
                        command.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@pattern", Pattern));
                        command.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@offset", Offset));
                        command.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@poolBuffer", PoolBuffer));
                        command.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@lastModifiedByHashcode", DataCollection.CurrentInstance.CurrentUser.Hashcode));
                        command.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@user", DataCollection.CurrentInstance.Configuration.User));

                        command.ExecuteNonQuery();
                    });

                // Reached only after the command succeeded, so DbCounter matches what was written
                // and a later Reset returns to it.
                DbCounter = Counter;
            }
            catch (Exception e)
            {
                e.Log(this);
                throw;
            }
        }

        private void Update()
        {
            Update(null);
        }

        /// <summary>
        /// Drops unsaved increments by copying DbCounter into Counter; the local value stays set
        /// rather than returning to null.
        /// </summary>
        public void Reset()
        {
            Counter = DbCounter;
        }

        /// <summary>
        /// Returns the next number and advances the stored counter. If the row holds counter 7, the
        /// result is rendered from 7 and the row is saved with 8. retryCounter counts failed
        /// attempts across the recursive retries; callers start at 0.
        /// </summary>
        public string ReserveNumber(TextReplacementList optionalParameters = null, int retryCounter = 0)
        {
            string resultString = string.Empty;
            IDbTransaction transaction = null;

            try
            {
                // Serializable isolation together with the exclusive load keeps concurrent
                // reservations from committing the same counter value.
                transaction = DataCollection.CurrentInstance.Client.CreateOpenConnection().BeginTransaction(IsolationLevel.Serializable);
                if (transaction != null && transaction.Connection != null)
                {
                    // Disposes the connection when this block ends, in addition to the Close in
                    // finally.
                    using var _ = transaction.Connection;

                    Load(transaction);
                    // The pattern is rendered before the increment, so the returned number uses
                    // the value read from the row.
                    resultString = PatternConverter.ConvertPattern(DataCollection.CurrentInstance.Configuration, Pattern, Counter);
                    if (optionalParameters != null)
                    {
                        // Replacements run before ConvertBlocks, so any brace blocks they insert
                        // are resolved as well.
                        resultString = optionalParameters.Replace(resultString);
                    }

                    resultString = ConvertBlocks(resultString);
                    
                    Counter += 1;

                    Update(transaction);
                    transaction.Commit();
                }
                else
                {
                    // Used when no transaction or connection came back. It loads, renders and
                    // saves without a transaction, and without optional replacements or block
                    // conversion.
                    Load();
                    resultString = PatternConverter.ConvertPattern(DataCollection.CurrentInstance.Configuration, Pattern, Counter);
                    Counter += 1;

                    Update();
                }

                // Success clears the count so the retry check below is skipped.
                retryCounter = 0;
            }
            catch (Exception exception)
            {
                retryCounter++;

                if (transaction != null && transaction.Connection != null && transaction.Connection.State == ConnectionState.Open)
                {
                    transaction.Rollback();
                }
                ExceptionLog.Log("Error reserving number. Attempt number: " + retryCounter + ". Counter at: " + Counter, this);
                ExceptionLog.Log(exception.ToString(), this);
            } finally
            {
                if (transaction != null && transaction.Connection != null)
                {
                    transaction.Connection.Close();
                }
            }

            // Retries up to four times, waiting 100, 200, 300 and 400 ms. After the fifth failure
            // it returns that attempt's resultString, which is empty if the failure came before
            // rendering.
            if (retryCounter > 0 && retryCounter < 5)
            {
                System.Threading.Thread.Sleep(retryCounter * 100);
                // Each retry opens a fresh transaction and reloads the row, so it formats from the
                // current stored counter.
                resultString = ReserveNumber(optionalParameters, retryCounter);
            }

            return resultString;
        }

        /// <summary>
        /// The regex only matches braces with none inside, and the loop repeats until no match
        /// remains, so nested blocks resolve from the innermost outward. Unrecognized blocks lose
        /// their braces and keep their text, so {abc} becomes abc.
        /// </summary>
        public string ConvertBlocks(string input)
        {
            /*
             * Matches: 
             *     {GenericCounter:NAME}
             *     {GenericCounter:NAME:0000}
             *     {GenericProperty:NAME:THE-VALUE}
             */ 
            System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex(@"\{([^{}]*)\}");
            string returnValue = input;

            while (rx.IsMatch(returnValue))
            {
                returnValue = rx.Replace(returnValue, match =>
                {
                    string matchValue = match.Groups[1].Value;
                    if (matchValue.Contains("GenericCounter:"))
                    {
                        // Splitting on ':' means names and formats cannot contain colons. Other
                        // part counts fall through and end up returned as plain text.
                        string[] genericCounterParts = matchValue.Split(':');
                        if (genericCounterParts.Length == 2)
                        {
                            // No pattern - use default:
                            string counterValue = GenericCounter.GetSaveNextCounterValue(Hashcode, genericCounterParts[1]).ToString("d2");
                            OnGenericCounterUsed?.Invoke(genericCounterParts[1], counterValue);
                            return counterValue;
                        }

                        if (genericCounterParts.Length == 3)
                        {
                            // Has pattern:
                            string counterPattern = genericCounterParts[2];
                            // The third part is used as a .NET numeric format string, so
                            // {GenericCounter:NAME:0000} turns 7 into 0007.
                            string counterValue = GenericCounter.GetSaveNextCounterValue(Hashcode, genericCounterParts[1]).ToString(counterPattern);
                            OnGenericCounterUsed?.Invoke(genericCounterParts[1], counterValue);
                            return counterValue;
                        }

                    }

                    // {GenericProperty:Color:Red} becomes Red and raises OnGenericPropertyUsed
                    // with Color and Red.
                    if (matchValue.Contains("GenericProperty:"))
                    {
                        string[] genericPropertyParts = matchValue.Split(':');
                        if (genericPropertyParts.Length == 3)
                        {
                            string propertyName = genericPropertyParts[1];
                            string propertyValue = genericPropertyParts[2];
                            OnGenericPropertyUsed?.Invoke(propertyName, propertyValue);
                            return propertyValue;
                        }
                    }

                    return matchValue;
                });
            }

            return returnValue;
        }

        /// <summary>
        /// Renders Pattern with the current Counter without reserving: nothing is loaded,
        /// incremented or saved.
        /// </summary>
        public string ToPatternString() => PatternConverter.ConvertPattern(DataCollection.CurrentInstance.Configuration, Pattern, Counter, null);

        /// <summary>
        /// Uses Name, else the translated name, else Pattern, then appends the client's company
        /// after a translated Client label when a client is set.
        /// </summary>
        public override string ToString()
        {
            string resultString = string.Empty;

            if (!string.IsNullOrEmpty(Name))
            {
                resultString = Name;
            }
            else if (!string.IsNullOrEmpty(TranslatedName))
            {
                resultString = TranslatedName;
            }
            else
            {
                resultString = Pattern;
            }

            if (Client != null)
            {
                resultString = $"{resultString} ({DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("Client")}: {Client.Company})";
            }

            return resultString;
        }
    }
}
