/*
 * Five verification states; a default-initialised value is Internal, valued zero.
 */
namespace Components.PluginStatus {
    public enum VerifyState {
        Internal,
        Signed,
        Verified,
        Development,
        Bad
    }
}
