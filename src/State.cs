/// <summary>
/// Base of the application's states: StateController enters one, updates it every frame and exits it
/// when it changes to another.
/// </summary>
public class State
{
	public virtual void enter()
	{
	}

	public virtual void update(float p_delta)
	{
	}

	public virtual void exit()
	{
	}
}
