/// <summary>
/// Work run by GlobalAsyncActions: OnThreadRun on a worker thread, then OnTaskDone on the main
/// thread once SetTaskDone has been called.
/// </summary>
public abstract class AsyncTask {

	private volatile bool started = false;
	private volatile bool isDone = false;
	private volatile bool isSuccess = false;

	public void ThreadRun(){
		OnThreadRun();
	}

	/// <summary>
	/// Called on the main thread before the task's thread is started, so it is started once.
	/// </summary>
	public void SetStarted(){
		started = true;
	}

	public abstract void OnThreadRun();

	public abstract void OnTaskDone();

	protected void SetTaskDone(bool p_isSuccess){
		isSuccess = p_isSuccess;
		isDone = true;
	}

	public bool IsStarted(){
		return started;
	}

	public bool IsDone(){
		return isDone;
	}

	public bool IsSuccess(){
		return isSuccess;
	}
}
