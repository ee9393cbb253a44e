/*
 * Passes IButton members straight to the Button and TextBlock declared in the XAML; the control
 * keeps no fields of its own.
 */
using IxriNo.Visuals.Buttons;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
	/// <summary>
	/// Interaction logic for ButtonResetSmall.xaml
	/// </summary>
	public partial class ButtonResetSmall : UserControl, IButton
	{
		public ButtonResetSmall()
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

		/// <summary>
		/// Hides the inherited ToolTip so the text shows on the inner button; getting it throws if
		/// a non-string tooltip was assigned elsewhere.
		/// </summary>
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

		public System.Windows.Input.ICommand Command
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
		/// Additive: repeated sets stack handlers, while the getter returns null.
		/// </summary>
		public System.Windows.RoutedEventHandler Click
		{
			get
			{
				return null;
			}
			set
			{
				this.Button.Click += value;
			}
		}
	}
}
