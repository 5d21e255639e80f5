/*
 * Lists the kinds of failure a Facebook service call can be reported as.
 */
namespace BraveZa.Droid
{
	public enum FacebookServiceError
	{
		NetworkUnavailableError,
		UnknownError,
		Cancelled,
		ServiceUnavailableError,
		LogicError,
		ParseError,
		AuthenticationError,
		NotFoundError,
		RateLimitingError,
		InvalidSearchError,
		EmptyError,
		AuthenticationErrorCheckTime,
		ApplicationSpecific
	}
}
