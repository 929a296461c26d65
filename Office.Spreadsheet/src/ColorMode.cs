/*
 * Three color options: full color, grayscale, or black and white.
 */
namespace Office.Spreadsheet
{
    public enum ColorMode
    {
       Color,
       GrayScale,
       BlackAndWhite
    }
}
