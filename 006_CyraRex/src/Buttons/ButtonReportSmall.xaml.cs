/*
 * Wraps the inner Button and TextBlock from the XAML behind IButton, also exposing the button's
 * CommandTarget so a routed command can be raised on a chosen element.
 */
using IxriNo.Visuals.Buttons;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
	/// <summary>
	/// Interaction logic for ButtonReportSmall.xaml
	/// </summary>
	public partial class ButtonReportSmall : UserControl, IButton
	{
		public ButtonReportSmall()
		{
			this.InitializeComponent();
		}

		public string Text
		{
			get
			{
				return this.TextBlock.Text;
			}
			set
			{
				this.TextBlock.Text = value;
			}
		}

		public string ToolTip
		{
			get
			{
				return (string)this.Button.ToolTip;
			}
			set
			{
				this.Button.ToolTip = value;
			}
		}

		/// <summary>
		/// this.IsEnabled here binds to the property inherited from UIElement, not to this explicit
		/// member, so there is no recursion.
		/// </summary>
		bool IButton.IsEnabled
		{
			get
			{
				return this.IsEnabled;
			}
			set
			{
				this.IsEnabled = value;
			}
		}

		double IButton.Opacity
		{
			get
			{
				return this.Opacity;
			}
			set
			{
				this.Opacity = value;
			}
		}

		/// <summary>
		/// Matters only for a RoutedCommand; other ICommand implementations ignore the target.
		/// </summary>
		public System.Windows.IInputElement CommandTarget
		{
			get
			{
				return this.Button.CommandTarget;
			}
			set
			{
				this.Button.CommandTarget = value; ;
			}
		}

		public System.Windows.Input.ICommand Command
		{
			get
			{
				return this.Button.Command;
			}
			set
			{
				this.Button.Command = value; ;
			}
		}
	}
}
