/*
 * Declares the modes a UI effect picks from: blur strength, how a colour is combined, the area an
 * effect covers, shadow styles and tone filters.
 */
namespace Coffee.UIExtensions
{
    public enum BlurMode
    {
        None,
        FastBlur,
        MediumBlur,
        DetailBlur,
    }

    public enum ColorMode
    {
        Multiply,
        Fill,
        Add,
        Subtract,
    }

    public enum EffectArea
    {
        RectTransform,
        Fit,
        Character,
    }

    public enum ShadowStyle
    {
        None,
        Shadow,
        Outline,
        Outline8,
        Shadow3,
    }

    public enum ToneMode
    {
        None,
        Grayscale,
        Sepia,
        Nega,
        Pixel,
        Mono,
        Cutoff,
        Hue,
    }
}
