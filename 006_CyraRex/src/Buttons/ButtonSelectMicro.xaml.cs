/*
 * Forwards command, tooltip, enabled state and opacity to the inner Button from the XAML, with a
 * stored Text and an additive Click.
 */
using IxriNo.Visuals.Buttons;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
	/// <summary>
	/// Interaction logic for ButtonSelectMicro.xaml
	/// </summary>
	public partial class ButtonSelectMicro : UserControl, IButton
	{
		public ButtonSelectMicro()
		{
			this.InitializeComponent();
		}


		/// <summary>
		/// Holds its value only in this object; no element here shows it.
		/// </summary>
		public string Text { get; set; }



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
		/// Every set subscribes one more handler to the button; reading gives null, not the
		/// handlers.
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
