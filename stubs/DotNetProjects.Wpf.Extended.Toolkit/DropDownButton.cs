// Stand-in for the Extended WPF Toolkit (DotNetProjects build), written for CyraRex: a button that opens a drop-down.
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>Shows Content; a click runs Command and opens or closes DropDownContent below it.</summary>
    public class DropDownButton : ContentControl
    {
        public static readonly DependencyProperty DropDownContentProperty =
            DependencyProperty.Register(nameof(DropDownContent), typeof(object), typeof(DropDownButton), new PropertyMetadata(null, OnDropDownContentChanged));
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(DropDownButton));

        private readonly Popup _popup;
        private readonly ContentPresenter _dropDownPresenter = new ContentPresenter();

        public DropDownButton()
        {
            _popup = new Popup
            {
                PlacementTarget = this,
                Placement = PlacementMode.Bottom,
                StaysOpen = false,
                Child = _dropDownPresenter
            };
            AddLogicalChild(_popup);
        }

        public object DropDownContent
        {
            get => GetValue(DropDownContentProperty);
            set => SetValue(DropDownContentProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>The content and the drop-down popup, so both inherit this button's DataContext and resources.</summary>
        protected override IEnumerator LogicalChildren
        {
            get
            {
                var children = new ArrayList();
                var baseChildren = base.LogicalChildren;
                while (baseChildren != null && baseChildren.MoveNext())
                    children.Add(baseChildren.Current);
                children.Add(_popup);
                return children.GetEnumerator();
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // Clicks inside the drop-down bubble here through the popup; they are the drop-down's own.
            if (e.Handled || (e.OriginalSource is Visual source && _dropDownPresenter.IsAncestorOf(source)))
                return;
            _popup.IsOpen = !_popup.IsOpen;
            // The command always receives a null parameter here, because this stub has no
            // CommandParameter or CommandTarget; the toolkit's DropDownButton passes its
            // CommandParameter instead.
            var command = Command;
            if (command is RoutedCommand routed)
            {
                if (routed.CanExecute(null, this))
                    routed.Execute(null, this);
            }
            else if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
            e.Handled = true;
        }

        private static void OnDropDownContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DropDownButton)d)._dropDownPresenter.Content = e.NewValue;
        }
    }
}
