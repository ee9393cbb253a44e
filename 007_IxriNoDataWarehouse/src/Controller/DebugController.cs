/*
 * Reads and writes a five-key connection settings file and builds a merged stored-procedure script
 * in the application folder. ReadIniFile parses "NAME=value" lines, passing each value through
 * Encrypter.ConvertHexToString, and hands the results back through ref parameters. WriteIniFile
 * writes the same five keys, converting each value with Encrypter.ConvertStringToHex.
 * CreateMergedProcedures passes two source files to SQLProcedureLibary.MergeProcedureFiles and
 * returns the output path.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using IxriNo.DataWarehouse.Models;
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using DatabaseApi;
using DatabaseApi.StoredProcedures;

namespace IxriNo.DataWarehouse.Controller
{
    public class DebugController
    {
        private const string PARAMETER_SERVER = "SERVER";
        private const string PARAMETER_DATABASE = "DATABASE";
        private const string PARAMETER_USER = "USER";
        private const string PARAMETER_PWD = "PWD";
        private const string PARAMETER_CONFIGURATION = "CONFIGURATION";

        /// <summary>
        /// A key missing from the file leaves its ref argument as the caller passed it, so callers
        /// can preset defaults. Keys match exactly and are case-sensitive, with no trimming, so
        /// "SERVER =" is ignored. If a key appears twice, the later line wins.
        /// </summary>
        public static void ReadIniFile(string fileName, ref string server, ref string db, ref string user, ref string pwd, ref string configurationPath)
        {
            try
            {
                using (var sr = new StreamReader(fileName))
                {
                    String line = sr.ReadToEnd();
                    // Splitting on both '\r' and '\n' turns each CRLF into an empty entry, and the
                    // IsNullOrEmpty check below skips those.
                    var rows = line.Split('\r', '\n');
                    for (int i = 0; i < rows.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(rows[i]))
                        {
                            var parameters = rows[i].Split('=');
                            // Only lines with exactly one '=' are used. A line such as "PWD=a=b"
                            // splits into three parts and is dropped, and unknown key names also
                            // fall through untouched.
                            if (parameters.Length == 2)
                            {
                                var paramName = parameters[0];
                                var paramValue = Encrypter.ConvertHexToString(parameters[1], null);
                                if (paramName == PARAMETER_SERVER)
                                {
                                    server = paramValue;
                                }
                                else if (paramName == PARAMETER_DATABASE)
                                {
                                    db = paramValue;
                                }
                                else if (paramName == PARAMETER_USER)
                                {
                                    user = paramValue;
                                }
                                else if (paramName == PARAMETER_PWD)
                                {
                                    pwd = paramValue;
                                }
                                else if (paramName == PARAMETER_CONFIGURATION)
                                {
                                    configurationPath = paramValue;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static void WriteIniFile(string fileName, string server, string db, string user, string pwd, string configurationPath)
        {
            // The false argument overwrites an existing file instead of appending. The five keys
            // are always written in the same order, one per line.
            using (var sw = new StreamWriter(fileName, false))
            {
                sw.WriteLine(string.Format("{0}={1}", PARAMETER_SERVER, Encrypter.ConvertStringToHex(server, null)));
                sw.WriteLine(string.Format("{0}={1}", PARAMETER_DATABASE, Encrypter.ConvertStringToHex(db, null)));
                sw.WriteLine(string.Format("{0}={1}", PARAMETER_USER, Encrypter.ConvertStringToHex(user, null)));
                sw.WriteLine(string.Format("{0}={1}", PARAMETER_PWD, Encrypter.ConvertStringToHex(pwd, null)));
                sw.WriteLine(string.Format("{0}={1}", PARAMETER_CONFIGURATION, Encrypter.ConvertStringToHex(configurationPath, null)));
            }
        }

        public static string CreateMergedProcedures(string procCore, string procCare, string finalFileName)
        {
            // The output file always goes into AppDataFiles.APPLICATION_FOLDER, whatever folder
            // the source files are in.
            string mergeOutputFile = Path.Combine(IxriNo.DataWarehouse.Models.AppDataFiles.APPLICATION_FOLDER, finalFileName);

            // Any earlier output is deleted first, so the merge starts from no file rather than
            // from a previous result.
            if (File.Exists(mergeOutputFile))
            {
                File.Delete(mergeOutputFile);
            }

            // The list order decides the order of the two sources given to the merge: procCore
            // first, then procCare.
            var sourceFiles = new List<string>();
            sourceFiles.Add(procCore);
            sourceFiles.Add(procCare);

            SQLProcedureLibary.MergeProcedureFiles(sourceFiles, mergeOutputFile);

            return mergeOutputFile;
        }

        public static void CheckSourceHashcodesForProcessV132()
        {
        }
    }
}
