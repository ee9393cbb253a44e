/*
 * Defines WPF routed commands for venues and sub-group templates, together with helpers shared by
 * all command classes. Each command pairs a static RoutedCommand with a CommandBinding whose
 * CanExecute handler disables it when the sender reports read-only. Select, Create and Edit open a
 * modal dialog owned by the sender's window. If the sender implements ICommandPreProcessor, it is
 * asked beforehand to supply seed data through CommandPreProcessorArgs.DataContext. If it
 * implements ICommandPostProcessor, it is told the result only after the dialog reports Saved.
 * Validate instead runs validation behind a loading splash screen, and every Executed handler logs
 * exceptions through ExceptionLog instead of letting them propagate.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace IxriNo.Visuals.Commands
{
    /// <summary>
    /// Baseclass for all commands
    /// </summary>
    public class BaseCommands
    {
        /// <summary>
        /// Tries to convert the passed object to an IEnumerable&lt;T&gt;
        /// </summary>
        /// <typeparam name="T">The type of the object</typeparam>
        /// <param name="o">The object to convert</param>
        /// <returns>IEnumerable&lt;T&gt;, empty if conversion wasn't successfull otherwise collection represents the currently focused object(s)</returns>
        public static IEnumerable<T> GetData<T>(object o)
        {
            // List boxes allowing multiple selection deliver their selected items
            if (o is ListBox listBox && listBox.SelectionMode != SelectionMode.Single)
            {
                // SelectedItems is a non-generic IList, so the recursion lands in the IEnumerable
                // branch and is filtered with OfType<T>.
                return GetData<T>(listBox.SelectedItems);
            }

            // The simple cases, which covers the major part
            // List<T> is also IEnumerable<T>
            if (o is IEnumerable<T>)
            {
                return (IEnumerable<T>)o;
            }
            if (o is ICollection<T>)
            {
                return (o as ICollection<T>).ToList();
            }
            // A single object of type T is wrapped in a one-element list, so callers can always
            // enumerate the result.
            if (o is T)
            {
                return new List<T>() { (T)o };
            }

            // Extract data from selectors
            if (o is MultiSelector)
            {
                return GetData<T>((o as MultiSelector).SelectedItems);
            }
            if (o is Selector)
            {
                // An empty selection yields a null SelectedItem, which matches no branch on
                // recursion and ends as an empty list.
                return GetData<T>((o as Selector).SelectedItem);
            }

            if (o is IEnumerable)
            {
                // Non-generic sequences keep only the items of type T, so a mixed list of two
                // venues and one string gives two venues for T = Venue.
                return GetData<T>((o as IEnumerable).OfType<T>());
            }
            // Last exit, try to get all values via binding.
            if (o is System.Windows.Data.Binding)
            {
                // The bound source property is resolved by the path string and its value is fed
                // back through the same chain of checks.
                return GetData<T>((o as System.Windows.Data.Binding).Source.GetPropertyByPath((o as System.Windows.Data.Binding).Path.Path));
            }
            // Null and any unrecognised object fall through to an empty list, never null.
            return new List<T>();
        }

        /// <summary>
        /// Gets the owner window for the command
        /// </summary>
        /// <returns>The owner window</returns>
        public static Window GetOwner(object o)
        {
            if (o is Window)
            {
                // A UserControl is resolved to its hosting window. For any other sender, or a
                // control not yet placed in a window, null is returned and the dialog opens
                // without an owner.
                return (Window)o;
            }
            if (o is UserControl)
            {
                return Window.GetWindow((UserControl)o);
            }
            return null;
        }

        /// <summary>
        /// Gets the main window for the command
        /// </summary>
        /// <returns>The owner window</returns>
        public static Window GetMainWindow()
        {
            return Application.Current.MainWindow;
        }

        /// <summary>
        /// Returns false for senders implementing neither interface, so commands stay enabled for
        /// them. If an object implements both interfaces, the IReadOnlyUserControl flag decides.
        /// </summary>
        public static bool IsReadOnly(object o)
        {
            if (o is IReadOnlyUserControl roo)
            {
                return roo.IsReadOnly;
            }
            if (o is IStorableHandlerUserControl ro)
            {
                return ro.IsReadOnly;
            }
            return false;
        }
    }

    /// <summary>
    /// Lets a pre-processor hand data back to a command handler: the handler creates the instance,
    /// passes it to OnBeforeCommandExecuted, and then reads DataContext.
    /// </summary>
    public class CommandPreProcessorArgs : EventArgs
    {
        public ExecutedRoutedEventArgs OriginalArgs { get; set; }

        public object DataContext { get; set; }

        public CommandPreProcessorArgs()
        {

        }

        public CommandPreProcessorArgs(ExecutedRoutedEventArgs e)
        {
            this.OriginalArgs = e;
        }

        /// <summary>
        /// Allows an ExecutedRoutedEventArgs to be passed wherever these args are expected,
        /// wrapping it with DataContext left null.
        /// </summary>
        public static implicit operator CommandPreProcessorArgs(ExecutedRoutedEventArgs e)
        {
            return new CommandPreProcessorArgs(e);
        }
    }

    /// <summary>
    /// Carries the object chosen or saved by a dialog back to the sender through DataContext,
    /// alongside the original routed event args.
    /// </summary>
    public class CommandPostProcessorArgs : EventArgs
    {
        public ExecutedRoutedEventArgs OriginalArgs { get; set; }

        public bool Successfull { get; set; }

        public object DataContext { get; set; }

        public CommandPostProcessorArgs()
        {

        }

        public CommandPostProcessorArgs(ExecutedRoutedEventArgs e)
        {
            this.OriginalArgs = e;
        }
        public static implicit operator CommandPostProcessorArgs(ExecutedRoutedEventArgs e)
        {
            return new CommandPostProcessorArgs(e);
        }
    }

    public class VenueCommands : BaseCommands
    {
        #region Select

        /// <summary>
        /// Field initializers run in textual order, so the command must be declared before its
        /// binding, or the binding would receive a null command.
        /// </summary>
        public static RoutedCommand Select = new RoutedCommand();
        public static CommandBinding SelectBinding = new CommandBinding(Select, Select_Executed, Select_CanExecute);

        private static void Select_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is disabled while the sender is read-only. The same rule is repeated for
            // every command in this file.
            e.CanExecute = !IsReadOnly(sender);
        }

        private static void Select_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                VenueChooseHandler oVisual = new VenueChooseHandler(DataCollection.CurrentInstance);
                oVisual.Owner = GetOwner(sender);
                // ShowDialog blocks until the dialog closes, so Saved and SelectedObject are read
                // only after the user has finished.
                oVisual.ShowDialog();

                // The selection is reported only when the dialog was confirmed. A cancelled dialog
                // notifies nobody.
                if (oVisual.Saved && sender is ICommandPostProcessor)
                {
                    (sender as ICommandPostProcessor).OnAfterCommandExecuted(Select, new CommandPostProcessorArgs(e) { DataContext = oVisual.SelectedObject });
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex, null);
            }
        }
        #endregion

        #region Create

        public static RoutedCommand Create = new RoutedCommand();
        public static CommandBinding CreateBinding = new CommandBinding(Create, Create_Executed, Create_CanExecute);

        private static void Create_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly(sender);
        }

        private static void Create_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                VenueHandler handler = new VenueHandler(DataCollection.CurrentInstance);
                handler.Owner = GetOwner(sender);

                if (sender is ICommandPreProcessor)
                {
                    CommandPreProcessorArgs args = new CommandPreProcessorArgs(e);
                    (sender as ICommandPreProcessor).OnBeforeCommandExecuted(Create, args);

                    // Only a Venue supplied by the pre-processor is used to prefill the form. Any
                    // other DataContext, including null, leaves the form empty.
                    if (args.DataContext is Venue)
                    {
                        handler.AugmentForm(args.DataContext as Venue);
                    }
                }
                handler.ShowDialog();

                if (handler.Saved && sender is ICommandPostProcessor)
                {
                    (sender as ICommandPostProcessor).OnAfterCommandExecuted(Select, new CommandPostProcessorArgs(e) { DataContext = handler.CurrentStorable });
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex, null);
            }
        }

        #endregion

        #region Edit

        public static RoutedCommand Edit = new RoutedCommand();
        public static CommandBinding EditBinding = new CommandBinding(Edit, Edit_Executed, Edit_CanExecute);

        private static void Edit_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly(sender);
        }

        private static void Edit_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Collects the venues focused in the sender, whether it is a list, a selector or a
                // single item.
                IEnumerable<Venue> oEnumerable = GetData<Venue>(sender);

                VenueHandler handler = new VenueHandler(DataCollection.CurrentInstance);
                handler.Owner = GetOwner(sender);

                // The form is seeded from the pre-processor's DataContext, the same way as in
                // Create.
                if (sender is ICommandPreProcessor)
                {
                    CommandPreProcessorArgs args = new CommandPreProcessorArgs(e);
                    (sender as ICommandPreProcessor).OnBeforeCommandExecuted(Edit, args);

                    if (args.DataContext is Venue)
                    {
                        handler.AugmentForm(args.DataContext as Venue);
                    }
                }

                handler.ShowDialog();

                if (handler.Saved && sender is ICommandPostProcessor)
                {
                    (sender as ICommandPostProcessor).OnAfterCommandExecuted(Select, new CommandPostProcessorArgs(e) { DataContext = handler.CurrentStorable });
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex, null);
            }
        }
        #endregion
    }

    /// <summary>
    /// Handles all commands concerning SubGroupTemplates (select, create, validate)
    /// </summary>
    public class SubGroupTemplateCommands : BaseCommands
    {
        #region Select

        public static RoutedCommand Select = new RoutedCommand();
        public static CommandBinding SelectBinding = new CommandBinding(Select, Select_Executed, Select_CanExecute);

        private static void Select_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly(sender);
        }

        private static void Select_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SubGroupTemplateChooseHandler oVisual = new SubGroupTemplateChooseHandler(DataCollection.CurrentInstance);
                oVisual.Owner = GetOwner(sender);
                oVisual.ShowDialog();

                if (oVisual.Saved && sender is ICommandPostProcessor)
                {
                    (sender as ICommandPostProcessor).OnAfterCommandExecuted(Select, new CommandPostProcessorArgs(e) { DataContext = oVisual.SelectedObject });
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex, null);
            }
        }
        #endregion

        #region Create

        public static RoutedCommand Create = new RoutedCommand();
        public static CommandBinding CreateBinding = new CommandBinding(Create, Create_Executed, Create_CanExecute);

        private static void Create_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly(sender);
        }

        private static void Create_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // args stays null when the sender is not a pre-processor, hence the null check
                // before DataContext is inspected.
                CommandPreProcessorArgs args = null;
                if (sender is ICommandPreProcessor)
                {
                    args = new CommandPreProcessorArgs(e);
                    (sender as ICommandPreProcessor).OnBeforeCommandExecuted(Create, args);
                }

                SubGroupTemplateHandler handler = new SubGroupTemplateHandler(DataCollection.CurrentInstance);
                handler.Owner = GetOwner(sender);

                // The is test matches only a List<SubGroupBase> instance. Of its items, only
                // PositionSubGroup entries are passed on: a list of three holding two of them
                // hands over two.
                if (args != null && args.DataContext is List<SubGroupBase>)
                {
                    handler.SetPositionSubGroups((args.DataContext as List<SubGroupBase>).OfType<PositionSubGroup>().ToList());
                }

                handler.ShowDialog();

                if (handler.Saved && sender is ICommandPostProcessor)
                {
                    (sender as ICommandPostProcessor).OnAfterCommandExecuted(Create, new CommandPostProcessorArgs(e) { DataContext = handler.CurrentStorable });
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex, null);
            }
        }

        #endregion

        #region Validate

        public static RoutedCommand Validate = new RoutedCommand();
        public static CommandBinding ValidateBinding = new CommandBinding(Validate, Validate_Executed, Validate_CanExecute);

        private static void Validate_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly(sender);
        }

        private static void Validate_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The splash screen is shown before the try block so that the finally block always
            // stops it, even when validation throws.
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

            try
            {
                CommandPreProcessorArgs args = null;
                if (sender is ICommandPreProcessor)
                {
                    args = new CommandPreProcessorArgs(e);
                    (sender as ICommandPreProcessor).OnBeforeCommandExecuted(Validate, args);
                }

                // Nothing is validated unless the pre-processor supplies a non-empty
                // List<PositionSubGroup>.
                if (args != null && args.DataContext is List<PositionSubGroup>)
                {
                    List<PositionSubGroup> positionSubGroups = args.DataContext as List<PositionSubGroup>;

                    if (positionSubGroups != null && positionSubGroups.Count > 0)
                    {
                        List<string> selectedHashes = positionSubGroups.Select(s => s.Hashcode).ToList();
                        // The process is taken from the first sub-group only.
                        Process process = positionSubGroups[0].Process;

                        // Keeps the positions whose SubGroupHashcode is among the selected hashes.
                        // With hashes {a, b} and positions tagged a and c, only the position
                        // tagged a is validated.
                        List<Position> selectedPositions = process.Positions.Where(p => selectedHashes.Contains(p.SubGroupHashcode)).ToList();

                        // Validation receives configuration, client, article and transport data
                        // from the shared DataCollection, and everything else from the process.
                        ValidationController.Validate(DataCollection.CurrentInstance.Configuration,
                                                                DataCollection.CurrentInstance.Client, process,
                                                                process.ProcessType, process.ProcessVariation,
                                                                selectedPositions, process.Person,
                                                                DataCollection.CurrentInstance.ArticleInstances,
                                                                DataCollection.CurrentInstance.TransportCollection,
                                                                process.ProcessDiscount, process.EventCountry);
                    }
                }

            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex, null);
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }
        #endregion


    }
}
