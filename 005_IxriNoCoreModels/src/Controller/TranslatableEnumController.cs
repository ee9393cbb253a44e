/*
 * Lists the values of a TranslatableEnum-style type by reflection: every public field whose
 * declared type is exactly the given type, read as static with GetValue(null). The three methods
 * share the same filter and differ only in the shape of the result: a typed list, a
 * TranslatableEnum list, or a dictionary keyed by NumericValue. Undefined is skipped only for
 * ProcessType and PositionSubtotalType.
 */
using IxriNo.Core.Models.Enum;
using System.Collections.Generic;
using System.Reflection;
using System;

namespace IxriNo.Core.Models.Controller
{
  public static class TranslatableEnumController
  {
    public static List<T> GetObjects<T>()
    {
      var arr = new List<T>();
      Type myType = typeof(T);

      foreach (FieldInfo field in myType.GetFields())
      {
        if (field.FieldType == myType)
        {
          // The check compares type names only, so any type named ProcessType or
          // PositionSubtotalType, in any namespace, loses its Undefined field.
          if (!(myType.Name == nameof(ProcessType) && field.Name == nameof(ProcessType.Undefined)))
          {
            if (!(myType.Name == nameof(PositionSubtotalType) && field.Name == nameof(PositionSubtotalType.Undefined)))
            {
              arr.Add((T)field.GetValue(null));
            }
          }
        }
      }
      return arr;
    }

    public static List<TranslatableEnum> GetObjects(Type type)
    {
      var arr = new List<TranslatableEnum>();

      foreach (FieldInfo field in type.GetFields())
      {
        if (field.FieldType == type)
        {
          if (!(type.Name == nameof(ProcessType) && field.Name == nameof(ProcessType.Undefined)))
          {
            if (!(type.Name == nameof(PositionSubtotalType) && field.Name == nameof(PositionSubtotalType.Undefined)))
            {
              arr.Add((TranslatableEnum)field.GetValue(null));
            }
          }
        }
      }
      return arr;

    }

    public static Dictionary<int, TranslatableEnum> GetObjectsDictionary(Type type)
    {
      var arr = new Dictionary<int, TranslatableEnum>();

      foreach (FieldInfo field in type.GetFields())
      {
        if (field.FieldType == type)
        {
          if (!(type.Name == nameof(ProcessType) && field.Name == nameof(ProcessType.Undefined)))
          {
            if (!(type.Name == nameof(PositionSubtotalType) && field.Name == nameof(PositionSubtotalType.Undefined)))
            {
              var val = (TranslatableEnum)field.GetValue(null);
              // When two fields share a NumericValue, only the first one GetFields returns is
              // kept, and the other is dropped without error.
              if (!arr.ContainsKey(val.NumericValue))
              {
                arr.Add(val.NumericValue, val);
              }
            }
          }
        }
      }
      return arr;

    }

  }
}
