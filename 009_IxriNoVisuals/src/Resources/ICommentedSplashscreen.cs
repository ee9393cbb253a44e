/*
 * Splash screen showing an info text and progress as a current step out of a maximum.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    interface ICommentedSplashscreen
    {
        void SetInfo(string info);

        void SetProgress(int currentStep, int maxStep, int animationSpeed);
    }
}
