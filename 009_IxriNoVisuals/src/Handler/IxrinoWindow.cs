/*
 * Base window that centers on its owner, applies the shared background style and routes Loaded,
 * Closed and Closing to overridable handlers. Initialize runs translation, command bindings,
 * restriction checks and required-field setup in that order. The constructor does not call
 * Initialize, so a subclass must call it itself. Only TranslateControls has to be implemented; the
 * other hooks default to doing nothing.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Windows;

namespace IxriNo.Visuals.Handler
{
    public abstract class IxrinoWindow : Window
    {
        public IxrinoWindow()
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // FindResource throws if the key cannot be resolved, so every derived window depends
            // on this style being present.
            Style = FindResource("WindowBackgroundStyle") as Style;

            // Subscribing the virtual handlers here lets subclasses override them instead of
            // subscribing again.
            Loaded += Window_Loaded;
            Closed += Window_Closed;
            Closing += Window_Closing;
        }

        protected virtual void Initialize()
        {
            TranslateControls();
            HandleCommandBindings();
            EnableRestrictionChecks();
            SetRequiredFields();
        }

        protected virtual void HandleCommandBindings()
        { }

        protected abstract void TranslateControls();

        protected virtual void EnableRestrictionChecks()
        { }

        protected virtual void SetRequiredFields()
        { }

        protected virtual void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        protected virtual void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                {
                    // Returns focus to the owner window once this window has closed.
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Empty by default; an override can set e.Cancel to keep the window open.
        /// </summary>
        protected virtual void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
    }
}
