using System.Threading;

/// <summary>
/// Work run by GlobalAsyncActions: OnThreadRun on a worker thread, then OnTaskDone on the main
/// thread once SetTaskDone has been called.
/// </summary>
public abstract class AsyncTask {

	private int started = 0;
	private volatile bool isDone = false;
	private volatile bool isSuccess = false;

	public void ThreadRun(){
		// Marks the task started first; a second thread started before that is seen does nothing.
		if(Interlocked.Exchange(ref started, 1) == 0){
			OnThreadRun();
		}
	}

	public abstract void OnThreadRun();

	public abstract void OnTaskDone();

	protected void SetTaskDone(bool p_isSuccess){
		isSuccess = p_isSuccess;
		isDone = true;
	}

	public bool IsStarted(){
		return started != 0;
	}

	public bool IsDone(){
		return isDone;
	}

	public bool IsSuccess(){
		return isSuccess;
	}
}
