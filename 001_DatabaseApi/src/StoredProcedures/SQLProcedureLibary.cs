/*
 * Loads a procedure collection from an XML file when constructed, and creates commands on a given
 * connection from the named procedures. A static helper reads several such files, appends their
 * procedures in list order and writes them back out as one combined file. Reading goes through an
 * XmlReader that refuses DTDs, and writing overwrites the destination file.
 */
using DatabaseApi.StoredProcedures.Procedure;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace DatabaseApi.StoredProcedures
{
    /// <summary>
    /// Stores all Statements and Procedures for the current product.
    /// </summary>
    public class SQLProcedureLibary
    {
        private ProcedureCollection _procedures;

        /// <summary>
        /// Stores all Statements and Procedures for the current product.
        /// </summary>
        public SQLProcedureLibary(string procedurePath)
        {
            // The file is read once here; later edits to it are not picked up by this instance.
            _procedures = InitializeProcedureCollection(procedurePath);
        }

        private static ProcedureCollection InitializeProcedureCollection(string path)
        {
            var serializer = new XmlSerializer(typeof(ProcedureCollection));
            var reader = new StreamReader(path);
            // With DtdProcessing set to Prohibit, a file that contains a DTD makes Deserialize
            // throw instead of loading.
            var xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
            var procedures = (ProcedureCollection)serializer.Deserialize(xmlReader);
            reader.Close();
            
            return procedures;
        }

        private static void StoreProcedureCollection(ProcedureCollection procedureCollection, string path)
        {
            var serializer = new XmlSerializer(typeof(ProcedureCollection));

            // StreamWriter creates the destination file or overwrites an existing one.
            using (TextWriter writer = new StreamWriter(path))
            {
                serializer.Serialize(writer, procedureCollection);
            }
        }

        /// <summary>
        /// Creates a command for the named procedure on the given connection.
        /// </summary>
        public IDbCommand CreateCommand(string procName, IDbConnection connection)
        {
            // GetProcedure returns null for an unknown or duplicated name, and calling
            // CreateCommand on that null throws NullReferenceException.
            return _procedures.GetProcedure(procName).CreateCommand(connection);
        }

        /// <summary>
        /// Merges several Procedure collections into one to optimize startup times
        /// </summary>
        public static void MergeProcedureFiles(List<string> procedureFiles, string destinationFile)
        {
            var procedureCollection = new ProcedureCollection();
            var procedures = new List<Procedure.Procedure>();

            for (var i = 0; i < procedureFiles.Count; i++)
            {
                var deserializedCollection = InitializeProcedureCollection(procedureFiles[i]);
                // Procedures are appended without removing duplicates. If two input files both
                // define "GetUser", the merged file holds two entries, and GetProcedure("GetUser")
                // on a library loaded from it returns null.
                procedures.AddRange(deserializedCollection.Procedure);
            }

            procedureCollection.Procedure = procedures.ToArray();

            StoreProcedureCollection(procedureCollection, destinationFile);
        }
    }
}
