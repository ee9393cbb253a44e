/*
 * Forwards command, tooltip, enabled state and opacity to the inner Button from the XAML and
 * offers a write-only Click for subscribing handlers.
 */
using IxriNo.Visuals.Buttons;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex.Buttons
{
	/// <summary>
	/// Interaction logic for ButtonResetMini.xaml
	/// </summary>
	public partial class ButtonResetMini : UserControl, IButton
	{
		public ButtonResetMini()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// An auto-property linked to no element, so setting it changes nothing the control
		/// displays via this class.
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
		/// Each set adds a handler; there is no way here to read or remove them.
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
