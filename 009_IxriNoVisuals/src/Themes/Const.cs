/*
 * Keeps the theme brush resource keys as string constants, so code can use a constant in place of
 * each literal name.
 */
namespace IxriNo.Visuals.Themes
{
    public class Const
    {
        public const string FOREGROUND_REGULAR_BRUSH = "ForegroundRegularBrush";
        public const string FOREGROUND_ACTIVATED_BRUSH = "ForegroundActivedBrush";
        public const string BACKGROUND_BRUSH = "BackgroundBrush";
        public const string BACKGROUND_HORIZONTAL_GRADIENT_BRUSH = "BackgroundHorizontalGradientBrush";
    }
}
