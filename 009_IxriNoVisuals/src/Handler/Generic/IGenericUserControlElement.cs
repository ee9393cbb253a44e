/*
 * A labelled form element bound by path to a target object: AugmentForm fills it from the target,
 * Validate reports errors through the ref message, and Save writes back.
 */
namespace IxriNo.Visuals.Handler.Generic
{
    public interface IGenericUserControlElement
    {
        string LabelText { get; set; }
        double LabelWidth { get; set; }
        string BindingPath { get; set; }
        
        void AugmentForm(object target);

        bool Validate(ref string errorMessage);

        void Save(object target);

        void Refresh();
    }

    public interface IGenericUserControlElement<T> : IGenericUserControlElement
    {
        T Value { get; set; }
    }
}
