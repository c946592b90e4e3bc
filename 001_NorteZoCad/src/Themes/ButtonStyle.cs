/*
 * Lists five button appearance variants with explicit values starting at zero.
 */
namespace NorteZo.Cad.Themes
{
    public enum ButtonStyle
    {
        Standard = 0,
        Hollow = 1,
        Outline = 2,
        Link = 3,
        NoBorder = 4
    }
}
