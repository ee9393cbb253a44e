/*
 * A dialog for setting one "planned requestable date" on a list of positions chosen by the caller.
 * The constructor builds the window, translates the two buttons, defaults the date picker to now
 * and binds the save and cancel commands. Saving copies the picker's date onto every given
 * position, flags each as changed, sets Saved and closes. Cancelling only closes. After the dialog
 * closes, the caller reads Saved and ShippingDate.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// 選択した位置の要求可能予定日を入力するダイアログ
    /// </summary>
    public partial class PositionEditPlannedRequestableDateHandler : Window
    {
        #region Variables
        /// <summary>
        /// Shared context handed to culture setup and to the control translator during Initialize.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Becomes true only on the save path, so it stays false when the dialog is cancelled or
        /// closed from the title bar.
        /// </summary>
        private bool _saved;
        /// <summary>
        /// 選択した位置リスト
        /// </summary>
        private List<Position> _positions;
        #endregion

        #region Private Properties

        ControlTranslator _controlTranslator;

        #endregion

        #region Properties

        /// <summary>
        /// コントロールで行った変更を反映しているかを取得
        /// </summary>
        public bool Saved
        {
            get { return _saved; }
        }

        #endregion

        /// <summary>
        /// Both commands are bound in HandleCommandBindings, so a button click and its keyboard
        /// shortcut run the same handler.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        public PositionEditPlannedRequestableDateHandler(DataCollection dataCollection, List<Position> positions)
        {
            Initialize(dataCollection);
            // Assigned after Initialize, so setup never reads the list; it is only used when
            // saving.
            _positions = positions;
        }

        /// <summary>
        /// Routes each command to its click handler and assigns it to its button. Ctrl+S and
        /// Ctrl+Enter both save, and Escape cancels.
        /// </summary>
        public void HandleCommandBindings()
        {
            var commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            this.CommandBindings.Add(commandBindingSave);
            this.ButtonSave.Command = CommandSave;

            var commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(commandBindingCancel);
            this.ButtonCancel.Command = CommandCancel;


            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CommandNewTransportType_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }

        /// <summary>
        /// InitializeComponent must run first, because every later step uses controls created from
        /// the XAML.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            CultureControls.InitializeCulture(dataCollection);
            _controlTranslator = ControlTranslator.Instance(dataCollection);

            // Defaults the picker to the current date and time, so saving without touching it
            // stamps the positions with now.
            DatePickerPlannedRequestableDate.SelectedDate = DateTime.Now;

            TranslateControls();
            HandleCommandBindings();
        }

        /// <summary>
        /// Filled from the picker at save time. It is null if the picker was cleared, and it stays
        /// null if the dialog is cancelled.
        /// </summary>
        public DateTime? ShippingDate { get; set; }

        private void TranslateControls()
        {
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        /// <summary>
        /// クリックイベントハンドラ
        /// 選択した位置に日付を設定して閉じる
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Set before the positions are changed, so Saved is already true once any position
                // has been touched.
                _saved = true;
                ShippingDate = DatePickerPlannedRequestableDate.SelectedDate;
                if (_positions != null)
                {
                    // Every selected position gets the same date, null included, and is marked as
                    // changed; a null list skips this step.
                    foreach (Position position in _positions)
                    {
                        position.PlannedRequestableDate = ShippingDate;
                        position.HasChanged = true;
                    }
                }
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// クリックイベントハンドラ
        /// 閉じる
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Load時のイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dialog may open while a splash screen is showing, so the splash is stopped
                // and the dialog is brought to the front.
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Hands focus back to the owning window if one was set; a dialog without an owner
                // skips this.
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
