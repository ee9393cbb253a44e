/*
 * Provides In, which tells whether a value equals any of the listed arguments.
 */
using System;
using System.Linq;

namespace IxriNo.Core.Models
{
    public static class Extensions
    {
        internal static bool In<T>(this T obj, params T[] args)
        {
            return args.Contains(obj);
        }
    }
}
