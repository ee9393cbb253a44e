/*
 * Builds WPF DataGrid columns in code and applies or reads sorting on grids. Most Create methods
 * follow the same order: set up a DataGridTemplateColumn, set up a FrameworkElementFactory for one
 * control, wrap that factory in a DataTemplate as its VisualTree, assign the template as
 * CellTemplate, and return the column. Each factory property is either a constant shared by all
 * rows or a binding to a path on the row item. Handlers passed in are attached to the factory, so
 * every row's generated control raises them, and several methods bind Uid to a row path that those
 * handlers can read from the sender. The sort helpers handle the standard DataGrid, whose columns
 * carry SortDirection, and JTDataGrid, whose GridViewColumn headers hold a
 * JTDataGridHeaderSortInformation tag; each one resets existing sort state, adds SortDescriptions
 * to the grid's Items and refreshes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System;

using IxriNo.Visuals.Controller.Converter;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Resources;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.Visuals.Controller
{
    /// <summary>
    /// Holds no fields and shares no state between calls, so the methods may be called in any
    /// order. The only state they change is on the grid or column passed in.
    /// </summary>
    public static class DataGridFactory
    {
        /// <summary>
        /// Creates a column that users may sort but not resize or reorder, showing a row property
        /// through a DataGridDateTimeConverter. SortMemberPath is the raw bindingProperty, so
        /// sorting uses the property value and not the converted text.
        /// </summary>
        public static DataGridTemplateColumn CreateDateTimeColumn(string header, string bindingProperty, string datePattern)
        {
            DataGridTemplateColumn datePeriodStartTemplateColumn = new DataGridTemplateColumn()
            {
                Header = header,
                CanUserSort = true,
                CanUserResize = false,
                CanUserReorder = false,
                SortMemberPath = bindingProperty
            };

            // The cell element is a DataGridDetailsPresenter whose Content receives the converter
            // output. The factory is named after the header, so the header text also becomes the
            // element name inside the template.
            FrameworkElementFactory stackPanelFactory = new FrameworkElementFactory(typeof(DataGridDetailsPresenter));

            stackPanelFactory.Name = header;

            // A non-empty datePattern is passed to the converter. Null or empty uses the
            // converter's parameterless constructor and whatever format it applies by default.
            IValueConverter periodStartConverter = null;
            if (!string.IsNullOrEmpty(datePattern))
            {
                periodStartConverter = new DataGridDateTimeConverter(datePattern);
            }
            else
            {
                periodStartConverter = new DataGridDateTimeConverter();
            }

            // Content is bound one way from the row through the converter. ConverterParameter
            // stays null because the pattern already went into the converter's constructor.
            stackPanelFactory.SetBinding(DataGridDetailsPresenter.ContentProperty, new Binding()
            {
                Path = new PropertyPath(bindingProperty),
                Converter = periodStartConverter,
                ConverterParameter = null
            });

            // Two units of horizontal padding on each side and none vertically.
            stackPanelFactory.SetValue(DataGridDetailsPresenter.MarginProperty, new Thickness(2, 0, 2, 0));

            DataTemplate stackPanelTemplate = new DataTemplate();
            stackPanelTemplate.VisualTree = stackPanelFactory;

            datePeriodStartTemplateColumn.CellTemplate = stackPanelTemplate;
            return datePeriodStartTemplateColumn;
        }

        /// <summary>
        /// Creates a read-only text column that users may sort, resize and reorder. The TextBlock's
        /// Text is bound to bindingProperty, and format is applied as the binding's StringFormat,
        /// for example "{0:N2}". A null format leaves the value unformatted.
        /// </summary>
        public static DataGridTemplateColumn CreateTextColumn(string header, string bindingProperty, string uidBinding = null, string marginBinding = null, string tooltip = null,
                                                              string format = null)
        {
            DataGridTemplateColumn textTemplateColumn = new DataGridTemplateColumn()
            {
                Header = header,
                CanUserSort = true,
                CanUserResize = true,
                CanUserReorder = true,
                SortMemberPath = bindingProperty
            };

            FrameworkElementFactory textFactory = new FrameworkElementFactory(typeof(TextBlock));

            textFactory.Name = header;

            // A margin path binds Margin to a Thickness-valued property of each row, so rows can
            // be spaced differently. Without a path, every row gets 5 units on the left and right.
            if (!string.IsNullOrEmpty(marginBinding))
            {
                textFactory.SetValue(TextBlock.MarginProperty, new Binding()
                {
                    Path = new PropertyPath(marginBinding)
                });
            }
            else
            {
                textFactory.SetValue(TextBlock.MarginProperty, new Thickness(5, 0, 5, 0));
            }

            // uidBinding is stored here as a literal string, not as a binding path, so every row's
            // TextBlock carries the same Uid value.
            if (!string.IsNullOrEmpty(uidBinding))
            {
                textFactory.SetValue(TextBlock.UidProperty, uidBinding);
            }

            // Text is bound in the binding's default mode, so the cell only shows the row value
            // and never edits it.
            textFactory.SetBinding(TextBlock.TextProperty, new Binding()
            {
                Path = new PropertyPath(bindingProperty),
                StringFormat = format
            });

            // The tooltip is one fixed string shared by all rows. An empty string counts as no
            // tooltip.
            if (!string.IsNullOrEmpty(tooltip))
            {
                textFactory.SetValue(TextBlock.ToolTipProperty, tooltip);
            }
            DataTemplate textTemplate = new DataTemplate();
            textTemplate.VisualTree = textFactory;

            textTemplateColumn.CellTemplate = textTemplate;
            return textTemplateColumn;
        }

        /// <summary>
        /// Creates a narrow swatch column with one Border per row, whose Background is bound to
        /// bindingProperty. Sorting, resizing and reordering are all off.
        /// </summary>
        public static DataGridTemplateColumn CreateColorColumn(string header, string bindingProperty, int width = 20)
        {
            DataGridTemplateColumn borderColumn = new DataGridTemplateColumn()
            {
                Header = header,
                CanUserSort = false,
                CanUserResize = false,
                CanUserReorder = false
            };

            FrameworkElementFactory borderfactory = new FrameworkElementFactory(typeof(Border));
            borderfactory.Name = "Border";
            // The casts are needed because MinWidth and Width are double properties and the
            // factory rejects a boxed int. Setting both keeps each border exactly width units
            // wide, 20 by default.
            borderfactory.SetValue(Border.MinWidthProperty, (double)width);
            borderfactory.SetValue(Border.WidthProperty, (double)width);
            borderfactory.SetValue(Border.HorizontalAlignmentProperty, HorizontalAlignment.Stretch);

            // Binding(string) takes the path directly. With no converter, the row value must
            // already be a Brush or be convertible to one by the default binding conversion.
            borderfactory.SetValue(Border.BackgroundProperty, new Binding(bindingProperty));

            DataTemplate borderTemplate = new DataTemplate();
            borderTemplate.VisualTree = borderfactory;

            borderColumn.CellTemplate = borderTemplate;
            return borderColumn;
        }

        /// <summary>
        /// Creates a check box column whose IsChecked is bound two-way to binding, while isEnabled
        /// is one constant for all rows. Sort, resize and reorder stay at the column defaults here,
        /// unlike the other overloads.
        /// </summary>
        public static DataGridTemplateColumn CreateCheckBoxColumn(bool isEnabled, string headline, string binding, string uidBinding = null, string tooltip = null)
        {
            DataGridTemplateColumn checkBoxTemplateColumn = new DataGridTemplateColumn()
            {
                Header = headline
            };

            FrameworkElementFactory checkBoxfactory = new FrameworkElementFactory(typeof(CheckBox));

            checkBoxfactory.Name = "CheckBox";

            Binding isCheckedBinding = new Binding(binding);

            // PropertyChanged is set explicitly, so the row property is written on every toggle.
            isCheckedBinding.Mode = BindingMode.TwoWay;
            isCheckedBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            checkBoxfactory.SetBinding(CheckBox.IsCheckedProperty, isCheckedBinding);

            // Constant enabled state: either all rows can be clicked or none can.
            checkBoxfactory.SetValue(CheckBox.IsEnabledProperty, isEnabled);
            checkBoxfactory.SetValue(CheckBox.VerticalAlignmentProperty, VerticalAlignment.Center);
            checkBoxfactory.SetValue(CheckBox.HorizontalAlignmentProperty, HorizontalAlignment.Center);

            if (!string.IsNullOrEmpty(tooltip))
            {
                // TextBlock.ToolTipProperty is the inherited FrameworkElement.ToolTipProperty, so
                // it applies to the CheckBox just the same.
                checkBoxfactory.SetValue(TextBlock.ToolTipProperty, tooltip);
            }

            DataTemplate checkBoxTemplate = new DataTemplate();
            checkBoxTemplate.VisualTree = checkBoxfactory;

            checkBoxTemplateColumn.CellTemplate = checkBoxTemplate;
            return checkBoxTemplateColumn;
        }

        /// <summary>
        /// Creates a check box column with no header, bound two-way to binding, with optional
        /// Checked and Unchecked handlers on every row's check box. Enabled state can come from a
        /// row path, but isReadOnly is applied later and wins. The factory keeps one value per
        /// property, so the later SetValue replaces that binding with false.
        /// </summary>
        public static DataGridTemplateColumn CreateCheckBoxColumn(string binding, RoutedEventHandler checkBoxCheckedHandler,
                                                                  RoutedEventHandler checkBoxUncheckedHandler,
                                                                  bool isReadOnly = false, string uidBinding = null, string tooltip = null, string enabledBinding = null)
        {
            DataGridTemplateColumn checkBoxTemplateColumn = new DataGridTemplateColumn()
            {
                CanUserSort = false,
                CanUserResize = false,
                CanUserReorder = false
            };

            FrameworkElementFactory checkBoxfactory = new FrameworkElementFactory(typeof(CheckBox));

            checkBoxfactory.Name = "CheckBox";
            // A literal Uid that is the same for every row, not a binding path.
            if (!string.IsNullOrEmpty(uidBinding))
            {
                checkBoxfactory.SetValue(CheckBox.UidProperty, uidBinding);
            }
            checkBoxfactory.SetValue(CheckBox.VerticalAlignmentProperty, VerticalAlignment.Center);
            checkBoxfactory.SetValue(CheckBox.HorizontalAlignmentProperty, HorizontalAlignment.Center);

            if (!string.IsNullOrEmpty(enabledBinding))
            {
                // IsEnabled follows the row path in the binding's default mode.
                checkBoxfactory.SetValue(CheckBox.IsEnabledProperty, new Binding(enabledBinding));
            }

            if (!string.IsNullOrEmpty(tooltip))
            {
                checkBoxfactory.SetValue(TextBlock.ToolTipProperty, tooltip);
            }

            checkBoxfactory.SetValue(CheckBox.IsCheckedProperty, new Binding(binding)
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

            // Checked and Unchecked are raised whenever IsChecked changes, including changes made
            // by the binding, so handlers should not assume the user clicked.
            if (checkBoxCheckedHandler != null)
            {
                checkBoxfactory.AddHandler(CheckBox.CheckedEvent, checkBoxCheckedHandler);
            }
            if (checkBoxUncheckedHandler != null)
            {
                checkBoxfactory.AddHandler(CheckBox.UncheckedEvent, checkBoxUncheckedHandler);
            }

            if (isReadOnly)
            {
                checkBoxfactory.SetValue(CheckBox.IsEnabledProperty, false);
            }

            DataTemplate checkBoxTemplate = new DataTemplate();
            checkBoxTemplate.VisualTree = checkBoxfactory;

            checkBoxTemplateColumn.CellTemplate = checkBoxTemplate;
            return checkBoxTemplateColumn;
        }

        /// <summary>
        /// Creates a check box column in which every part is optional. name is used both as the
        /// template element name and as the Uid of every row's check box, and visibility, enabled
        /// state and a Click handler can be added.
        /// </summary>
        public static DataGridTemplateColumn CreateCheckBoxColumn(string header = null, string isCheckedBinding = null, string visibilityBinding = null, RoutedEventHandler Checked = null,
                                                                  RoutedEventHandler Unchecked = null, RoutedEventHandler checkBoxClickHandler = null,
                                                                  bool isReadOnly = false, string name = "CheckBox", string enabledBinding = null)
        {
            DataGridTemplateColumn checkBoxTemplateColumn = new DataGridTemplateColumn()
            {
                CanUserSort = false,
                CanUserResize = false,
                CanUserReorder = false,
                Header = header
            };

            FrameworkElementFactory checkBoxfactory = new FrameworkElementFactory(typeof(CheckBox));

            checkBoxfactory.Name = name;

            checkBoxfactory.SetValue(CheckBox.UidProperty, name);
            checkBoxfactory.SetValue(CheckBox.VerticalAlignmentProperty, VerticalAlignment.Center);
            checkBoxfactory.SetValue(CheckBox.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            // With no isCheckedBinding the mode falls back to OneWay, because WPF refuses a
            // two-way binding that has no path. In that case the check box only shows the bound
            // value and writes nothing back.
            checkBoxfactory.SetValue(CheckBox.IsCheckedProperty, new Binding(isCheckedBinding)
            {
                Mode = string.IsNullOrEmpty(isCheckedBinding) ? BindingMode.OneWay : BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

            // Visibility is bound through DataGridBoolToVisibilityConverter, which turns the row
            // value into the check box's Visibility. Without a path, the check box is always
            // visible.
            if (!string.IsNullOrEmpty(visibilityBinding))
            {
                checkBoxfactory.SetValue(CheckBox.VisibilityProperty, new Binding()
                {
                    Path = new PropertyPath(visibilityBinding),
                    Converter = new DataGridBoolToVisibilityConverter()
                });
            }

            if (Checked != null)
            {
                checkBoxfactory.AddHandler(CheckBox.CheckedEvent, Checked);
            }
            if (Unchecked != null)
            {
                checkBoxfactory.AddHandler(CheckBox.UncheckedEvent, Unchecked);
            }
            // Click comes from user interaction, whereas Checked and Unchecked also follow changes
            // made by the binding.
            if (checkBoxClickHandler != null)
            {
                checkBoxfactory.AddHandler(CheckBox.ClickEvent, checkBoxClickHandler);
            }

            // Read-only forces IsEnabled to false, and enabledBinding is then not applied at all.
            if (isReadOnly)
            {
                checkBoxfactory.SetValue(CheckBox.IsEnabledProperty, false);
            }
            else
            {
                if (!string.IsNullOrEmpty(enabledBinding))
                {
                    checkBoxfactory.SetValue(CheckBox.IsEnabledProperty, new Binding(enabledBinding));
                }
            }

            DataTemplate checkBoxTemplate = new DataTemplate();
            checkBoxTemplate.VisualTree = checkBoxfactory;

            checkBoxTemplateColumn.CellTemplate = checkBoxTemplate;
            return checkBoxTemplateColumn;
        }

        /// <summary>
        /// Creates a selection column that stores no bool on the row. Each check box reads the
        /// row's Hashcode property, and DataGridCheckBoxConverter gets the caller's selectedObjects
        /// list as its parameter to compute IsChecked. The converter holds the caller's list
        /// instance, but nothing in the binding watches that list, so changing it does not update
        /// check boxes that are already shown until their binding is evaluated again.
        /// </summary>
        public static DataGridTemplateColumn CreateCheckBoxColumn(List<string> selectedObjects, RoutedEventHandler checkBoxCheckedHandler, RoutedEventHandler checkBoxUncheckedHandler,
                                                                  string headerText = null, bool isReadOnly = false)
        {
            DataGridTemplateColumn checkBoxTemplateColumn = new DataGridTemplateColumn();

            // With a null or empty headerText, the header stays unset.
            if (!string.IsNullOrEmpty(headerText))
            {
                checkBoxTemplateColumn.Header = headerText;
            }

            checkBoxTemplateColumn.CanUserSort = false;
            checkBoxTemplateColumn.CanUserResize = false;
            checkBoxTemplateColumn.CanUserReorder = false;

            FrameworkElementFactory checkBoxfactory = new FrameworkElementFactory(typeof(CheckBox));
            checkBoxfactory.Name = "CheckBox";
            // Uid is bound to the same Hashcode path, so the Checked and Unchecked handlers can
            // read from the sender which row was toggled.
            checkBoxfactory.SetValue(CheckBox.UidProperty, new Binding()
            {
                Path = new PropertyPath("Hashcode")
            });
            checkBoxfactory.SetValue(CheckBox.VerticalAlignmentProperty, VerticalAlignment.Center);
            checkBoxfactory.SetValue(CheckBox.HorizontalAlignmentProperty, HorizontalAlignment.Center);

            // Read-only only disables clicking; the converter still decides what is shown as
            // checked.
            if (isReadOnly)
            {
                checkBoxfactory.SetValue(CheckBox.IsEnabledProperty, false);
            }

            if (checkBoxCheckedHandler != null)
            {
                checkBoxfactory.AddHandler(CheckBox.CheckedEvent, checkBoxCheckedHandler);
            }
            if (checkBoxUncheckedHandler != null)
            {
                checkBoxfactory.AddHandler(CheckBox.UncheckedEvent, checkBoxUncheckedHandler);
            }

            // When a check box that is not visible receives focus, the handler for the opposite
            // state runs. If IsChecked is false, checkBoxCheckedHandler is called; if it is true
            // or null (indeterminate), checkBoxUncheckedHandler is called. IsChecked itself is not
            // changed here; only the handler runs. Visible check boxes ignore focus and depend on
            // normal clicks.
            checkBoxfactory.AddHandler(CheckBox.GotFocusEvent, new RoutedEventHandler((object o, RoutedEventArgs e) =>
            {
                CheckBox chkBox = o as CheckBox;
                if (!chkBox.IsVisible)
                {
                    if (chkBox.IsChecked == false)
                    {
                        checkBoxCheckedHandler?.Invoke(chkBox, e);
                    }
                    else
                    {
                        checkBoxUncheckedHandler?.Invoke(chkBox, e);
                    }
                }
            }
            ));

            // IsChecked is computed from Hashcode and the selection list by the converter.
            // Selection changes reach the caller through the Checked and Unchecked handlers.
            checkBoxfactory.SetValue(CheckBox.IsCheckedProperty, new Binding()
            {
                Path = new PropertyPath("Hashcode"),
                Converter = new DataGridCheckBoxConverter(),
                ConverterParameter = selectedObjects
            });

            DataTemplate checkBoxTemplate = new DataTemplate();
            checkBoxTemplate.VisualTree = checkBoxfactory;

            checkBoxTemplateColumn.CellTemplate = checkBoxTemplate;
            return checkBoxTemplateColumn;
        }

        /// <summary>
        /// Creates an editable text box column whose Text is bound two-way to textBinding, which
        /// defaults to the path CountSelectedBinding. The binding sets no trigger, so TextBox.Text
        /// keeps its default of LostFocus, and the row property is written when the box loses
        /// focus.
        /// </summary>
        public static DataGridTemplateColumn CreateLostFocusTextBoxColumn(string headline, string uidBinding, RoutedEventHandler textBoxLostFocusHandler, string textBinding = "CountSelectedBinding",
                                                                          RoutedEventHandler loadedEventHandler = null, TextChangedEventHandler textChangedEventHandler = null)
        {
            DataGridTemplateColumn textboxTemplateColumn = new DataGridTemplateColumn()
            {
                Header = headline,
                CanUserSort = false,
                CanUserResize = false,
                CanUserReorder = false
            };

            FrameworkElementFactory textBoxFactory = new FrameworkElementFactory(typeof(TextBox));

            textBoxFactory.Name = "TextBox";
            // The TextBlock static fields used here (Uid, Name, alignment, MinWidth) are shared
            // UIElement and FrameworkElement properties, so they apply to the TextBox. Uid follows
            // a row path so that handlers can tell rows apart.
            textBoxFactory.SetValue(TextBlock.UidProperty, new Binding()
            {
                Path = new PropertyPath(uidBinding)
            });
            textBoxFactory.SetValue(TextBlock.NameProperty, "TextBox");
            textBoxFactory.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Top);
            textBoxFactory.SetValue(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            // 50.0 is a double literal because MinWidth is a double property. A plain 50 would be
            // rejected by the factory.
            textBoxFactory.SetValue(TextBlock.MinWidthProperty, 50.0);

            textBoxFactory.SetValue(TextBox.TextProperty, new Binding()
            {
                Path = new PropertyPath(textBinding),
                Mode = BindingMode.TwoWay
            });

            if (textBoxLostFocusHandler != null)
            {
                textBoxFactory.AddHandler(TextBox.LostFocusEvent, textBoxLostFocusHandler);
            }
            if (loadedEventHandler != null)
            {
                // Loaded can run more than once for the same box, for example when it is taken out
                // of the visual tree and added back.
                textBoxFactory.AddHandler(TextBlock.LoadedEvent, loadedEventHandler);
            }
            if (textChangedEventHandler != null)
            {
                textBoxFactory.AddHandler(TextBoxBase.TextChangedEvent, textChangedEventHandler);
            }

            DataTemplate textBoxTemplate = new DataTemplate();
            textBoxTemplate.VisualTree = textBoxFactory;

            textboxTemplateColumn.CellTemplate = textBoxTemplate;
            return textboxTemplateColumn;
        }

        /// <summary>
        /// Creates a combo box column. Items come from a per-row path (itemsSourceBinding) or, when
        /// no path is given, from one shared itemSourceList; the path wins when both are given. The
        /// SelectedItem binding uses the caller's mode and trigger, where Default means the
        /// SelectedItem property's own defaults.
        /// </summary>
        public static DataGridTemplateColumn CreateSelectionChangedComboBoxColumn(string headline, string uidBinding,
                                                                                  SelectionChangedEventHandler comboBoxSelectionChangedHandler = null,
                                                                                  string itemsSourceBinding = null,
                                                                                  string selectedItemBinding = null,
                                                                                  List<object> itemSourceList = null,
                                                                                  BindingMode bindingMode = BindingMode.Default,
                                                                                  UpdateSourceTrigger updateSourceTrigger = UpdateSourceTrigger.Default,
                                                                                  string isEnabledBinding = null)
        {
            DataGridTemplateColumn comboBoxTemplateColumn = new DataGridTemplateColumn()
            {
                Header = headline,
                CanUserSort = false,
                CanUserResize = false,
                CanUserReorder = false
            };

            FrameworkElementFactory comboBoxFactory = new FrameworkElementFactory(typeof(ComboBox));

            comboBoxFactory.Name = "ComboBox";
            // Without uidBinding the combo boxes get no Uid.
            if (!string.IsNullOrEmpty(uidBinding))
            {
                comboBoxFactory.SetValue(TextBlock.UidProperty, new Binding()
                {
                    Path = new PropertyPath(uidBinding)
                });
            }
            comboBoxFactory.SetValue(TextBlock.NameProperty, "ComboBox");
            comboBoxFactory.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Top);
            comboBoxFactory.SetValue(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
            comboBoxFactory.SetValue(TextBlock.MinWidthProperty, 80.0);
            // IsTabStop false keeps the combo box out of Tab navigation.
            comboBoxFactory.SetValue(ComboBox.IsTabStopProperty, false);

            if (!string.IsNullOrEmpty(itemsSourceBinding))
            {

                comboBoxFactory.SetValue(ComboBox.ItemsSourceProperty, new Binding()
                {
                    Path = new PropertyPath(itemsSourceBinding),
                    Mode = BindingMode.Default
                });
            }
            else if (itemSourceList != null)
            {
                // The same list instance is the ItemsSource of every row's combo box. A List
                // raises no change notifications, so items added later do not appear until the box
                // is bound again.
                comboBoxFactory.SetValue(ComboBox.ItemsSourceProperty, itemSourceList);
            }
            // Without selectedItemBinding the chosen item is stored nowhere on the row; only the
            // SelectionChanged handler sees it.
            if (!string.IsNullOrEmpty(selectedItemBinding))
            {

                comboBoxFactory.SetValue(ComboBox.SelectedItemProperty, new Binding()
                {
                    Path = new PropertyPath(selectedItemBinding),
                    Mode = bindingMode,
                    UpdateSourceTrigger = updateSourceTrigger
                });
            }

            // Enabled state follows a row path one way. Without a path, the combo box stays
            // enabled.
            if (!string.IsNullOrEmpty(isEnabledBinding))
            {
                comboBoxFactory.SetValue(ComboBox.IsEnabledProperty, new Binding()
                {
                    Path = new PropertyPath(isEnabledBinding),
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            }

            // SelectionChanged is raised for any selection change, including one made by the
            // SelectedItem binding when a row is created.
            if (comboBoxSelectionChangedHandler != null)
            {
                comboBoxFactory.AddHandler(ComboBox.SelectionChangedEvent, comboBoxSelectionChangedHandler);
            }

            DataTemplate comboBoxTemplate = new DataTemplate();
            comboBoxTemplate.VisualTree = comboBoxFactory;

            comboBoxTemplateColumn.CellTemplate = comboBoxTemplate;
            return comboBoxTemplateColumn;
        }

        /// <summary>
        /// Creates an editable text box column with many optional hooks. Text is bound two-way to
        /// binding, optionally through bindingConverter, and each handler that is given is attached
        /// to every row's box.
        /// </summary>
        public static DataGridTemplateColumn CreateTextBoxColumn(string header = null, string binding = null, RoutedEventHandler lostFocusHandler = null, string isEnabledBinding = null,
                                                                 RoutedEventHandler loadedHandler = null, IValueConverter bindingConverter = null, TextChangedEventHandler textChangedHandler = null, KeyEventHandler keyUpHandler = null,
                                                                 string uidBinding = null, UpdateSourceTrigger updateSourceTrigger = UpdateSourceTrigger.Default, bool isEnabled = true, string tooltip = "", RoutedEventHandler gotFocusHandler = null)
        {
            DataGridTemplateColumn textBoxTemplateColumn = new DataGridTemplateColumn()
            {
                Header = header,
                CanUserSort = false,
                CanUserResize = false,
                CanUserReorder = false
            };

            FrameworkElementFactory textFactory = new FrameworkElementFactory(typeof(TextBox));

            textFactory.Name = "TextBox";
            textFactory.SetValue(TextBox.NameProperty, "TextBox");
            textFactory.SetValue(TextBox.VerticalAlignmentProperty, VerticalAlignment.Center);
            textFactory.SetValue(TextBox.HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
            textFactory.SetValue(TextBox.MinWidthProperty, 50.00);
            // isEnabled is set first as a constant. When isEnabledBinding is given, it later
            // replaces this value, because the factory keeps one value per property.
            textFactory.SetValue(TextBox.IsEnabledProperty, isEnabled);

            // The default tooltip is an empty string, which this check treats as no tooltip.
            if (!string.IsNullOrEmpty(tooltip))
            {
                textFactory.SetValue(TextBlock.ToolTipProperty, tooltip);
            }

            Binding textBinding = new Binding()
            {
                Path = new PropertyPath(binding),
                Mode = BindingMode.TwoWay,
                Converter = bindingConverter
            };
            // Only a trigger other than Default is copied. With Default, TextBox.Text keeps its
            // own LostFocus timing, so the row updates when the box loses focus. Passing
            // PropertyChanged instead writes after every keystroke.
            if (updateSourceTrigger != UpdateSourceTrigger.Default)
            {
                textBinding.UpdateSourceTrigger = updateSourceTrigger;
            }
            textFactory.SetValue(TextBox.TextProperty, textBinding);

            if (!string.IsNullOrEmpty(isEnabledBinding))
            {
                textFactory.SetValue(TextBox.IsEnabledProperty, new Binding()
                {
                    Path = new PropertyPath(isEnabledBinding),
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            }

            // Uid is bound only when a path is given; otherwise handlers see no row Uid on the
            // sender.
            if (!string.IsNullOrEmpty(uidBinding))
            {
                textFactory.SetValue(TextBox.UidProperty, new Binding()
                {
                    Path = new PropertyPath(uidBinding)
                });
            }

            if (lostFocusHandler != null)
            {
                textFactory.AddHandler(TextBox.LostFocusEvent, lostFocusHandler);
            }
            if (loadedHandler != null)
            {
                textFactory.AddHandler(TextBox.LoadedEvent, loadedHandler);
            }
            if (gotFocusHandler != null)
            {
                textFactory.AddHandler(TextBox.GotFocusEvent, gotFocusHandler);
            }

            if (textChangedHandler != null)
            {
                textFactory.AddHandler(TextBoxBase.TextChangedEvent, textChangedHandler);
            }

            // KeyUp is added without handledEventsToo, so the handler does not run for keys that
            // an inner handler has already marked as handled.
            if (keyUpHandler != null)
            {
                textFactory.AddHandler(TextBox.KeyUpEvent, keyUpHandler);
            }
            DataTemplate textTemplate = new DataTemplate();
            textTemplate.VisualTree = textFactory;

            textBoxTemplateColumn.CellTemplate = textTemplate;
            return textBoxTemplateColumn;
        }

        /// <summary>
        /// This method selects the whole text in the <see cref="NumericTextBox"/>
        /// </summary>
        /// <param name="sender">the object which triggered the event</param>
        /// <param name="e">the event arguments</param>
        private static void OnColumnNumericTextBoxGotFocus(object sender, RoutedEventArgs e)
        {
            // Any exception from selecting the text is passed to the Log extension and not
            // rethrown, so the focus event route continues.
            try
            {
                NumericTextBox numericTextBox = sender as NumericTextBox;

                // Senders that are not a NumericTextBox are ignored. The selection is made on the
                // inner TextBox that the control exposes.
                if (numericTextBox != null)
                {
                    numericTextBox.TextBox.SelectAll();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Creates a column of NumericTextBox controls whose Value is bound two-way to binding. The
        /// minimum, maximum and decimal places can each be a constant or a row path. The column's
        /// sort, resize and reorder flags stay at their defaults.
        /// </summary>
        public static DataGridTemplateColumn CreateNumericTextBoxColumn(string header = null, string tooltip = null, string binding = null, DataWarehouse.Models.GenericRoutedEventHandler<decimal> valueChangedHandler = null,
                                                                        string uidBinding = null, UpdateSourceTrigger updateSourceTrigger = UpdateSourceTrigger.Default,
                                                                        bool isEnabled = true, string isEnabledBinding = null,
                                                                        decimal minValue = decimal.MinValue,
                                                                        decimal maxValue = decimal.MaxValue,
                                                                        int? decimals = null, string decimalsBinding = null,
                                                                        int? tabIndex = null, RoutedEventHandler onGotFocus = null, string minValueBinding = null, string maxValueBinding = null)
        {
            // A missing decimals value is filled from
            // DataCollection.CurrentInstance.IxriNoSettings.DefaultDecimals. This lookup happens
            // before decimalsBinding is checked, so that chain must be reachable whenever decimals
            // is null.
            if (decimals == null)
                decimals = DataCollection.CurrentInstance.IxriNoSettings.DefaultDecimals;

            DataGridTemplateColumn numericTemplateColumn = new DataGridTemplateColumn()
            {
                Header = header,
                
            };

            FrameworkElementFactory numericboxFactory = new FrameworkElementFactory(typeof(NumericTextBox));

            numericboxFactory.Name = "NumericTextBox";
            numericboxFactory.SetValue(NumericTextBox.NameProperty, "NumericTextBox");
            numericboxFactory.SetValue(TextBox.VerticalAlignmentProperty, VerticalAlignment.Center);
            numericboxFactory.SetValue(TextBox.HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
            numericboxFactory.SetValue(TextBox.MarginProperty, new Thickness(5, 0, 5, 0));

            // IsEnabled is a constant that isEnabledBinding replaces later when given. ToolTip is
            // set even when it is null, which leaves no tooltip.
            numericboxFactory.SetValue(TextBlock.IsEnabledProperty, isEnabled);
            numericboxFactory.SetValue(TextBlock.ToolTipProperty, tooltip);

            // TabIndex is set only when given, and then every row's box gets the same index.
            if (tabIndex != null)
                numericboxFactory.SetValue(Control.TabIndexProperty, tabIndex.Value);

            // The minimum and maximum each come from a path bound one way, or otherwise from the
            // constant. The defaults are the full decimal range. For example, maxValue 100 with no
            // maxValueBinding sets MaxValue to 100 on every row.
            if (!string.IsNullOrEmpty(minValueBinding))
            {
                numericboxFactory.SetValue(NumericTextBox.MinValueProperty, new Binding()
                {
                    Path = new PropertyPath(minValueBinding),
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            }
            else
            {
                numericboxFactory.SetValue(NumericTextBox.MinValueProperty, minValue);
            }

            if (!string.IsNullOrEmpty(maxValueBinding))
            {
                numericboxFactory.SetValue(NumericTextBox.MaxValueProperty, new Binding()
                {
                    Path = new PropertyPath(maxValueBinding),
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            }
            else
            {
                numericboxFactory.SetValue(NumericTextBox.MaxValueProperty, maxValue);
            }

            // Without a binding path, Value is not tied to the row, and changes are only visible
            // through valueChangedHandler.
            if (!string.IsNullOrEmpty(binding))
            {
                Binding text1Binding = new Binding()
                {
                    Path = new PropertyPath(binding),
                    Mode = BindingMode.TwoWay
                };

                // Unlike CreateTextBoxColumn, Default is turned into PropertyChanged here, so the
                // row property follows each change of Value.
                if (updateSourceTrigger != UpdateSourceTrigger.Default)
                {
                    text1Binding.UpdateSourceTrigger = updateSourceTrigger;
                }
                else
                {
                    text1Binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                }

                numericboxFactory.SetBinding(NumericTextBox.ValueProperty, text1Binding);
            }

            if (!string.IsNullOrEmpty(isEnabledBinding))
            {
                numericboxFactory.SetValue(TextBox.IsEnabledProperty, new Binding()
                {
                    Path = new PropertyPath(isEnabledBinding),
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            }

            // A decimals path replaces the constant for each row. Otherwise the decimals value
            // resolved above is used for every row.
            if (!string.IsNullOrEmpty(decimalsBinding))
            {
                numericboxFactory.SetValue(NumericTextBox.DecimalsProperty, new Binding()
                {
                    Path = new PropertyPath(decimalsBinding),
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            }
            else
            {
                if (decimals == null)
                    decimals = DataCollection.CurrentInstance.IxriNoSettings.DefaultDecimals;

                numericboxFactory.SetValue(NumericTextBox.DecimalsProperty, decimals);
            }

            if (!string.IsNullOrEmpty(uidBinding))
            {
                numericboxFactory.SetValue(NumericTextBox.UidProperty, new Binding()
                {
                    Path = new PropertyPath(uidBinding)
                });
            }

            // Both handlers are attached only when they are given; no select-all or other default
            // focus behaviour is added here.
            if (valueChangedHandler != null)
            {
                numericboxFactory.AddHandler(NumericTextBox.ValueChangedEvent, valueChangedHandler);
            }
            if (onGotFocus != null)
            {
                numericboxFactory.AddHandler(NumericTextBox.GotFocusEvent, onGotFocus);
            }

            DataTemplate numericTemplate = new DataTemplate();
            numericTemplate.VisualTree = numericboxFactory;

            numericTemplateColumn.CellTemplate = numericTemplate;
            return numericTemplateColumn;
        }

        /// <summary>
        /// Creates a DatePicker column whose SelectedDate (a nullable date) is bound two-way to
        /// binding. The minimum and maximum set DisplayDateStart and DisplayDateEnd, which limit
        /// the range the calendar offers, each from a row path or an optional constant.
        /// </summary>
        public static DataGridTemplateColumn CreateDatePickerColumn(string header = null, string binding = null,
                                                                    EventHandler<SelectionChangedEventArgs> selectedDateChangedEvent = null,
                                                                    string uidBinding = null, UpdateSourceTrigger updateSourceTrigger = UpdateSourceTrigger.Default,
                                                                    bool isEnabled = true, string isEnabledBinding = null,
                                                                    DateTime? minValue = null,
                                                                    DateTime? maxValue = null, string minValueBinding = null, string maxValueBinding = null,
                                                                    int? tabIndex = null)
        {
            DataGridTemplateColumn datepickerTemplateColumn = new DataGridTemplateColumn()
            {
                Header = header,
                
            };

            FrameworkElementFactory datepickerFactory = new FrameworkElementFactory(typeof(DatePicker));

            datepickerFactory.Name = "DatePicker";
            // CheckBox.NameProperty and the TextBox fields below are the shared FrameworkElement
            // and UIElement properties, so they act on the DatePicker.
            datepickerFactory.SetValue(CheckBox.NameProperty, "DatePicker");
            datepickerFactory.SetValue(TextBox.VerticalAlignmentProperty, VerticalAlignment.Center);
            datepickerFactory.SetValue(TextBox.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            datepickerFactory.SetValue(TextBox.MarginProperty, new Thickness(5, 0, 5, 0));
            datepickerFactory.SetValue(TextBox.IsEnabledProperty, isEnabled);

            if (tabIndex != null)
                datepickerFactory.SetValue(Control.TabIndexProperty, tabIndex.Value);

            if (!string.IsNullOrEmpty(minValueBinding))
            {
                datepickerFactory.SetValue(DatePicker.DisplayDateStartProperty, new Binding()
                {
                    Path = new PropertyPath(minValueBinding),
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            }
            else
            {
                // A null constant leaves DisplayDateStart unset, so the calendar has no limit at
                // that end.
                if (minValue != null)
                    datepickerFactory.SetValue(DatePicker.DisplayDateStartProperty, minValue);
            }

            if (!string.IsNullOrEmpty(maxValueBinding))
            {
                datepickerFactory.SetValue(DatePicker.DisplayDateEndProperty, new Binding()
                {
                    Path = new PropertyPath(maxValueBinding),
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            }
            else
            {
                // Same rule for the upper end: a null maxValue leaves DisplayDateEnd unset.
                if (maxValue != null)
                    datepickerFactory.SetValue(DatePicker.DisplayDateEndProperty, maxValue);
            }

            if (!string.IsNullOrEmpty(binding))
            {
                Binding text1Binding = new Binding()
                {
                    Path = new PropertyPath(binding),
                    Mode = BindingMode.TwoWay
                };

                // Default becomes PropertyChanged, so the row receives each new SelectedDate at
                // once.
                if (updateSourceTrigger != UpdateSourceTrigger.Default)
                {
                    text1Binding.UpdateSourceTrigger = updateSourceTrigger;
                }
                else
                {
                    text1Binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                }

                datepickerFactory.SetBinding(DatePicker.SelectedDateProperty, text1Binding);
            }

            if (!string.IsNullOrEmpty(isEnabledBinding))
            {
                datepickerFactory.SetValue(TextBox.IsEnabledProperty, new Binding()
                {
                    Path = new PropertyPath(isEnabledBinding),
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            }

            if (!string.IsNullOrEmpty(uidBinding))
            {
                datepickerFactory.SetValue(TextBlock.UidProperty, new Binding()
                {
                    Path = new PropertyPath(uidBinding)
                });
            }

            // The handler type EventHandler<SelectionChangedEventArgs> matches
            // DatePicker.SelectedDateChangedEvent.
            if (selectedDateChangedEvent != null)
            {
                datepickerFactory.AddHandler(DatePicker.SelectedDateChangedEvent, selectedDateChangedEvent);
            }

            DataTemplate datepickerTemplate = new DataTemplate();
            datepickerTemplate.VisualTree = datepickerFactory;

            datepickerTemplateColumn.CellTemplate = datepickerTemplate;
            return datepickerTemplateColumn;
        }

        /// <summary>
        /// Creates a template column with no CellTemplate, so what each cell shows comes only from
        /// cellStyle, for example a style that sets the cell's Template. Resizing and reordering
        /// are on; sorting is allowed only on request.
        /// </summary>
        public static DataGridTemplateColumn CreateCustomizedCellStyleColumn(string headline, Style cellStyle, bool canUserSort = false, string sortMemberPath = null)
        {
            DataGridTemplateColumn CustomizedCellStyleColumn = new DataGridTemplateColumn();
            CustomizedCellStyleColumn.Header = headline;
            CustomizedCellStyleColumn.CanUserSort = canUserSort;
            CustomizedCellStyleColumn.CanUserResize = true;
            CustomizedCellStyleColumn.CanUserReorder = true;
            // SortMemberPath is assigned only when sorting is allowed; otherwise the
            // sortMemberPath argument is ignored.
            if (canUserSort)
            {
                CustomizedCellStyleColumn.SortMemberPath = sortMemberPath;
            }
            CustomizedCellStyleColumn.CellStyle = cellStyle;

            return CustomizedCellStyleColumn;
        }

        /// <summary>
        /// Creates a DataGridBoundTemplateColumn configured by a template name and an optional
        /// two-way binding; how TemplateName and Binding are used is up to that column type.
        /// Resizing and reordering are on, and sorting is allowed only on request with
        /// sortMemberPath.
        /// </summary>
        public static DataWarehouse.Models.DataGridBoundTemplateColumn CreateBoundTemplateColumn(string headline, string templateName, string binding = null, bool canUserSort = false, string sortMemberPath = null)
        {
            DataWarehouse.Models.DataGridBoundTemplateColumn boundTemplateColumn = new DataWarehouse.Models.DataGridBoundTemplateColumn();
            boundTemplateColumn.Header = headline;
            boundTemplateColumn.CanUserSort = canUserSort;
            boundTemplateColumn.CanUserResize = true;
            boundTemplateColumn.CanUserReorder = true;
            if (canUserSort)
            {
                boundTemplateColumn.SortMemberPath = sortMemberPath;
            }
            boundTemplateColumn.TemplateName = templateName;

            // With no path, Binding is left unset on the column.
            if(!string.IsNullOrEmpty(binding))
                boundTemplateColumn.Binding = new Binding() { Path = new PropertyPath(binding), Mode = BindingMode.TwoWay };

            return boundTemplateColumn;
        }

        /// <summary>
        /// Returns the SortMemberPath of the last sortable column that has a sort direction, or the
        /// first sortable column if none is sorted. An empty grid gives an empty string. Example
        /// with columns A (sortable, unsorted), B (sortable, Descending) and C (not sortable,
        /// Ascending): A fills the empty result with "A", B replaces it with "B", and C is skipped,
        /// giving "B". With no directions at all, the result stays "A".
        /// </summary>
        public static string GetDataGridSortColumn(this System.Windows.Controls.DataGrid dataGrid)
        {
            string columnName = string.Empty;
            if (dataGrid.Columns.Count > 0)
            {
                foreach (DataGridColumn column in dataGrid.Columns)
                {
                    // The empty-string test lets the first sortable column set the starting
                    // result. A null SortMemberPath there also blocks later unsorted columns from
                    // setting it, since null is not string.Empty.
                    if (column.SortDirection != null || columnName == string.Empty)
                    {
                        if (!column.CanUserSort)
                            continue;

                        columnName = column.SortMemberPath;
                    }
                }
            }
            return columnName;
        }

        /// <summary>
        /// Returns the direction of the first column that has one, sortable or not, or Ascending
        /// otherwise. It can therefore refer to a different column than GetDataGridSortColumn,
        /// which takes the last sortable sorted column.
        /// </summary>
        public static ListSortDirection GetDataGridSortDirection(this System.Windows.Controls.DataGrid dataGrid)
        {
            if (dataGrid.Columns.Count > 0)
            {
                foreach (DataGridColumn column in dataGrid.Columns)
                {
                    if (column.SortDirection != null)
                    {
                        return (ListSortDirection)column.SortDirection;
                    }
                }
            }
            return ListSortDirection.Ascending;
        }

        /// <summary>
        /// Clears all sort state, then sorts by one column. The column at columnIndex gets the
        /// direction arrow, but when groupProperty is given only the group sort is added, not the
        /// column's own SortMemberPath. Example: columnIndex 2, Descending and groupProperty
        /// "Group" leave SortDescriptions holding only (Group, groupSortDirection), while column 2
        /// shows Descending.
        /// </summary>
        public static void SortDataGrid(this System.Windows.Controls.DataGrid dataGrid, int columnIndex = 0, ListSortDirection sortDirection = ListSortDirection.Ascending, string groupProperty = null, ListSortDirection groupSortDirection = ListSortDirection.Ascending)
        {
            try
            {
                if (dataGrid.Columns.Count > 0)
                {
                    ResetDataGridSorting(ref dataGrid);

                    // An index outside the columns throws ArgumentOutOfRangeException, which the
                    // catch below does not handle.
                    DataGridColumn column = dataGrid.Columns[columnIndex];
                    if(!string.IsNullOrEmpty(groupProperty))
                    {
                        dataGrid.Items.SortDescriptions.Add(new SortDescription(groupProperty, groupSortDirection));
                    }
                    else if (!string.IsNullOrEmpty(column.SortMemberPath))
                    {
                        
                        dataGrid.Items.SortDescriptions.Add(new SortDescription(column.SortMemberPath, sortDirection));
                    }
                    
                    
                    // The direction is set after ResetDataGridSorting so the reset does not clear
                    // it. SortDirection only marks the header and does not add a sort by itself.
                    column.SortDirection = sortDirection;
                    // Refresh applies the new descriptions. It throws InvalidOperationException
                    // while an add or edit transaction is open, and that exception lands in the
                    // catch.
                    dataGrid.Items.Refresh();
                }
            }
            catch (InvalidOperationException ex)
            {
                // The error is logged only when a configuration instance exists; otherwise it is
                // dropped without a trace.
                if (DataWarehouse.Models.Config.Configuration.Instance != null)
                    new DataWarehouse.Controller.ExceptionLog(ex.ToString(), DataWarehouse.Models.Config.Configuration.Instance.LogPath);
            }
        }

        /// <summary>
        /// The same steps for a JTDataGrid. Sort information lives in the
        /// JTDataGridHeaderSortInformation tag of the column's GridViewColumnHeader, and its
        /// Direction takes the place of the DataGrid's SortDirection.
        /// </summary>
        public static void SortDataGrid(JTDataGrid dataGrid, int columnIndex = 0, ListSortDirection sortDirection = ListSortDirection.Ascending, string groupProperty = null, ListSortDirection groupSortDirection = ListSortDirection.Ascending)
        {
            try
            {
                if (dataGrid.Columns.Count > 0)
                {
                    ResetDataGridSorting(dataGrid);

                    // The header and tag are cast without null checks. A column whose header is
                    // not a GridViewColumnHeader carrying that tag throws NullReferenceException,
                    // which is outside the caught exception type.
                    var column = (dataGrid.Columns[columnIndex].Header as GridViewColumnHeader).Tag as JTDataGridHeaderSortInformation;

                    if (!string.IsNullOrEmpty(groupProperty))
                    {
                        dataGrid.Items.SortDescriptions.Add(new SortDescription(groupProperty, groupSortDirection));
                    }
                    else if (!string.IsNullOrEmpty(column.SortMemberPath))
                    {
                        dataGrid.Items.SortDescriptions.Add(new SortDescription(column.SortMemberPath, sortDirection));
                    }


                    column.Direction = sortDirection;
                    dataGrid.Items.Refresh();
                }
            }
            catch (InvalidOperationException ex)
            {
                if (DataWarehouse.Models.Config.Configuration.Instance != null)
                    new DataWarehouse.Controller.ExceptionLog(ex.ToString(), DataWarehouse.Models.Config.Configuration.Instance.LogPath);
            }
        }

        /// <summary>
        /// Finds the first column whose SortMemberPath equals sortProperty and sorts by its index.
        /// When no column matches, nothing happens and the existing sorting is kept.
        /// </summary>
        public static void SortDataGrid(this System.Windows.Controls.DataGrid dataGrid, string sortProperty, ListSortDirection sortDirection = ListSortDirection.Ascending, string groupProperty = null, ListSortDirection groupSortDirection = ListSortDirection.Ascending)
        {
            var column = dataGrid.Columns.Where(c => (c.SortMemberPath == sortProperty)).FirstOrDefault();
            if (column != null)
            {
                SortDataGrid(dataGrid, dataGrid.Columns.IndexOf(column), sortDirection, groupProperty, groupSortDirection);
            }
        }

        /// <summary>
        /// Like the DataGrid version, but reads SortMemberPath from each header's tag. The
        /// null-conditional chain means columns without such a tag simply do not match.
        /// </summary>
        public static void SortDataGrid(JTDataGrid dataGrid, string sortProperty, ListSortDirection sortDirection = ListSortDirection.Ascending, string groupProperty = null, ListSortDirection groupSortDirection = ListSortDirection.Ascending)
        {
            var column = dataGrid.Columns.Where(c => (((c.Header as GridViewColumnHeader)?.Tag as JTDataGridHeaderSortInformation)?.SortMemberPath == sortProperty)).FirstOrDefault();
            if (column != null)
            {
                SortDataGrid(dataGrid, dataGrid.Columns.IndexOf(column), sortDirection, groupProperty, groupSortDirection);
            }
        }

        /// <summary>
        /// Replaces the sort with the given descriptions in their order, so the first entry is the
        /// primary sort, and skips entries with an empty property name. The headers' Direction
        /// values are all reset to Ascending and are not updated from the collection.
        /// </summary>
        public static void SortDataGrid(JTDataGrid dataGrid, System.ComponentModel.SortDescriptionCollection sortCollection)
        {
            try
            {
                if (dataGrid.Columns.Count > 0)
                {
                    ResetDataGridSorting(dataGrid);
                    foreach (SortDescription sort in sortCollection)
                    {
                        if (string.IsNullOrEmpty(sort.PropertyName))
                            continue;

                        // New SortDescription copies are added. If sortCollection is the grid's
                        // own Items.SortDescriptions, the reset above has already emptied it, so
                        // nothing is added.
                        dataGrid.Items.SortDescriptions.Add(new SortDescription(sort.PropertyName, sort.Direction));
                    }
                    dataGrid.Items.Refresh();
                }
            }
            catch (InvalidOperationException ex)
            {
                if (DataWarehouse.Models.Config.Configuration.Instance != null)
                    new DataWarehouse.Controller.ExceptionLog(ex.ToString(), DataWarehouse.Models.Config.Configuration.Instance.LogPath);
            }
        }

        /// <summary>
        /// Clears each column's SortDirection and all SortDescriptions on the grid's Items; a null
        /// grid or column collection leaves everything as it is. The method never reassigns the ref
        /// parameter.
        /// </summary>
        public static void ResetDataGridSorting(ref System.Windows.Controls.DataGrid dataGrid)
        {
            if (dataGrid != null)
            {
                if (dataGrid.Columns != null)
                {
                    foreach (DataGridColumn column in dataGrid.Columns)
                    {
                        column.SortDirection = null;
                    }
                    dataGrid.Items.SortDescriptions.Clear();
                }
            }
        }

        /// <summary>
        /// Sets the Direction on each header tag back to Ascending and clears the grid's
        /// SortDescriptions. Columns without a JTDataGridHeaderSortInformation tag are skipped, and
        /// a null grid or column collection does nothing.
        /// </summary>
        public static void ResetDataGridSorting(JTDataGrid dataGrid)
        {
            if (dataGrid != null)
            {
                if (dataGrid.Columns != null)
                {
                    foreach (GridViewColumn column in dataGrid.Columns)
                    {
                        var columnInfo = (column.Header as GridViewColumnHeader)?.Tag as JTDataGridHeaderSortInformation;
                        if (columnInfo != null)
                            columnInfo.Direction = ListSortDirection.Ascending;
                    }
                    dataGrid.Items.SortDescriptions.Clear();
                }
            }
        }

        /// <summary>
        /// Preview key handler that turns Tab into Enter. It raises a KeyDown event for Key.Return
        /// on the element that has keyboard focus, then marks the Tab as handled so normal Tab
        /// navigation does not happen. Other keys pass through untouched.
        /// </summary>
        public static void Grid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                Key key = Key.Return;
                // Keyboard.KeyDownEvent is the bubbling KeyDown event, so PreviewKeyDown handlers
                // do not see the synthetic Return, while KeyDown handlers on the focused element
                // and its ancestors do.
                RoutedEvent tunnelingEvent = Keyboard.KeyDownEvent;
                // The new arguments reuse the device, input source and timestamp of the Tab press
                // and change only the key.
                Keyboard.FocusedElement.RaiseEvent(
                    new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, key) { RoutedEvent = tunnelingEvent });
                e.Handled = true;
            }
        }
    }
}
