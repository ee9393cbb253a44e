/*
 * Works out which required document definition groups and definitions apply to a process and which
 * already have documents, and renames uploaded documents after a definition's pattern.
 * ProcessMatch offers groups, SetDefaultRequiredDocumentDefinitionGroupsForProcess records the
 * chosen ones as link objects on the process, and these are resolved back to groups by hashcode
 * and flattened into definitions that the with- and without-document queries compare against the
 * process's documents. Both upload overloads fill the pattern's placeholders, keep the file
 * extension, store the document and attach it to the definition.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using static IxriNo.DataWarehouse.Models.Storable.Property;

namespace IxriNo.DataWarehouse.Controller
{
	public static class RequiredDocumentController
	{
		public static List<RequiredDocumentDefinitionGroup> GetSelectedRequiredDocumentDefinitionGroupsForProcess(DataCollection dataCollection, Process process)
		{
			List<RequiredDocumentDefinitionGroup> requiredDocumentDefinitionGroups = new List<RequiredDocumentDefinitionGroup>();

			if (process != null)
			{
				// A null process yields an empty list; links are loaded only while the process's
				// documents are not loaded, and null links are skipped.
				if (!process.DocumentsLoaded)
				{
					process.Load(loadProcessRequiredDocumentDefinitionGroups: true);
				}
				foreach (ProcessRequiredDocumentDefinitionGroup processRequiredDocumentDefinitionGroup in process.ProcessRequiredDocumentDefinitionGroups)
				{
					if (processRequiredDocumentDefinitionGroup != null)
					{
						RequiredDocumentDefinitionGroup group = dataCollection.GetRequiredDocumentDefinitionGroup(processRequiredDocumentDefinitionGroup.RequiredDocumentDefinitionGroupHashcode);
						requiredDocumentDefinitionGroups.AddIfNotNull(group);
					}
				}
			}

			return requiredDocumentDefinitionGroups;
		}

		public static List<RequiredDocumentDefinitionGroup> GetPossibleRequiredDocumentDefinitionGroupsForProcess(DataCollection dataCollection, Process process)
		{
			List<RequiredDocumentDefinitionGroup> list = new List<RequiredDocumentDefinitionGroup>();

			if (process != null)
			{
				foreach (RequiredDocumentDefinitionGroup group in dataCollection.GetRequiredDocumentDefinitionGroupsOwnerProcess())
				{
					if (ProcessMatch(group, process.ProcessVariation, process.ProcessType))
						list.Add(group);
				}
			}

			return list;
		}

		public static void SetDefaultRequiredDocumentDefinitionGroupsForProcess(DataCollection dataCollection, Process process, bool saveDirect)
		{
			if (process != null)
			{
				// The old links are copied before the list is replaced, because they decide which
				// groups stay selected and, with saveDirect, which links are deleted.
				List<ProcessRequiredDocumentDefinitionGroup> _OldProcessRequiredDocumentDefinitionGroups = process.ProcessRequiredDocumentDefinitionGroups.ToList();

				process.ProcessRequiredDocumentDefinitionGroups = new List<ProcessRequiredDocumentDefinitionGroup>();

				foreach (RequiredDocumentDefinitionGroup group in GetPossibleRequiredDocumentDefinitionGroupsForProcess(dataCollection, process))
				{
					// A possible group is linked if it is a default or was linked before; a group
					// ProcessMatch no longer offers is dropped. Each kept group gets a new link
					// object even if it had one.
					if ((group.IsDefault || _OldProcessRequiredDocumentDefinitionGroups.Any(t => t.RequiredDocumentDefinitionGroupHashcode == group.Hashcode)) == true)
					{
						ProcessRequiredDocumentDefinitionGroup processRequiredDocumentDefinitionGroup = new ProcessRequiredDocumentDefinitionGroup()
						{
							ProcessHashcode = process.Hashcode,
							RequiredDocumentDefinitionGroupHashcode = group.Hashcode
						};

						// With saveDirect the new link is marked loaded, added to the data
						// collection and stored at once; otherwise it exists only in the process's
						// list.
						if (saveDirect)
						{
							processRequiredDocumentDefinitionGroup.IsLoaded = true;
							dataCollection.AddUnique(processRequiredDocumentDefinitionGroup);
							StoringProcessor.HandleStorable(processRequiredDocumentDefinitionGroup);
						}

						process.ProcessRequiredDocumentDefinitionGroups.Add(processRequiredDocumentDefinitionGroup);
					}
				}

				// Old links are marked deleted, removed and stored only with saveDirect; without
				// it they are just left out of the new list.
				if (saveDirect)
				{
					foreach (ProcessRequiredDocumentDefinitionGroup group in _OldProcessRequiredDocumentDefinitionGroups)
					{
						if (process.ProcessRequiredDocumentDefinitionGroups.Any(g => g.RequiredDocumentDefinitionGroupHashcode == group.Hashcode) == false)
						{
							group.IsDeleted = true;
							dataCollection.Remove(group);
							StoringProcessor.HandleStorable(group);
						}
					}
				}
			}
		}

		/// <summary>
		/// A null variation or type on the group acts as a wildcard: a group with no variation and
		/// type LetterProcess matches every LetterProcess process, while a group with both set
		/// matches only that exact pair.
		/// </summary>
		private static bool ProcessMatch(RequiredDocumentDefinitionGroup group, ProcessVariation variation, ProcessType type)
		{
			bool processMatch = false;

			if (group.ProcessVariation == null && group.ProcessType == null)
			{
				processMatch = true;
			}
			else if (group.ProcessVariation == null && group.ProcessType == type)
			{
				processMatch = true;
			}
			else if (group.ProcessVariation == variation && group.ProcessType == null)
			{
				processMatch = true;
			}
			else if (group.ProcessVariation == variation && group.ProcessType == type)
			{
				processMatch = true;
			}

			return processMatch;
		}

		public static List<RequiredDocumentDefinition> GetRequiredDocumentDefinitionsForProcessAll(DataCollection dataCollection, Process process)
		{
			List<RequiredDocumentDefinition> requiredDocumentDefinitions = new List<RequiredDocumentDefinition>();

			foreach (RequiredDocumentDefinitionGroup requiredDocumentDefinitionGroup in GetSelectedRequiredDocumentDefinitionGroupsForProcess(dataCollection, process))
			{
				// Definitions keep group order; nulls and definitions already taken from an
				// earlier group are skipped.
				foreach (RequiredDocumentDefinition requiredDocumentDefinition in requiredDocumentDefinitionGroup.RequiredDocumentDefinitions)
				{
					if (requiredDocumentDefinition != null && requiredDocumentDefinitions.Contains(requiredDocumentDefinition) == false)
					{
						requiredDocumentDefinitions.Add(requiredDocumentDefinition);
					}
				}
			}

			return requiredDocumentDefinitions;
		}

		public static List<RequiredDocumentDefinition> GetRequiredDocumentDefinitionsForProcessWithoutDocument(DataCollection dataCollection,
			Process process, bool waitingToSignMeansNoDocument)
		{
			List<RequiredDocumentDefinition> allDefinitions = GetRequiredDocumentDefinitionsForProcessAll(dataCollection, process);
			List<RequiredDocumentDefinition> remainingDefinitions = allDefinitions.ToList();

			// process must not be null here. A linked document removes its definition unless the
			// flag is set and the document is WaitingToSign: with A signed and B waiting, true
			// gives [B], false gives [].
			foreach (Document document in process.Documents)
			{
				RequiredDocumentDefinition definition = allDefinitions.FirstOrDefault(r => document.RequiredDocumentDefinitionHashcode == r.Hashcode);

				if (definition != null)
				{
					if (!waitingToSignMeansNoDocument || document.SignState != SignState.WaitingToSign)
					{
						remainingDefinitions.Remove(definition);
					}
				}
			}

			return remainingDefinitions;
		}

		public static List<RequiredDocumentDefinition> GetRequiredDocumentDefinitionsForProcessWithDocument(DataCollection dataCollection, Process process)
		{
			List<RequiredDocumentDefinition> allDefinitions = GetRequiredDocumentDefinitionsForProcessAll(dataCollection, process);
			List<RequiredDocumentDefinition> usedDefinitions = new List<RequiredDocumentDefinition>();

			foreach (RequiredDocumentDefinition requiredDocumentDefinition in allDefinitions)
			{
				// Any linked document counts here, whatever its sign state.
				if (process.Documents.Any(d => d.RequiredDocumentDefinitionHashcode == requiredDocumentDefinition.Hashcode))
				{
					usedDefinitions.Add(requiredDocumentDefinition);
				}
			}

			return usedDefinitions;
		}

		public static void UploadDocumentToRequiredDocumentDefinition(DataCollection dataCollection, IExportable exportable, Document document, RequiredDocumentDefinition requiredDocumentDefinition, SignState signState)
		{
			if (requiredDocumentDefinition != null)
			{
				string contentText = requiredDocumentDefinition.Pattern;
				string filename = document.Filename;

				// The extension runs from the last dot: "scan.v2.pdf" gives ".pdf", and a name
				// without a dot gives an empty extension.
				int lastIndexOfPoint = filename.LastIndexOf('.');
				if (lastIndexOfPoint < 0)
				{
					lastIndexOfPoint = filename.Length;
				}
				string filenameWithoutExtension = filename.Substring(0, lastIndexOfPoint);
				string filenameExtension = filename.Substring(lastIndexOfPoint);

				// Placeholders are replaced longest first, so one contained in a longer one, such
				// as "#Nr" in "#NrExt", cannot break the longer one first.
				List<Property> exportableProperties = dataCollection.ExportableProperties
					.Where(p => p.OwnerType != null && p.RtfPlaceholder != null && p.OwnerType == requiredDocumentDefinition.OwnerType && p.ContentType != PropertyContentType.Storables)
					.OrderByDescending(p => p.RtfPlaceholder?.Length)
					.ToList();

				if (exportable != null)
				{
					foreach (Property property in exportableProperties)
					{
						object value = exportable.GetProperty(property.PropertyName);
						// Null values become empty text; with a null exportable the pattern stays
						// unchanged.
						contentText = contentText.Replace(property.RtfPlaceholder, value != null ? value.ToString() : string.Empty);
					}
				}

				// Pattern "Invoice_#Nr" with Nr 42 and file "scan.pdf" gives "Invoice_42.pdf"; the
				// old base name is not kept.
				filename = contentText + filenameExtension;

				document.Filename = filename;
				document.RequiredDocumentDefinitionHashcode = requiredDocumentDefinition.Hashcode;
				document.SignState = signState;
				document.HasChanged = true;
				// The definition's Document is set only after the document has been handed to
				// HandleStorable.
				StoringProcessor.HandleStorable(document);

				requiredDocumentDefinition.Document = document;
			}
		}

		/// <summary>
		/// Same renaming and storing as the overload above, but placeholder values come from the
		/// processes group.
		/// </summary>
		public static void UploadDocumentToRequiredDocumentDefinition(DataCollection dataCollection,
			ProcessProjectProcessesGroup processesGroup,
			Document document,
			RequiredDocumentDefinition requiredDocumentDefinition,
			SignState signState)
		{
			if (requiredDocumentDefinition != null)
			{
				string contentText = requiredDocumentDefinition.Pattern;
				string filename = document.Filename;

				int lastIndexOfPoint = filename.LastIndexOf('.');
				if (lastIndexOfPoint < 0)
				{
					lastIndexOfPoint = filename.Length;
				}
				string filenameWithoutExtension = filename.Substring(0, lastIndexOfPoint);
				string filenameExtension = filename.Substring(lastIndexOfPoint);

				List<Property> exportableProperties = dataCollection.ExportableProperties
					.Where(p => p.OwnerType != null && p.RtfPlaceholder != null && p.OwnerType == requiredDocumentDefinition.OwnerType && p.ContentType != PropertyContentType.Storables)
					.OrderByDescending(p => p.RtfPlaceholder?.Length)
					.ToList();

				if (processesGroup != null)
				{
					foreach (Property property in exportableProperties)
					{
						object value = processesGroup.GetProperty(property.PropertyName);
						contentText = contentText.Replace(property.RtfPlaceholder, value != null ? value.ToString() : string.Empty);
					}
				}

				filename = contentText + filenameExtension;

				document.Filename = filename;
				document.RequiredDocumentDefinitionHashcode = requiredDocumentDefinition.Hashcode;
				document.SignState = signState;
				document.HasChanged = true;
				StoringProcessor.HandleStorable(document);

				requiredDocumentDefinition.Document = document;
			}
		}
	}
}
