/*
 * Routes IButton members to the inner Button and TextBlock from the XAML, plus a write-only Click.
 */
using IxriNo.Visuals.Buttons;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace CyraRex.Buttons
{
	/// <summary>
	/// Interaction logic for ButtonPhoneSmall.xaml
	/// </summary>
	public partial class ButtonPhoneSmall : UserControl, IButton
	{
		public ButtonPhoneSmall()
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
		/// Writes go to this control's UIElement.IsEnabled, which WPF passes down so the inner
		/// button is disabled with it.
		/// </summary>
		bool IButton.IsEnabled
		{
			get
			{
				return base.IsEnabled;
			}
			set
			{
				base.IsEnabled = value;
			}
		}

		double IButton.Opacity
		{
			get
			{
				return base.Opacity;
			}
			set
			{
				base.Opacity = value;
			}
		}

		public ICommand Command
		{
			get
			{
				return this.Button.Command;
			}
			set
			{
				this.Button.Command = value;
			}
		}

		/// <summary>
		/// Write-only: each set adds one more handler, so assigning the same delegate twice fires
		/// it twice per click.
		/// </summary>
		public System.Windows.RoutedEventHandler Click { set { this.Button.Click += value; } }
	}
}
