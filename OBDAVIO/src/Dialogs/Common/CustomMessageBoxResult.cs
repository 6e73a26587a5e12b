/*
 * Result codes for a two-button custom message box, with -1 for an unknown button.
 */
namespace OBDAVIO.Dialogs.Common
{
    public enum CustomMessageBoxResult
    { UnknowButton = -1, btnButton1, btnButton2 }
}
