/*
 * Keeps a case-insensitive text filter over the loaded text blocks, matching on Name or Text. The
 * constructor calls Reset, so the result list starts out holding every text block. Each
 * FilterByText call rebuilds the list from the full collection instead of narrowing the previous
 * result. FinalFilteredList returns that same list.
 */
namespace IxriNo.DataWarehouse.Controller.Filter
{

    public class TextBlockFilter
    {

        // the data collection to filter
        private DataCollection _dataCollection;

        // list with filter result by text
        private System.Collections.Generic.List<IxriNo.DataWarehouse.Models.Storable.TextBlock> _filteredByText;

        // constructor
        public TextBlockFilter(IxriNo.DataWarehouse.DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            _filteredByText = new System.Collections.Generic.List<IxriNo.DataWarehouse.Models.Storable.TextBlock>();
            // Reset runs once the list exists, so before any search the result holds every text
            // block.
            Reset();
        }

        // reset filter to unfiltered values
        public void Reset()
        {
            _filteredByText.Clear();
            _filteredByText.AddRange(_dataCollection.TextBlocks);
        }

        // filter by text
        // will filter all elements that contain the filterText
        public void FilterByText(string filterText)
        {
            // Clearing first means each call replaces the earlier search rather than refining it.
            _filteredByText.Clear();

            if (!string.IsNullOrEmpty(filterText))
            {
                foreach (IxriNo.DataWarehouse.Models.Storable.TextBlock textBlock in _dataCollection.TextBlocks)
                {
                    // Both sides are compared lowercased, e.g. filter "Intro" matches a Name of
                    // "INTRODUCTION". A null or empty Name is skipped rather than lowercased.
                    if (!string.IsNullOrEmpty(textBlock.Name) && textBlock.Name.ToLower().Contains(filterText.ToLower()) && !_filteredByText.Contains(textBlock))
                    {
                        _filteredByText.Add(textBlock);
                    }

                    // The Contains guard keeps a block that matches in both Name and Text from
                    // being added a second time.
                    if (!string.IsNullOrEmpty(textBlock.Text) && textBlock.Text.ToLower().Contains(filterText.ToLower()) && !_filteredByText.Contains(textBlock))
                    {
                        _filteredByText.Add(textBlock);
                    }
                }
            }
            else
            {
                _filteredByText.AddRange(_dataCollection.TextBlocks);
            }
        }

        // get filtered list
        public System.Collections.Generic.List<IxriNo.DataWarehouse.Models.Storable.TextBlock> FinalFilteredList()
        {
            // The internal list is returned directly, so later filter calls change what a caller
            // already holds.
            return _filteredByText;
        }

    }
}
