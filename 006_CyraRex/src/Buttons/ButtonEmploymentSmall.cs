namespace CyraRex.Buttons
{
    /// <summary>
    /// The employment button where a small one is placed (dashboard, reminder grid).
    /// </summary>
    public class ButtonEmploymentSmall : ButtonEmployment
    {
    }
}
