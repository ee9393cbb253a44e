/*
 * Hands out per-context, per-pattern counter values kept in the genericcounter table, incrementing
 * and returning the stored value in one database round trip.
 */
using System;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.DataWarehouse.Models
{
    public static class GenericCounter
    {
        public static int GetSaveNextCounterValue(string context, string pattern)
        {
            context = EscapeSqlValue(context);
            pattern = EscapeSqlValue(pattern);

            // The first call for a pair updates no row, finds @newCounter null, inserts a row with
            // Counter 1 and returns 1; the next call raises it to 2 and returns 2.
            var counterValue = DataCollection.CurrentInstance.GenericStorableController.ExecuteScalar(
                $@"START TRANSACTION;
                UPDATE `genericcounter`
                SET `Counter` = `Counter` + 1,
                `Changed` = NOW()
                WHERE `Pattern` = '{pattern}' AND `Context` = '{context}';
                SET @newCounter=(SELECT `Counter`
                FROM `genericcounter`
                WHERE `Pattern` = '{pattern}' AND `Context` = '{context}');

                INSERT INTO `genericcounter` (`Hashcode`, `Context`, `Pattern`, `Counter`, `Created`, `Changed`)
                SELECT REPLACE(UUID(),""-"",""""), '{context}', '{pattern}', 1, NOW(), NOW()
                WHERE @newCounter IS NULL;
                SELECT `Counter`
                FROM `genericcounter`
                WHERE `Pattern` = '{pattern}' AND `Context` = '{context}';
                COMMIT;");

            return counterValue;
        }

        private static string EscapeSqlValue(string value)
        {
            // Null stays null; backslashes and single quotes are doubled for use inside quoted SQL
            // literals, e.g. it's becomes it''s.
            return value?.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
