/*
 * Gives IButton access to the inner Button and TextBlock from the XAML: label, tooltip, command,
 * enabled state and opacity each pass straight through.
 */
using IxriNo.Visuals.Buttons;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex.Buttons
{
	/// <summary>
	/// Interaction logic for ButtonUnfinish.xaml
	/// </summary>
	public partial class ButtonUnfinish : UserControl, IButton
	{
		public ButtonUnfinish()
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

		/// <summary>
		/// Sets this UserControl's opacity, so the label and button fade as one; explicit, so only
		/// an IButton reference reaches it.
		/// </summary>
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
	}
}
