/*
 * Lets the user pick a year between MinYear and MaxYear, using a combo box bound to Years plus
 * previous/next buttons. Setting either bound rebuilds Years and pulls the other bound along so
 * the range never inverts. SelectedYear is clamped into the range and raises PropertyChanged only
 * when the stored value actually changes. The buttons step by one year and disable themselves at
 * the bounds, and a combo box selection re-checks both buttons.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.ComponentModel;
using IxriNo.DataWarehouse.Controller;
using System.Linq;
using System;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für YearSwitchUserControl.xaml
    /// </summary>
    public partial class YearSwitchUserControl : UserControl, INotifyPropertyChanged
    {
        #region Variables

        private int _minYear;
        private int _maxYear;
        private int _selectedYear;

        #endregion Variables

        #region Properties

        public int MinYear
        {
            get { return _minYear; }
            set
            {
                _minYear = value;
                // Keeps MinYear ≤ MaxYear. With MaxYear 2025, setting MinYear to 2030 raises
                // MaxYear to 2030. The MaxYear setter then finds MinYear equal to the new value,
                // so the two setters do not recurse, though Years is rebuilt twice.
                if (MaxYear < value)
                    MaxYear = value;

                ResetYears();
            }
        }

        public int MaxYear
        {
            get { return _maxYear; }
            set
            {
                _maxYear = value;
                if (MinYear > value)
                    MinYear = value;

                ResetYears();
            }
        }

        public int SelectedYear
        {
            get { return _selectedYear; }
            set 
            {
                int oldvalue = _selectedYear;
                // For example, with a range of 2020–2025, setting 2030 stores 2025. Changing a
                // bound later does not re-clamp a year already selected.
                if (value < MinYear)
                    _selectedYear = MinYear;
                else if (value > MaxYear)
                    _selectedYear = MaxYear;
                else
                    _selectedYear = value;

                // Stepping past a bound clamps to the same value, so no event is raised in that
                // case.
                if (_selectedYear != oldvalue)
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedYear"));
            }
        }

        /// <summary>
        /// The same instance is cleared and refilled, so bindings follow its collection events and
        /// the property itself never raises a change.
        /// </summary>
        public ObservableCollection<int> Years { get; set; }

        #endregion Properties

        public event PropertyChangedEventHandler PropertyChanged;

        public YearSwitchUserControl()
        {
            // The control is its own DataContext, so the XAML bindings resolve against these
            // properties.
            DataContext = this;
            Years = new ObservableCollection<int>();
            InitializeComponent();
            // Both bounds start at 0, so Years initially holds only the year 0.
            ResetYears();
        }

        #region Private Methods

        private void ResetYears()
        {
            Years.Clear();
            // The count is Max − Min + 1; for example, 2020..2022 gives 3 years. The setters keep
            // this count at least 1.
            foreach (int year in Enumerable.Range(MinYear, MaxYear - MinYear + 1))
                Years.Add(year);
        }

        private void ButtonYearPrev_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Moving down one year always leaves room above, so Next is enabled again. The
                // clamp keeps the value at MinYear if it is already there.
                SelectedYear -= 1;
                ButtonYearNext.IsEnabled = true;
                if (SelectedYear == MinYear)
                    ButtonYearPrev.IsEnabled = false;
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex, null);
            }
        }

        private void ButtonYearNext_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SelectedYear += 1;
                ButtonYearPrev.IsEnabled = true;
                if (SelectedYear == MaxYear)
                    ButtonYearNext.IsEnabled = false;
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex, null);
            }
        }

        private void ComboBoxYear_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Both buttons are enabled first, then each one at a bound is disabled. When
                // MinYear equals MaxYear, both end up disabled.
                ButtonYearPrev.IsEnabled = true;
                ButtonYearNext.IsEnabled = true;
                if (SelectedYear == MinYear)
                    ButtonYearPrev.IsEnabled = false;
                if (SelectedYear == MaxYear)
                    ButtonYearNext.IsEnabled = false;
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex, null);
            }
        }

        #endregion Private Methods
    }
}
