/*
 * Requires implementers to expose a read-only display name string, nothing more.
 */
namespace BraveZa.API
{
    public interface IPickerItem
    {
        string DisplayName { get; }

    }
}
