using System.Collections;

/// <summary>
/// Something a coroutine run by RadicalRoutine yields and waits on until it is finished.
/// </summary>
public class CoroutineReturn
{
    private bool m_finished;

    public virtual bool finished
    {
        get { return m_finished; }
        set { m_finished = value; }
    }
}

/// <summary>
/// Runs a coroutine, holding it while a yielded CoroutineReturn is not finished.
/// </summary>
public static class RadicalRoutine
{
    public static IEnumerator Run(IEnumerator routine)
    {
        while (routine.MoveNext())
        {
            CoroutineReturn wait = routine.Current as CoroutineReturn;
            if (wait != null)
            {
                while (!wait.finished)
                {
                    yield return null;
                }
                continue;
            }
            yield return routine.Current;
        }
    }
}
