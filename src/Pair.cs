/// <summary>
/// Two public, reassignable values, kept in their constructor order.
/// </summary>
public class Pair<T, U>
{
	public T First;
	public U Second;

	public Pair(T p_first, U p_second)
	{
		First = p_first;
		Second = p_second;
	}
}
