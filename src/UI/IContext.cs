namespace UI
{
	// What a scene runs in; the start implements it.
	public interface IContext
	{
	}
}
