/*
 * Finds persons that may duplicate a given one, and deduplicates stored document files.
 * PersonDeduplication gathers persons of the same type that match on any one of several contact
 * fields. DocumentDeduplication hashes a document's file with SHA-1 and turns the document into a
 * Blob reached through a new DocumentReference. When an existing Blob has the same hash, the
 * reference points at it instead, and the method returns the space saved in megabytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller {
  public class DeduplicationController {
    #region publicMethods 

    /// <summary>
    /// Candidates are persons of the same PersonType. Fields are tried in this order: company,
    /// zipcode plus street, email, web address, phone, mobile and VAT. Each comparison ignores case
    /// and is skipped when that field of the given person is blank. A person collected by an
    /// earlier field is not added again.
    /// </summary>
    public static List<Person> PersonDeduplication(DataCollection dataCollection, Person person) {
      var similarPersons = new List<Person>();
      var allPersons = dataCollection.AllPersons.Where(p => p.PersonType == person.PersonType).ToList();

      similarPersons.AddRange(allPersons.Where(p =>
        !string.IsNullOrWhiteSpace(person.Company) &&
        string.Equals(p.Company, person.Company, StringComparison.OrdinalIgnoreCase) &&
        !similarPersons.Contains(p)));

      // Both zipcode and street must be set on the given person; the two are joined and compared
      // as one string.
      similarPersons.AddRange(allPersons.Where(p =>
        !string.IsNullOrWhiteSpace(person.Zipcode) &&
        !string.IsNullOrWhiteSpace(person.Street) &&
        string.Equals(p.Zipcode + p.Street, person.Zipcode + person.Street, StringComparison.OrdinalIgnoreCase) &&
        !similarPersons.Contains(p)));

      similarPersons.AddRange(allPersons.Where(p =>
        !string.IsNullOrWhiteSpace(person.Email) &&
        string.Equals(p.Email, person.Email, StringComparison.OrdinalIgnoreCase) &&
        !similarPersons.Contains(p)));

      similarPersons.AddRange(allPersons.Where(p =>
        !string.IsNullOrWhiteSpace(person.WebAddress) &&
        string.Equals(p.WebAddress, person.WebAddress, StringComparison.OrdinalIgnoreCase) &&
        !similarPersons.Contains(p)));

      similarPersons.AddRange(allPersons.Where(p =>
        !string.IsNullOrWhiteSpace(person.Tel) &&
        string.Equals(p.Tel, person.Tel, StringComparison.OrdinalIgnoreCase) &&
        !similarPersons.Contains(p)));

      similarPersons.AddRange(allPersons.Where(p =>
        !string.IsNullOrWhiteSpace(person.Mobile) &&
        string.Equals(p.Mobile, person.Mobile, StringComparison.OrdinalIgnoreCase) &&
        !similarPersons.Contains(p)));

      similarPersons.AddRange(allPersons.Where(p =>
        !string.IsNullOrWhiteSpace(person.VAT) &&
        string.Equals(p.VAT, person.VAT, StringComparison.OrdinalIgnoreCase) &&
        !similarPersons.Contains(p)));

      return similarPersons;
    }

    /// <summary>
    /// Works only on documents that have an owner, no required document definition, and an owner
    /// type other than Undefined, Template or DocumentReference; other documents return 0. A
    /// document that qualifies stops being owned directly: its owner moves to a new
    /// DocumentReference, and it becomes a Blob.
    /// </summary>
    public static decimal DocumentDeduplication(DataCollection dataCollection, List<Document> allBlobDocuments, Document document) {
      decimal deduplicatedFileSize = 0;

      if (!string.IsNullOrEmpty(document.OwnerHashcode) &&
          string.IsNullOrEmpty(document.RequiredDocumentDefinitionHashcode) &&
          !document.OwnerType.In(OwnerType.Undefined, OwnerType.Template, OwnerType.DocumentReference)) {
        // Filesize and FileSha1 are refreshed from the loaded file, so the hash compared below
        // reflects the current content.
        document.LoadFile(false);

        var file = document.File;

        document.Filesize = file.Length;

        var fileSize = document.Filesize;

        document.FileSha1 = file.GetHashSHA1();

        // The first other non-deleted document in the list with the same SHA-1 hash is taken as
        // the duplicate.
        var deduplicatedDocument = allBlobDocuments.FirstOrDefault(d => d.Hashcode != document.Hashcode &&
                                                                        !d.IsDeleted &&
                                                                        d.FileSha1 == document.FileSha1);
        var documentReference = new DocumentReference();

        documentReference.IsLoaded = true;
        documentReference.OwnerType = document.OwnerType;
        documentReference.OwnerHashcode = document.OwnerHashcode;

        if (deduplicatedDocument == null) {
          documentReference.DocumentHashcode = document.Hashcode;
        }
        else {
          // When this document is newer, the existing one takes its file name and attachment
          // settings, and references that pointed to this document are moved to it.
          if (document.Changed > deduplicatedDocument.Changed) {
            deduplicatedDocument.Filename = document.Filename;
            deduplicatedDocument.AttachmentSortNumber = document.AttachmentSortNumber;
            deduplicatedDocument.IsAttachment = document.IsAttachment;
            deduplicatedDocument.HasChanged = true;

            foreach (var dr in dataCollection.DocumentReferences
                                             .Where(dr => dr.DocumentHashcode == document.Hashcode)
                                             .ToList()) {
              dr.DocumentHashcode = deduplicatedDocument.Hashcode;

              StoringProcessor.HandleStorable(dr);
            }

            StoringProcessor.HandleStorable(deduplicatedDocument);
          }

          documentReference.DocumentHashcode = deduplicatedDocument.Hashcode;
          // This copy is marked deleted, and its whole file size counts as saved.
          document.IsDeleted = true;
          deduplicatedFileSize = fileSize;
        }

        document.OwnerHashcode = null;
        document.OwnerType = OwnerType.DocumentReference;
        document.DocumentType = DocumentType.Blob;
        document.HasChanged = true;

        StoringProcessor.HandleStorable(document);

        // A kept, uncompressed document has its file updated, and the saving is the change in
        // length. Example: 5,000,000 bytes before and 1,200,000 after give 3,800,000. A kept
        // document that is already compressed saves 0.
        if (!document.IsDeleted && !document.IsCompressed) {
          document.UpdateFile();
          var newFileSize = document.File.Length;

          deduplicatedFileSize = fileSize - newFileSize;
        }

        dataCollection.DocumentReferences.Add(documentReference);

        StoringProcessor.HandleStorable(documentReference);
      }

      // Bytes are divided by 1000 twice, giving decimal megabytes: 3,800,000 bytes returns 3.8.
      return deduplicatedFileSize / 1000 / 1000;
    }

    #endregion
  }
}
