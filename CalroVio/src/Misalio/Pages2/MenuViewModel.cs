/*
 * Font size is 9 for a count below 100, otherwise 7.
 */
namespace Misalio.Pages2;

internal class MenuViewModel
{
    public static int GetFontSize(int count) => count < 100 ? 9 : 7;
}
