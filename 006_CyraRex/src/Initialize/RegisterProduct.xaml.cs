namespace CyraRex.Initialize
{
  using IxriNo.DataWarehouse.Controller;
  using IxriNo.DataWarehouse.Models.Config;
  using IxriNo.Visuals.Controller;
  using IxriNo.Visuals.Resources;
  using System.Windows;
  using System.Windows.Controls;

  /// <summary>
  /// Interaktionslogik für RegisterProduct.xaml
  /// </summary>
  public partial class RegisterProduct : Window
  {
    private Configuration _configuration;
    private ControlTranslator _controlTranslator;
    private int _daysLeft;

    public RegisterProduct(Configuration configuration, int daysLeft)
    {
      InitializeComponent();
      // The culture is set up before the controller is fetched and the controls are translated.
      CultureControls.InitializeCulture(configuration);

      _controlTranslator = ControlTranslator.Instance(configuration);
      _configuration = configuration;
      _daysLeft = daysLeft;
      // translate controls 
      TranslateControls();
      //close splash screen
      SplashScreenFactory.StopSplashScreen(force: true, topMostWindow: this);
    }

    /// <summary>
    /// At most one of RegisterOnline and RegisterOffline becomes true; if both are false, the user
    /// chose to register later or closed the window.
    /// </summary>
    public bool RegisterOnline { get; set; }

    public bool RegisterOffline { get; set; }


    private void TranslateControls()
    {
      Title = _controlTranslator.TranslateCode("PopupRegisterProductTitle");
      // The number of days is placed between two translated text parts, for example "... 12 ...",
      // with single spaces around the number.
      TextBlockRegister.Text = _controlTranslator.TranslateCode("PopupRegisterProductTextPart1") + " " + _daysLeft.ToString() + " " + _controlTranslator.TranslateCode("PopupRegisterProductTextPart2");
      _controlTranslator.TranslateButton(ButtonCancel, "ButtonRegLater");
      _controlTranslator.TranslateButton(ButtonRegOnline, "ButtonRegOnline");
      _controlTranslator.TranslateButton(ButtonRegOffline, "ButtonRegOffline");

    }


    /// <summary>
    /// Handles click on <see cref="ButtonCancel"/>
    /// form is closed
    /// </summary>
    /// <param name="sender">object which caused the event</param>
    /// <param name="e">routed event args</param>
    private void ButtonCancel_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }

    /// <summary>
    /// Handles click on <see cref="ButtonRegOnline"/>
    /// current context is set to regOnline and form is closed
    /// </summary>
    /// <param name="sender">object which caused the event</param>
    /// <param name="e">routed event args</param>
    private void ButtonRegOnline_Click(object sender, RoutedEventArgs e)
    {
        RegisterOnline = true;
        Close();
    }

    /// <summary>
    /// Handles click on <see cref="ButtonRegOffline"/>
    /// current context is set to regOffline and form is closed
    /// </summary>
    /// <param name="sender">object which caused the event</param>
    /// <param name="e">routed event args</param>
    private void ButtonRegOffline_Click(object sender, RoutedEventArgs e)
    {
        RegisterOffline = true;
        Close();
    }
  }
}
