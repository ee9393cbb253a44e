/*
 * Passes IButton members through to the inner Button and TextBlock from the XAML, so changing the
 * label or command alters those elements directly.
 */
using IxriNo.Visuals.Buttons;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
	/// <summary>
	/// Interaction logic for ButtonExportPdf.xaml
	/// </summary>
	public partial class ButtonExportPdf : UserControl, IButton
	{
		public ButtonExportPdf()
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
		/// Writes land on the inner button rather than this control, because this property hides
		/// the inherited one; a non-string tooltip makes the getter's cast throw.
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
	}
}
