/*
 * Holds the stored settings of one data-grid column (binding paths, translation codes and texts,
 * format, column type, position, width, version) and merges a stored column list with a newly
 * defined one. A column is identified by a string derived from an MD5 hash of Binding,
 * AdditionalIdentifier and TemplateName, and that string is cached in Hashcode.
 * AugmentColumnChanges first matches each new column to a stored one by that identifier, or else
 * by Binding plus a shared AdditionalIdentifier or TemplateName. It copies the definition onto the
 * match, adds new columns that have no match, and drops stored columns that are missing from the
 * new list unless KeepOnStartup is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace IxriNo.DataWarehouse.Models.Config
{

  /// <summary>
  /// Converter and the width-modified flag are marked NonSerialized, so a formatter that honours
  /// that attribute restores them as null and false.
  /// </summary>
  [Serializable()]
  [System.Diagnostics.DebuggerDisplay("{Index}: {Translation} | {Binding} | {AdditionalIdentifier}")]
  public class GridColumnRepresentative
  {
    [NonSerialized]
    public IValueConverter? Converter;

    public bool KeepOnStartup { get; set; }

    private int _version;

    /// <summary>
    /// Stays 0 unless a constructor sets it. AugmentColumnChanges only ever raises it.
    /// </summary>
    public int Version
    {
      get { return _version; }
      set { _version = value; }
    }

    [NonSerialized]
    private bool _widthIsModified;

    public bool WidthIsModified
    {
      get { return _widthIsModified; }
      set { _widthIsModified = value; }
    }

    /// <summary>
    /// -1 means no fixed position. AugmentColumnChanges appends such columns instead of inserting
    /// them.
    /// </summary>
    private int _index = -1;

    public int Index
    {
      get { return _index; }
      set { _index = value; }
    }

    /// <summary>
    /// Starts at -1. AugmentColumnChanges never copies it, so a stored width survives a merge.
    /// </summary>
    private float _width = -1;

    public float Width
    {
      get { return _width; }
      set { _width = value; }
    }

    public string Binding { get; set; }

    public string AdditionalIdentifier { get; set; }

    private string _hashcode;

    /// <summary>
    /// Computed on first read and then cached. A null or empty value forces a fresh computation,
    /// which is why the merge sets it to null after changing the fields it depends on.
    /// </summary>
    public string Hashcode
    {
      get
      {
        if (string.IsNullOrEmpty(_hashcode))
        {
          _hashcode = GetCombinedIdentifier();
        }

        return _hashcode;
      }
      set
      {
        _hashcode = value;
      }
    }

    private string GetCombinedIdentifier()
    {
      using var md5 = System.Security.Cryptography.MD5.Create();
      // string.Join treats null parts as empty, so Binding "Name" with no identifier and no
      // template hashes the text "Name::". The 16 digest bytes are then decoded as UTF-8 into the
      // identifier string. Equal triples always give equal identifiers.
      return System.Text.Encoding.UTF8.GetString(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(string.Join(":", new[] { Binding, AdditionalIdentifier, TemplateName }))));
    }

    public string? IsEnabledBinding { get; set; }
    public string? ItemsBinding { get; set; }
    public string? MarginBinding { get; set; }
    public string? MinValueBinding { get; set; }
    public string? MaxValueBinding { get; set; }
    public string? DecimalsBinding { get; set; }
    public string? TranslationCode { get; set; }

    public string? Translation { get; set; }

    public string? ToolTipTranslationCode { get; set; }

    public string? ToolTipTranslation { get; set; }

    public string? ContextMenuTranslationCode { get; set; }

    public string? ContextMenuTranslation { get; set; }

    public string? FolderTranslationCode { get; set; }

    public string? FolderTranslation { get; set; }

    public string? Format { get; set; }

    public bool IsBool { get; set; }

    public bool IsVisible { get; set; }

    public bool IsReadOnly { get; set; }

    public string? SortMemberPath { get; set; }

    public string? TemplateName { get; set; }

    public GridColumnType Type { get; set; }

    public UpdateSourceTrigger UpdateSourceTrigger { get; set; }

    public enum GridColumnType
    {
      TextColumn,
      CheckBoxColumn,
      TemplateColumn,
      TextBoxColumn,
      BoundTemplateColumn,
      NumericTextBoxColumn,
      DatePickerColumn,
      ComboBoxColumn
    }

    /// <summary>
    /// Given in place of the column version where a column shows one member and sorts on another:
    /// BindingName carries version 3, PriceBindingName (the price columns) version 4.
    /// </summary>
    public enum ColumnBindingType
    {
      BindingName = 3,
      PriceBindingName = 4
    }

    /// <summary>
    /// Leaves Index and Width at -1, Type at TextColumn (the first enum member), Version at 0 and
    /// IsVisible false.
    /// </summary>
    public GridColumnRepresentative() { }

    public GridColumnRepresentative(GridColumnType type, string binding, string translationCode = null)
    {
      Type = type;
      Binding = binding;
      TranslationCode = translationCode;
      IsVisible = true;
    }

    public GridColumnRepresentative(string binding, string translationCode, bool isVisible = true)
    {
      Binding = binding;
      TranslationCode = translationCode;
      IsVisible = isVisible;
    }

    public GridColumnRepresentative(string binding, string translationCode, string format, bool isVisible = true, int version = 1, string sortMemberPath = null)
    {
      Binding = binding;
      TranslationCode = translationCode;
      Format = format;
      Version = version;
      IsVisible = isVisible;
      SortMemberPath = sortMemberPath;
      Type = GridColumnType.TextColumn;
    }

    /// <summary>
    /// A bool column becomes a BoundTemplateColumn with the DataGridTemplateColumnBool template,
    /// and that template name also enters its identifier. Any other column becomes a TextColumn.
    /// </summary>
    public GridColumnRepresentative(string binding, string translationCode, bool isBool, bool isVisible = true, int version = 1, string sortMemberPath = null)
    {
      Binding = binding;
      TranslationCode = translationCode;
      IsBool = isBool;
      Version = version;
      IsVisible = isVisible;
      SortMemberPath = sortMemberPath;

      if (isBool)
      {
        TemplateName = "DataGridTemplateColumnBool";
        Type = GridColumnType.BoundTemplateColumn;
      }
      else
      {

        Type = GridColumnType.TextColumn;
      }
    }

    public GridColumnRepresentative(string binding, string translationCode, bool isBool, bool isVisible, ColumnBindingType bindingType, string sortMemberPath = null)
      : this(binding, translationCode, isBool, isVisible, (int)bindingType, sortMemberPath)
    {
    }

    /// <summary>
    /// Modifies oldColumns in place and returns it, or returns a new list when oldColumns is null.
    /// Each column step logs its own exception and continues with the next.
    /// </summary>
    public static List<GridColumnRepresentative> AugmentColumnChanges(List<GridColumnRepresentative> oldColumns, List<GridColumnRepresentative> newColumns)
    {
      bool resetIndex = false;

      //Damit wir dann alles auf default setzen wenn alle indexe auf 0
      if (oldColumns == null)
      {
        oldColumns = new List<GridColumnRepresentative>();
      }

      // Also true for an empty list, since 0 of 0 equals the count. Example: stored indices 0,0,0
      // trigger the reset, and 0,1,2 do not. The reset also covers columns added from newColumns.
      if (oldColumns.Count(col => col.Index == 0) == oldColumns.Count)
      {
        resetIndex = true;
      }

      for (int i = 0; i < newColumns.Count; i++)
      {
        try
        {
          GridColumnRepresentative newColumnRepresentative = newColumns[i];
          List<GridColumnRepresentative> existingColumnsWhichNoLongerExist = oldColumns.Where(c => c.Hashcode == newColumnRepresentative.Hashcode).ToList();

          if (existingColumnsWhichNoLongerExist.Count == 0)
          {
            // Fallback for the case where the identifier differs. It needs the same Binding and
            // either the same non-empty AdditionalIdentifier or the same non-empty TemplateName,
            // because && binds tighter than ||.
            existingColumnsWhichNoLongerExist = oldColumns.Where(c => c.Binding == newColumnRepresentative.Binding && (!String.IsNullOrEmpty(newColumnRepresentative.AdditionalIdentifier) && c.AdditionalIdentifier == newColumnRepresentative.AdditionalIdentifier || !String.IsNullOrEmpty(newColumnRepresentative.TemplateName) && c.TemplateName == newColumnRepresentative.TemplateName)).ToList();
          }

          var existingColumnRepresentative = existingColumnsWhichNoLongerExist.FirstOrDefault();

          // Only the first match is kept. Any other matches are removed from oldColumns, so a
          // duplicated stored column shrinks to one copy.
          if (existingColumnsWhichNoLongerExist.Count() > 1)
          {
            // Remove duplicates
            foreach (var duplicateColumnRepresentative in existingColumnsWhichNoLongerExist)
            {
              if (duplicateColumnRepresentative != existingColumnRepresentative)
              {
                oldColumns.Remove(duplicateColumnRepresentative);
              }
            }
          }

          if (existingColumnRepresentative != null)
          {
            // Index, Width, IsVisible, IsReadOnly and KeepOnStartup are not copied, so the stored
            // position, width and visibility survive.
            existingColumnRepresentative.Format = newColumnRepresentative.Format;
            existingColumnRepresentative.Type = newColumnRepresentative.Type;
            existingColumnRepresentative.TemplateName = newColumnRepresentative.TemplateName;
            existingColumnRepresentative.Binding = newColumnRepresentative.Binding;
            existingColumnRepresentative.TranslationCode = newColumnRepresentative.TranslationCode;
            existingColumnRepresentative.Translation = newColumnRepresentative.Translation;
            existingColumnRepresentative.ContextMenuTranslation = newColumnRepresentative.ContextMenuTranslation;
            existingColumnRepresentative.ContextMenuTranslationCode = newColumnRepresentative.ContextMenuTranslationCode;
            existingColumnRepresentative.ToolTipTranslation = newColumnRepresentative.ToolTipTranslation;
            existingColumnRepresentative.ToolTipTranslationCode = newColumnRepresentative.ToolTipTranslationCode;
            existingColumnRepresentative.SortMemberPath = newColumnRepresentative.SortMemberPath;
            existingColumnRepresentative.IsBool = newColumnRepresentative.IsBool;
            existingColumnRepresentative.IsEnabledBinding = newColumnRepresentative.IsEnabledBinding;
            existingColumnRepresentative.DecimalsBinding = newColumnRepresentative.DecimalsBinding;
            existingColumnRepresentative.MinValueBinding = newColumnRepresentative.MinValueBinding;
            existingColumnRepresentative.MaxValueBinding = newColumnRepresentative.MaxValueBinding;
            existingColumnRepresentative.FolderTranslation = newColumnRepresentative.FolderTranslation;
            existingColumnRepresentative.FolderTranslationCode = newColumnRepresentative.FolderTranslationCode;
            existingColumnRepresentative.Converter = newColumnRepresentative.Converter;
            existingColumnRepresentative.ItemsBinding = newColumnRepresentative.ItemsBinding;
            existingColumnRepresentative.MarginBinding = newColumnRepresentative.MarginBinding;
            existingColumnRepresentative.AdditionalIdentifier = newColumnRepresentative.AdditionalIdentifier;
            existingColumnRepresentative.UpdateSourceTrigger = newColumnRepresentative.UpdateSourceTrigger;
            // Forces the identifier to be recomputed from the copied fields. Without this, a
            // column matched by the fallback would keep its old identifier and be deleted by the
            // cleanup loop below.
            existingColumnRepresentative.Hashcode = null;

            // Version only moves up. A stored 3 with a new 1 stays 3, and a stored 1 with a new 2
            // becomes 2.
            if (newColumnRepresentative.Version > existingColumnRepresentative.Version)
            {
              existingColumnRepresentative.Version = newColumnRepresentative.Version;
            }

          }
          else
          {
            // Example: with five stored columns, Index 2 inserts at position 2. Index -1 or any
            // Index of 5 or more appends.
            if (newColumnRepresentative.Index > -1 && oldColumns.Count > newColumnRepresentative.Index)
            {
              oldColumns.Insert(newColumnRepresentative.Index, newColumnRepresentative);
            }
            else
            {
              oldColumns.Add(newColumnRepresentative);
            }
          }


        }
        catch (Exception ex)
        {
          IxriNo.DataWarehouse.Controller.ExceptionLog.Log(ex);
        }
      }

      // Walks backwards so that RemoveAt does not shift columns that are still to be visited.
      // Matched and inserted columns now share an identifier with a new column, so only stored
      // columns without a counterpart are dropped.
      for (int j = oldColumns.Count - 1; j >= 0; j--)
      {
        try
        {
          GridColumnRepresentative oldColumnRepresentative = oldColumns[j];

          if (newColumns.FirstOrDefault(c => c.Hashcode == oldColumnRepresentative.Hashcode) == null && !oldColumnRepresentative.KeepOnStartup)
          {
            oldColumns.RemoveAt(j);
          }
        }
        catch (Exception ex)
        {
          IxriNo.DataWarehouse.Controller.ExceptionLog.Log(ex);
        }
      }

      // Wenn die Reihenfolge für die alten Objekte nicht festgelegt wurde (also der Index = 0) dann werden sie alle auf -1 gesetzt
      //Damit wie bei der Initialisierung die Reihenfolge vom Backup gilt.
      if (resetIndex)
      {
        foreach (var oldColumn in oldColumns)
        {
          try
          {
            oldColumn.Index = -1;
          }
          catch (Exception ex)
          {
            IxriNo.DataWarehouse.Controller.ExceptionLog.Log(ex);
          }
        }
      }

      return oldColumns;
    }
  }
}
