/*
 * Chooses a data template for ComboBox content by where that content is being shown: in the closed
 * box's selection area or as a row of the drop-down list, and for rows, whether the row is the
 * first or last item. It works this out from the container's TemplatedParent. A ComboBox parent
 * means the selection area. A ComboBoxItem parent means a list row, whose position is looked up in
 * the Items of the ComboBox that owns the row's ItemsPresenter.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Controller.Converter
{
    public class ComboBoxItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SelectedItemTemplate { get; set; }
        public DataTemplate ItemTemplate { get; set; }

        public DataTemplate FirstItemTemplate
        {
            get;
            set;
        }

        public DataTemplate LastItemTemplate
        {
            get;
            set;
        }

        /// <summary>
        /// The checks run in a fixed priority: first item, then last item, then selection area,
        /// each taken only when its template property is set. Anything else gets ItemTemplate. With
        /// a single item, index 0 is both first and last, so FirstItemTemplate wins when it is set.
        /// </summary>
        public override DataTemplate SelectTemplate(object item,
                DependencyObject container)
        {
            bool isOnSelectedTemplate = false;
            bool isFirstItem = false;
            bool isLastItem = false;

            var element = container as FrameworkElement;
            if (element != null)
            {
                var parent = element.TemplatedParent;
                if(parent != null)
                {
                    var comboBox = parent as ComboBox;
                    var comboBoxItem = parent as ComboBoxItem;
                    if (comboBox != null)
                    {
                        isOnSelectedTemplate = true;
                    }
                    else if (comboBoxItem != null)
                    {
                        var scrollView =  comboBoxItem.FindAncestor<ItemsPresenter>();
                        var comboBoxLocal = scrollView.TemplatedParent as ComboBox;

                        // The lookup matches the row's DataContext against the data items, so when
                        // the same object occurs twice, IndexOf reports its first position.
                        var indexOfItem  =  comboBoxLocal.Items.IndexOf(comboBoxItem.DataContext);

                        if (indexOfItem == 0)
                            isFirstItem = true;

                        if (indexOfItem == (comboBoxLocal.Items.Count - 1))
                            isLastItem = true;
                    }
                }
            }
            if (isFirstItem && FirstItemTemplate != null)
            {
                return FirstItemTemplate;
            }
            else if (isLastItem && LastItemTemplate != null)
            {
                return LastItemTemplate;
            }
            else if (isOnSelectedTemplate && SelectedItemTemplate != null)
            {
                return SelectedItemTemplate;
            }
            else
            {
                return ItemTemplate;
            }
        }
    }
}
