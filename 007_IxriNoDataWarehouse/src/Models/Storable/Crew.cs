/*
 * Crew extends Person with crew-only data: a hire status, a switch for time-request e-mails, an
 * average hourly rate, monthly hours, a sensitive text field, skills and contracts. Load, Store,
 * Update and Delete each run the Person step first and then crew-specific stored procedures
 * through the inherited _client, logging and rethrowing any exception. Skills arrive from the
 * database as hashcodes, become ISkill objects through AugmentSkills, and are edited through the
 * AddedSkills and RemovedSkills lists, which Store and Update write out and then empty. The class
 * also provides export and import hooks and a sample instance.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using System.Collections.Generic;
using System.Data;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Controller;
using System.Text;
using RenreTra.LocalData.Clients;
using Microsoft.Extensions.DependencyInjection;
using Configuration = IxriNo.DataWarehouse.Models.Config.Configuration;


namespace IxriNo.DataWarehouse.Models.Storable
{
    public class Crew : Person, IStorable, Export.IExportable, Import.IImportable
    {
        /// <summary>
        /// Each new crew member gets a fresh 32-character hex hashcode (Guid format "N"), the Crew
        /// person type and empty lists. This keeps the skill and contract members non-null right
        /// after construction.
        /// </summary>
        public Crew()
        {
            this.Hashcode = Guid.NewGuid().ToString("N");
            this.PersonType = Enum.PersonType.Crew;
            this.SkillHashcodes = new List<string>();
            this.Skills = new List<ISkill>();
            this.AddedSkills = new List<ISkill>();
            this.RemovedSkills = new List<ISkill>();
            Contracts = new List<Contract>();
        }
        
        /// <summary>
        /// Skill keys as stored in the database. LoadSkills fills this list and AugmentSkills
        /// resolves it into Skills.
        /// </summary>
        public List<string> SkillHashcodes { get; set; }
        
        public List<ISkill> Skills { get; set; }

        /// <summary>
        /// Skills to link on the next Store or Update. Both methods empty this list after passing a
        /// create command per entry to the client.
        /// </summary>
        public List<ISkill> AddedSkills { get; set; }

        /// <summary>
        /// Skills to unlink. Only Update and Delete send delete commands for these entries; Store
        /// just empties the list.
        /// </summary>
        public List<ISkill> RemovedSkills { get; set; }

        /// <summary>
        /// Builds display text from the CrewSkill entries of Skills, joined with ", " using each
        /// entry's ToString. The type test is exact, so other ISkill types and subclasses of
        /// CrewSkill are left out. For example, CrewSkills A and B give "A, B", while a null or
        /// empty Skills gives an empty string.
        /// </summary>
        public string SkillsColumn
        {
            get
            {
                var value = string.Empty;
                if (Skills != null && Skills.Count > 0)
                {
                    var sb = new StringBuilder();
                    var all = Skills.Where(skill => skill.GetType() == typeof(CrewSkill)).Cast<CrewSkill>().ToList();
                    // If Skills holds no CrewSkill, last is null and the column stays empty.
                    var last = all.LastOrDefault();
                    foreach (var item in all)
                    {
                        sb.Append(string.Format("{0}", item.ToString()));

                        // The separator is left out after the entry that is the same object as the
                        // last one.
                        if (item != last)
                            sb.Append(", ");
                    }

                    value = sb.ToString();
                }

                return value;
            }
        }

        /// <summary>
        /// Stored key of the hire status. The HireStatus setter keeps it in step, while the
        /// definition loaders set it directly without touching HireStatus.
        /// </summary>
        public string HireStatusHashcode { get; set; }

        private HireStatus _hireStatus;
        public HireStatus HireStatus
        {
            get { return _hireStatus; }
            // Setting null, or a status whose Hashcode is null or empty, sets HireStatusHashcode
            // to null.
            set
            {
                _hireStatus = value;
                if (_hireStatus != null && !string.IsNullOrEmpty(_hireStatus.Hashcode))
                    HireStatusHashcode = _hireStatus.Hashcode;
                else
                    HireStatusHashcode = null;
            }
        }

        public List<Contract> Contracts { get; set; }

        /// <summary>
        /// Defaults to true for a new crew member until a loaded definition overrides it.
        /// </summary>
        private bool _enableTimeRequestEmails = true;
        public bool EnableTimeRequestEmails
        {
            get { return _enableTimeRequestEmails; }
            set { _enableTimeRequestEmails = value; }
        }
        public decimal CalculatedAverageHourlyRate { get; set; }
        public decimal MonthlyHours { get; set; }

        /// <summary>
        /// No method in this class sets this flag.
        /// </summary>
        private bool _skillsLoaded;
        public bool SkillsLoaded
        {
            get { return _skillsLoaded; }
            set { _skillsLoaded = value; }
        }

        /// <summary>
        /// Raw value that the definition procedures read and write with no rights check. The check
        /// applies only to SensitiveDataColumn.
        /// </summary>
        public string SensitiveData { get; set; }
        /// <summary>
        /// Returns SensitiveData only when the current user's combined rights bit mask passes the
        /// READ_SENSITIVE_DATA check for the Crew right container in the current configuration.
        /// Otherwise it returns an empty string, so a column bound to this property shows nothing
        /// to users without that right.
        /// </summary>
        public string SensitiveDataColumn
        {
            get
            {
                return UserRightsController.ProoveUserRight(
                    DataCollection.CurrentInstance.Configuration,
                    DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask,
                    UserRightContainer.Crew,
                    "READ_SENSITIVE_DATA"
                    ) ? SensitiveData : string.Empty;
            }
        }
        

        /// <summary>
        /// Runs the Person load first and then reads the definition, skill hashcodes and contracts
        /// by this person's Hashcode. The HireStatus and Skills objects are not resolved here;
        /// AugmentHireStatus and AugmentSkills must be called afterwards with a DataCollection.
        /// </summary>
        public void Load()
        {
            try
            {
                base.Load();
                LoadCrewDefinition();
                LoadSkills();
                LoadContracts();
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Looks up HireStatusHashcode through the collection's indexer and writes the backing
        /// field directly, so HireStatusHashcode keeps its loaded value instead of being rewritten
        /// by the setter. Call it only after the definition has been loaded.
        /// </summary>
        public void AugmentHireStatus(DataCollection dataCollection)
        {
            _hireStatus = dataCollection.HireStatusCollection[this.HireStatusHashcode];
        }
        
        /// <summary>
        /// Empties the pending added and removed lists, because they refer to the previous skill
        /// set. It then replaces Skills with whatever the skills collection returns for the current
        /// SkillHashcodes.
        /// </summary>
        public void AugmentSkills(DataCollection dataCollection)
        {
            Skills.Clear();
            AddedSkills.Clear();
            RemovedSkills.Clear();
            Skills = dataCollection.SkillsCollection[this.SkillHashcodes];
        }

        /// <summary>
        /// Reads this person's crew row by Hashcode. If several rows come back, the values of the
        /// last one remain; if none come back, the fields keep their current values.
        /// </summary>
        public void LoadCrewDefinition()
        {
            try
            {
                _client.QueueDbStoredProcCommand("PUBLIC_PERSON_CREW_GET_DEFINITION", command =>
                {
                    command.Parameters.Add(_client.CreateParameter("@personHashcode", Hashcode));

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            HireStatusHashcode = ReaderConversion.ToString(reader, "HireStatusHashcode");
                            EnableTimeRequestEmails = ReaderConversion.ToBool(reader, "EnableTimeRequestEmails");
                            CalculatedAverageHourlyRate = ReaderConversion.ToDecimal(reader, "CalculatedAverageHourlyRate");
                            MonthlyHours = ReaderConversion.ToDecimal(reader, "MonthlyHours");
                            SensitiveData = ReaderConversion.ToString(reader, "SensitiveData");
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Loads crew definitions for many persons with one procedure that returns all rows. Each
        /// row is matched to a Crew by PersonHashcode through a dictionary, and rows for persons
        /// not in the list are skipped. ToDictionary throws if two entries share a Hashcode; that
        /// exception is logged and rethrown.
        /// </summary>
        public static void BulkLoadCrewDefinitions(DatabaseApi.Adapter.Database client, List<Crew> persons)
        {
            try
            {
                var dict = persons.ToDictionary(p => p.Hashcode);

                client.QueueDbStoredProcCommand("PUBLIC_PERSON_CREW_GET_ALL_DEFINITIONS", command =>
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var Hashcode = ReaderConversion.ToString(reader, "PersonHashcode");
                            var crew = dict.GetValueOrDefault(Hashcode);

                            if(crew != null)
                            {
                                crew.HireStatusHashcode = ReaderConversion.ToString(reader, "HireStatusHashcode");
                                crew.EnableTimeRequestEmails = ReaderConversion.ToBool(reader, "EnableTimeRequestEmails");
                                crew.CalculatedAverageHourlyRate = ReaderConversion.ToDecimal(reader, "CalculatedAverageHourlyRate");
                                crew.MonthlyHours = ReaderConversion.ToDecimal(reader, "MonthlyHours");
                                crew.SensitiveData = ReaderConversion.ToString(reader, "SensitiveData");
                            }
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                ex.Log();
                throw;
            }
        }

        /// <summary>
        /// Empties the hashcode list first, so repeated loads do not pile up duplicates, then adds
        /// one SkillHashcode per returned row. This method has no try/catch of its own; Load
        /// provides it.
        /// </summary>
        public void LoadSkills()
        {
            SkillHashcodes.Clear();

            _client.QueueDbStoredProcCommand("PUBLIC_PERSON_CREW_GET_SKILLS", command =>
            {
                command.Parameters.Add(_client.CreateParameter("@personHashcode", Hashcode));

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        SkillHashcodes.Add(
                            ReaderConversion.ToString(reader, "SkillHashcode")
                        );
                    }
                }
            });
        }
        /// <summary>
        /// Takes contracts from the current DataCollection's in-memory contract list, not from the
        /// database, matching on the contract person's Hashcode. Contracts without a person are
        /// skipped, so that list must already be loaded for this to find anything.
        /// </summary>
        public void LoadContracts()
        { 
                Contracts = DataCollection.CurrentInstance.Contracts.Where(c => c.Person != null && c.Person.Hashcode == this.Hashcode).ToList();
        }


        /// <summary>
        /// Inserts the Person part, then the crew definition, then links for the pending added
        /// skills. Created and Changed are set to local time only after all three steps return
        /// without an exception.
        /// </summary>
        public void Store()
        {
            try
            {
                base.Store();
                StoreCrewDefinition();
                StoreSkills();

                Created = DateTime.Now;
                Changed = DateTime.Now;
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        void StoreCrewDefinition()
        {
            _client.QueueDbStoredProcCommand("PUBLIC_PERSON_CREW_CREATE_DEFINITION", command =>
            {
                command.Parameters.Add(_client.CreateParameter("@personHashcode", Hashcode));
                // A missing HireStatus is sent as an empty string here, whereas the HireStatus
                // setter stores a null HireStatusHashcode in that case.
                command.Parameters.Add(_client.CreateParameter("@hireStatusHashcode", this.HireStatus != null ? this.HireStatus.Hashcode : string.Empty));
                command.Parameters.Add(_client.CreateParameter("@enableTimeRequestEmails", EnableTimeRequestEmails));
                command.Parameters.Add(_client.CreateParameter("@calculatedAverageHourlyRate", CalculatedAverageHourlyRate));
                command.Parameters.Add(_client.CreateParameter("@monthlyHours", MonthlyHours));
                command.Parameters.Add(_client.CreateParameter("@sensitiveData", SensitiveData));
                command.ExecuteNonQuery();
            });
        }

        /// <summary>
        /// Creates one link row for each added skill, each with its own new GUID hashcode.
        /// RemovedSkills gets no delete commands here and is only emptied.
        /// </summary>
        void StoreSkills()
        {
            for (int i = 0; i < AddedSkills.Count; i++)
            {
                _client.QueueDbStoredProcCommand("PUBLIC_PERSON_CREW_CREATE_SKILL", command =>
                {
                    command.Parameters.Add(_client.CreateParameter("@hashcode", Guid.NewGuid().ToString("N")));
                    command.Parameters.Add(_client.CreateParameter("@personHashcode", Hashcode));
                    command.Parameters.Add(_client.CreateParameter("@skillHashcode", AddedSkills[i].Hashcode));
                    command.ExecuteNonQuery();
                });
            }

            AddedSkills.Clear();
            RemovedSkills.Clear();
        }
        /// <summary>
        /// Copies the Person data, then the hire status and skills. The clone's Skills and
        /// SkillHashcodes are the same list objects as the source's. AddedSkills is a new list
        /// holding every current skill, so a later Store of the clone creates links for all of
        /// them. clonedPerson must hold a Crew, or the casts throw InvalidCastException.
        /// </summary>
        public new void Clone(ref Person clonedPerson, bool cloneImages = true, bool cloneDocuments = true, bool cloneNotices = true)
        {
            base.Clone(ref clonedPerson, cloneImages, cloneDocuments, cloneNotices);
            ((Crew)clonedPerson).HireStatus = HireStatus;
            ((Crew)clonedPerson).Skills = this.Skills;
            ((Crew)clonedPerson).AddedSkills = new List<ISkill>(this.Skills);
            ((Crew)clonedPerson).SkillHashcodes = this.SkillHashcodes;
        }
        /// <summary>
        /// Updates the Person part, then the crew definition, then the skill link changes. Changed
        /// is set to local time only when all three succeed.
        /// </summary>
        public void Update()
        {
            try
            {
                base.Update();
                UpdateCrewDefinition();
                UpdateSkills();

                Changed = DateTime.Now;
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Sends the same parameters as StoreCrewDefinition, including the empty string for a
        /// missing HireStatus, to the update procedure.
        /// </summary>
        void UpdateCrewDefinition()
        {
            _client.QueueDbStoredProcCommand("PUBLIC_PERSON_CREW_UPDATE_DEFINITION", command =>
            {
                command.Parameters.Add(_client.CreateParameter("@personHashcode", Hashcode));
                command.Parameters.Add(_client.CreateParameter("@hireStatusHashcode", this.HireStatus != null ? this.HireStatus.Hashcode : string.Empty));
                command.Parameters.Add(_client.CreateParameter("@enableTimeRequestEmails", EnableTimeRequestEmails));
                command.Parameters.Add(_client.CreateParameter("@calculatedAverageHourlyRate", CalculatedAverageHourlyRate));
                command.Parameters.Add(_client.CreateParameter("@monthlyHours", MonthlyHours));
                command.Parameters.Add(_client.CreateParameter("@sensitiveData", SensitiveData));
                command.ExecuteNonQuery();
            });
        }

        /// <summary>
        /// Applies pending skill edits. It first creates a link with a new GUID for each added
        /// skill, then deletes the link for each removed skill by person and skill hashcode. Each
        /// list is emptied after its commands have been handed to the client.
        /// </summary>
        void UpdateSkills()
        {
            for (int i = 0; i < AddedSkills.Count; i++)
            {
                _client.QueueDbStoredProcCommand("PUBLIC_PERSON_CREW_CREATE_SKILL", command =>
                {
                    command.Parameters.Add(_client.CreateParameter("@hashcode", Guid.NewGuid().ToString("N")));
                    command.Parameters.Add(_client.CreateParameter("@personHashcode", Hashcode));
                    command.Parameters.Add(_client.CreateParameter("@skillHashcode", AddedSkills[i].Hashcode));
                    command.ExecuteNonQuery();
                });
            }
            AddedSkills.Clear();

            for (int i = 0; i < RemovedSkills.Count; i++)
            {
                _client.QueueDbStoredProcCommand("PUBLIC_PERSON_CREW_DELETE_SKILL", command =>
                {
                    command.Parameters.Add(_client.CreateParameter("@personHashcode", Hashcode));
                    command.Parameters.Add(_client.CreateParameter("@skillHashcode", RemovedSkills[i].Hashcode));
                    command.ExecuteNonQuery();
                });
            }
            RemovedSkills.Clear();
        }

        /// <summary>
        /// Removes the Person part, the crew definition and the skill links, then marks the
        /// contracts deleted. Skill links are deleted only for skills held in Skills or
        /// RemovedSkills at the time of the call.
        /// </summary>
        public void Delete()
        {
            try
            {
                base.Delete();
                DeleteCrewDefinition();
                DeleteSkills();
                DeleteContracts();
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        void DeleteCrewDefinition()
        {
            _client.QueueDbStoredProcCommand("PUBLIC_PERSON_CREW_DELETE_DEFINITION", command =>
            {
                command.Parameters.Add(_client.CreateParameter("@personHashcode", Hashcode));
                command.ExecuteNonQuery();
            });
        }

        /// <summary>
        /// Sends one delete per entry in Skills and another per entry in RemovedSkills. Neither
        /// list is emptied afterwards.
        /// </summary>
        void DeleteSkills()
        {
            for (int i = 0; i < Skills.Count; i++)
            {
                _client.QueueDbStoredProcCommand("PUBLIC_PERSON_CREW_DELETE_SKILL", command =>
                {
                    command.Parameters.Add(_client.CreateParameter("@personHashcode", Hashcode));
                    command.Parameters.Add(_client.CreateParameter("@skillHashcode", Skills[i].Hashcode));
                    command.ExecuteNonQuery();
                });
            }

            for (int i = 0; i < RemovedSkills.Count; i++)
            {
                _client.QueueDbStoredProcCommand("PUBLIC_PERSON_CREW_DELETE_SKILL", command =>
                {
                    command.Parameters.Add(_client.CreateParameter("@personHashcode", Hashcode));
                    command.Parameters.Add(_client.CreateParameter("@skillHashcode", RemovedSkills[i].Hashcode));
                    command.ExecuteNonQuery();
                });
            }
        }

        /// <summary>
        /// Marks every contract as deleted and changed, then passes each one to
        /// StoringProcessor.HandleStorable.
        /// </summary>
        void DeleteContracts()
        {           
            Contracts.ForEach(c => c.IsDeleted = true);

            // When BelvidorOwnConfigured is set, each contract's working time model is handled
            // too. A model with a WorkingTimeModelHashcode is deleted through the
            // WorkingTimeModelClient from that service provider and removed from the in-memory
            // WorkingTimeModels.
            if (DataCollection.CurrentInstance.BelvidorOwnConfigured)
            {
                var wtmClient = DataCollection.CurrentInstance.ServiceProviderOwnDatabase.GetRequiredService<WorkingTimeModelClient>();

                foreach(var contract in Contracts)
                {
                    if (contract.WorkingTimeModelHashcode != null)
                    {
                        wtmClient.DeleteAsync(contract.WorkingTimeModelHashcode);
                        DataCollection.CurrentInstance.WorkingTimeModels.Remove(contract.WorkingTimeModelHashcode);
                    }
                    contract.IsDeleted = contract.HasChanged = true;
                    StoringProcessor.HandleStorable(contract);
                }                
            }
            else
            {
                foreach(Contract c in Contracts)
                {
                    c.IsDeleted = c.HasChanged = true;
                   StoringProcessor.HandleStorable(c);
                }
            }
        }
                
        #region Export
        /// <summary>
        /// Export caption, taken from the translation key "Crew".
        /// </summary>
        public string ExportName
        {
            get
            {
                return Person.Configuration.TranslationCollection.GetTranslation("Crew");
            }
        }
        /// <summary>
        /// Uses the Person property lookup and turns a HireStatus value into its ToString text. A
        /// null result becomes an empty string, so callers of this method never receive null.
        /// </summary>
        public new object GetProperty(string key)
        {
            object value = null;
            try
            {
                value = base.GetProperty(key);

                if (value != null && value is HireStatus)
                    value = value.ToString();

                if (value == null)
                    return string.Empty;
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
            return value;
        }
        #endregion

        #region Import
        /// <summary>
        /// Starts from Person.ImportableProperties and adds two entries: the personnel number,
        /// mapped onto CustomerNumber, and the hire status, which uses the HireStatus conversion
        /// type.
        /// </summary>
        public static List<ImportableProperty> ImportableProperties
        {
            get
            {
                var properties = Person.ImportableProperties;

                properties.Add(new ImportableProperty()
                {
                    Property = "CustomerNumber",
                    Name = Configuration.Instance.TranslationCollection.GetTranslation("GridPersonnelNumber")
                });
                properties.Add(new ImportableProperty()
                {
                    Property = "HireStatus",
                    Name = Configuration.Instance.TranslationCollection.GetTranslation("GridHireStatus"),
                    ConversionType = ImportConversionType.HireStatus
                });

                return properties;
            }
        }
        /// <summary>
        /// The key test ignores case, so "hirestatus" also matches. The value must be a HireStatus
        /// or null, or the cast throws. Going through the HireStatus setter keeps
        /// HireStatusHashcode in step; all other keys go to the Person implementation.
        /// </summary>
        public new void SetProperty(string key, object value)
        {
            if (string.Compare(key, "HireStatus", true) == 0)
                this.HireStatus = (HireStatus)value;
            else
                base.SetProperty(key, value);
        }
        #endregion

        /// <summary>
        /// Builds a sample crew member filled with fixed placeholder values. Nothing is written to
        /// the database, and no skills or contracts are set.
        /// </summary>
        public static Crew GetDummyCrew(Config.Configuration configuration, DatabaseApi.Adapter.Database client)
        {
            var crew = new Crew()
            {
                Company = "EFS Shipping",
                Name2 = "",
                Street = "Wall Street 4",
                Zipcode = "33166",
                City = "Berlin",
                Country = Enum.Country.GetCountry("DE"),
            };

            var gender = new Salutation();
            gender.Name = "Herr";
            crew.Gender = gender;
            var title = new Title();
            title.Name = "Prof.";
            crew.Title = title;

            crew.Firstname = "Henry";
            crew.Lastname = "Jones";
            crew.Tel = "0123 4567890";
            crew.Tel2 = "0123 4567890";
            crew.Mobile = "0123 4567890";
            crew.PhoneIsBlocked = false;
            crew.Fax = "0123 4567890";
            crew.Email = "hj@efs.ship";
            crew.WebAddress = "www.efs.ship";
            crew.CustomerNumber = "1234";

            var personGroup = new PersonGroup();
            personGroup.Name = "Kunden";
            crew.PersonGroup = personGroup;
            crew.Addition = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            crew.Addition2 = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            crew.Addition3 = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            crew.CustomerSince = new DateTime(2011, 5, 23);
            crew.Birthday = new DateTime(1963, 8, 11);
            crew.AdvertisingAllowed = false;
            crew.Details = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            crew.Block = false;

            return crew;
        }
    }
}
