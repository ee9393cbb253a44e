#pragma warning disable CS1591
#pragma warning disable IDE0014
#pragma warning disable IDE0045
#pragma warning disable IDE0090
#pragma warning disable IDE0057
#pragma warning disable IDE0028
#pragma warning disable IDE0008
#pragma warning disable IDE0004
#pragma warning disable IDE0047
#pragma warning disable IDE1006

using System;
using System.Windows;

using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;

using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Webservice;
using IxriNo.Visuals;

namespace CyraRex.Buttons
{
    public partial class ButtonEasyRaumSmall : System.Windows.Controls.UserControl, IxriNo.Visuals.Buttons.IButton, System.Windows.Markup.IComponentConnector
    {

        public ButtonEasyRaumSmall()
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

        public System.Windows.RoutedEventHandler Click
        {
            set
            {
                this.Button.Click += value;
            }
        }


        bool IxriNo.Visuals.Buttons.IButton.IsEnabled
        {
            get => this.IsEnabled;
            set
            {
                this.IsEnabled = value;
            }
        }
        double IxriNo.Visuals.Buttons.IButton.Opacity
        { get { return this.Opacity; } set { this.Opacity = value; } }
    }
}
