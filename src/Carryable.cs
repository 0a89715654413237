/// <summary>
/// Something attachable that can be made to fall or play its fly loop.
/// </summary>
public interface Carryable
{
	void Fall();
	bool IsAttached();
	void PlayFlyLoop();
}
