/*
 * Forwards IButton members to the Button and TextBlock named in the XAML and lets callers
 * subscribe to the button's Click through a write-only property.
 */
using IxriNo.Visuals.Buttons;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
	/// <summary>
	/// Interaction logic for ButtonReset.xaml
	/// </summary>
	public partial class ButtonReset : UserControl, IButton
	{
		public ButtonReset()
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
		/// Explicit, so reachable only via IButton; disabling passes down to the inner button.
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
		/// No getter: handlers can only be added, and each assignment adds another without removing
		/// earlier ones.
		/// </summary>
		public System.Windows.RoutedEventHandler Click
		{
			set
			{
				this.Button.Click += value;
			}
		}
	}
}
