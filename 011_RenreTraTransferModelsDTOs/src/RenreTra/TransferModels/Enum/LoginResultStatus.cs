/*
 * Login outcomes with explicit codes; because Success is 0, default(LoginResultStatus) and an
 * unset field both read as Success.
 */
namespace RenreTra.TransferModels.Enum
{
    public enum LoginResultStatus
    {
        Failed = -1,

        Success = 0,

        MissingTenant = 1
    }
}
