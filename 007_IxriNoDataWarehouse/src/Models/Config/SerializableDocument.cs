/*
 * Writes one document record as a binary file named after a hashcode with the .jtdocument
 * extension, reads it back, deletes it, and deletes files with the .document extension. Writer and
 * reader must keep the same field order. That order is a format marker string, Hashcode and
 * OwnerHashcode as flag-prefixed strings, the file bytes with a length prefix (-1 for none), then
 * FileChanged and DateSerialized as DateTime binary values. Write and delete failures are logged,
 * while any read failure yields null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Documents;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.DataWarehouse.Models.Config
{
  [Serializable()]
  public class SerializableDocument
  {
    private const string DocumentFormatMarker = "SerializableDocument.v1";

    public static Configuration? Configuration { get; set; }

    public string Hashcode { get; set; }

    public string OwnerHashcode { get; set; }

    public byte[] File { get; set; }

    public DateTime FileChanged { get; set; }

    public DateTime DateSerialized { get; set; }

    public static void SerializeSerializableDocument(string path, string hashcode, SerializableDocument document)
    {
      try
      {
        string? filename = String.Format("{0}{1}", hashcode, ".jtdocument");
        string? filepath = Path.Combine(path, filename);

        using (Stream stream = new FileStream(filepath, FileMode.Create, FileAccess.Write, FileShare.None))
        using (var writer = new BinaryWriter(stream))
        {
          // A null document leaves an empty file, because FileMode.Create truncates. The reader
          // treats that file as no document, since it requires a length above 0.
          if (document != null)
          {
            writer.Write(DocumentFormatMarker);
            WriteNullableString(writer, document.Hashcode);
            WriteNullableString(writer, document.OwnerHashcode);
            // -1 marks a null byte array, which keeps it distinct from an empty array written with
            // length 0.
            writer.Write(document.File != null ? document.File.Length : -1);
            if (document.File != null)
            {
              writer.Write(document.File);
            }
            // ToBinary keeps the DateTime Kind, and FromBinary restores it.
            writer.Write(document.FileChanged.ToBinary());
            writer.Write(document.DateSerialized.ToBinary());
          }
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }


    public static SerializableDocument DeserializeSerializableDocument(string path, string hashcode)
    {
      SerializableDocument? document = null;

      string? filename = String.Format("{0}{1}", hashcode, ".jtdocument");
      string? filepath = Path.Combine(path, filename);

      try
      {
        if (System.IO.File.Exists(filepath) && new FileInfo(filepath).Length > 0)
        {
          using (Stream stream = new FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.Read))
          using (var reader = new BinaryReader(stream))
          {
            // Any file that does not start with this length-prefixed marker yields null.
            if (reader.ReadString() == DocumentFormatMarker)
            {
              var readDocument = new SerializableDocument();
              readDocument.Hashcode = ReadNullableString(reader);
              readDocument.OwnerHashcode = ReadNullableString(reader);
              int fileLength = reader.ReadInt32();
              // Stops a damaged length from reading past the end. Example: in a 100-byte file with
              // 60 bytes consumed, a length of 50 returns null.
              if (fileLength > stream.Length - stream.Position)
              {
                return null;
              }
              readDocument.File = fileLength >= 0 ? reader.ReadBytes(fileLength) : null;
              readDocument.FileChanged = DateTime.FromBinary(reader.ReadInt64());
              readDocument.DateSerialized = DateTime.FromBinary(reader.ReadInt64());
              document = readDocument;
            }
          }
        }

      }
      catch { }

      // Null when the file is missing, empty, unmarked or truncated, or when any read throws,
      // because the empty catch discards the exception.
      return document;
    }

    private static void WriteNullableString(BinaryWriter writer, string? value)
    {
      writer.Write(value != null);
      if (value != null)
      {
        writer.Write(value);
      }
    }

    private static string? ReadNullableString(BinaryReader reader)
    {
      return reader.ReadBoolean() ? reader.ReadString() : null;
    }

    public static void DeleteSerializableDocument(string path, string hashcode)
    {
      try
      {
        string? filename = String.Format("{0}{1}", hashcode, ".jtdocument");
        string? filepath = Path.Combine(path, filename);

        if (System.IO.File.Exists(filepath))
        {
          System.IO.File.Delete(filepath);
        }

      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    public static void ClearLegacyDocuments(string path)
    {
      try
      {
        // Scans AppDataFiles.APPLICATION_FOLDER. A failed delete jumps to the shared catch, so
        // later files stay in place.
        string?[]? filenames = Directory.GetFiles(AppDataFiles.APPLICATION_FOLDER);

        var legacyDocs = new List<string>();
        for (int i = 0; i < filenames.Length; i++)
        {
          // String.Compare is case-sensitive and culture-aware, so only the lower-case ".document"
          // extension matches.
          if (String.Compare(Path.GetExtension(filenames[i]), ".document") == 0)
          {
            legacyDocs.Add(filenames[i]);
          }
        }

        for (int i = 0; i < legacyDocs.Count; i++)
        {
          System.IO.File.Delete(legacyDocs[i]);
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }
  }
}
