namespace IxriNo.DataWarehouse.ViewModels.Article
{
    /// <summary>
    /// One row of an article list: the article's identifying values and its state flags.
    /// </summary>
    public class ArticleListViewModel
    {
        public string ArticleNumber { get; set; }
        public string SerialNumber { get; set; }
        public string ScanCodesColumn { get; set; }
        public string Barcode { get; set; }
        public bool IsAvailable { get; set; }
        public bool IsBroken { get; set; }
    }
}
