/*
 * Copies the state of WPF filter controls into a FilterTemplate and back, keying each entry by the
 * control's Name so a saved template can later restore the same selections. Each supported control
 * type has a Save/Load pair, and the pair must agree on the stored value's type, because loading
 * reads it back with as/is casts and treats a mismatch like a missing value. Combo boxes pick a
 * storage form by looking at their items: translatable enums by numeric value, IStorableBase items
 * by hash code, anything else by index. Items must be filled before loading, since selections are
 * resolved against the current item list.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Ribbon.Resources;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace IxriNo.Visuals.Controller
{
    public static class FilterTemplateExtensions
    {
        /// <summary>
        /// Saves nothing when the combo box has no items, so any earlier entry under that name
        /// stays in the template untouched.
        /// </summary>
        public static void SaveToTemplate(this FilterTemplate template, ComboBox comboBox)
        {
            if (comboBox.Items?.Count > 0)
            {
                // If at least one item is a TranslatableEnum this branch wins even when
                // IStorableBase items are also present; no selection, or a selected item of
                // another type, stores null.
                if (comboBox.Items?.OfType<IxriNo.DataWarehouse.Models.Enum.TranslatableEnum>().Count() > 0)
                {
                    template.SetData(comboBox.Name, (comboBox.SelectedItem as IxriNo.DataWarehouse.Models.Enum.TranslatableEnum)?.NumericValue);
                }
                else if (comboBox.Items?.OfType<IStorableBase>().Count() > 0)
                {
                    template.SetData(comboBox.Name, (comboBox.SelectedItem as IStorableBase)?.Hashcode);
                }
                else
                {
                    // Fallback for plain items stores the index as an int, which is -1 when
                    // nothing is selected.
                    template.SetData(comboBox.Name, comboBox.SelectedIndex);
                }
            }
        }

        /// <summary>
        /// Mirrors SaveToTemplate(ComboBox) branch for branch, so the same item mix must be loaded
        /// as when saving, otherwise the value is read under a different form and ignored.
        /// </summary>
        public static void LoadFromTemplate(this FilterTemplate template, ComboBox comboBox)
        {
            if (comboBox.Items?.Count > 0)
            {
                if (comboBox.Items?.OfType<IxriNo.DataWarehouse.Models.Enum.TranslatableEnum>().Count() > 0)
                {
                    // The as int? cast gives null both for a missing key and for a value of
                    // another type, and in that case the current selection is kept.
                    var value = template.GetData(comboBox.Name) as int?;
                    if (value != null)
                    {
                        // If no item carries the stored numeric value, FirstOrDefault returns null
                        // and the selection is cleared.
                        comboBox.SelectedItem = comboBox.Items?.OfType<IxriNo.DataWarehouse.Models.Enum.TranslatableEnum>().FirstOrDefault(i => i.NumericValue == value.Value);
                    }
                }
                else if (comboBox.Items?.OfType<IStorableBase>().Count() > 0)
                {
                    var value = template.GetData(comboBox.Name) as string;
                    if (!string.IsNullOrEmpty(value))
                    {
                        comboBox.SelectedItem = comboBox.Items?.OfType<IStorableBase>().FirstOrDefault(i => i.Hashcode == value);
                    }
                    else
                    {
                        // Unlike the enum branch, a missing or empty hash code clears the
                        // selection instead of keeping it.
                        comboBox.SelectedItem = null;
                    }
                }
                else
                {
                    // A missing or non-int value falls back to -1, which clears the selection.
                    comboBox.SelectedIndex = (template.GetData(comboBox.Name) as int?) ?? -1;
                }
            }
        }

        /// <summary>
        /// Stores a List&lt;int&gt; of numeric values when the source holds enums, otherwise a
        /// List&lt;string&gt; of hash codes; selected items of other types are dropped by OfType,
        /// and a null SelectedItems stores null.
        /// </summary>
        public static void SaveToTemplate(this FilterTemplate template, MultiSelectComboBox comboBox)
        {
            if (comboBox.ItemsSource != null)
            {
                if (comboBox.ItemsSource?.OfType<IxriNo.DataWarehouse.Models.Enum.TranslatableEnum>().Count() > 0)
                {
                    template.SetData(comboBox.Name, comboBox.SelectedItems?.OfType<IxriNo.DataWarehouse.Models.Enum.TranslatableEnum>().Select(i => i.NumericValue).ToList());
                }
                else
                {
                    template.SetData(comboBox.Name, comboBox.SelectedItems?.OfType<IStorableBase>().Select(i => i.Hashcode).ToList());
                }
            }
        }

        /// <summary>
        /// Only the exact list types written by the save overload match the is patterns; anything
        /// else leaves the current selection as it is. The assigned SelectedItems is a lazily
        /// evaluated Where query over ItemsSource, not a copied list.
        /// </summary>
        public static void LoadFromTemplate(this FilterTemplate template, MultiSelectComboBox comboBox)
        {
            if (comboBox.ItemsSource != null)
            {
                if (comboBox.ItemsSource?.OfType<IxriNo.DataWarehouse.Models.Enum.TranslatableEnum>().Count() > 0)
                {
                    if (template.GetData(comboBox.Name) is List<int> value)
                    {
                        comboBox.SelectedItems = comboBox.ItemsSource?.OfType<IxriNo.DataWarehouse.Models.Enum.TranslatableEnum>().Where(i => value.Contains(i.NumericValue));
                    }
                }
                else
                {
                    if (template.GetData(comboBox.Name) is List<string> value)
                    {
                        comboBox.SelectedItems = comboBox.ItemsSource?.OfType<IStorableBase>().Where(i => value.Contains(i.Hashcode));
                    }
                }
            }
        }

        public static void SaveToTemplate(this FilterTemplate template, TextBox textBox)
        {
            template.SetData(textBox.Name, textBox.Text);
        }

        public static void LoadFromTemplate(this FilterTemplate template, TextBox textBox)
        {
            // The null-conditional lets a null template through, which sets Text to null and so
            // empties the box.
            textBox.Text = template?.GetData(textBox.Name) as string;
        }

        public static void SaveToTemplate(this FilterTemplate template, CheckBox checkBox)
        {
            template.SetData(checkBox.Name, checkBox.IsChecked);
        }

        public static void LoadFromTemplate(this FilterTemplate template, CheckBox checkBox)
        {
            // A missing or non-bool value yields null, which puts the check box into its
            // indeterminate state.
            checkBox.IsChecked = template?.GetData(checkBox.Name) as bool?;
        }

        public static void SaveToTemplate(this FilterTemplate template, SearchTextBoxUserControl textBox)
        {
            // The entry is keyed by the user control's Name but holds the text of its inner
            // TextBoxSearch.
            template.SetData(textBox.Name, textBox.TextBoxSearch.Text);
        }

        public static void LoadFromTemplate(this FilterTemplate template, SearchTextBoxUserControl textBox)
        {
            textBox.TextBoxSearch.Text = template?.GetData(textBox.Name) as string;
        }

        public static void SaveToTemplate(this FilterTemplate template, DatePicker datePicker)
        {
            template.SetData(datePicker.Name, datePicker.SelectedDate);
        }

        public static void LoadFromTemplate(this FilterTemplate template, DatePicker datePicker)
        {
            // A missing value clears the date rather than keeping the current one.
            datePicker.SelectedDate = template?.GetData(datePicker.Name) as DateTime?;
        }

        public static void SaveToTemplate(this FilterTemplate template, NumericUpDownInt numericUpDown)
        {
            template.SetData(numericUpDown.Name, numericUpDown.Value);
        }

        public static void LoadFromTemplate(this FilterTemplate template, NumericUpDownInt numericUpDown)
        {
            // Only a stored int restores the value; otherwise the current Value is kept, unlike
            // the text and date overloads, which clear their control.
            if (template?.GetData(numericUpDown.Name) is int value)
            {
                numericUpDown.Value = value;
            }
        }
    }
}
