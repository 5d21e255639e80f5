/*
 * Lets a handler allow or refuse navigation to a given URL.
 */
namespace BraveZa.Droid
{
	public interface INavigateHandler
	{
		bool AllowNavigate (string url );
	}
}
