/// <summary>
/// Lets callers ask whether an object is currently attacking.
/// </summary>
public interface Attacker
{
	bool Attacking();
}
