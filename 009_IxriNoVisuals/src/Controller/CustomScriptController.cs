using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using IxriNo.DataWarehouse.Controller;
using NCalc;

namespace IxriNo.Visuals.Controller
{
    /// <summary>
    /// Runs the user's small scripts: ';'-separated parts, each an assignment "name=expression"
    /// (or "name:=expression") or a bare expression, worked out with NCalc over the variables
    /// defined so far.
    /// </summary>
    public static class CustomScriptController
    {
        private static readonly Regex Assignment = new Regex(@"^\s*([A-Za-z_]\w*)\s*:?=(?!=)(.*)$", RegexOptions.Singleline);

        /// <summary>
        /// The variables of an output file as script definitions: OutputPath, OutputDirectory,
        /// OutputFileName (without extension) and OutputExtension as text; for the outputs after
        /// the first (index above 0) the names end with the index, e.g. OutputPath1.
        /// </summary>
        public static string GetOutPutPathVariableDefinitions(string outputPath, int index)
        {
            var suffix = index > 0 ? index.ToString(CultureInfo.InvariantCulture) : string.Empty;
            return string.Join(";",
                Definition("OutputPath" + suffix, outputPath),
                Definition("OutputDirectory" + suffix, Path.GetDirectoryName(outputPath)),
                Definition("OutputFileName" + suffix, Path.GetFileNameWithoutExtension(outputPath)),
                Definition("OutputExtension" + suffix, Path.GetExtension(outputPath)));
        }

        private static string Definition(string name, string value)
        {
            return name + "='" + (value ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'") + "'";
        }

        /// <summary>
        /// Works out the definitions and then the script, part by part; OutputIndex holds the
        /// index of the output. result is the value of the last part as a number (0 when it is
        /// none). Returns false, with the error logged, when a part cannot be worked out.
        /// </summary>
        public static bool Eval(string script, string variableDefinitions, int index, out double result)
        {
            result = 0;
            var variables = new Dictionary<string, object> { { "OutputIndex", index } };
            object value = null;
            try
            {
                foreach (var part in ((variableDefinitions ?? string.Empty) + ";" + (script ?? string.Empty)).Split(';'))
                {
                    if (string.IsNullOrWhiteSpace(part))
                    {
                        continue;
                    }

                    var assignment = Assignment.Match(part);
                    var expression = new Expression(assignment.Success ? assignment.Groups[2].Value : part);
                    foreach (var variable in variables)
                    {
                        expression.Parameters[variable.Key] = variable.Value;
                    }
                    value = expression.Evaluate();
                    if (assignment.Success)
                    {
                        variables[assignment.Groups[1].Value] = value;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
                return false;
            }

            if (value != null && double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
            {
                result = number;
            }
            return true;
        }
    }
}
