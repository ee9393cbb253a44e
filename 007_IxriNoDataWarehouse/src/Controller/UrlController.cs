/*
 * Joins two URL or path pieces with a single slash between them and turns text into a slug made of
 * letters, digits, underscores and tildes.
 */
using System;
using System.Text.RegularExpressions;

namespace IxriNo.DataWarehouse.Controller
{
   public class UrlController
   {
      public static string CombinePaths(string path1, string path2)
      {
         if (path1 == null)
         {
            path1 = "";
         }

         if (path2 == null)
         {
            path2 = "";
         }

         // Trim trailing and leading slashes
         path1 = path1.Trim('/');
         // A non-empty first part that does not start with http, ftp or sftp gets a leading slash;
         // ("files/", "/a.txt") gives "/files/a.txt", and two nulls give "/".
         if( !path1.StartsWith("http") && !path1.StartsWith("ftp") && !path1.StartsWith("sftp") && !string.IsNullOrEmpty(path1) )
         {
            path1 = "/" + path1;
         }

         path2 = path2.Trim('/');

         // Concatenate strings with '/' delimitter
         return path1 + "/" + path2;
      }

      public static string ReplaceInvalidUrlChars(string urlValue)
      {
         // Each run of other characters becomes one hyphen, so "Red & Blue" gives "Red-Blue"; a
         // null value throws at Trim.
         return Regex.Replace(urlValue.Trim(), @"[^A-Za-z0-9_\~]+", "-");
      }
   }
}
