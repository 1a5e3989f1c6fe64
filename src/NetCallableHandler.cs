/// <summary>
/// Callback set for a network call: success with the response, failure, final.
/// </summary>
public interface NetCallableHandler
{
	void SuccessCallback(NetResponse response);

	void FailCallback();

	void FinalCallback();
}
