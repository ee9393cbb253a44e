/*
 * Dialog that asks how an incoming inquiry should be converted. The caller reads
 * IncomingInquiryConversionMode after the window closes. OK takes the mode from whichever radio
 * button is checked, testing Empty, then Copy, then Full, while Cancel sets None. If no radio
 * button is checked, OK closes the window and leaves the mode as it was. Loading the window stops
 * the splash screen, and closing it activates the owner again.
 */
using System;
using System.Windows;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for PopupIncomingInquiryConversion.xaml
    /// </summary>
    public partial class PopupIncomingInquiryConversion : Window
    {
        private DataCollection _dataCollection;

        public IncomingInquiryConversionMode IncomingInquiryConversionMode { get; set; }
        
        public PopupIncomingInquiryConversion(DataCollection dataCollection)
        {
            InitializeComponent();
            // The collection must be stored before Translate runs, because every label is looked
            // up through it.
            _dataCollection = dataCollection;
            
            Translate();
        }

        private void Translate()
        {
            Title = _dataCollection.GetTranslation("PopupIncomingInquiryConversionTitle");
            RadioEmpty.Content = _dataCollection.GetTranslation("IncomingInquiryConversionEmpty");
            RadioFull.Content = _dataCollection.GetTranslation("IncomingInquiryConversionFull");
            RadioCopy.Content = _dataCollection.GetTranslation("IncomingInquiryConversionCopy");
            
            ButtonOk.Text = _dataCollection.GetTranslation("ButtonOK");
            ButtonCancel.Text = _dataCollection.GetTranslation("ButtonCancel");
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if(RadioEmpty.IsChecked == true)
                    IncomingInquiryConversionMode = IncomingInquiryConversionMode.Empty;
                else if (RadioCopy.IsChecked == true)
                    IncomingInquiryConversionMode = IncomingInquiryConversionMode.Copy;
                else if (RadioFull.IsChecked == true)
                    IncomingInquiryConversionMode = IncomingInquiryConversionMode.Full;
                
                Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                IncomingInquiryConversionMode = IncomingInquiryConversionMode.None;
                Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        
        /// <summary>
        /// The splash screen is stopped first so that it does not stay above the dialog, and then
        /// the dialog takes focus.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        
        /// <summary>
        /// Owner may be null when the dialog is shown without an owner, so it is checked before
        /// focus is handed back.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                    Owner.Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }
}
