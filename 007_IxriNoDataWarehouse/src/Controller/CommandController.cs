using System.Linq;
using System.Windows;
using System.Windows.Input;


namespace IxriNo.DataWarehouse.Controller
{

    public class CommandController
    {
        /// <summary>
        /// Subscribes only when the element implements IInactiveCommandHolder, but the initial
        /// check below runs regardless; for other elements the handler returns at once.
        /// </summary>
        public static void EnableVisibilityCommandHandling(FrameworkElement element)
        {
            //Add handling to disable those commands when the control is not visible
            if (element is IInactiveCommandHolder)
            {
                element.IsVisibleChanged += Element_IsVisibleChanged;
            }

            //Call the event handling method once to check if the element which just
            //subscribe to the event is visible or not
            Element_IsVisibleChanged(element, default(DependencyPropertyChangedEventArgs));
        }

        private static void Element_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            System.Console.WriteLine("");
            
            var control = sender as FrameworkElement;
            IInactiveCommandHolder ch = sender as IInactiveCommandHolder;

            if (control == null || ch == null)
            {
                return;
            }

            // Hiding moves every binding into the inactive list and empties CommandBindings;
            // showing moves them back. Each toggle empties the source list, so repeated hides or
            // shows never duplicate bindings.
            if (!(control.IsVisible))
            {
                // Cast is needed because CommandBindings is not a generic collection.
                ch.InactiveCommandBindings.AddRange(ch.CommandBindings.Cast<CommandBinding>());
                ch.CommandBindings.Clear();  
            }
            else
            {
                ch.CommandBindings.AddRange(ch.InactiveCommandBindings);
                ch.InactiveCommandBindings.Clear();
            } 
        }
    }
}
