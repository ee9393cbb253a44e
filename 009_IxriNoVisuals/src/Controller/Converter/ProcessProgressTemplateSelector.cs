/*
 * Binding helpers for process lists and plain values. A template selector picks a progress-column
 * template from a process's type. A converter maps a process's precalculated progress flags to a
 * red, yellow, green or gray status image for one stage, which is named by the converter
 * parameter. The remaining converters turn booleans, strings or null into Visibility, pass a value
 * on only when it already has an expected type, or turn a path string into an image and back.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Controller.Converter
{
    public class ProcessProgressTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Process types fall into four groups, and each group maps to an application resource:
        /// outgoing, incoming, service or empty. A type outside those groups, or an item that is
        /// not a Process, goes to the base selector. When a group's resource key is not found,
        /// TryFindResource returns null, so null is returned for that process instead of the base
        /// result.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            //First verify if this is a Process
            var process = item as Process;
            if (process != null)
            {
                //It is a Process, then check the type of the process
                if (process.ProcessType.In(ProcessType.SellingProcess, ProcessType.RentalProcess,ProcessType.ManufacturingProcess,ProcessType.InstallationProcess))
                {
                    return Application.Current.TryFindResource("TemplateColumnProcessProgressOutgoing") as DataTemplate;
                }
                else if (process.ProcessType.In(ProcessType.CharterProcess, ProcessType.PurchaseProcess))
                {
                    return Application.Current.TryFindResource("TemplateColumnProcessProgressIncoming") as DataTemplate;
                }
                else if (process.ProcessType.In(ProcessType.ServiceProcess))
                {
                    return Application.Current.TryFindResource("TemplateColumnProcessProgressService") as DataTemplate;
                }
                else if (process.ProcessType.In(ProcessType.LetterProcess, ProcessType.AbsenceProcess))
                {
                    return Application.Current.TryFindResource("TemplateColumnProcessProgressEmpty") as DataTemplate;
                }
            }
            return base.SelectTemplate(item, container);
        }
    }

    [ValueConversion(typeof(Process), typeof(System.Windows.Media.Imaging.BitmapImage))]
    public class ProcessToProgressLightsConverter : IValueConverter
    {
        /// <summary>
        /// These images are static, so they are created once per application run and every binding
        /// that uses this converter shares the same instances. They load from pack URIs inside the
        /// IxriNo.Visuals assembly.
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapImage _red = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/status-red.png", UriKind.Absolute));
        public static System.Windows.Media.Imaging.BitmapImage _yellow = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/status-yellow.png", UriKind.Absolute));
        public static System.Windows.Media.Imaging.BitmapImage _green = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/status-green.png", UriKind.Absolute));
        public static System.Windows.Media.Imaging.BitmapImage _gray = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/Icon/status-gray.png", UriKind.Absolute));
        
        /// <summary>
        /// One converter instance serves every progress light. Each binding passes the stage it
        /// shows as the parameter, and the same process can yield a different colour for each
        /// stage.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var process = value as Process;
            if (process != null)
            {
                // The parameter is unboxed directly to ProcessProgress, so it must be a value of
                // that enum; a string such as "Completed" typed as a XAML attribute would throw
                // here.
                var progressValue = (ProcessProgress)parameter;
                // Yellow marks a stage that carries only its exception flag. Example: flags
                // CompletedWithException with parameter Completed give yellow. Flags Completed |
                // CompletedWithException skip this branch and reach the green check below.
                if(progressValue == ProcessProgress.Completed && process.ProgressPrecalculated.HasFlag(ProcessProgress.CompletedWithException) && !process.ProgressPrecalculated.HasFlag(ProcessProgress.Completed))
                {
                    return _yellow;
                }
                if (progressValue == ProcessProgress.Started && process.ProgressPrecalculated.HasFlag(ProcessProgress.StartedWithException) && !process.ProgressPrecalculated.HasFlag(ProcessProgress.Started))
                {
                    return _yellow;
                }
                // Green when every bit of the requested stage is present in the precalculated
                // flags. Otherwise, and also for a null or non-Process value, the result falls
                // through to gray.
                if(process.ProgressPrecalculated.HasFlag(progressValue))
                {
                    return _green;
                }
            }
            return _gray;
        }

        public object ConvertBack(object value, Type targetType,object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

    }


    [ValueConversion(typeof(bool?), typeof(System.Windows.Visibility))]
    public class NullableBooleanToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// The parameter is the name of the value that makes the element visible. Without a
        /// parameter the default is True, so only a true value shows the element.
        /// </summary>
        private enum Parameters
        {
            False,  //To support conversion to the false value
            Null,   //To support conversion to/from the null value
            True    //To support conversion to/from the true value
        }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The cast accepts null and a boxed bool; any other value type throws.
            bool? b = (bool?)value;
            Parameters offIfEquals = Parameters.True;

            // Enum.Parse here is case-sensitive and throws on an unknown name. Example: parameter
            // "False" with a false value gives Visible. With no parameter, a null value gives
            // Collapsed.
            if (parameter != null) offIfEquals = (Parameters)Enum.Parse(typeof(Parameters), (string)parameter);

            return ((offIfEquals == Parameters.False && b == false) ||
                    ((offIfEquals == Parameters.Null && b == null) ||
                    (offIfEquals == Parameters.True && b == true)))
                        ? System.Windows.Visibility.Visible
                        : System.Windows.Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }


    [ValueConversion(typeof(string), typeof(System.Windows.Visibility))]
    public class InvertableStringIsNullOrEmptyToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        private enum Parameters
        {
            Normal,                 //IF string NULL or EMPTY return Visible else Hidden
            Inverted,               //IF string NULL or EMPTY return Hidden else Visible
            NormalCollapse,         //IF string NULL or EMPTY return Visible else Collapsed
            InvertedCollapse       //IF string NULL or EMPTY return Collapsed else Visible

        }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility output = Visibility.Visible;
            
            // The as-cast turns any non-string into null, so a bound number counts as empty; an
            // int value shows the element in Normal mode.
            bool isNullOrEmpty = string.IsNullOrEmpty(value as string);

            Parameters inverted;

            // The parameter must exactly match a member name, or Enum.Parse throws. A numeric
            // string also parses, even when it is out of range.
            if (parameter != null) inverted = (Parameters)Enum.Parse(typeof(Parameters), (string)parameter);
            else inverted = Parameters.Normal;

            switch (inverted)
            {
                case Parameters.Normal:
                    output = isNullOrEmpty ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
                    break;
                case Parameters.Inverted:
                    output = !isNullOrEmpty ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
                    break;
                case Parameters.NormalCollapse:
                    output = isNullOrEmpty ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    break;
                case Parameters.InvertedCollapse:
                    output = !isNullOrEmpty ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    break;
                // This branch is reached only by a numeric parameter outside 0 to 3, such as "7",
                // which Enum.Parse converts without error. It behaves like Normal.
                default:
                    output = isNullOrEmpty ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
                    break;
            }


            return output;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }


    [ValueConversion(typeof(Object), typeof(System.Windows.Visibility))]
    public class InvertableNullToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        private enum Parameters
        {
            Normal,
            Inverted
        }
        /// <summary>
        /// A value counts as null when it is null or when it is a ComboBoxItem with no Content; any
        /// other object, including an empty string, counts as present. Normal shows the element for
        /// present values, and Inverted shows it for null ones. Example: an empty ComboBoxItem with
        /// parameter "Inverted" gives Visible.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //A null value or a ComboBoxItem without content counts as null
             bool BoxItemNull = !((value != null)
                                 && (!(value is System.Windows.Controls.ComboBoxItem)
                                 || (((System.Windows.Controls.ComboBoxItem)value).Content != null)));

            Parameters inverted=Parameters.Normal;

            // Names are matched exactly. A numeric string parses as well, and anything other than
            // 1 behaves as Normal.
            if (parameter != null) inverted = (Parameters)Enum.Parse(typeof(Parameters), (string)parameter);

            return (inverted == Parameters.Inverted)
                                        ? BoxItemNull ? Visibility.Visible : Visibility.Collapsed
                                        : BoxItemNull ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Both directions pass the value through only when it is a boxed int and return null
    /// otherwise. A text box's string such as "5" is not an int, so it also comes back as null.
    /// </summary>
    public class IsIntegerConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object returnValue = null;
            try
            {
                if (value is int)
                {
                    returnValue = (int)value;
                }
            }
            catch { }
            return returnValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object returnValue = null;
            try
            {
                if (value is int)
                {
                    returnValue = (int)value;
                }
            }
            catch { }
            return returnValue;
        }
    }

    public class IsBoolConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object returnValue = false;
            try
            {
                // A boxed bool? with a value is simply a boxed bool, so a null value fails both
                // tests. Null and every non-bool therefore give false, not null as in the
                // neighbouring type-check converters.
                if (value is bool || value is bool?)
                {
                    returnValue = (bool)value;
                }
            }
            catch { }
            return returnValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object returnValue = false;
            try
            {
                if (value is bool || value is bool?)
                {
                    returnValue = (bool)value;
                }
            }
            catch { }
            return returnValue;
        }
    }

    /// <summary>
    /// Only a boxed decimal passes, in either direction. An int 5 or a double 5.0 is a different
    /// type and gives null.
    /// </summary>
    public class IsDecimalConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object returnValue = null;
            try
            {
                if (value is decimal)
                {
                    returnValue = (decimal)value;
                }
            }
            catch { }
            return returnValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object returnValue = null;
            try
            {
                if (value is decimal)
                {
                    returnValue = (decimal)value;
                }
            }
            catch { }
            return returnValue;
        }
    }

    /// <summary>
    /// Any string, including an empty one, passes through unchanged; every other value, null
    /// included, gives null.
    /// </summary>
    public class IsStringConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object returnValue = null;
            try
            {
                if (value is string)
                {
                    returnValue = (string)value;
                }
            }
            catch { }
            return returnValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object returnValue = null;
            try
            {
                if (value is string)
                {
                    returnValue = (string)value;
                }
            }
            catch { }
            return returnValue;
        }
    }

    [ValueConversion(typeof(string), typeof(System.Windows.Media.ImageSource))]
    public class PathToImageSourceConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// The path must form an absolute URI. A relative path or malformed text makes the Uri
        /// constructor throw, and a failure while building the image is caught the same way; either
        /// case returns null. A null or non-string value also returns null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            System.Windows.Media.Imaging.BitmapImage img = null;
            try
            {
                var path = value as string;
                if (path != null)
                {
                    img = new System.Windows.Media.Imaging.BitmapImage(new Uri(path));
                }
            }
            catch { }
            return img;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string path = null;
            try
            {
                // The reverse direction reads back the image's UriSource. An image with no
                // UriSource throws on ToString, the exception is swallowed, and null is returned.
                var img = value as System.Windows.Media.Imaging.BitmapImage;
                if (img != null)
                {
                    path = img.UriSource.ToString();
                }
            }
            catch { }
            return path;
        }
    }

}
