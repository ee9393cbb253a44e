/*
 * Shows a small window for one scanned article that offers three follow-up actions: edit the
 * article, receive it freely, or open the process it currently belongs to. Initialize stores the
 * data collection and article and then, when the delivery check reports the article as
 * unavailable, resolves that blocking process into _currentProcess. HandleCommandBindings wires
 * each button to a RoutedCommand, whose CanExecute handler combines user-right checks with whether
 * _currentProcess was found. Each Executed handler opens the follow-up window over the
 * application's main window and closes this one, and logs any exception instead of rethrowing it.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    public partial class GlobalScanArticleHandler : IxrinoWindow
    {
        /// <summary>
        /// Assigned in Initialize and read by TranslateControls and every command handler.
        /// </summary>
        private DataCollection _dataCollection;
        private ArticleInstance _article;

        /// <summary>
        /// Stays null when the article is available or no status helper is returned, which disables
        /// both the receive and the open-process commands.
        /// </summary>
        private Process _currentProcess;

        private RoutedCommand CommandEditArticle = new RoutedCommand();
        private RoutedCommand CommandOpenCurrentProcess = new RoutedCommand();
        private RoutedCommand CommandReceiveArticle = new RoutedCommand();

        public GlobalScanArticleHandler(DataCollection dataCollection, ArticleInstance article)
        {
            this.InitializeComponent();
            this.Initialize(dataCollection, article);
        }

        /// <summary>
        /// The two fields are assigned before base.Initialize and before the name text is set,
        /// because the handlers and overrides in this class read them.
        /// </summary>
        private void Initialize(DataCollection dataCollection, ArticleInstance article)
        {
            _dataCollection = dataCollection;
            _article = article;

            base.Initialize();
            this.TextBlockArticleName.Text = _article.NameAndSerialNumber;

            // The process lookup runs only if the article is not available and a status helper
            // came back; the helper's null check guards the dereference below.
            if (!ArticleDeliveryController.ArticleIsAvailable(_dataCollection, _article, out ArticleDeliveryStatusHelper articleDeliveryStatusHelper) && articleDeliveryStatusHelper is object)
            {
                // The root process is preferred, looked up by the helper's hash code in the
                // collection's processes.
                _currentProcess = _dataCollection.Processes[articleDeliveryStatusHelper.RootProcessHashcode];

                // If that lookup yields null, the helper's own process is used instead.
                if (_currentProcess is null)
                {
                    _currentProcess = articleDeliveryStatusHelper.Process;
                }
            }
        }

        protected override void TranslateControls()
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);

            controlTranslator.TranslateWindow(this, "WindowGlobalScanArticleTitle");

            controlTranslator.TranslateLabel(this.LabelArticleName, "FormArticle", null);

            controlTranslator.TranslateButton(this.ButtonEditArticle, "ButtonEditArticle");
            controlTranslator.TranslateButton(this.ButtonReceiveArticle, "ButtonReceiveArticle");
            controlTranslator.TranslateButton(this.ButtonOpenCurrentProcess, "ButtonOpenCurrentProcess");
        }

        protected override void HandleCommandBindings()
        {
            base.HandleCommandBindings();

            this.CommandBindings.Add(new CommandBinding(CommandEditArticle, CommandEditArticle_Executed, CommandEditArticle_CanExecute));
            ButtonEditArticle.Command = CommandEditArticle;

            this.CommandBindings.Add(new CommandBinding(CommandOpenCurrentProcess, CommandOpenCurrentProcess_Executed, CommandOpenCurrentProcess_CanExecute));
            ButtonOpenCurrentProcess.Command = CommandOpenCurrentProcess;

            this.CommandBindings.Add(new CommandBinding(CommandReceiveArticle, CommandReceiveArticle_Executed, CommandReceiveArticle_CanExecute));
            ButtonReceiveArticle.Command = CommandReceiveArticle;
        }

        private void CommandEditArticle_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Article, "EDIT");
        }

        private void CommandReceiveArticle_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // All three conditions must hold: the FREE_ARTICLE_RECEIVAL right, a known current
            // process, and one of three process variations. For example, a blocking process of any
            // other variation leaves the button disabled even for a user with the right.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "FREE_ARTICLE_RECEIVAL") && _currentProcess is object && _currentProcess.ProcessVariation.In(ProcessVariation.DeliveryNote, ProcessVariation.ReLi, ProcessVariation.Confirmation);
        }

        private void CommandOpenCurrentProcess_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _currentProcess is object && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDIT");
        }

        /// <summary>
        /// Close runs only if OpenArticle returns without throwing; on an exception the window
        /// stays open and the error is only logged.
        /// </summary>
        private void CommandEditArticle_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Di.Get<IArticleHandlerManager>().OpenArticle(Application.Current.MainWindow, _dataCollection, _article);
                Close();
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        private void CommandReceiveArticle_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // On success the scan window closes; if receival throws, it stays open and the
                // exception is logged.
                ArticleUIController.FreeArticleReceival(Application.Current.MainWindow, _dataCollection, _article, false, false, true);
                Close();
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        private void CommandOpenCurrentProcess_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Repeats the null check from CanExecute, so a direct invocation with no process
                // does nothing and leaves the window open.
                if (_currentProcess is object)
                {
                    Di.Get<IProcessHandlerManager>().OpenProcess(Application.Current.MainWindow, _dataCollection, _currentProcess, false, false, false);
                    Close();
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }
    }
}
