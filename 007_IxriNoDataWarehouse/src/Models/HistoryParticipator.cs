/*
 * Builds a display name for a participant in a history entry. The name comes from a stored name,
 * from an object that is loaded lazily, or from an override. Reading `Object` the first time while
 * it is null calls `StoringProcessor.AddReferencesForHistoryParticipator` with the current
 * `DataCollection` instance and this participator. `FormattedNameForObject` then checks the
 * runtime type of the object and sends it to one formatter per type. Most formatters prefix the
 * `Type` display name followed by ": ". Assigning `Object` also copies the name computed at that
 * moment into `_name`, so the text stays available as the plain name afterwards.
 */
using IxriNo.DataWarehouse.Controller;
using System;

namespace IxriNo.DataWarehouse.Models
{
    public class HistoryParticipator
    {
        /// <summary>
        /// Fallback name, returned by `Name` only when `Object` is null and no `OverrideName` is
        /// set; the `Object` setter also writes the computed name here.
        /// </summary>
        private string _name;
        /// <summary>
        /// Set to true before the lazy lookup runs, so the lookup is tried at most once per
        /// instance while `_object` stays null.
        /// </summary>
        private bool _objectLoaded;
        /// <summary>
        /// Backing value for `Object`; it stays null until it is assigned, either directly or
        /// during the lazy lookup.
        /// </summary>
        private object _object;

        /// <summary>
        /// Starts every participator with the type that `HistoryParticipatorType.GetType` resolves
        /// for the key "UNDEFINED". This gives the formatters a `Type` to read before the caller
        /// assigns a specific one.
        /// </summary>
        public HistoryParticipator(IxriNo.DataWarehouse.Models.Config.Configuration configuration)
        {
            Type = IxriNo.DataWarehouse.Models.Enum.HistoryParticipatorType.GetType(configuration, "UNDEFINED");
        }

        public string Hashcode { get; set; }
        /// <summary>
        /// Resolved in priority order: a non-empty `OverrideName` wins, then the formatted name of
        /// `Object`, then the stored `_name`. Reading this property can therefore trigger the lazy
        /// lookup in `Object`.
        /// </summary>
        public string Name
        {
            get
            {
                string result = _name;
                // Reading `Object` here, not `_object`, is what may start the one-time lookup
                // before the name is chosen.
                if (Object != null)
                {
                    result = FormattedNameForObject(Object);
                }
                // Checked last, so an override replaces even a name built from a loaded object; an
                // empty or null override is ignored.
                if (!string.IsNullOrEmpty(OverrideName))
                {
                    result = OverrideName;
                }

                return result;
            }
            set { _name = value; }
        }
        public string OverrideName { get; set; }
        /// <summary>
        /// On the first read with no object, the getter marks the lookup as done, hands this
        /// instance to `StoringProcessor`, and then returns whatever `_object` holds after that
        /// call.
        /// </summary>
        public object Object
        {
            get
            {
                if (_object == null && !_objectLoaded)
                {
                    // The flag is set before the call below, so a read of `Object` or `Name` made
                    // during that call returns without starting the lookup again.
                    _objectLoaded = true;
                    StoringProcessor.AddReferencesForHistoryParticipator(DataCollection.CurrentInstance, this);
                }
                return _object;
            }
            set
            {
                // Assigning null here does not reset `_objectLoaded`; a later read therefore only
                // repeats the lookup if it had never run.
                _object = value;
                // The name is recomputed through the `Name` getter right after the new object is
                // stored. For example, assigning a `Tax` named "19%" with a type display name
                // "Steuer" stores "Steuer: 19%" in `_name`. An active `OverrideName` would be
                // stored instead.
                _name = Name;
            }
        }
        /// <summary>
        /// Read by nearly every formatter for its prefix, so it must be non-null whenever `Object`
        /// holds one of the matched types.
        /// </summary>
        public IxriNo.DataWarehouse.Models.Enum.HistoryParticipatorType Type { get; set; }

        /// <summary>
        /// Liefert den formatierten Namen für ein Objekt.
        /// </summary>
        private string FormattedNameForObject(object theObject)
        {
            // Stays empty if the object matches no branch and reading `Type.DisplayName` in the
            // fallback throws.
            string result = string.Empty;

            // The branches are checked from top to bottom, and the first `is` test that succeeds
            // decides the formatter. `Supplier` and `Customer` objects are cast to `Person` and
            // formatted by the same method.
            if (theObject is Storable.Person || theObject is Storable.Supplier || theObject is Storable.Customer)
            {
                result = FormattedNameForPerson((Storable.Person)theObject);
            }
            else if (theObject is Storable.HireStatus)
            {
                result = FormattedNameForCrewStatus((Storable.HireStatus)theObject);
            }
            else if (theObject is Storable.CrewSkill)
            {
                result = FormattedNameForCrewSkill((Storable.CrewSkill)theObject);
            }
            else if (theObject is Storable.DriverLicence)
            {
                result = FormattedNameForDriverLicence((Storable.DriverLicence)theObject);
            }
            else if (theObject is Storable.TransportType)
            {
                result = FormattedNameForTransportType((Storable.TransportType)theObject);
            }
            else if (theObject is Storable.Shipping)
            {
                result = FormattedNameForShipping((Storable.Shipping)theObject);
            }
            else if (theObject is Storable.Payment)
            {
                result = FormattedNameForPayment((Storable.Payment)theObject);
            }
            else if (theObject is Storable.Terms)
            {
                result = FormattedNameForTerms((Storable.Terms)theObject);
            }
            else if (theObject is Storable.Tax)
            {
                result = FormattedNameForTax((Storable.Tax)theObject);
            }
            else if (theObject is Storable.PersonGroup)
            {
                result = FormattedNameForPersonGroup((Storable.PersonGroup)theObject);
            }
            else if (theObject is Storable.Title)
            {
                result = FormattedNameForTitle((Storable.Title)theObject);
            }
            else if (theObject is Storable.TextBlock)
            {
                result = FormattedNameForTextBlock((Storable.TextBlock)theObject);
            }
            else if (theObject is Storable.ArticleGroup)
            {
                result = FormattedNameForArticleGroup((Storable.ArticleGroup)theObject);
            }
            else if (theObject is Storable.Transport)
            {
                result = FormattedNameForTransport((Storable.Transport)theObject);
            }
            else if (theObject is Storable.ProductionType)
            {
                result = FormattedNameForProductionType((Storable.ProductionType)theObject);
            }
            else if (theObject is Storable.Depreciation)
            {
                result = FormattedNameForDepreciation((Storable.Depreciation)theObject);
            }
            else if (theObject is Storable.Account)
            {
                result = FormattedNameForAccount((Storable.Account)theObject);
            }
            else if (theObject is Storable.Project)
            {
                result = FormattedNameForProject((Storable.Project)theObject);
            }
            else if (theObject is Storable.DayFactor)
            {
                result = FormattedNameForDayFactor((Storable.DayFactor)theObject);
            }
            else if (theObject is Storable.Template)
            {
                result = FormattedNameForTemplate((Storable.Template)theObject);
            }
            else if (theObject is Storable.ArticleSummary)
            {
                result = FormattedNameForArticleSummary((Storable.ArticleSummary)theObject);
            }
            else if (theObject is Storable.Inventory)
            {
                result = FormattedNameForInventory((Storable.Inventory)theObject);
            }
            else if (theObject is Storable.Process)
            {
                result = FormattedNameForProcess((Storable.Process)theObject);
            }
            else if (theObject is Storable.BankAccount)
            {
                result = FormattedNameForBankAccount((Storable.BankAccount)theObject);
            }
            else if (theObject is Storable.Settings)
            {
                result = FormattedNameForSettings((Storable.Settings)theObject);
            }
            else if (theObject is Storable.Serial)
            {
                result = FormattedNameForSerials((Storable.Serial)theObject);
            }
            else if (theObject is Storable.Report)
            {
                result = FormattedNameForReport((Storable.Report)theObject);
            }
            else if (theObject is Storable.Expenditure)
            {
                result = FormattedNameForExpenditure((Storable.Expenditure)theObject);
            }
            else if (theObject is Storable.Assignment)
            {
                result = FormattedNameForAssignment((Storable.Assignment)theObject);
            }
            else if (theObject is Storable.ZipCode)
            {
                result = FormattedNameForZipCode((Storable.ZipCode)theObject);
            }
            else if (theObject is Storable.TextBlockGroup)
            {
                result = FormattedNameForTextBlockGroup((Storable.TextBlockGroup)theObject);
            }
            else
            {
                // An object of any other type gets just the type's display name. Any exception
                // here, such as a null `Type`, is swallowed, and the result stays empty.
                try
                {
                    result = Type.DisplayName;
                }
                catch
                {
                }
            }

            return result;
        }

        /// <summary>
        /// Liefert den formatierten Namen für eine Person.
        /// </summary>
        private string FormattedNameForPerson(Storable.Person person)
        {
            string result = string.Empty;

            // The only formatter that tolerates a null `Type`; it then returns the person part
            // without the prefix.
            if (Type != null)
            {
                result = Type.DisplayName + ": ";
            }
            // Each part is added only if it holds non-whitespace text. For example, type "Kunde",
            // first name " Anna ", last name "Meier" and company " Bau GmbH " give "Kunde: Anna
            // Meier (Bau GmbH)".
            if (!string.IsNullOrEmpty(person.Firstname) && !string.IsNullOrEmpty(person.Firstname.Trim()))
            {
                result += person.Firstname.Trim() + " ";
            }
            if (!string.IsNullOrEmpty(person.Lastname) && !string.IsNullOrEmpty(person.Lastname.Trim()))
            {
                // The last name is appended as stored, without trimming, while the first name and
                // company are trimmed.
                result += person.Lastname;
            }
            if (!string.IsNullOrEmpty(person.Company) && !string.IsNullOrEmpty(person.Company.Trim()))
            {
                // The company goes in parentheses after the name, separated by one space.
                result += " (" + person.Company.Trim() + ")";
            }

            return result;
        }

        /// <summary>
        /// Liefert den formatierten Namen für ein Skill.
        /// </summary>
        private string FormattedNameForCrewSkill(Storable.CrewSkill crewSkill)
        {
            // Like most formatters below, this one joins the type's display name, ": " and the
            // object's `Name`. It reads `Type` without a null check.
            return Type.DisplayName + ": " + crewSkill.Name;
        }

        /// <summary>
        /// Liefert den formatierten Namen für einen Status.
        /// </summary>
        private string FormattedNameForCrewStatus(Storable.HireStatus status)
        {
            return Type.DisplayName + ": " + status.Name;
        }

        /// <summary>
        /// Liefert den formatierten Namen für eine Fahrerlaubnis.
        /// </summary>
        private string FormattedNameForDriverLicence(Storable.DriverLicence driverLicence)
        {
            return Type.DisplayName + ": " + driverLicence.Name;
        }

        /// <summary>
        /// Liefert den formatierten Namen für einen Transporttyp.
        /// </summary>
        private string FormattedNameForTransportType(Storable.TransportType transportType)
        {
            return Type.DisplayName + ": " + transportType.Name;
        }

        /// <summary>
        /// Liefert den formatierten Namen für eine Versandart.
        /// </summary>
        private string FormattedNameForShipping(Storable.Shipping shipping)
        {
            return Type.DisplayName + ": " + shipping.Name;
        }

        /// <summary>
        /// Liefert den formatierten Namen für eine Zahlungsart.
        /// </summary>
        private string FormattedNameForPayment(Storable.Payment payment)
        {
            return Type.DisplayName + ": " + payment.Name;
        }
        
        /// <summary>
        /// Liefert den formatierten Namen für Zahlungsbedingungen.
        /// </summary>
        private string FormattedNameForTerms(Storable.Terms terms)
        {
            return Type.DisplayName + ": " + terms.Name;
        }

        /// <summary>
        /// Liefert den formatierten Namen für einen Steuersatz.
        /// </summary>
        private string FormattedNameForTax(Storable.Tax tax)
        {
            return Type.DisplayName + ": " + tax.Name;
        }

        /// <summary>
        /// Liefert den formatierten Namen für eine Personengruppe.
        /// </summary>
        private string FormattedNameForPersonGroup(Storable.PersonGroup personGroup)
        {
            return Type.DisplayName + ": " + personGroup.Name;
        }

        /// <summary>
        /// Liefert den formatierten Namen für einen Titel.
        /// </summary>
        private string FormattedNameForTitle(Storable.Title title)
        {
            return Type.DisplayName + ": " + title.Name;
        }

        /// <summary>
        /// Liefert den formatierten Namen für einen Textblock.
        /// </summary>
        private string FormattedNameForTextBlock(Storable.TextBlock textBlock)
        {
            return Type.DisplayName + ": " + textBlock.Name;
        }

        /// <summary>
        /// Liefert den formatierten Namen für eine Artikelgruppe.
        /// </summary>
        private string FormattedNameForArticleGroup(Storable.ArticleGroup articleGroup)
        {
            return Type.DisplayName + ": " + articleGroup.Name;
        }

        /// <summary>
        /// Liefert den formatierten Namen für einen Transport.
        /// </summary>
        private string FormattedNameForTransport(Storable.Transport transport)
        {
            return Type.DisplayName + ": " + transport.Name;
        }

        /// <summary>
        /// Liefert den formatierten Namen für eine Produktionsart.
        /// </summary>
        private string FormattedNameForProductionType(Storable.ProductionType productionType)
        {
            return Type.DisplayName + ": " + productionType.Name;
        }

        /// <summary>
        /// Liefert den formatierten Namen für eine Abschreibungsgruppe.
        /// </summary>
        private string FormattedNameForDepreciation(Storable.Depreciation depreciation)
        {
            return Type.DisplayName + ": " + depreciation.Name;
        }

        /// <summary>
        /// Liefert den formatierten Namen für ein Konto.
        /// </summary>
        private string FormattedNameForAccount(Storable.Account account)
        {
            return Type.DisplayName + ": " + account.Name;
        }

        /// <summary>
        /// Liefert den formatierten Namen für ein Projekt.
        /// </summary>
        private string FormattedNameForProject(Storable.Project project)
        {
            // Uses the project's own `ToString()` result rather than a `Name` property.
            return Type.DisplayName + ": " + project.ToString();
        }

        /// <summary>
        /// Liefert den formatierten Namen für ein Tagesfaktor.
        /// </summary>
        private string FormattedNameForDayFactor(Storable.DayFactor dayFactor)
        {
            // Shows index and factor together; for example index 3 with factor 1.5 gives
            // "Tagesfaktor: 3 (1.5)" when the type's display name is "Tagesfaktor". The factor's
            // text follows the current culture's formatting.
            return Type.DisplayName + ": " + dayFactor.Index + " (" + dayFactor.Factor + ")";
        }

        /// <summary>
        /// Liefert den formatierten Namen für ein Vorlage.
        /// </summary>
        private string FormattedNameForTemplate(Storable.Template template)
        {
            return Type.DisplayName + ": " + template.Name;
        }

        /// <summary>
        /// Liefert den formatierten Namen für eine Artikelangabe.
        /// </summary>
        private string FormattedNameForArticleSummary(Storable.ArticleSummary summary)
        {
            return Type.DisplayName + ": " + summary.Name;
        }

        /// <summary>
        /// Liefert den formatierten Namen für ein Inventory.
        /// </summary>
        private string FormattedNameForInventory(Storable.Inventory inventory)
        {
            return Type.DisplayName + ": " + inventory.Name;
        }

        /// <summary>
        /// Liefert den formatierten Namen für ein Process.
        /// </summary>
        private string FormattedNameForProcess(Storable.Process process)
        {
            // Like projects, processes are shown through their `ToString()` result.
            return Type.DisplayName + ": " + process.ToString();
        }

        /// <summary>
        /// Liefert den formatierten Namen für ein BankAccount.
        /// </summary>
        private string FormattedNameForBankAccount(Storable.BankAccount bankAccount)
        {
            return Type.DisplayName + ": " + bankAccount.Name;
        }

        /// <summary>
        /// Liefert den formatierten Namen für ein Settings-Objekt.
        /// </summary>
        private string FormattedNameForSettings(Storable.Settings settings)
        {
            // Settings objects get no suffix; the name is only the type's display name.
            return Type.DisplayName;
        }

        /// <summary>
        /// Liefert den formatierten Namen für ein Serials-Objekt.
        /// </summary>
        private string FormattedNameForSerials(Storable.Serial serial)
        {
            // Identified by serial number instead of a name.
            return Type.DisplayName + ": " + serial.SerialNumber;
        }

        /// <summary>
        /// Liefert den formatierten Namen für ein ZipCode-Objekt.
        /// </summary>
        private string FormattedNameForZipCode(Storable.ZipCode zipCode)
        {
            // Identified by `CodeLocation` instead of a name.
            return Type.DisplayName + ": " + zipCode.CodeLocation;
        }

        /// <summary>
        /// Liefert den formatierten Namen für ein TextBlockGroup-Objekt.
        /// </summary>
        private string FormattedNameForTextBlockGroup(Storable.TextBlockGroup textBlockGroup)
        {
            return Type.DisplayName + ": " + textBlockGroup.Name;
        }

        /// <summary>
        /// Liefert den formatierten Namen für ein Report-Objekt.
        /// </summary>
        private string FormattedNameForReport(Storable.Report report)
        {
            return Type.DisplayName + ": " + report.Name;
        }

        /// <summary>
        /// Liefert den formatierten Namen für eine Ausgabe.
        /// </summary>
        private string FormattedNameForExpenditure(Storable.Expenditure expenditure)
        {
            return Type.DisplayName + ": " + expenditure.Name;
        }

        /// <summary>
        /// Liefert den formatierten Namen für einen Auftrag.
        /// </summary>
        private string FormattedNameForAssignment(Storable.Assignment assignment)
        {
            return Type.DisplayName + ": " + assignment.Name;
        }
    }
}
