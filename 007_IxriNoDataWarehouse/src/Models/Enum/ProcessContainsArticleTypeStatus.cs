/*
 * Keeps a static registry of process-article-type statuses, each holding a code string, a number
 * and a translated display name, and looks them up by number or code. The registry starts empty,
 * so SetupProcessContainsArticleTypeStatus must run first or lookups find nothing. Every lookup
 * goes through GetProcessContainsArticleTypeStatus(), which applies the optional static Filter
 * predicates before searching. The four statuses read Configuration.Instance when the class is
 * first used, so configuration must be ready by then.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IxriNo.DataWarehouse.Models.Config;


namespace IxriNo.DataWarehouse.Models.Enum
{
  public class ProcessContainsArticleTypeStatus : TranslatableEnum, IComparable
  {
    /// <summary>
    /// Each predicate subscribed to this multicast delegate is applied separately, so a status
    /// survives only if all of them return true.
    /// </summary>
    public static Func<ProcessContainsArticleTypeStatus, bool> Filter;
    private string _value;

    /// <summary>
    /// Calling this again adds the four statuses a second time, because registering is a plain
    /// List.Add.
    /// </summary>
    public static void SetupProcessContainsArticleTypeStatus()
    {
      RegisterProcessContainsArticleTypeStatus(ProcessContainsArticleTypeStatus.Undefined);
      RegisterProcessContainsArticleTypeStatus(ProcessContainsArticleTypeStatus.ContainsMaterial);
      RegisterProcessContainsArticleTypeStatus(ProcessContainsArticleTypeStatus.ContainerCrew);
      RegisterProcessContainsArticleTypeStatus(ProcessContainsArticleTypeStatus.ContainsTransport);
    }

    public static List<ProcessContainsArticleTypeStatus> GetProcessContainsArticleTypeStatus()
    {
      // With no Filter, the registry list itself is returned rather than a copy, so changing it
      // changes the registry. With a Filter, ToList builds a new list.
      List<ProcessContainsArticleTypeStatus> retObj = _processContainsArticlTypeStatuses;

      if (Filter != null)
      {
        foreach (var invocation in Filter.GetInvocationList())
        {
          // Each invocation narrows the previous result; for example, one predicate rejecting 0
          // and another rejecting 3 leave only numbers 1 and 2.
          retObj = retObj.Where((Func<ProcessContainsArticleTypeStatus, bool>)invocation).ToList();
        }
      }
      return retObj;
    }

    public ProcessContainsArticleTypeStatus() { }

    public ProcessContainsArticleTypeStatus(string value, int numericValue, string displayName)
    {
      this._value = value;
      this.NumericValue = numericValue;
      this.DisplayName = displayName;
    }

    public static List<ProcessContainsArticleTypeStatus> GetProcessContainsArticleTypeStatus(List<int> numericValues)
    {
      // The result keeps registry order, whatever the order of numericValues.
      return ProcessContainsArticleTypeStatus.GetProcessContainsArticleTypeStatus().Where(v => numericValues.Contains(v.NumericValue)).ToList();
    }

    public static ProcessContainsArticleTypeStatus GetProcessContainsArticleTypeStatus(int numericValue)
    {
      ProcessContainsArticleTypeStatus retObj = null;

      List<ProcessContainsArticleTypeStatus> processContainsArticleTypeStatuses = ProcessContainsArticleTypeStatus.GetProcessContainsArticleTypeStatus();
      // Returns the first match, or null if no status with that number survives the Filter.
      for (int i = 0; i < processContainsArticleTypeStatuses.Count; ++i)
      {
        if (processContainsArticleTypeStatuses[i].NumericValue == numericValue)
        {
          retObj = processContainsArticleTypeStatuses[i];
          break;
        }
      }

      return retObj;
    }

    public static ProcessContainsArticleTypeStatus GetProcessContainsArticleTypeStatus(string value)
    {
      ProcessContainsArticleTypeStatus retObj = null;

      List<ProcessContainsArticleTypeStatus> processContainsArticleTypeStatuses = ProcessContainsArticleTypeStatus.GetProcessContainsArticleTypeStatus();
      for (int i = 0; i < processContainsArticleTypeStatuses.Count; ++i)
      {
        // == is an ordinal, case-sensitive match, so "containsmaterial" finds nothing.
        if (processContainsArticleTypeStatuses[i].Value == value)
        {
          retObj = processContainsArticleTypeStatuses[i];
          break;
        }
      }

      return retObj;
    }

    public static void RegisterProcessContainsArticleTypeStatus(ProcessContainsArticleTypeStatus ProcessContainsArticleTypeStatus)
    {
      _processContainsArticlTypeStatuses.Add(ProcessContainsArticleTypeStatus);
    }

    public static void UnregisterProcessContainsArticleTypeStatus(ProcessContainsArticleTypeStatus ProcessContainsArticleTypeStatus)
    {
      // Removes only the first matching entry; for something not registered, it does nothing.
      _processContainsArticlTypeStatuses.Remove(ProcessContainsArticleTypeStatus);
    }
    public string Value { get => _value; }
    /// <summary>
    /// Reached only through IComparable, for example by default sorting. It orders statuses by
    /// culture-sensitive comparison of their translated names, so the sort order can change with
    /// the language. An argument of another type throws InvalidCastException at the cast.
    /// </summary>
    int IComparable.CompareTo(object obj)
    {
      ProcessContainsArticleTypeStatus comp = (ProcessContainsArticleTypeStatus)obj;
      return String.Compare(this.DisplayName, comp.DisplayName);
    }

    public static ProcessContainsArticleTypeStatus Undefined = new ProcessContainsArticleTypeStatus
    {
      _value = "UNDEFINED",
      NumericValue = 0,
      DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Undefined")
    };

    public static ProcessContainsArticleTypeStatus ContainsMaterial = new ProcessContainsArticleTypeStatus
    {
      _value = "CONTAINSMATERIAL",
      NumericValue = 1,
      DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ProcessContainsArticleTypeStatusContainsMaterial")
    };

    public static ProcessContainsArticleTypeStatus ContainerCrew = new ProcessContainsArticleTypeStatus
    {
      _value = "CONTAINERCREW",
      NumericValue = 2,
      DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ProcessContainsArticleTypeStatusContainsCrew")
    };

    public static ProcessContainsArticleTypeStatus ContainsTransport = new ProcessContainsArticleTypeStatus
    {
      _value = "CONTAINSTRANSPORT",
      NumericValue = 3,
      DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ProcessContainsArticleTypeStatusContainsTransport")
    };

    /// <summary>
    /// Although declared last, this list is initialized with the other static fields before any
    /// static method can run, so Register never sees it null.
    /// </summary>
    private static List<ProcessContainsArticleTypeStatus> _processContainsArticlTypeStatuses = new List<ProcessContainsArticleTypeStatus>();
  }
}
