/*
 * WPF value converters that show decimal and int values as text in bindings and parse edited text
 * back; null passes through both ways unchanged.
 */
using System;
using System.Windows.Data;

namespace IxriNo.DataWarehouse.Controller
{
  public class DecimalToStringConverter : System.Windows.Data.IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if (value == null) return value;
      // Unboxing requires a boxed decimal, and ToString() formats with the current thread culture,
      // not the culture argument.
      return ((Decimal)value).ToString();
    }



    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      try
      {
        if (value == null) return value;
        return value.ToString().ToDecimal();
      }
      catch (Exception ex)
      {
        // Any conversion exception is logged and swallowed; the method then returns the boxed
        // value true.
        ex.Log();
      }
      return true;
    }
  }



  public class IntToStringConverter : System.Windows.Data.IValueConverter
  {



    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if (value == null) return value;
      return ((int)value).ToString();
    }



    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {

      try
      {
        if (value == null) return value;
        return value.ToString().ToInt();
      }
      catch (Exception ex)
      {
        ex.Log();
      }
      return true;
    }
  }
}
