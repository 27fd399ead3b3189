/*
 * Four explicitly numbered choices, zero to three, for leaving a modified form.
 */
namespace TallaNix
{
    public enum LeaveModifiedFormActionId
    {
        Abort = 0,
        SaveAndContinue = 1,
        ReloadAndContinue = 2,
        Continue = 3,
    }
}
