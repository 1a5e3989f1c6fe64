/// <summary>
/// The non-blocking queue: every submitted task starts at once and results are handed over in
/// the order they arrive.
/// </summary>
public class AsyncExecutionManager : ExecutionManager
{
	private static AsyncExecutionManager instance_;

	public static new AsyncExecutionManager GetInstance()
	{
		if (instance_ == null)
		{
			instance_ = Create<AsyncExecutionManager>();
		}
		return instance_;
	}

	protected override bool IsSerial()
	{
		return false;
	}
}
